// Stand-in for Opsive's Rewired integration input: a PlayerInput with no device behind it.
using Opsive.UltimateCharacterController.Input;

namespace Opsive.UltimateCharacterController.Integrations.Rewired
{
    public class RewiredInput : PlayerInput { }
}
