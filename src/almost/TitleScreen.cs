/*
 * Runs the title screen. It fades from black and ramps the scene light up after a delay, then
 * shows the menu. On launch it fades everything out and loads the loader scene once the light is
 * dark.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

namespace almost
{
    public class TitleScreen : MonoBehaviour
    {
        public CanvasGroup blackCG;
        public CanvasGroup logoCg;
        public CanvasGroup demoCG;
        public Light sceneLight;
        public Menu menu;
        public Image bgr;
        Material ScreenBlurLayer;
        float Blur
        {
            get
            {
                return ScreenBlurLayer.GetFloat("_BlurSize");
            }
            set
            {
                ScreenBlurLayer.SetFloat("_BlurSize", value);
            }
        }
        public bool isShown;

        private void Awake()
        {
            blackCG.DOFade(0, 2f);
            sceneLight.intensity = 0;
            ScreenBlurLayer = bgr.material;
            Blur = 2;
            logoCg.alpha = 1;

            // The light stays at 0 during the 2-second black fade, then eases in cubically to 1.8
            // over 4 seconds.
            sceneLight.DOIntensity(1.8f, 4).SetDelay(2).SetEase(Ease.InCubic);

        }
        private void Start()
        {
            menu.Show(true, true);
            // Unloads assets that are no longer referenced and forces a garbage collection at
            // startup.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        #region MENU

        public void LaunchGame()
        {
            menu.Show(false, true);
            logoCg.DOFade(0, 1);
            if (demoCG != null)
            {
                demoCG.DOFade(0, 1);
            }

            // The scene load waits in OnComplete so the 1.1-second light fade finishes first.
            sceneLight.DOIntensity(0, 1.1f).OnComplete(() => {
                SceneManager.LoadScene("WeedGameLoader");
            });

        }



        #endregion

    }
}
