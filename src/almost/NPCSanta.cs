/*
 * A guide NPC that gives its weapon to the behaviour tree and refuses interaction while the tree's
 * "naughty" flag is true.
 */
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;

namespace almost
{
    public class NPCSanta : NPCGuide
    {
        public ItemType weapon;
        protected override void Start()
        {
            base.Start();
            behaviorTree.SetVariableValue("weapon", weapon);
        }

        public override bool CanInteract(GameObject character)
        {
            // The cast requires the tree to hold a bool in "naughty".
            return base.CanInteract(character) && !(bool)behaviorTree.GetVariable("naughty").GetValue();
        }
    }
}
