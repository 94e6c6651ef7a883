// Stand-in for BehaviorDesigner's SharedVariable and SharedVariable<T>: named variables that hold their value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable
    {
        [UnityEngine.SerializeField] string mName;
        public string Name { get => mName; set => mName = value; }
        public bool IsShared { get; set; }
        public bool IsGlobal { get; set; }
        public abstract object GetValue();
        public abstract void SetValue(object value);
        public abstract Type ValueType { get; }
        internal SharedVariable Copy() => (SharedVariable)MemberwiseClone();

        static Dictionary<Type, Type> byValueType;

        // Makes a variable for a value whose tree variable was never declared, typed after the Shared* class whose value type fits.
        internal static SharedVariable Create(string name, object value)
        {
            if (byValueType == null)
            {
                byValueType = new Dictionary<Type, Type>();
                foreach (var t in typeof(SharedVariable).Assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(SharedVariable).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null).OrderBy(t => t.FullName))
                {
                    var vt = ((SharedVariable)Activator.CreateInstance(t)).ValueType;
                    if (!byValueType.ContainsKey(vt) || t.IsPublic && !byValueType[vt].IsPublic) byValueType[vt] = t;
                }
            }
            Type found = null;
            for (var vt = value?.GetType(); vt != null && found == null; vt = vt.BaseType) byValueType.TryGetValue(vt, out found);
            var v = found != null && found != typeof(SharedUntyped) ? (SharedVariable)Activator.CreateInstance(found) : new SharedUntyped();
            v.Name = name;
            v.SetValue(value);
            return v;
        }

        // Finds, sets or adds the named variable in a tree's or the global list.
        internal static void Assign(List<SharedVariable> list, string name, object value)
        {
            int i = list.FindIndex(x => x.Name == name);
            if (value is SharedVariable sv) { sv.Name = name; if (i >= 0) list[i] = sv; else list.Add(sv); return; }
            if (i < 0) list.Add(Create(name, value));
            else if (list[i] is SharedUntyped && value != null) list[i] = Create(name, value);
            else list[i].SetValue(value);
        }
    }

    [Serializable]
    public abstract class SharedVariable<T> : SharedVariable
    {
        [UnityEngine.SerializeField] protected T mValue;
        public virtual T Value { get => mValue; set => mValue = value; }
        public override Type ValueType => typeof(T);
        public override object GetValue() => Value;
        public override void SetValue(object value)
        {
            if (value == null) Value = default;
            else if (value is T t) Value = t;
            else Value = (T)Convert.ChangeType(value, typeof(T).IsEnum ? Enum.GetUnderlyingType(typeof(T)) : typeof(T));
        }
        public override string ToString() => Value == null ? "(null)" : Value.ToString();
    }

    // Holds a value set by name before its type is known (a null); replaced by a typed variable on the first non-null value.
    [Serializable]
    internal class SharedUntyped : SharedVariable<object> { }
}
