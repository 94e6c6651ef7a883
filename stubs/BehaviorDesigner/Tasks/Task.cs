// Stand-in for BehaviorDesigner's Task, Action and Conditional: the lifecycle a tree calls on its tasks, with Owner, gameObject and coroutines run by the Owner.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        Behavior owner;
        readonly Dictionary<string, Coroutine> coroutines = new Dictionary<string, Coroutine>();

        public Behavior Owner
        {
            get => owner;
            set { owner = value; gameObject = value != null ? value.gameObject : null; }
        }
        public GameObject gameObject { get; set; }
        public Transform transform => gameObject != null ? gameObject.transform : null;
        public string FriendlyName { get; set; }
        public int ID { get; set; }
        public bool IsInstant { get; set; } = true;
        public bool Disabled { get; set; }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnLateUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnEnd() { }
        public virtual void OnPause(bool paused) { }
        public virtual void OnConditionalAbort() { }
        public virtual float GetPriority() => 0f;
        public virtual float GetUtility() => 0f;
        public virtual void OnBehaviorRestart() { }
        public virtual void OnBehaviorComplete() { }
        public virtual void OnReset() { }
        public virtual void OnDrawGizmos() { }
        public virtual void OnDrawGizmosSelected() { }
        public virtual string OnDrawNodeText() => string.Empty;
        public virtual void OnCollisionEnter(Collision collision) { }
        public virtual void OnCollisionExit(Collision collision) { }
        public virtual void OnTriggerEnter(Collider other) { }
        public virtual void OnTriggerExit(Collider other) { }
        public virtual void OnCollisionEnter2D(Collision2D collision) { }
        public virtual void OnCollisionExit2D(Collision2D collision) { }
        public virtual void OnTriggerEnter2D(Collider2D other) { }
        public virtual void OnTriggerExit2D(Collider2D other) { }

        protected T GetComponent<T>() => gameObject.GetComponent<T>();
        protected Component GetComponent(System.Type type) => gameObject.GetComponent(type);
        protected bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        protected GameObject GetDefaultGameObject(GameObject go) => go == null ? gameObject : go;

        protected Coroutine StartCoroutine(IEnumerator routine) => Owner.StartCoroutine(routine);
        protected Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        protected Coroutine StartCoroutine(string methodName, object value)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return null;
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return coroutines[methodName] = Owner.StartCoroutine(routine);
        }
        protected void StopCoroutine(Coroutine routine) => Owner.StopCoroutine(routine);
        protected void StopCoroutine(string methodName) { if (coroutines.TryGetValue(methodName, out var c)) { Owner.StopCoroutine(c); coroutines.Remove(methodName); } }
        protected void StopAllCoroutines() { foreach (var c in coroutines.Values) Owner.StopCoroutine(c); coroutines.Clear(); }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    public abstract class ParentTask : Task
    {
        public List<Task> children = new List<Task>();
    }

    public abstract class Decorator : ParentTask { }
}
