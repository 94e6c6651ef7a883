/*
 * Activates the listed objects one by one, with end-of-frame waits around each so they switch on
 * over successive frames.
 */
using UnityEngine;
using System.Collections;

public class DelayedEnabler : MonoBehaviour {
    public GameObject[] gameObjects;
    public float delay;

    IEnumerator Start() {
        // The first object waits at least one frame before it is activated.
        yield return new WaitForEndOfFrame();
        foreach (var go in gameObjects) {
            yield return new WaitForEndOfFrame();
            go.SetActive(true);
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
    }
}
