// Stand-in for Rewired's Player: button and axis queries answer from values a test sets (false/0 otherwise); its controllers and maps keep what they are given.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        class ActionState { public bool held; public int downFrame = int.MinValue, upFrame = int.MinValue; public float axis; }

        readonly Dictionary<string, ActionState> states = new Dictionary<string, ActionState>();

        public int id { get; }
        public string name { get; set; }
        public string descriptiveName { get; set; }
        public bool isPlaying { get; set; } = true;
        public ControllerHelper controllers { get; }

        public Player(int id, string name)
        {
            this.id = id;
            this.name = descriptiveName = name;
            controllers = new ControllerHelper(this);
        }

        ActionState State(string action) => states.TryGetValue(action, out var s) ? s : states[action] = new ActionState();
        static bool ThisOrNextFrame(int frame) => Time.frameCount == frame || Time.frameCount == frame + 1;

        public bool GetButton(string actionName) => states.TryGetValue(actionName, out var s) && s.held;
        public bool GetButtonDown(string actionName) => states.TryGetValue(actionName, out var s) && ThisOrNextFrame(s.downFrame);
        public bool GetButtonUp(string actionName) => states.TryGetValue(actionName, out var s) && ThisOrNextFrame(s.upFrame);
        public float GetAxis(string actionName) => states.TryGetValue(actionName, out var s) ? s.axis : 0f;

        // Test hooks (no Rewired counterpart). A press or release counts as Down/Up during the current frame and the next one Engine.Step runs.
        public void SetButton(string actionName, bool pressed)
        {
            var s = State(actionName);
            if (s.held == pressed) return;
            s.held = pressed;
            if (pressed) s.downFrame = Time.frameCount; else s.upFrame = Time.frameCount;
        }

        public void SetAxis(string actionName, float value) => State(actionName).axis = value;
        public void ClearInput() => states.Clear();
    }
}
