// Stand-in for Opsive's first-person view types used by SetViewType: markers only.
using Opsive.UltimateCharacterController.Camera.ViewTypes;

namespace Opsive.UltimateCharacterController.FirstPersonController.Camera.ViewTypes
{
    public class FirstPerson : ViewType { }
    public class Combat : FirstPerson { }
    public class FreeLook : FirstPerson { }
}
