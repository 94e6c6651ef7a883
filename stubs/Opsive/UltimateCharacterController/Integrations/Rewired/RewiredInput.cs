// Stand-in for Opsive's Rewired integration input: a PlayerInput that answers from its Rewired player (a test presses buttons there), with no device behind it.
using Opsive.UltimateCharacterController.Input;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Integrations.Rewired
{
    public class RewiredInput : PlayerInput
    {
        [SerializeField] protected int m_PlayerID;
        global::Rewired.Player Player => global::Rewired.ReInput.players.GetPlayer(m_PlayerID);

        public override bool GetButton(string name) => InputEnabled && Player.GetButton(name);
        public override bool GetButtonDown(string name) => InputEnabled && Player.GetButtonDown(name);
        public override bool GetButtonUp(string name) => InputEnabled && Player.GetButtonUp(name);
        public override float GetAxis(string name) => InputEnabled ? Player.GetAxis(name) : 0f;
    }
}
