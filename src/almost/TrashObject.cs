/*
 * A plain placeable object whose ability prompt is its fixed name, "Trash".
 */
namespace almost
{
    public class TrashObject : BaseObject<TrashData>
    {
        public override string AbilityMessage()
        {
            return ItemName;
        }

        public override string ItemName => "Trash";
    }
}
