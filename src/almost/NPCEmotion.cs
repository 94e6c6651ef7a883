/*
 * Defines an emotion asset: a type tag, a list of blend-shape tweens and one jaw tween, each
 * described by a BlendSetting giving delay, target weight, ramp time and hold time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "WeedShop3/NPCEmotion")]
    public class NPCEmotion : ScriptableObject
    {
        public enum Type { Happy, Sad, Pissed, Excited, Dissapointed, Stoned, Scared }
        public Type type;
        public List<BlendSetting> blendSettings = new List<BlendSetting>();
        public BlendSetting jawSetting;
    }
    
    [System.Serializable] 
    public class BlendSetting
    {
        public string blendShapeName;
        public float blendDelay = 0;
        public float blendWeight = 1;
        public float blendSpeed = .5f;
        public float blendDuration = 1;
    }
}
