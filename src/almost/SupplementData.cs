namespace almost
{
    /// <summary>
    /// Record of a supplement given to a pot; timeRemaining is infinite for lasting ones.
    /// </summary>
    [System.Serializable]
    public class SupplementData : ItemData
    {
        public float timeRemaining;
    }
}
