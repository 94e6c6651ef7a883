/*
 * Pays a cash reward through an optional rewarded video ad, with every step carried by
 * MessageDispatcher messages. "multiplyCashAd" stores the pending amount and asks AdManager to
 * show the ad matching adID. If no ad can be shown, the base amount is paid at once. Otherwise the
 * later ad result decides the payout: "rewardedAdFinished" pays double and "rewardedAdFailed" pays
 * the base amount. Each payout sends "showNotification" and "onMakeMoney", then clears the pending
 * cash.
 */
using almost.WF;
using com.ootii.Messages;
using UnityEngine;
using almost;

public class AdRewardsTracker : MonoBehaviour
{
    public string adID;
    /// <summary>
    /// Amount waiting for an ad result; 0 means nothing is owed.
    /// </summary>
    private long cash;

    private void OnEnable()
    {
        MessageDispatcher.AddListener("multiplyCashAd", OnMultiplyCash);
        MessageDispatcher.AddListener("rewardedAdFailed", OnAdFailed);
        MessageDispatcher.AddListener("rewardedAdFinished", OnAdFinished);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("multiplyCashAd", OnMultiplyCash);
        MessageDispatcher.RemoveListener("rewardedAdFailed", OnAdFailed);
        MessageDispatcher.RemoveListener("rewardedAdFinished", OnAdFinished);
    }

    private void OnAdFinished(IMessage rMessage)
    {
        // Results carry an ad ID string, and results for other IDs are ignored here.
        if ((string)rMessage.Data != adID)
            return;

        // A finish with nothing pending pays nothing; e.g. 500 pending pays 1000.
        if (cash < 1)
            return;

        MessageDispatcher.SendMessage(this, "showNotification", "You've just doubled your money & earned $" + (cash * 2).ToString() + "!");
        MessageDispatcher.SendMessage(this, "onMakeMoney", (cash * 2));

        cash = 0;
    }

    private void OnAdFailed(IMessage rMessage)
    {
        if ((string)rMessage.Data != adID)
            return;

        MessageDispatcher.SendMessage(this, "showNotification", "The video ad was interrupted prematurely. You've received $" + cash.ToString() + "!");
        MessageDispatcher.SendMessage(this, "onMakeMoney", cash);

        cash = 0;
    }

    private void OnMultiplyCash(IMessage rMessage)
    {
        // The data must be a boxed long, or the cast throws.
        this.cash = (long)rMessage.Data;

        if (Singleton<AdManager>.Instance.ShowAd(adID))
        {
            print("shown ad");
            return;
        }

        MessageDispatcher.SendMessage(this, "showNotification", "No video ads were available. You've received $" + cash.ToString() + "!");
        MessageDispatcher.SendMessage(this, "onMakeMoney", cash);
        cash = 0;
    }
}
