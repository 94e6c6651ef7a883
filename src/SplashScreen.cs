/*
 * Disables logging, goes fullscreen at the display's resolution and fades the splash canvas in
 * over 1 s, holds 2 s, fades out over 1 s, then loads the next scene; Start also passes the web
 * view engine a widevine folder path inside StreamingAssets.
 */
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuplex.WebView;

public class SplashScreen : MonoBehaviour
{
    public CanvasGroup cg;
    
    void Awake() {
        Debug.unityLogger.logEnabled = false;
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        cg.alpha = 0;
        cg.DOFade(1, 1).OnComplete(() => {
            cg.DOFade(0, 1).SetDelay(2).OnComplete(() => {
                SceneManager.LoadScene("WeedGameTitle");
            });
        });
    }

    void Start() {
        var cdmPath = Path.Combine(Application.streamingAssetsPath, "widevine");
        StandaloneWebView.SetCommandLineArguments($"--widevine-cdm-path=\"{cdmPath}\"");
    }
}
