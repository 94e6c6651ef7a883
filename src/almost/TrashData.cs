/*
 * Record of a trash object, with only the fields ItemData keeps.
 */
namespace almost
{
    [System.Serializable]
    public class TrashData : ItemData
    {
    }
}
