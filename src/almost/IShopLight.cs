namespace almost
{
    /// <summary>
    /// A light or light switch of one light type; ShopLightManager calls ApplyLightStatus when the
    /// status of its type changes.
    /// </summary>
    public interface IShopLight
    {
        public enum Type
        {
            Shop,
            Grow,
            Exterior
        }

        void ApplyLightStatus();
    }
}
