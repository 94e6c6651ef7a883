// Stand-in for BehaviorDesigner's GlobalVariables: the variables every tree shares, made on first use.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class GlobalVariables : ScriptableObject
    {
        static GlobalVariables instance;
        [SerializeField] List<SharedVariable> variables = new List<SharedVariable>();

        /// <summary>
        /// Made empty on first use; BehaviorDesigner loads its global variables asset instead.
        /// </summary>
        public static GlobalVariables Instance => instance != null ? instance : instance = CreateInstance<GlobalVariables>();
        public SharedVariable GetVariable(string name) => variables.Find(v => v.Name == name);
        public void SetVariable(string name, SharedVariable item) => SharedVariable.Assign(variables, name, item);
        public void SetVariableValue(string name, object value) => SharedVariable.Assign(variables, name, value);
        public List<SharedVariable> GetAllVariables() => variables;
    }
}
