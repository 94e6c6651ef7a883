/*
 * Load step that loads one scene, either asynchronously with real progress or in a single blocking
 * call, and that a quality setting can skip. The async operation is public so that
 * ActivateScenesStep can set its scene activation later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace almost
{
    public class LoadSceneStep : LoadStep
    {
        public string sceneName;
        public Setting qualitySetting;
        public LoadSceneMode loadSceneMode;
        public AsyncOperation asyncLoad;
        public bool isAsync;
        public override void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
        {
            base.BeginLoading(onProgressChangedCallback, onFinisehdLoadingCallback);
            // With no setting the scene always loads, while a setting whose index is 0 or below
            // skips the scene and finishes at once.
            if (qualitySetting == null || qualitySetting.Index > 0)
            {
                StartCoroutine("LoadScene");
            }
            else
            {
                FinishLoading();
            }
        }

        IEnumerator LoadScene()
        {

            yield return new WaitForSeconds(0.1f);
            if (isAsync)
            {
                asyncLoad = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
                while (!asyncLoad.isDone)
                {
                    Progress = asyncLoad.progress;
                    yield return null;
                }

                FinishLoading();
            }
            else
            {
                // A synchronous load reports no progress, so the step shows halfway and lets a
                // frame end before the blocking load.
                Progress = 0.5f;
                yield return new WaitForEndOfFrame();
                SceneManager.LoadScene(sceneName, loadSceneMode);
                // Unity completes a LoadScene call on the following frame, so this wait comes
                // before the step reports that it is finished.
                yield return new WaitForEndOfFrame();

                FinishLoading();
            }
        }
    }
}
