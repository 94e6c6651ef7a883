// Stand-in for Opsive's character components that only draw or animate (ILookSource, AnimatorMonitor, CharacterLayerManager, CharacterIK, CharacterFootEffects, CapsuleColliderPositioner): plain members that keep their values.
using System;
using Opsive.Shared.StateSystem;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character
{
    public interface ILookSource
    {
        GameObject GameObject { get; }
        Transform Transform { get; }
        float LookDirectionDistance { get; }
        float Pitch { get; }
        Vector3 LookPosition();
        Vector3 LookPosition(bool characterLookPosition);
        Vector3 LookDirection(bool characterLookDirection);
        Vector3 LookDirection(Vector3 lookPosition, bool characterLookDirection, int layerMask, bool includeRecoil);
        Vector3 LookDirection(Vector3 lookPosition, bool characterLookDirection, int layerMask, bool includeRecoil, bool includeMovementSpread);
    }

    public class AnimatorMonitor : StateBehavior
    {
        public int AbilityIndex { get; private set; }
        public int AbilityIntData { get; private set; }
        public float AbilityFloatData { get; private set; }
        public int[] ItemStateIndex { get; } = new int[4];
        public int[] ItemSubstateIndex { get; } = new int[4];
        /// <summary>
        /// These setters only store the value and always return true, whereas the real
        /// AnimatorMonitor also sets the matching parameter on the character's Animator; the
        /// timeScale overload below ignores its second argument.
        /// </summary>
        public bool SetAbilityIndexParameter(int value) { AbilityIndex = value; return true; }
        public bool SetAbilityIntDataParameter(int value) { AbilityIntData = value; return true; }
        public bool SetAbilityFloatDataParameter(float value) { AbilityFloatData = value; return true; }
        public bool SetAbilityFloatDataParameter(float value, float timeScale) => SetAbilityFloatDataParameter(value);
        public bool SetItemStateIndexParameter(int slotID, int value) { ItemStateIndex[slotID] = value; return true; }
        public bool SetItemSubstateIndexParameter(int slotID, int value) { ItemSubstateIndex[slotID] = value; return true; }
    }

    public class CharacterLayerManager : StateBehavior
    {
        public int IgnoreInvisibleLayers { get; set; } = ~0;
        public int IgnoreInvisibleCharacterLayers { get; set; } = ~0;
        public int IgnoreInvisibleCharacterWaterLayers { get; set; } = ~0;
        public int SolidObjectLayers { get; set; } = ~0;
        public int CharacterLayer { get; set; }
    }

    public abstract class CharacterIKBase : StateBehavior
    {
        public enum IKGoal { LeftHand, LeftElbow, RightHand, RightElbow, LeftFoot, LeftKnee, RightFoot, RightKnee, Last }
        public Transform AbilityIKTarget { get; protected set; }
        public IKGoal AbilityIKGoal { get; protected set; }
        public virtual void SetAbilityIKTarget(Transform target, IKGoal ikGoal, float duration) { AbilityIKTarget = target; AbilityIKGoal = ikGoal; }
    }

    public class CharacterIK : CharacterIKBase
    {
        public bool UpdateHandRotation { get; set; } = true;
    }

    public class CharacterFootEffects : StateBehavior
    {
        [Serializable]
        public class Foot
        {
            public Transform Object;
            public int Group;
            public bool FlippedFootprint;
        }
        [SerializeField] protected Foot[] m_Feet = new Foot[0];
        public Foot[] Feet { get => m_Feet; set => m_Feet = value; }
    }

    public class CapsuleColliderPositioner : StateBehavior
    {
        public Transform FirstEndCapTarget { get; set; }
        public Transform SecondEndCapTarget { get; set; }
        public Transform RotationBone { get; set; }
        public Transform PositionBone { get; set; }
    }
}
