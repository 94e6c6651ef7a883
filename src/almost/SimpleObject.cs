/*
 * Item-backed object that adds no behaviour beyond its BaseObject base.
 */
namespace almost
{
    public class SimpleObject : BaseObject<ItemData>
    {

    }
}
