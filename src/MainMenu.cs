/*
 * A pause menu driven by Rewired player 0. The Main Menu button toggles it unless a PC is in use,
 * Quick Save saves through ASS.AutoSave, and Quick Load switches scenes. Showing it caps the frame
 * rate, fades the CanvasGroup in on unscaled time, then freezes time and optionally autosaves.
 * Hiding it restores time, vSync and look input and fades out. The inProgress and savingInProgress
 * flags keep a show, a hide and a save from overlapping. Other code reaches it through the
 * HideMain, PCInUse, OnGameReady and ShowMenuNotification events.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;
using Opsive.Shared.Events;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Opsive.Shared.Game;

using Opsive.UltimateCharacterController.Integrations.Rewired;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using almost;

public class MainMenu : MonoBehaviour
{

    public GameObject menuParent;
    public Menu menu;
    public Image bgr;
    public CanvasGroup cg;

    public Image blurImage;
    public Image lqImage;
    private Material ScreenBlurLayer;
    private Player m_Player;

    public bool isShown;
    bool pcInUse;
    bool inProgress;

    public  Setting setting;
    public  Setting vSync;

    public Text autoSave;
    public Setting autoSaveSetting;
    bool savingInProgress;
    private void Awake()
    {
        m_Player = ReInput.players.GetPlayer(0);
        // Without a background image, Blur falls back to the private noblur field.
        if (bgr != null) ScreenBlurLayer = bgr.material;
    }


    private void OnEnable()
    {
        EventHandler.RegisterEvent("HideMain", Hide);
        EventHandler.RegisterEvent<bool>("PCInUse", PCInUse);
        EventHandler.RegisterEvent("OnGameReady", UncapFrames);
        EventHandler.RegisterEvent<string,bool>("ShowMenuNotification", ShowNotification);
    }

    private void OnDisable()
    {
        EventHandler.UnregisterEvent("HideMain", Hide);
        EventHandler.UnregisterEvent<bool>("PCInUse", PCInUse);
        EventHandler.UnregisterEvent("OnGameReady", UncapFrames);
        EventHandler.UnregisterEvent<string,bool>("ShowMenuNotification", ShowNotification);
    }

    private void PCInUse(bool isInUse)
    {
        pcInUse = isInUse;
    }

    private void Update()
    {
        // All menu shortcuts are ignored while a save notification is up.
        if (savingInProgress) return;

        if (m_Player.GetButtonDown("Main Menu"))
        {
            // While a PC is in use the button can only close an open menu, never open one.
            if (!pcInUse || isShown)
            {
                if (isShown)
                {
                    Hide();
                }
                else
                {
                    MasterAudio.PlaylistController.InstanceByName("BGR").TriggerPlaylistClip("Menu");
                    Show();
                }
            }
        }

        if (m_Player.GetButtonDown("Quick Save"))
        {
            // Saving is refused on the title menu or at a PC; the flag blocks input until the
            // scheduled callback about one second later hides the notification.
            if (!pcInUse && !menu.isTitle)
            {
                savingInProgress = true;
                ShowNotification("SAVING YOUR PROGRESS",true);
                

                ASS.AutoSave();
                Scheduler.Schedule(1f /* delay */, () =>
                {
                    ShowNotification("SAVING YOUR PROGRESS",false);
                    savingInProgress = false;
                });
            }
        }

        if (m_Player.GetButtonDown("Quick Load"))
        {
            if (!pcInUse && !menu.isTitle)
            {
                MasterAudio.PlaylistController.InstanceByName("BGR").TriggerPlaylistClip("Menu");
                PlayerPrefs.SetString("LoadScene", "WeedGameLoader");
                SceneManager.LoadScene("WeedGameLeak");
            }
        }
    }
    private float Blur
    {
        get
        {
            // Blur reads and writes the _BlurSize float of the background material when there is
            // one, and a plain field otherwise, so the tween in Hide works either way.
            if (ScreenBlurLayer)
            {
                return ScreenBlurLayer.GetFloat("_BlurSize");
            }
            else
            {
                return noblur;
            }
        }
        set
        {
            if (ScreenBlurLayer)
            {
                ScreenBlurLayer.SetFloat("_BlurSize", value);
            }
            else
            {
                noblur = value;
            }
        }
    }

    private void Show()
    {
        if (inProgress) return;
        menu.DisableInput = true;

        // While the menu is open, the frame rate is capped at 60 with vSync off; Hide and
        // UncapFrames restore -1 and the vSync setting.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;

        EventHandler.ExecuteEvent<bool>("OnMenuOpen", true);
        inProgress = true;
        lqImage.enabled = true;
        if (blurImage != null) blurImage.enabled = false;

        // Any leftover blur and canvas tweens are stopped before the new fade starts.
        if (tweenerCore != null) tweenerCore.Kill();
        cg.DOKill();

        isShown = true;


        // The look vector is zeroed before the component is disabled, so the last look input is
        // not left set while it is off.
        Singleton<Main>.Instance.Player.GetComponent<RewiredInput>().CurrentLookVector = Vector2.zero;
        Singleton<Main>.Instance.Player.GetComponent<RewiredInput>().enabled = false;

        Blur = 0f;
        menuParent.SetActive(true);

        menu.Show(true);

        // SetUpdate(true) runs the fade on unscaled time. timeScale is set to 0 only after this
        // 0.1 s delay plus 0.4 s fade, so the world keeps moving for half a second.
        cg.DOFade(1f, 0.4f).SetDelay(0.1f).SetUpdate(true).OnComplete(() =>
        {
            Time.timeScale = 0;
            if (autoSaveSetting.Value == 1)
            {
                savingInProgress = true;
                ShowNotification("SAVING YOUR PROGRESS",true);
                
            }
            // This second fade is to an alpha already reached, so it only waits 0.4 s and keeps
            // the notification on screen before the autosave. Only then are menu input and new
            // transitions allowed again.
            cg.DOFade(1f, 0.4f).OnComplete(() =>
            {
                if (autoSaveSetting.Value == 1)
                {
                    ASS.AutoSave();
                    ShowNotification("SAVING YOUR PROGRESS",false);
                    
                }
                savingInProgress = false;
                menu.DisableInput = false;
                inProgress = false;
            }).SetUpdate(true);

        });


    }

    private TweenerCore<float, float, FloatOptions> tweenerCore;
    string previousBGRTRACK;

    private float noblur;
    private void Hide()
    {
        // Hide is refused during a transition or a save, so the Main Menu button and HideMain do
        // nothing at those times.
        if (inProgress || savingInProgress) return;
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = vSync.Value;
        inProgress = true;
        Time.timeScale = 1;

        if (tweenerCore != null) tweenerCore.Kill();
        cg.DOKill();

        isShown = false;
        Singleton<Main>.Instance.Player.GetComponent<RewiredInput>().enabled = true;
        menu.Show(false);
        // Blur tweens to 0 over 1.5 s of unscaled time. Only when it ends is menuParent
        // deactivated, inProgress cleared and OnMenuOpen false raised; the 1 s canvas fade
        // finishes first.
        tweenerCore = DOTween.To(() => Blur, x => Blur = x, 0f, 1.5f)
                .OnComplete(new TweenCallback(delegate ()
                {
                    inProgress = false;
                    menuParent.SetActive(false);
                    EventHandler.ExecuteEvent<bool>("OnMenuOpen", false);
                })).SetUpdate(true);
        cg.DOFade(0f, 1f).SetUpdate(true);
        System.GC.Collect();
    }


    void UncapFrames()
    {
        Application.targetFrameRate = -1;
        // This is raised by OnGameReady and applies the same frame rate and vSync restore as Hide.
        QualitySettings.vSyncCount = vSync.Value;
    }

    public void ShowNotification(string message, bool isShow)
    {
        // Nothing happens if no notification Text is assigned.
        if (autoSave == null) return;
        autoSave.gameObject.SetActive(isShow);
        autoSave.text = message;
    }

    private void OnDestroy()
    {
        // Normal time is restored so that a menu destroyed while paused, for example by a scene
        // load, does not leave time frozen.
        Time.timeScale = 1;
    }

}
