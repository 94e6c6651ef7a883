/*
 * Contract shared by the table steps: a back-reference to RollingLogic, a completion flag and a
 * cancel hook.
 */
using Opsive.UltimateCharacterController.Traits;

namespace almost
{
    public interface IRollStep : IInteractableMessage
    {
        public RollingLogic logic { get; set; }
        public bool IsFinished { get;}
        public void OnCancel();
    }
}
