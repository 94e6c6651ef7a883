/*
 * Runs the pause and title menu: four MenuButtons whose labels depend on whether this is the title
 * screen and whether a save exists, plus MenuWindows of which ShowWindow shows at most one. Show
 * switches the Rewired map rule sets between the UI and Game tags. It fades the buttons with
 * unscaled tweens, so they also run while time is stopped. While the menu is shown it listens for
 * controllers being added or removed, to switch between cursor and gamepad selection. The action
 * methods load, resume, open sections or quit, and each does nothing while DisableInput is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;
using Rewired.ControllerExtensions;
using Opsive.Shared.Events;
using DG.Tweening;

namespace almost
{
    public class Menu : MonoBehaviour
    {
        public bool isTitle;
        public TitleScreen title;
        public ToggleGroup toggleGroup;
        public MenuButton[] buttons;

        public MenuWindow[] windows;

        public GameObject EarlyAccess;

        private Player player;

        private bool quitting = false;
        public bool DisableInput { get; set; }
        private void OnEnable()
        {
            // While the menu is enabled, the loaded-slot event triggers LoadGame.
            EventHandler.RegisterEvent("OnLoadedSlot", LoadGame);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent("OnLoadedSlot", LoadGame);
        }

        public void Show(bool isShow, bool isTitle = false)
        {
            this.isTitle = isTitle;

            // The hardware cursor is always hidden; the ShowCursor event shows a cursor only when
            // no joystick is in use.
            Cursor.visible = false;

            RegisterControllerAdded(isShow);

            if (!IsJoystickConnected())
            {
                EventHandler.ExecuteEvent<bool>("ShowCursor", isShow);
            }

            if (isShow)
            {
                gameObject.SetActive(true);
                bool isNewGame = ASS.IsNewGame();
                // Label slots are fixed: index 0 starts or resumes, 1 loads or saves, 2 opens
                // options, 3 quits or returns to the title, so buttons needs at least four
                // entries.
                buttons[0].SetLabel(isNewGame ? "START GAME" : isTitle ? "RESUME AUTOSAVE" : "RESUME GAME");
                buttons[1].SetLabel(isTitle ? "LOAD GAME" : "SAVE/LOAD");
                buttons[2].SetLabel("OPTIONS");
                buttons[3].SetLabel(isTitle ? "QUIT" : "BACK TO TITLE");

                // -1 matches no window index, so every window hides.
                ShowWindow(-1);
                if (EarlyAccess)
                {
                    EarlyAccess.SetActive(true);
                }
                toggleGroup.allowSwitchOff = true;
                // Switch-off is allowed first so all toggles can be cleared and none appears
                // selected.
                toggleGroup.SetAllTogglesOff(true);

                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].cg.alpha = 0.0f;
                    // Title buttons wait an extra second, and each one starts 0.15 s after the
                    // previous; on the title, the fourth starts at 1.45 s. SetUpdate(true) makes
                    // the fade ignore the time scale.
                    buttons[i].cg.DOFade(1.0f, 0.3f).SetDelay((isTitle ? 1.0f : 0.0f) + i * 0.15f).SetUpdate(true);
                }
                // Find returns null when no rule set has the tag, so rule sets tagged UI and Game
                // must both exist.
                player.controllers.maps.mapEnabler.ruleSets.Find(item => item.tag == "UI").enabled = true;
                player.controllers.maps.mapEnabler.ruleSets.Find(item => item.tag == "Game").enabled = false;

                player.controllers.maps.mapEnabler.Apply();
            }
            else
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (i < buttons.Length - 1)
                    {
                        buttons[i].cg.DOFade(0.0f, 0.3f).SetDelay(i * 0.15f).SetUpdate(true);
                    }
                    else
                    {
                        // Only the last button's fade deactivates the menu, 0.3 s after its own
                        // delay ends.
                        buttons[i].cg.DOFade(0.0f, 0.3f).SetDelay(i * 0.15f).OnComplete(delegate 
                        {
                            gameObject.SetActive(false);
                        }).SetUpdate(true);
                    }
                }

                player.controllers.maps.mapEnabler.ruleSets.Find(item => item.tag == "UI").enabled = false;
                player.controllers.maps.mapEnabler.ruleSets.Find(item => item.tag == "Game").enabled = true;
                player.controllers.maps.mapEnabler.Apply();
            }
        }

        /// <summary>
        /// The keyboard is taken first, so a joystick is checked only when the keyboard property is
        /// null; otherwise the result is false.
        /// </summary>
        private bool IsJoystickConnected()
        {
            Player player = ReInput.players.GetPlayer(0);
            Controller controller = player.controllers.Keyboard;
            if (controller == null)
            {
                if (player.controllers.joystickCount > 0)
                {
                    controller = player.controllers.Joysticks[0];
                }
                else
                {
                    controller = player.controllers.Keyboard;
                }
            }

            if (controller.type == ControllerType.Joystick)
            {
                return true;
            }
            return false;
        }
        public void ShowWindow(int index)
        {
            if(EarlyAccess)
            {
                EarlyAccess.SetActive(false);
            }
            for (int i = 0; i < windows.Length; i++)
            {
                if (i == index)
                {
                    // Every window receives the menu reference, including the ones being hidden.
                    windows[i].Show(this, true);
                }
                else
                {
                    windows[i].Show(this, false);
                }
            }
        }

        public void LoadGame()
        {
            if (DisableInput)
            {
                return;
            }

            if (isTitle)
            {
                title.LaunchGame();
            }
            else
            {
                // Outside the title, loading hides the menu, clears all tweens and reloads the
                // loader scene, storing the target scene name under the LoadScene key.
                Show(false, false);
                DestroyEverything();
                PlayerPrefs.SetString("LoadScene", "WeedGameLoader");
                SceneManager.LoadScene("WeedGameLeak");
            }
        }
        public void ResumeGame()
        {
            if (DisableInput)
            {
                return;
            }

            ShowWindow(-1);
            if (isTitle)
            {
                title.LaunchGame();
                return;
            }

            EventHandler.ExecuteEvent("HideMain");
            Show(false, false);
        }
        public void ShowLoadSection()
        {
            if (DisableInput)
            {
                return;
            }

            ShowWindow(0);
            // Once a section is open, switch-off is disabled so that one toggle stays on.
            toggleGroup.allowSwitchOff = false;
        }

        public void ShowOptionsSection()
        {
            if (DisableInput)
            {
                return;
            }

            ShowWindow(1);
            toggleGroup.allowSwitchOff = false;
        }
        public void QuitGame()
        {
            if (DisableInput)
            {
                return;
            }

            // The quitting flag stops a second press from running the sequence again; nothing in
            // this class resets it.
            if (quitting)
            {
                return;
            }
            quitting = true;
            ShowWindow(-1);
            if (isTitle)
            {
                if (!Application.isEditor)
                {
                    // On the title, the process is ended directly outside the editor; inside the
                    // editor nothing further happens.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            else
            {
                // Time scale is set back to 1 before leaving for the title.
                Time.timeScale = 1.0f;
                RegisterControllerAdded(false);
                DestroyEverything();
                BackToTitle();
            }
        }
        private void BackToTitle()
        {
            if (DisableInput)
            {
                return;
            }

            PlayerPrefs.SetString("LoadScene", "WeedGameTitle");
            SceneManager.LoadScene("WeedGameLeak");
        }
        private void DestroyEverything()
        {
            // Kills all DOTween tweens before the scene change.
            DOTween.Clear(false);
        }
        private void OnControllerAdded(ControllerAssignmentChangedEventArgs args)
        {
            // Handles both added and removed controllers; with a joystick, it selects the first
            // button so gamepad navigation has a starting point.
            if (!IsJoystickConnected())
            {
                EventHandler.ExecuteEvent<bool>("ShowCursor", true);
            }
            else
            {
                EventHandler.ExecuteEvent<bool>("ShowCursor", false);
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
            }
        }
        private void RegisterControllerAdded(bool isRegister)
        {
            // The player is fetched on first use because Show can run before anything else sets
            // it.
            if (player == null)
            {
                player = ReInput.players.GetPlayer(0);
            }
            if (isRegister)
            {
                player.controllers.ControllerAddedEvent += OnControllerAdded;
                player.controllers.ControllerRemovedEvent += OnControllerAdded;
            }
            else
            {
                player.controllers.ControllerAddedEvent -= OnControllerAdded;
                player.controllers.ControllerRemovedEvent -= OnControllerAdded;
            }
        }
    }
}
