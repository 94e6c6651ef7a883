/*
 * Final load step that destroys the preloader's parent object, and with it this step and its
 * siblings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace almost
{
    public class DestroyPreloaderStep : LoadStep
    {
        public string sceneName;
        public override void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
        {
            base.BeginLoading(onProgressChangedCallback, onFinisehdLoadingCallback);
            // Unity defers the destroy to the end of the frame, and because this component sits
            // under that parent, it is removed along with it.
            Destroy(transform.parent.gameObject);
        }

        void UnloadScene()
        {
            Scene scene = SceneManager.GetSceneByName(sceneName);
            GameObject[] gameObjects = scene.GetRootGameObjects();
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(false);
            }
            StartCoroutine(UnloadRoutine(scene));
        }

        IEnumerator UnloadRoutine(Scene scene)
        {
            AsyncOperation asyncUnload = SceneManager.UnloadSceneAsync(scene);
            while (!asyncUnload.isDone)
            {
                Progress = asyncUnload.progress;
                yield return null;
            }
            Resources.UnloadUnusedAssets();
            GC.Collect();
            FinishLoading();
        }
    }
}
