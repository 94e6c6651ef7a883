// Stand-in for BehaviorDesigner's ExternalBehavior: a tree asset whose variables a Behavior takes over when assigned.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class ExternalBehavior : ScriptableObject
    {
        [SerializeField] List<SharedVariable> variables = new List<SharedVariable>();
        public bool Initialized { get; private set; }
        /// <summary>
        /// Only sets the flag; BehaviorDesigner's Init also loads the tree's data.
        /// </summary>
        public void Init() => Initialized = true;
        public SharedVariable GetVariable(string name) => variables.Find(v => v.Name == name);
        public void SetVariable(string name, SharedVariable item) => SharedVariable.Assign(variables, name, item);
        public void SetVariableValue(string name, object value) => SharedVariable.Assign(variables, name, value);
        public List<SharedVariable> GetAllVariables() => variables;
    }
}
