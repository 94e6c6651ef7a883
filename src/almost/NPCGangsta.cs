/*
 * A guide NPC that, after the base Start sets its group, hands its weapon item type to the
 * behaviour tree.
 */
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;

namespace almost
{
    public class NPCGangsta : NPCGuide
    {
        public ItemType weapon;
        protected override void Start()
        {
            base.Start();
            behaviorTree.SetVariableValue("weapon", weapon);
        }
    }
}
