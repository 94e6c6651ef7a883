// Stand-in for Opsive's AttributeManager and Attribute: named values clamped to [MinValue, MaxValue]; a change raises "OnAttributeUpdateValue" on the owner and, on reaching the destination (max when auto-increasing, else min), "OnAttributeReachedDestinationValue". AutoUpdate steps the value every AutoUpdateInterval from the manager's Update.
using System;
using System.Linq;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.StateSystem;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Traits
{
    [Serializable]
    public class Attribute : StateObject
    {
        public enum AutoUpdateValue { None, Decrease, Increase }

        [SerializeField] protected string m_Name;
        [SerializeField] protected float m_MinValue;
        [SerializeField] protected float m_MaxValue = 100f;
        [SerializeField] protected float m_Value = 100f;
        [SerializeField] protected AutoUpdateValue m_AutoUpdateValueType;
        [SerializeField] protected float m_AutoUpdateStartDelay = 1f;
        [SerializeField] protected float m_AutoUpdateInterval = 0.1f;
        [SerializeField] protected float m_AutoUpdateAmount = 0.2f;
        internal GameObject m_GameObject;
        internal float m_NextAutoUpdate;

        public Attribute() { }
        public Attribute(string name, float value) { m_Name = name; m_MaxValue = Math.Max(m_MaxValue, value); m_Value = value; }

        public string Name { get => m_Name; set => m_Name = value; }
        public float MinValue { get => m_MinValue; set { m_MinValue = value; Value = m_Value; } }
        public float MaxValue { get => m_MaxValue; set { m_MaxValue = value; Value = m_Value; } }
        public AutoUpdateValue AutoUpdateValueType { get => m_AutoUpdateValueType; set => m_AutoUpdateValueType = value; }
        public float AutoUpdateStartDelay { get => m_AutoUpdateStartDelay; set => m_AutoUpdateStartDelay = value; }
        public float AutoUpdateInterval { get => m_AutoUpdateInterval; set => m_AutoUpdateInterval = value; }
        public float AutoUpdateAmount { get => m_AutoUpdateAmount; set => m_AutoUpdateAmount = value; }
        public float DestinationValue => m_AutoUpdateValueType == AutoUpdateValue.Increase ? m_MaxValue : m_MinValue;

        public float Value
        {
            get => m_Value;
            set
            {
                var clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (clamped == m_Value) return;
                m_Value = clamped;
                m_NextAutoUpdate = Time.time + m_AutoUpdateStartDelay;
                if (m_GameObject != null) EventHandler.ExecuteEvent(m_GameObject, "OnAttributeUpdateValue", this);
                if (clamped == DestinationValue && m_GameObject != null) EventHandler.ExecuteEvent(m_GameObject, "OnAttributeReachedDestinationValue", this);
            }
        }

        public bool IsValid(float amount) => m_Value + amount >= m_MinValue && m_Value + amount <= m_MaxValue;
        public void ResetValue() => Value = m_AutoUpdateValueType == AutoUpdateValue.Decrease ? m_MaxValue : m_AutoUpdateValueType == AutoUpdateValue.Increase ? m_MinValue : m_MaxValue;

        internal void AutoUpdate()
        {
            if (m_AutoUpdateValueType == AutoUpdateValue.None || Time.time < m_NextAutoUpdate || m_Value == DestinationValue) return;
            var start = m_NextAutoUpdate;
            Value = m_Value + (m_AutoUpdateValueType == AutoUpdateValue.Increase ? m_AutoUpdateAmount : -m_AutoUpdateAmount);
            m_NextAutoUpdate = Math.Max(start, Time.time - m_AutoUpdateInterval) + m_AutoUpdateInterval;
        }
    }

    public class AttributeManager : StateBehavior
    {
        [SerializeField] protected Attribute[] m_Attributes = new Attribute[0];

        public Attribute[] Attributes { get => m_Attributes; set { m_Attributes = value ?? new Attribute[0]; Bind(); } }

        protected override void Awake() { base.Awake(); Bind(); }
        void Bind() { foreach (var a in m_Attributes) if (a != null) a.m_GameObject = gameObject; }

        public Attribute GetAttribute(string name) { Bind(); return m_Attributes.FirstOrDefault(a => a != null && a.Name == name); }
        public Attribute AddAttribute(string name, float value) { var a = new Attribute(name, value) { m_GameObject = gameObject }; m_Attributes = m_Attributes.Append(a).ToArray(); return a; }

        void Update() { foreach (var a in m_Attributes) a?.AutoUpdate(); }
    }
}
