/*
 * Load step that activates the scenes that earlier LoadSceneStep entries loaded asynchronously,
 * waits one frame and then reports itself finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace almost
{
    public class ActivateScenesStep : LoadStep
    {
        public string sceneName;
        public LoadSceneStep[] scenes;
        public override void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
        {
            base.BeginLoading(onProgressChangedCallback, onFinisehdLoadingCallback);
            // The coroutine is started by its method name, so renaming ActivateScenes means
            // changing this string too.
            StartCoroutine("ActivateScenes");
        }

        IEnumerator ActivateScenes()
        {
            Debug.Log("activating Scenes");
            foreach (LoadSceneStep step in scenes)
            {
                // Each listed step must already have started an async load, because asyncLoad is
                // null until it does.
                step.asyncLoad.allowSceneActivation = true;
            }
            yield return new WaitForEndOfFrame();
            FinishLoading();
        }
    }
}
