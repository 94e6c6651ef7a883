// Stand-in for Opsive's PlayerInput/UnityInput: buttons and axes that a test or host sets (RewiredInput answers from its Rewired player); nothing reads a device.
using System.Collections.Generic;
using Opsive.Shared.StateSystem;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Input
{
    public abstract class PlayerInput : StateBehavior
    {
        protected readonly HashSet<string> m_Held = new HashSet<string>();
        protected readonly Dictionary<string, int> m_DownFrame = new Dictionary<string, int>();
        protected readonly Dictionary<string, int> m_UpFrame = new Dictionary<string, int>();
        protected readonly Dictionary<string, float> m_Axes = new Dictionary<string, float>();

        public Vector2 CurrentLookVector { get; set; }
        public bool InputEnabled { get; private set; } = true;

        public void SetButton(string name, bool down)
        {
            if (down) { if (m_Held.Add(name)) m_DownFrame[name] = Time.frameCount; }
            else if (m_Held.Remove(name)) m_UpFrame[name] = Time.frameCount;
        }
        public void SetAxis(string name, float value) => m_Axes[name] = value;

        public virtual bool GetButton(string name) => InputEnabled && m_Held.Contains(name);
        public virtual bool GetButtonDown(string name) => InputEnabled && m_DownFrame.TryGetValue(name, out var f) && f == Time.frameCount;
        public virtual bool GetButtonUp(string name) => InputEnabled && m_UpFrame.TryGetValue(name, out var f) && f == Time.frameCount;
        public virtual float GetAxis(string name) => InputEnabled && m_Axes.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// GetAxisRaw returns the same stored value as GetAxis here; there is no separate
        /// unsmoothed device reading.
        /// </summary>
        public float GetAxisRaw(string name) => GetAxis(name);
        public virtual void EnableInput(bool enable) => InputEnabled = enable;
    }

    public class UnityInput : PlayerInput { }
}
