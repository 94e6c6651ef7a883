// Stand-in for Opsive's SchedulerBase/Scheduler/ScheduledEventBase: delayed calls run once by a hidden scheduler object's Update (or FixedUpdate) when Time.time reaches their end time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.Shared.Game
{
    public class ScheduledEventBase
    {
        internal Delegate m_Action;
        internal object[] m_Args;
        public float EndTime { get; internal set; }
        public bool Active { get; internal set; } = true;
        public bool Fixed { get; internal set; }
        public virtual void Invoke() { Active = false; m_Action.DynamicInvoke(m_Args); }
    }

    public class ScheduledEvent : ScheduledEventBase { }

    public class SchedulerBase : MonoBehaviour
    {
        static SchedulerBase s_Instance;
        readonly List<ScheduledEventBase> m_Events = new List<ScheduledEventBase>();

        static SchedulerBase Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("Scheduler");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    s_Instance = go.AddComponent<Scheduler>();
                    DontDestroyOnLoad(go);
                }
                return s_Instance;
            }
        }

        protected virtual void Awake() { if (s_Instance == null) s_Instance = this; }
        protected virtual void OnDestroy() { if (s_Instance == this) s_Instance = null; }

        static ScheduledEventBase Add(float delay, Delegate action, bool fixedUpdate, params object[] args)
        {
            var e = new ScheduledEvent { m_Action = action, m_Args = args, EndTime = Time.time + delay, Fixed = fixedUpdate };
            Instance.m_Events.Add(e);
            return e;
        }

        public static ScheduledEventBase Schedule(float delay, Action action) => Add(delay, action, false);
        public static ScheduledEventBase Schedule<T1>(float delay, Action<T1> action, T1 arg1) => Add(delay, action, false, arg1);
        public static ScheduledEventBase Schedule<T1, T2>(float delay, Action<T1, T2> action, T1 arg1, T2 arg2) => Add(delay, action, false, arg1, arg2);
        public static ScheduledEventBase Schedule<T1, T2, T3>(float delay, Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3) => Add(delay, action, false, arg1, arg2, arg3);
        public static ScheduledEventBase ScheduleFixed(float delay, Action action) => Add(delay, action, true);
        public static ScheduledEventBase ScheduleFixed<T1>(float delay, Action<T1> action, T1 arg1) => Add(delay, action, true, arg1);
        public static ScheduledEventBase ScheduleFixed<T1, T2>(float delay, Action<T1, T2> action, T1 arg1, T2 arg2) => Add(delay, action, true, arg1, arg2);

        public static void Cancel(ScheduledEventBase scheduledEvent)
        {
            if (scheduledEvent == null) return;
            scheduledEvent.Active = false;
            if (s_Instance != null) s_Instance.m_Events.Remove(scheduledEvent);
        }

        void Update() => Run(false);
        void FixedUpdate() => Run(true);

        void Run(bool fixedUpdate)
        {
            foreach (var e in m_Events.ToArray())
            {
                if (!e.Active) { m_Events.Remove(e); continue; }
                if (e.Fixed != fixedUpdate || e.EndTime > Time.time) continue;
                m_Events.Remove(e);
                try { e.Invoke(); }
                catch (System.Reflection.TargetInvocationException ex) { Engine.Report(ex.InnerException); }
                catch (Exception ex) { Engine.Report(ex); }
            }
        }
    }

    public class Scheduler : SchedulerBase { }
}
