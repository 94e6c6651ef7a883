// Stand-in for Opsive's StateManager: SetState records which named states are on for each object; no presets are applied.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.UltimateCharacterController.StateSystem
{
    public static class StateManager
    {
        static readonly Dictionary<GameObject, HashSet<string>> s_States = new Dictionary<GameObject, HashSet<string>>();

        public static void SetState(GameObject gameObject, string stateName, bool active)
        {
            if (gameObject == null || stateName == null) return;
            if (!s_States.TryGetValue(gameObject, out var states)) s_States[gameObject] = states = new HashSet<string>();
            if (active) states.Add(stateName); else states.Remove(stateName);
        }

        public static bool IsStateActive(GameObject gameObject, string stateName) => gameObject != null && s_States.TryGetValue(gameObject, out var states) && states.Contains(stateName);
        public static void DomainReset() => s_States.Clear();
    }
}
