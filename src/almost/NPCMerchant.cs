/*
 * A merchant NPC that caches its jaw bone and rest rotation in Awake and copies its group into
 * npcData at Start.
 */
using UnityEngine;

namespace almost
{
    using BehaviorDesigner.Runtime;

    public class NPCMerchant : NPC
    {
        public NPCGroup group;
        public InventoryContainer inventory;
        protected override void Awake()
        {
            base.Awake();
            jawTransform = animator.GetBoneTransform(HumanBodyBones.Jaw).transform;
            jawAngle = jawTransform.localRotation;
        }
        void Start()
        {
            npcData.group = group;
        }
    }
}
