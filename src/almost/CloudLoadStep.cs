/*
 * A load step that, as written, sets progress to 0.1 in BeginLoading and finishes right away. The
 * private handlers below cover a cloud sequence. Initialization moves progress to 0.5. A
 * successful load either resets AlmostCloud when its DoReset flag is set or passes its SaveData to
 * VSS. Both load completion and sign-in failure end the step.
 */
using UnityEngine;

using almost.WF;

namespace almost
{
    public class CloudLoadStep : LoadStep
    {
        public override void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
        {
            base.BeginLoading(onProgressChangedCallback, onFinisehdLoadingCallback);
            Progress = 0.1f;
            FinishLoading();
        }

        private void Cloud_OnSignedInChanged(bool arg0)
        {
            print("Signed in : " + arg0);
        }

        private void Cloud_OnInitializeComplete()
        {
            Progress = 0.5f;
        }

        private void Cloud_OnCloudLoadComplete(bool success)
        {
            if (success)
            {
                if(AlmostCloud.Instance.DoReset)
                {
                    print("reset data");
                    AlmostCloud.Instance.Reset();
                }
                else
                {
                    VSS.SetCloudData(AlmostCloud.Instance.SaveData);
                }                
                print("Cloud load complete");
            }
            else
            {
                print("Cloud load incomplete");
            }
            Progress = 1;
            FinishLoading();
        }

        private void Cloud_OnSignInFailed()
        {
            print("Cloud load failed");
            FinishLoading();
            // FinishLoading runs before DoReset is cleared, so anything that reads the flag during
            // FinishLoading still sees the old value.
            AlmostCloud.Instance.DoReset = false;
        }

        public override void FinishLoading()
        {
            base.FinishLoading();
        }
    }
}
