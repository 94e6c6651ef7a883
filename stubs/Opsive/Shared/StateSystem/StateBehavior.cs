// Stand-in for Opsive's StateBehavior/StateObject: the bases of components and objects that take state presets (none are applied here).
using UnityEngine;

namespace Opsive.Shared.StateSystem
{
    public class StateBehavior : MonoBehaviour
    {
        protected virtual void Awake() { }
        public virtual void StateChange() { }
    }

    public class StateObject
    {
        public virtual void StateChange() { }
    }
}
