/*
 * Load step that waits until the PlayerPrefs flag VariablesGot equals 1, which this class only
 * reads, and nudges its progress each frame while it waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class GetValuesStep : LoadStep
    {
        public string sceneName;
        public override void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
        {
            base.BeginLoading(onProgressChangedCallback, onFinisehdLoadingCallback);
            StartCoroutine("WaitForUpdates");
        }

        IEnumerator WaitForUpdates(){
            yield return new WaitForSeconds(0.1f);
            while(PlayerPrefs.GetInt("VariablesGot",0)!=1){
                // Progress grows by 0.005 per frame with no cap, so 100 frames of waiting add 0.5.
                Progress+=0.005f;
                yield return new WaitForEndOfFrame();
            }
            FinishLoading();

        }
    }
}
