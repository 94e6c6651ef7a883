/*
 * Adjusts physics timing from measured frame rate: two seconds after start and then every 0.25 s
 * it reads Graphy's average FPS, picks a PhysSetting and applies its fixed timestep, maximum delta
 * time and solver iterations.
 */
using Tayx.Graphy;
using UnityEngine;

public class PhysicsOptimizer : MonoBehaviour
{
    public PhysSetting[] settings;
    public PhysSetting current;
    public bool reuseCollisionCallbacks;
    // Start is called before the first frame update
    void Start()
    {
        Physics.reuseCollisionCallbacks = reuseCollisionCallbacks;
        current = settings[0];

        InvokeRepeating("CheckPerformance", 2, 0.25f);
    }

    void CheckPerformance() {
        var frames = GraphyManager.Instance.AverageFPS;
        var c = settings[0];
        current = c;
        // Picks the last entry, in array order, whose framerate is below the FPS, defaulting to
        // the first; thresholds 0, 30, 60 at 45 FPS choose 30.
        for (int i = 0; i < settings.Length; i++)
        {
            var cs = settings[i];
            if (cs.framerate < frames)
            {
                c = cs;
                current = cs;
            }
        }
        // Settings apply only when the iteration count differs from the current one.
        if (Physics.defaultSolverIterations != c.iterations)
        {
            Time.fixedDeltaTime = c.timeStep;
            Time.maximumDeltaTime = c.maxTimeStep;
            Physics.defaultSolverIterations = c.iterations;
        }
        
    }
}

[System.Serializable]
public class PhysSetting {
    public float framerate;
    public float timeStep;
    public float maxTimeStep;
    public int iterations;
}
