namespace almost
{
    /// <summary>
    /// Base of the save records: the shop the record belongs to and the ID of its item asset.
    /// </summary>
    [System.Serializable]
    public class BaseData
    {
        public string shopID;
        public string soName;
    }
}
