// Stand-in for Unity's ParticleSystem: playing state and module settings kept (modules are views onto the system, as in Unity); no particles are simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        [System.Serializable]
        internal class Data
        {
            public float duration = 5f, startLifetime = 5f, rateOverTime = 10f;
            public bool emissionEnabled = true;
            public Vector3 shapeScale = Vector3.one;
            public MeshRenderer meshRenderer;
            public List<Component> triggerColliders = new List<Component>();
        }
        [SerializeField] internal Data data = new Data();
        bool playing;

        public struct MainModule
        {
            readonly Data d;
            internal MainModule(Data d) { this.d = d; }
            public float duration { get => d.duration; set => d.duration = value; }
        }

        public struct ShapeModule
        {
            readonly Data d;
            internal ShapeModule(Data d) { this.d = d; }
            public Vector3 scale { get => d.shapeScale; set => d.shapeScale = value; }
            public MeshRenderer meshRenderer { get => d.meshRenderer; set => d.meshRenderer = value; }
        }

        public struct TriggerModule
        {
            readonly Data d;
            internal TriggerModule(Data d) { this.d = d; }
            public void AddCollider(Component collider) => d.triggerColliders.Add(collider);
        }

        public MainModule main => new MainModule(data);
        public ShapeModule shape => new ShapeModule(data);
        public TriggerModule trigger => new TriggerModule(data);
        public bool isPlaying => playing;
        public float startLifetime { get => data.startLifetime; set => data.startLifetime = value; }
        public bool enableEmission { get => data.emissionEnabled; set => data.emissionEnabled = value; }
        public float emissionRate { get => data.rateOverTime; set => data.rateOverTime = value; }

        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) p.playing = true; }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        /// <summary>
        /// stopBehavior is ignored, and only the playing flag is cleared.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Tree(withChildren)) p.playing = false; }
    }
}
