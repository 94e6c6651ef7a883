/*
 * Melee item object that adds nothing to BaseObject over ItemData.
 */
namespace almost
{
    public class MeleeObject : BaseObject<ItemData>
    {
        

    }
    
}
