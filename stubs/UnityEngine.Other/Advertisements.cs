// Stand-in for Unity Ads (UnityEngine.Advertisements). No ad service exists here: no placement is ever ready and Show shows nothing.
// Only a test's own calls (TestSetReady, TestReportResult) make a placement ready or report a watched ad to the listeners.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public enum PlacementState { Ready, NotAvailable, Disabled, Waiting, NoFill }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback { get; set; }
        public string gamerSid { get; set; }
    }

    public static class Advertisement
    {
        static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();
        static readonly HashSet<string> ready = new HashSet<string>();
        static readonly Dictionary<string, ShowOptions> showing = new Dictionary<string, ShowOptions>();

        /// <summary>Placements that Show was asked to show while a test had made them ready (stand-in only).</summary>
        public static readonly List<string> ShownPlacements = new List<string>();

        public static bool isInitialized { get; private set; }
        public static bool isSupported => true;
        public static bool isShowing => showing.Count > 0;
        public static bool debugMode { get; set; }
        public static string version => "3.7.5";
        public static string gameId { get; private set; }
        public static bool testMode { get; private set; }

        public static void Initialize(string gameId) => Initialize(gameId, false);
        public static void Initialize(string gameId, bool testMode) { Advertisement.gameId = gameId; Advertisement.testMode = testMode; isInitialized = true; }
        public static void AddListener(IUnityAdsListener listener) { if (listener != null && !listeners.Contains(listener)) listeners.Add(listener); }
        public static void RemoveListener(IUnityAdsListener listener) => listeners.Remove(listener);

        public static bool IsReady() => IsReady("rewardedVideo");
        public static bool IsReady(string placementId) => isInitialized && placementId != null && ready.Contains(placementId);
        public static PlacementState GetPlacementState(string placementId) => IsReady(placementId) ? PlacementState.Ready : PlacementState.NotAvailable;

        public static void Show() => Show("rewardedVideo", null);
        public static void Show(ShowOptions showOptions) => Show("rewardedVideo", showOptions);
        public static void Show(string placementId) => Show(placementId, null);
        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (!IsReady(placementId))
            {
                foreach (var l in listeners.ToArray()) l.OnUnityAdsDidError("Placement " + placementId + " is not ready");
                showOptions?.resultCallback?.Invoke(ShowResult.Failed);
                return;
            }
            ready.Remove(placementId);
            showing[placementId] = showOptions;
            ShownPlacements.Add(placementId);
            foreach (var l in listeners.ToArray()) l.OnUnityAdsDidStart(placementId);
        }

        /// <summary>Test hook: makes a placement ready and tells the listeners, as the ad network would once an ad has loaded.</summary>
        public static void TestSetReady(string placementId)
        {
            ready.Add(placementId);
            foreach (var l in listeners.ToArray()) l.OnUnityAdsReady(placementId);
        }

        /// <summary>Test hook: reports the end of a shown ad (as if the player watched or skipped it) to the listeners.</summary>
        public static void TestReportResult(string placementId, ShowResult result)
        {
            showing.TryGetValue(placementId, out var options);
            showing.Remove(placementId);
            foreach (var l in listeners.ToArray()) l.OnUnityAdsDidFinish(placementId, result);
            options?.resultCallback?.Invoke(result);
        }

        /// <summary>Test hook: forgets listeners, readiness and shown ads.</summary>
        public static void TestReset()
        {
            listeners.Clear(); ready.Clear(); showing.Clear(); ShownPlacements.Clear();
            isInitialized = false; gameId = null; testMode = false;
        }
    }
}
