/*
 * One row in the Twitch permission list. OnInit looks up the feature for the row's permissions and
 * caches its chat-command or bits-donation trigger. RefreshViews shows the feature's name, its
 * trigger text and the current role toggles. Each toggle callback writes its role or enabled flag
 * straight into the permissions object, and SavePermissions persists them.
 */
using UnityEngine;
using UnityEngine.UI;
using TwitchConnect;

namespace almost
{
    public class TwitchPermissionHolder : ItemHolder<TwitchViewerPermissions>
    {
        public Text featureName;
        public Text featureCommand;
        public Text featureDesc;
        public Toggle enabledToggle;
        public Toggle[] pToggles;

        /// <summary>
        /// Cached in OnInit, before the base call, so RefreshViews can read them.
        /// </summary>
        private Feature feature;
        private Trigger_ChatCommand command;
        private Trigger_BitsDonation donation;

        public override void OnInit(ListAdapter<TwitchViewerPermissions> listAdapter, TwitchViewerPermissions item)
        {
            // The feature must exist for this ID; every later access assumes a non-null result.
            feature = TwitchManager.instance.GetFeature(item.featureID);

            // If a feature has several triggers of one kind, the last one found is kept.
            for (int i = 0; i < feature.triggers.Count; i++)
            {
                Trigger t = feature.triggers[i];
                if (t is Trigger_ChatCommand)
                    command = (t as Trigger_ChatCommand);
                if (t is Trigger_BitsDonation)
                    donation = (t as Trigger_BitsDonation);
            }

            base.OnInit(listAdapter, item);
        }

        public override void RefreshViews()
        {
            base.RefreshViews();

            featureName.text = feature.name.ToUpper();
            // A chat command is shown with a leading "#"; a bits trigger shows its range, for
            // example "100 - 500 Bits".
            if (command != null)
                featureCommand.text = "#" + command.command;
            else if (donation != null)
                featureCommand.text = donation.minimumBitsAmount.ToString() + " - " + donation.maximumBitsAmount.ToString() + " Bits";
            else
                featureCommand.gameObject.SetActive(false);
            featureDesc.text = feature.description;

            // The toggles are wired by array position: broadcaster, moderator, VIP, subscriber,
            // viewer. pToggles needs at least five entries.
            pToggles[0].isOn = item.IsBroadcaster;
            pToggles[1].isOn = item.IsModerator;
            pToggles[2].isOn = item.IsVip;
            pToggles[3].isOn = item.IsSubscriber;
            pToggles[4].isOn = item.IsViewer;
            enabledToggle.isOn = item.IsEnabled;
        }

        /// <summary>
        /// Each handler changes the shared permissions object in memory; the change is saved only
        /// through SavePermissions.
        /// </summary>
        public void OnBroadcaster(bool isOn)
        {
            item.IsBroadcaster = isOn;
        }
        public void OnMod(bool isOn)
        {
            item.IsModerator = isOn;
        }
        public void OnVIP(bool isOn)
        {
            item.IsVip = isOn;
        }
        public void OnSub(bool isOn)
        {
            item.IsSubscriber = isOn;
        }
        public void OnViewer(bool isOn)
        {
            item.IsViewer = isOn;
        }

        public void OnTurnOn(bool isOn)
        {
            item.IsEnabled = isOn;
        }
    }
}
