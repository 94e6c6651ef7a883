/*
 * An NPC whose Inspector-set group is copied into npcData at Start. Start is virtual so subclasses
 * can call it and then add their own setup.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using BehaviorDesigner.Runtime;

namespace almost
{
    public class NPCGuide : NPC
    {
        public NPCGroup group;

        protected override void Awake()
        {
            base.Awake();
        }
        // Use this for initialization
        protected virtual void Start()
        {
            npcData.group = group;
        }
        /// <summary>
        /// Fetches the Animator if none is set, then caches the jaw bone and its rest local
        /// rotation.
        /// </summary>
        void GetJaw()
        {
            if (animator == null) animator = gameObject.GetComponent<Animator>();
            jawTransform = animator.GetBoneTransform(HumanBodyBones.Jaw).transform;
            jawAngle = jawTransform.localRotation;
        }
    }
}
