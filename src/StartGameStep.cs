/*
 * Final load step: it fires the global StartGame event and reports completion at once, then tweens
 * the background material's _BlurSize to zero over 1.5 seconds and fades the canvas group out.
 */
using System.Runtime;
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;
using DG.Tweening;

public class StartGameStep : LoadStep
{
    public Image bgr;
    public CanvasGroup cg;

    Material ScreenBlurLayer;

    private void Awake() {
        ScreenBlurLayer = bgr.material;
    }
    public override void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
    {

        base.BeginLoading(onProgressChangedCallback, onFinisehdLoadingCallback);
        
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        DelayedStart();
    }

    private void DelayedStart()
    {
        EventHandler.ExecuteEvent("StartGame");
        FinishLoading();

        // The tween starts from the material's current _BlurSize and writes each step back through
        // Blur.
        DOTween.To(() => { return Blur; }, (float x) => { Blur = x; }, 0, 1.5f);
        
        cg.DOFade(0, 0.5f).SetDelay(0.1f);
    }

    /// <summary>
    /// Always reads as 1, while setting still stores the value and calls the progress callback.
    /// </summary>
    public override float Progress
    {

        get { return 1; }
        set { base.Progress = value; }
    }

    private float Blur{
        get{
            return ScreenBlurLayer.GetFloat("_BlurSize");
        }
        set
        {
            ScreenBlurLayer.SetFloat("_BlurSize", value);
        }
    }
}
