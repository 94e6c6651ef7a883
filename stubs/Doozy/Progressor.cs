// Stand-in for Doozy's Progressor: keeps a value between MinValue and MaxValue and its progress (0 to 1), and raises its change events.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine.Progress
{
    [Serializable] public class ProgressEvent : UnityEvent<float> { }

    public class Progressor : MonoBehaviour
    {
        public float MinValue = 0f;
        public float MaxValue = 1f;
        [SerializeField] float m_value;
        public ProgressEvent OnValueChanged = new ProgressEvent();
        public ProgressEvent OnProgressChanged = new ProgressEvent();

        public float Value => m_value;
        public float Progress => Mathf.Approximately(MaxValue, MinValue) ? 0f : Mathf.InverseLerp(MinValue, MaxValue, m_value);

        /// <summary>
        /// instantUpdate is ignored in this stub, so the value always jumps at once, whereas Doozy
        /// animates toward the new value unless instantUpdate is true.
        /// </summary>
        public void SetValue(float value, bool instantUpdate = false)
        {
            value = Mathf.Clamp(value, Mathf.Min(MinValue, MaxValue), Mathf.Max(MinValue, MaxValue));
            if (value == m_value) return;
            m_value = value;
            OnValueChanged.Invoke(m_value);
            OnProgressChanged.Invoke(Progress);
        }

        public void SetProgress(float progress, bool instantUpdate = false) => SetValue(Mathf.Lerp(MinValue, MaxValue, Mathf.Clamp01(progress)), instantUpdate);
        public void SetMin(float value) => MinValue = value;
        public void SetMax(float value) => MaxValue = value;
        public void InstantSetValue(float value) => SetValue(value, true);
    }
}
