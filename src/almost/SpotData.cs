namespace almost
{
    /// <summary>
    /// Record of an object placed on a display spot; spot is -1 when it is on none.
    /// </summary>
    [System.Serializable]
    public class SpotData : ItemData
    {
        public int spot = -1;

        /// <summary>
        /// Name of the character that placed it; not saved.
        /// </summary>
        [System.NonSerialized]
        public string placedBy;
    }
}
