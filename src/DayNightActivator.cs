/*
 * Turns a set of GameObjects on or off from the sky manager's day and night events.
 * activateAtNight chooses which of the two phases enables them.
 */
using UnityEngine;

public class DayNightActivator:MonoBehaviour {
    public GameObject[] gameObjects;
    public bool activateAtNight;

    void Start() {
        // At daytime the objects are deactivated when activateAtNight is set and activated
        // otherwise. The night handler does the reverse.
        EnviroSkyMgr.instance.OnDayTime += new EnviroSkyMgr.isDay(() => { if (activateAtNight) { Deactivate(); } else {
                Activate();
            } 
});
        EnviroSkyMgr.instance.OnNightTime += new EnviroSkyMgr.isNightE(() => { if (!activateAtNight) { Deactivate(); } else {
                Activate();
            } 
});
        // The current state is applied at Start only when it is night. During the day the objects
        // keep their scene state until the next event.
        if(EnviroSkyMgr.instance.IsNight()) {
            if(!activateAtNight) {
                Deactivate();
            } else {
                Activate();
            }
        }
    }

    void Activate() {
        for (int i = 0; i < gameObjects.Length; i++) {
            gameObjects[i].SetActive(true);
        }
    }

    void Deactivate() {
        for (int i = 0; i < gameObjects.Length; i++) {
            gameObjects[i].SetActive(false);
        }
    }
}
