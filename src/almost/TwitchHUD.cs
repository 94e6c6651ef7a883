/*
 * Lists the commands of whichever feature set was most recently switched on, falling back to the
 * "default" set from Twitcher. The connection, visibility and "FeatureSetChanged" events each end
 * in UpdateFeatureList, and that path passes through SetItems. SetItems rebuilds the rows and
 * tints them in a repeating color cycle.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using Opsive.Shared.Events;
using TwitchConnect;
using UnityEngine.UI;

namespace almost
{
    public class TwitchHUD : ListAdapter<Feature>
    {
        public GameObject parent;
        public Text message;
        public Image progress;
        public Color[] colors;

        List<Feature> activeFeatureSet;
        List<Feature> defaultSet;

        /// <summary>
        /// Declared with new, so this hides the base OnEnable; handlers are registered here and
        /// removed in OnDisable so a disabled HUD stops receiving them.
        /// </summary>
        public new void OnEnable()
        {
            EventHandler.RegisterEvent<bool>("OnConnected", OnConnected);
            EventHandler.RegisterEvent<bool>("ToggleTwitchHud", ToggleVisibility);
            EventHandler.RegisterEvent<List<Feature>, bool>("FeatureSetChanged", FeatureSetChanged);

            UpdateFeatureList();
        }

        public new void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>("OnConnected", OnConnected);
            EventHandler.UnregisterEvent<bool>("ToggleTwitchHud", ToggleVisibility);
            EventHandler.UnregisterEvent<List<Feature>, bool>("FeatureSetChanged", FeatureSetChanged);
        }

        public override void SetItems(List<Feature> data)
        {
            base.SetItems(data);
            for (int i = 0; i < holders.Count; i++)
            {
                // Colors repeat by row index: with three colors, rows 0 to 4 use colors 0, 1, 2,
                // 0, 1. colors needs at least one entry because the modulo divides by its length.
                var abID = i % colors.Length;
                (holders[i] as TwitchCommandHolder).text.color = colors[abID];
            }
        }

        void FeatureSetChanged(List<Feature> featureSet, bool isEnable)
        {
            if(isEnable)
            {
                activeFeatureSet = featureSet;
            }
            else
            {
                // Cleared only when the set going off is the one shown; turning off some other set
                // keeps the current list.
                if(activeFeatureSet == featureSet)
                {
                    activeFeatureSet = null;
                }
            }
            UpdateFeatureList();
        }

        void ToggleVisibility(bool isShow)
        {
            parent.SetActive(isShow && Singleton<Twitcher>.Instance.IsConnected);
        }

        void OnConnected(bool isConnected)
        {
            // Shown only when the overlay setting allows it and the client is connected.
            parent.SetActive(Singleton<Twitcher>.Instance.settings.showOverlay && isConnected);

            if(isConnected)
            {
                UpdateFeatureList();
            }
        }
    
        void UpdateFeatureList()
        {
            if(activeFeatureSet != null)
            {
                SetItems(activeFeatureSet);
                return;
            }

            // The default list is looked up on first need and cached for later fallbacks.
            if(defaultSet == null)
            {
                defaultSet = Singleton<Twitcher>.Instance.GetSet("default").features;
            }    
            SetItems(defaultSet);
            return;
        }
    }
}
