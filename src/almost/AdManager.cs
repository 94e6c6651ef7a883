using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using com.ootii.Messages;

namespace almost
{
    public class AdManager : Singleton<AdManager>, IUnityAdsListener
    {
        string gameId = "YOUR_GAME_ID";
        public bool testMode = true;

        // Placement names for Unity Ads. The names MUST match the Placements defined in your Unity Ads project.
        public string myPlacementId = "rewardedVideo";

        private bool rewardedReady;
        public bool RewardedAdReady { get { return rewardedReady; } }


        void Start()
        {
            // Ads are initialized before this listener is registered, so readiness arrives later
            // through OnUnityAdsReady, not from this call.
            Advertisement.Initialize(gameId, testMode);
            Advertisement.AddListener(this);
        }
        /// <summary>
        /// show an ad
        /// </summary>
        /// <param name="placementId">rewardedVideo</param>
        /// <returns></returns>
        public bool ShowAd(string placementId)
        {
            // When the ad is not ready, this returns false without showing anything, so callers
            // can tell that nothing played.
            if (!Advertisement.IsReady(placementId))
            {
                Debug.Log("Ad ID: " + placementId + " not ready!");
                return false;
            }

            Advertisement.Show(placementId);
            return true;
        }

        public void OnAdReady(bool isReady)
        {
            // This keeps the last reported state. A message goes out only when the ad becomes
            // ready, so listeners get no "not ready" message.
            rewardedReady = isReady;
            if (isReady)
            {
                MessageDispatcher.SendMessage("rewardedAdReady", myPlacementId);
            }
        }

        public void OnUnityAdsReady(string placementId)
        {
            // The callback is handled in a coroutine that waits a tenth of a second before it
            // acts.
            StartCoroutine(UnityAdsReady(placementId));
        }
        IEnumerator UnityAdsReady(string placementId)
        {
            yield return new WaitForSeconds(0.1f);
            // If the ready Placement is rewarded, activate the button: 
            if (placementId == myPlacementId)
            {
                OnAdReady(true);
            }
        }

        public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
        {
            StartCoroutine(AdsDidFinish(placementId, showResult));
        }

        IEnumerator AdsDidFinish(string placementId, ShowResult showResult)
        {
            yield return new WaitForSeconds(0.1f);

            System.GC.Collect();
            // Define conditional logic for each ad completion status:
            if (showResult == ShowResult.Finished)
            {
                // Reward the user for watching the ad to completion.
                MessageDispatcher.SendMessage(this, "rewardedAdFinished", placementId, 0);
            }
            else if (showResult == ShowResult.Skipped)
            {
                // Do not reward the user for skipping the ad.
                MessageDispatcher.SendMessage(this, "rewardedAdFailed", placementId, 0);
            }
            else if (showResult == ShowResult.Failed)
            {
                // Failed is reported the same as Skipped. Only Finished sends rewardedAdFinished.
                MessageDispatcher.SendMessage(this, "rewardedAdFailed", placementId, 0);
            }

            // After any result, readiness is asked again, so RewardedAdReady shows whether another
            // ad has loaded.
            OnAdReady(Advertisement.IsReady(myPlacementId));
        }

        public void OnUnityAdsDidError(string message)
        {
        }

        public void OnUnityAdsDidStart(string placementId)
        {
            // Optional actions to take when the end-users triggers an ad.
        }
    }

}
