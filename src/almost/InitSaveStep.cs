/*
 * Load step that initializes VSS, waits 0.1 s, calls LoadData on mr, waits another 0.1 s and then
 * finishes, all in a coroutine started from BeginLoading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class InitSaveStep : LoadStep
    {
        public almost.WF.MR mr;
        public override void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
        {
            base.BeginLoading(onProgressChangedCallback, onFinisehdLoadingCallback);
            // The coroutine is started by its name string, so renaming WaitForUpdates breaks this
            // call.
            StartCoroutine("WaitForUpdates");
        }

        IEnumerator WaitForUpdates()
        {
            VSS.Initialize();
            yield return new WaitForSeconds(0.1f);
            mr.LoadData();
            yield return new WaitForSeconds(0.1f);
            FinishLoading();
        }
    }
}
