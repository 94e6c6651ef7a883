// Stand-in for Opsive's FirstPersonPerspectiveItem: the first-person visible object of an item.
using Opsive.UltimateCharacterController.Items;

namespace Opsive.UltimateCharacterController.FirstPersonController.Items
{
    public class FirstPersonPerspectiveItem : PerspectiveItem
    {
        public override bool FirstPersonItem => true;
    }
}
