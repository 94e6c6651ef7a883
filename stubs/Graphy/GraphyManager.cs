// Stand-in for Graphy's singleton base and GraphyManager: the frame rate is measured from the engine's unscaled frame times (and can be set).
using UnityEngine;

namespace Tayx.Graphy.Utils
{
    public class G_Singleton<T> : MonoBehaviour where T : Component
    {
        static T instance;
        public static T Instance => instance != null ? instance : instance = FindObjectOfType<T>();
        protected virtual void Awake() { if (instance == null) instance = this as T; }
        protected virtual void OnDestroy() { if (instance == this as T) instance = null; }
    }
}

namespace Tayx.Graphy
{
    public class GraphyManager : Utils.G_Singleton<GraphyManager>
    {
        public int averageSamples = 200;
        float total;
        int samples;
        public float CurrentFPS { get; set; }
        public float AverageFPS { get; set; }

        void Update()
        {
            float dt = Time.unscaledDeltaTime;
            if (dt <= 0f) return;
            CurrentFPS = 1f / dt;
            if (samples >= averageSamples) { total = 0f; samples = 0; }
            total += CurrentFPS;
            samples++;
            AverageFPS = total / samples;
        }
    }
}
