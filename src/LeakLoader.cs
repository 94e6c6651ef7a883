/*
 * On start, clears every loaded scene except the one named "WeedGameLeak" and frees unused assets.
 * It then loads the scene named under the "LoadScene" preference, or "WeedGameLoader" when that
 * key is absent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LeakLoader : MonoBehaviour
{
    void Start()
    {
        UnloadAllScenesExcept("WeedGameLeak");

        string sceneName = PlayerPrefs.GetString("LoadScene", "WeedGameLoader");
        // LoadScene in its default single mode replaces every scene still loaded, including the
        // one kept above.
        SceneManager.LoadScene(sceneName);
    }

    void UnloadAllScenesExcept(string sceneName)
    {
        int sceneCount = SceneManager.sceneCount;
        // Counts down so that unloading a scene cannot shift the indices still to be visited.
        for (int i = sceneCount - 1; i >= 0; i--)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (scene.name != sceneName)
            {
                GameObject[] rootObjects = scene.GetRootGameObjects();

                if (rootObjects != null)
                {
                    foreach (GameObject obj in rootObjects)
                    {
                        if (obj != null)
                        {
                            obj.SetActive(false);

                            Destroy(obj);
                        }
                    }
                }
                SceneManager.UnloadScene(scene);
            }
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
