/*
 * Maps a single 0..1 bend amount onto a joint's shape. The base does nothing, one variant scales
 * one bend deformer, one chains two deformers, and one slides the object between two positions.
 */
using Deform;
using UnityEngine;

namespace almost
{
    public class JointBlendBase : MonoBehaviour
    {
        public virtual void SetBendAmount(float amount)
        {

        }
    }

    public class JointBendBlunt : JointBlendBase
    {
        public BendDeformer blend1;
        public float blend1factor;

        public override void SetBendAmount(float amount)
        {
            base.SetBendAmount(amount);
            blend1.Factor = blend1factor * amount;

        }
    }
    public class JointBendCross : JointBlendBase
    {
        public BendDeformer blend1;
        public BendDeformer blend2;

        public float blend1factor;
        public float blend2factor;
        public float offset;

        /// <summary>
        /// blend2 starts only past offset and is remapped to reach its full factor at 1. With
        /// offset 0.5, an amount of 0.75 gives blend2factor * 0.5; at or below offset, blend2 keeps
        /// its last value.
        /// </summary>
        public override void SetBendAmount(float amount)
        {
            base.SetBendAmount(amount);
            blend1.Factor = blend1factor * amount;

            if (amount > offset)
            {
                // it shouldnt start at 0 but offset to make a clean transition
                blend2.Factor = blend2factor * ((amount - offset) / (1 - offset));

            }
        }
    }

    public class JointBlendSimple:JointBlendBase
    {
        public GameObject filter;
        public Vector3 endPos;
        Vector3 startPos;

        /// <summary>
        /// Captures the rest position once, so later bends always lerp from where the object began.
        /// </summary>
        void Awake()
        {
            startPos = gameObject.transform.localPosition;
        }
        public override void SetBendAmount(float amount)
        {
            base.SetBendAmount(amount);
            transform.localPosition = Vector3.Lerp(startPos, endPos, amount); 
        }
    }
}
