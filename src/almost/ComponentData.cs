/*
 * A serializable ItemData that adds one float, componentValue.
 */
namespace almost
{
    [System.Serializable]
    public class ComponentData : ItemData
    {
        public float componentValue;
    }
}
