/*
 * Runs the in-game computer screen: Boot takes a computer and the character using it, and ShutDown
 * releases both. Boot refuses a dead character, registers for the player death event and announces
 * that a computer is in use. It then fixes the frame rate at 60 with vSync off, shows the desktop,
 * and either opens the login screen or calls Login at once when the boot speed is zero or less,
 * before fading the canvas group in. ShutDown reverses these steps and hides the screens. While a
 * computer is held, Update follows its screen in world-space mode and shuts down on right click or
 * Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;
using Opsive.Shared.Game;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;

namespace almost
{
    public class HighOS : MonoBehaviour
    {
        public RectTransform screenPanel;
        public LoginScreen loginButton;
        public Desktop desktop;
        public CrashScreen crashScreen;
        public CanvasGroup cg;
        public bool worldSpace;

        public Setting vSync;

        protected Camera camera;

        protected bool isBooting;

        public Computer m_PC { get; set; }
        public GameObject m_Character { get; set; }

        public void Boot(Computer pc,GameObject character)
        {
            if (isBooting)
            {
                return;
            }

            // The character must carry a CharacterHealth component; a dead character cannot use
            // the computer.
            if (!character.GetComponent<CharacterHealth>().IsAlive())
            {
                return;
            }

            // Registered here and unregistered in ShutDown, so each Boot should be paired with one
            // ShutDown to keep the handlers balanced.
            EventHandler.RegisterEvent<GameObject, string, int>("OnPlayerDeath", OnPlayerDeath);
            EventHandler.ExecuteEvent("PCInUse",true);
     
            // Kills any fade still running from an earlier session before alpha is reset to zero
            // for the fade-in.
            DOTween.Kill(cg);
            cg.alpha = 0.0f;

            Application.targetFrameRate = 60;
            // These global settings stay in force until ShutDown sets the target frame rate back
            // to the platform default and restores vSync from the saved setting.
            QualitySettings.vSyncCount = 0;
            camera = Camera.main;
            isBooting = false;

            m_PC = pc;
            m_Character = character;
            desktop.SetBGR(m_PC.background);
            if (worldSpace)
            {
                // Only in world-space mode does the panel take the computer's screen size.
                screenPanel.sizeDelta = m_PC.screenSize;
            }
            this.gameObject.SetActive(true);
            desktop.Show(this);
            // A boot speed above zero is the loading bar's duration on the login screen; zero or
            // less skips the login screen.
            if (m_PC.bootSpeed > 0.0f)
            {
                loginButton.Show(this);
            }
            else
            {
                Login();
            }
            VirtualMouse.Instance.EnableMouse(true);

            cg.DOFade(1.0f,0.5f).OnComplete(delegate 
            {
                isBooting = false;
            });
            EventHandler.ExecuteEvent(m_Character,"OnCrossHairDisable",true);
            EventHandler.ExecuteEvent("PCInUse", true);
        }
        private void OnPlayerDeath(GameObject arg1, string arg2, int arg3)
        {
            // Clears the guard first because ShutDown returns early while it is set.
            isBooting = false;
            ShutDown();
        }
        public void Login()
        {
        }
        public void ShutDown()
        {
            if (isBooting)
            {
                return;
            }

            EventHandler.UnregisterEvent<GameObject, string, int>("OnPlayerDeath", OnPlayerDeath);
            isBooting = false;
            DOTween.Kill(cg);
            Application.targetFrameRate = -1;
            QualitySettings.vSyncCount = vSync.Value;
            // Without a computer, only the handler and the global settings are reset here, and the
            // screens are left as they are.
            if (m_PC == null)
            {
                return;
            }
            m_PC.StopInteracting(m_Character);
            m_PC = null;
            crashScreen.Hide();
            VirtualMouse.Instance.EnableMouse(false);
            // The object is deactivated only once the desktop's hide callback runs.
            desktop.Hide(delegate 
            {
                this.gameObject.SetActive(false);
            });
            loginButton.gameObject.SetActive(false);
            EventHandler.ExecuteEvent(m_Character, "OnCrossHairDisable", false);
            System.GC.Collect();
            // The in-use flag is cleared one second later rather than immediately.
            Opsive.Shared.Game.SchedulerBase.Schedule(1f, delegate
            {
                EventHandler.ExecuteEvent("PCInUse", false);
            });
        }
        private void OnMenuClosed()
        {
            SchedulerBase.Schedule(0.5f,delegate 
            {
                EventHandler.ExecuteEvent(m_Character,"OnCrossHairDisable",true);
                VirtualMouse.Instance.EnableMouse(true);
            });
        }
        private void Update()
        {
            if(m_PC==null)
            {
                return;
            }

            if(worldSpace)
            {
                // Copies the position and rotation every frame so the UI stays on the computer's
                // screen when it moves.
                transform.position = m_PC.screenTransform.position;
                transform.rotation = m_PC.screenTransform.rotation;
            }

            if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
            {
                ShutDown();
            }
        }
        public void ShowCrash(App app)
        {
            crashScreen.Show(app);
        }
    }
}
