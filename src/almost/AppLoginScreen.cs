/*
 * Gates an app behind a password: Show either runs the callback at once if a login has already
 * succeeded, or opens a blurred overlay with a password field. TryLogin checks the text with
 * PasswordChecker.UsePass. On success OnLoggedIn fades the overlay out and runs the callback, and
 * on failure the logo shakes. Blur, lightness and canvas alpha all follow the single Progress
 * value.
 */
using System;
using DG.Tweening;
using Opsive.UltimateCharacterController.Demo;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class AppLoginScreen : MonoBehaviour
    {
        public Transform loginLogo;
        public Text loginText;
        public InputField passInput;
        public GameObject loginButton;
        public Color right;
        public Color wrong;

        public PasswordChecker password;
        bool isLoggedIn;
        System.Action callback;

        public Material blurMat;
        public CanvasGroup cg;
        protected CompleteMonitor monitor;


        public Vector2 blurRange;
        public Vector2 lightnessRange;

        float progress;

        public bool InProgress { get; set; }

        public float Blur
        {
            get => blurMat.GetFloat("_BlurSize");
            set => blurMat.SetFloat("_BlurSize", value);
        }

        public float Lightness
        {
            get => blurMat.GetFloat("_Lightness");
            set => blurMat.SetFloat("_Lightness", value);
        }

        /// <summary>
        /// Setting Progress lerps blur and lightness across their ranges and uses the raw value as
        /// alpha; with blurRange (0, 4), a value of 0.5 gives blur 2 and alpha 0.5.
        /// </summary>
        public float Progress
        {
            get => progress;
            set
            {
                progress = value;
                Blur = Mathf.Lerp(blurRange.x, blurRange.y, value);
                Lightness = Mathf.Lerp(lightnessRange.x, lightnessRange.y, value);
                cg.alpha = progress;
            }
        }

        public void Show(System.Action callback)
        {
            this.callback = callback;
            // isLoggedIn is never cleared in this class, so after one success every later Show
            // skips the screen.
            if (isLoggedIn)
            {
                callback.Invoke();
                return;
            }

            Progress = 1;
            loginText.color = right;
            loginText.text = "Enter password".ToUpper();
            passInput.gameObject.SetActive(true);
            loginButton.SetActive(true);
            gameObject.SetActive(true);
        }

        public void TryLogin()
        {
            if (password.UsePass(passInput.text))
            {
                loginText.text = "Congrats, You're In!".ToUpper();
                passInput.gameObject.SetActive(false);
                loginButton.SetActive(false);
                OnLoggedIn();
            }
            else
            {
                // Killing any running tween and resetting the scale first keeps repeated failures
                // from stacking punches on a half-scaled logo.
                loginLogo.DOKill();
                loginLogo.localScale = Vector3.one;
                loginLogo.DOPunchScale(Vector3.one * 1.1f, 0.5f, 0, 0);

                loginText.text = "Wrong password! try again!".ToUpper();
            }
        }

        public void OnLoggedIn()
        {
            isLoggedIn = true;
            // Progress tweens from its current value to 0 over one second; the callback below runs
            // immediately, not after the fade.
            DOTween.To(() => Progress, x => Progress = x, 0, 1).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });

            callback.Invoke();
        }

        private void Update()
        {
            // Pressing Return submits the password, the same as the button, while the field is shown.
            if (Input.GetKeyDown(KeyCode.Return) && passInput.gameObject.activeSelf)
                TryLogin();
        }
    }
}
