/*
 * Settings menu with two tabs: index 0 lists the GameSettings entries through SettingsListAdapter,
 * and index 1 shows the Rewired control mapper. activeIndex persists between openings, so Show
 * restores the last tab. Save and Defaults act only on the visible tab, and OnSave then hides the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

using Rewired.UI.ControlMapper;
using Opsive.Shared.Utility;
using Opsive.Shared.Events;

namespace almost
{
    public class SettingsWindow : MenuWindow
    {
        public GameSettings settings;
        public ToggleGroup tabGroup;

        public TabButton[] buttons;
        public SettingsListAdapter settingsList;
        public ControlMapper mapper;
        public GameObject controlsList;

        int activeIndex;
        const int controlIndex = 1;

        public void OnEnable()
        {
            // Links the mapper to the scene's Rewired InputManager each time the window is
            // enabled; buttons must hold at least two tabs.
            mapper.rewiredInputManager = FindObjectOfType<Rewired.InputManager>();

            buttons[0].Setup(0, "SETTINGS", OnTabChanged);
            buttons[1].Setup(1,"CONTROLS", OnTabChanged);
        }

        public void OnDisable()
        {
            mapper.CloseAllWindows();
        }

        public override void Show(Menu menu, bool isShow)
        {
            base.Show(menu, isShow);

            if (isShow)
            {
                tabGroup.NotifyToggleOn(buttons[activeIndex].GetComponent<Toggle>());
                OnTabChanged(activeIndex);
            }

        }
        public void OnTabChanged(int index)
        {
            activeIndex = index;
            // The list is refilled on every tab change, even when the controls tab hides it.
            settingsList.gameObject.SetActive(index != controlIndex);
            controlsList.SetActive(index == controlIndex);
            if (index == controlIndex)
                mapper.Open();

            settingsList.SetItems(settings.settings);
        }

        public void OnSave()
        {
            if (activeIndex == controlIndex)
            {
                Rewired.ReInput.userDataStore.Save();
            }
            else
            {
                EventHandler.ExecuteEvent<string, bool>("ShowMenuNotification", "APPLYING NEW SETTINGS", true);
                // Each holder must be a SettingsHolder; a holder whose value is unchanged raises
                // no event.
                foreach (var holder in settingsList.holders)
                    (holder as SettingsHolder).ApplySetting();
                EventHandler.ExecuteEvent<string, bool>("ShowMenuNotification", "APPLYING NEW SETTINGS", false);
            }

            // Both branches close the window through Show(menu, false).
            Show(menu, false);
        }

        public void OnDefaults()
        {
            if (activeIndex == controlIndex)
            {
                mapper.OnRestoreDefaults();
            }
            else
            {
                EventHandler.ExecuteEvent<string, bool>("ShowMenuNotification", "RESTORING DEFAULT SETTINGS", true);
                // Defaults are written and announced at once, then SetItems rebuilds the rows so
                // the holders show them; the window stays open.
                foreach (Setting item in settingsList.Data)
                    if (item.Index != item.defaultValue)
                    {
                        item.Index = item.defaultValue;
                        EventHandler.ExecuteEvent<Setting>("OnSettingChanged", item);
                    }
                settingsList.SetItems(settingsList.Data);
                EventHandler.ExecuteEvent<string, bool>("ShowMenuNotification", "APPLYING GAME SETTINGS", false);
            }
        }
    }
}
