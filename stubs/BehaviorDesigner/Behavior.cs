// Stand-in for BehaviorDesigner's Behavior: the tree component's variables (set and read by name), its flags, enabling and events; it does not run a tree.
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    public abstract class Behavior : MonoBehaviour
    {
        [SerializeField] List<SharedVariable> variables = new List<SharedVariable>();
        [SerializeField] ExternalBehavior externalBehavior;
        readonly Dictionary<string, List<Delegate>> events = new Dictionary<string, List<Delegate>>();

        public bool StartWhenEnabled { get; set; } = true;
        public bool PauseWhenDisabled { get; set; }
        public bool RestartWhenComplete { get; set; }
        public bool ResetValuesOnRestart { get; set; }
        public bool LogTaskChanges { get; set; }
        public int Group { get; set; }
        public string BehaviorName { get; set; } = "Behavior";
        public TaskStatus ExecutionStatus { get; private set; } = TaskStatus.Inactive;

        public ExternalBehavior ExternalBehavior
        {
            get => externalBehavior;
            set
            {
                externalBehavior = value;
                if (value != null) foreach (var v in value.GetAllVariables()) SharedVariable.Assign(variables, v.Name, v.Copy());
            }
        }

        /// <summary>
        /// Unlike BehaviorDesigner, this only sets ExecutionStatus. No tree is started, so no task
        /// here gets OnStart or OnUpdate calls.
        /// </summary>
        public void EnableBehavior() => ExecutionStatus = TaskStatus.Running;
        public void DisableBehavior() => ExecutionStatus = TaskStatus.Inactive;
        public void DisableBehavior(bool pause) => ExecutionStatus = pause ? TaskStatus.Running : TaskStatus.Inactive;

        protected virtual void OnEnable() { if (StartWhenEnabled && ExecutionStatus == TaskStatus.Inactive) EnableBehavior(); }
        protected virtual void OnDisable() { if (!PauseWhenDisabled) DisableBehavior(); }

        public SharedVariable GetVariable(string name) => variables.Find(v => v.Name == name);
        public void SetVariable(string name, SharedVariable item) => SharedVariable.Assign(variables, name, item);
        public void SetVariableValue(string name, object value) => SharedVariable.Assign(variables, name, value);
        public List<SharedVariable> GetAllVariables() => variables;

        public void RegisterEvent(string name, System.Action handler) => Add(name, handler);
        public void RegisterEvent<T>(string name, System.Action<T> handler) => Add(name, handler);
        public void UnregisterEvent(string name, System.Action handler) => Remove(name, handler);
        public void UnregisterEvent<T>(string name, System.Action<T> handler) => Remove(name, handler);
        public void SendEvent(string name) { foreach (var d in Handlers(name)) if (d is System.Action a) a(); }
        public void SendEvent<T>(string name, T arg) { foreach (var d in Handlers(name)) if (d is System.Action<T> a) a(arg); else if (d is System.Action p) p(); }

        void Add(string name, Delegate d) { if (!events.TryGetValue(name, out var l)) events[name] = l = new List<Delegate>(); l.Add(d); }
        void Remove(string name, Delegate d) { if (events.TryGetValue(name, out var l)) l.Remove(d); }
        Delegate[] Handlers(string name) => events.TryGetValue(name, out var l) ? l.ToArray() : Array.Empty<Delegate>();
    }
}
