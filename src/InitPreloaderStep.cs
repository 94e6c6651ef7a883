/*
 * Load step that clears the previous game: it destroys the almost.UI and InventorySequenceHelper
 * objects if present, unloads every loaded scene except WeedGameLoader, frees unused assets and
 * then reports completion. The scene light fades up alongside. Completion comes from the
 * coroutine, so it arrives frames after BeginLoading returns.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitPreloaderStep : LoadStep
{
    public Light sceneLight;
    private ScheduledEventBase seb;

    public override void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
    {
        base.BeginLoading(onProgressChangedCallback, onFinisehdLoadingCallback);

        var ui = FindObjectOfType<almost.UI>();
        if (ui != null && ui.gameObject != null)
        {
            Destroy(ui.gameObject);
        }

        var phoneApps = FindObjectOfType<almost.InventorySequenceHelper>();

        if (phoneApps != null && phoneApps.gameObject != null)
        {
            Destroy(phoneApps.gameObject);
        }

        // Runs on this component, so this object must stay alive until unloading is done.
        StartCoroutine(UnloadAllScenesExcept("WeedGameLoader"));

        // Intensity rises to 1.8 over 4 seconds after a 1 second delay, starting slowly and
        // speeding up.
        sceneLight.DOIntensity(1.8f, 4).SetDelay(1).SetEase(Ease.InCubic);
    }


    public override void FinishLoading()
    {
        if (seb != null)
        {
            SchedulerBase.Cancel(seb);
        }
        base.FinishLoading();
        System.GC.Collect();
    }

    private IEnumerator UnloadAllScenesExcept(string sceneName)
    {
        int c = SceneManager.sceneCount;
        // Counts down from the highest index because each awaited unload shrinks the scene list,
        // which would shift higher indices.
        for (int i = c - 1; i >= 0; i--)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.name != sceneName && scene.isLoaded)
            {

                var root = scene.GetRootGameObjects();
                if (root != null)
                {
                    foreach (var r in root)
                    {
                        if (r != null)
                        {

                            // Deactivating first stops the roots at once; Destroy only takes
                            // effect at the end of the frame.
                            r.SetActive(false);
                            Destroy(r);
                        }
                    }
                }

                var unload = SceneManager.UnloadSceneAsync(scene, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
                while (!unload.isDone) yield return null;
            }
        }
        // The short wait lets the frame-end destroys finish before unused assets are released.
        yield return new WaitForSeconds(0.1f);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        FinishLoading();
    }
}
