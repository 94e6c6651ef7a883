/*
 * Controls an in-game web browser screen: UI buttons call the navigation and preset-site methods
 * on the Vuplex web view, while Update reads Rewired player 0 to scroll the page and to leave.
 * Enabling the object raises the PCInUse event with true, and ShutDown stops the character's
 * UseObject ability and raises it with false half a second later.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Demo.UI;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.Shared.Game;
using UnityEngine;
using Vuplex.WebView;
using TMPro;
using UnityEngine.UI;
using Opsive.Shared.Events;
using Rewired;

public class TVSearchBar : MonoBehaviour
{
    public CanvasWebViewPrefab webViewPrefab;
    public InputField inputfield;
    public Player input;

    public float scrollSpeed = 10;
    // Start is called before the first frame update
    void Start()
    {
        input = ReInput.players.GetPlayer(0);
        
    }

    public void LoadURL(string url)
    {
        webViewPrefab.WebView.LoadUrl(url);
    }
    public void GoBack()
    {
        webViewPrefab.WebView.GoBack();
    }

    public void GoForward()
    {
        webViewPrefab.WebView.GoForward();
    }

    public void Refresh()
    {
        webViewPrefab.WebView.Reload();
    }

    public void LoadYoutube()
    {
        LoadURL("www.youtube.com");
    }

    public void LoadTwitch()
    {
        LoadURL("https://www.twitch.tv/directory/game/Weed%20Shop%203");
    }

    public void LoadDiscord()
    {
        LoadURL("https://discord.gg/EXAMPLE_INVITE");
    }

    public void ShutDown()
    {
        // Needs the Main singleton's player to carry an UltimateCharacterLocomotion; a missing
        // UseObject ability is simply skipped.
        var pc = Singleton<almost.Main>.Instance.Player;
        var ult = pc.GetCachedComponent<UltimateCharacterLocomotion>();
        var use = ult.GetAbility<UseObject>();
        if (use != null)
        {
           use.StopAbility();
        }
        SchedulerBase.Schedule(0.5f, () => {
            EventHandler.ExecuteEvent("PCInUse", false);
        });
        
    }

    private void OnEnable()
    {
        EventHandler.ExecuteEvent("PCInUse", true);
    }

    void Update()
    {
        if (input != null)
        {
            float vertical = input.GetAxis("Scroll Items");
            if (vertical != 0)
            {
                // The axis is negated and scaled, so an axis value of 1 scrolls by -10 units at
                // the default speed.
                webViewPrefab.WebView.Scroll(new Vector2(0, vertical * -scrollSpeed));
            }

            if (input.GetButtonDown("Main Menu"))
            {
                ShutDown();
            }
        }
        
    }
}
