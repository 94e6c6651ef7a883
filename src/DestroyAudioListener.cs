/*
 * Removes the assigned AudioListener component at Start. One second later it logs the layer and
 * name of the first LuxWater water volume found.
 */
using LuxWater;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DestroyAudioListener : MonoBehaviour {
    public string sceneName;
    public AudioListener audioListener;

    void Start() {
        Destroy(audioListener);
        Invoke("FindVolume", 1);
        
    }

    void FindVolume() {
        var res = FindObjectOfType<LuxWater_WaterVolume>();
        Debug.LogError(res.gameObject.layer + " Water volume " + res.name);
    }

    /// <summary>
    /// Deactivates every root object of the scene named by sceneName and then unloads that scene.
    /// </summary>
    void UnloadScene() {
        var scene = SceneManager.GetSceneByName(sceneName);
        var root = scene.GetRootGameObjects();
        if (root != null) {
            foreach (var obj in root) {
                obj.SetActive(false);
            }
        }
        SceneManager.UnloadScene(scene);
    }

    void LinkSky() {

    }

}
