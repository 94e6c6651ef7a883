/*
 * Drives the password prompt that a computer shows before its desktop. Show resets the prompt,
 * sets the blur on the shared material and, when a gamepad was used last, fills the field with a
 * fixed text. TryLogin checks the entry through PasswordChecker, then either runs the loading bar
 * for the machine's boot speed or gives the panel a shake. When the bar is full, OnBootComplete
 * fades out the panel and its blur, then calls HighOS.Login.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;


namespace almost
{
    public class LoginScreen : MonoBehaviour
    {
        public Text loginText;
        public Image loaderImage;
        public InputField passInput;
        public GameObject loginButton;
        public Color right;
        public Color wrong;
        public PasswordChecker password;
        private HighOS highOS;
        public Material blurMat;
        public CanvasGroup cg;

        /// <summary>
        /// Reads and writes a property on a shared material, so every object using that material
        /// sees the change.
        /// </summary>
        public float Blur
        {
            get { return blurMat.GetFloat("_BlurSize"); }
            set { blurMat.SetFloat("_BlurSize", value); }
        }
        private void OnDisable()
        {
            loaderImage.DOKill();
        }
        public void Show(HighOS highOS)
        {
            this.highOS = highOS;
            loginText.color = right;
            loginText.text = "Enter password".ToUpper();
            passInput.gameObject.SetActive(true);
            loginButton.SetActive(true);
            loaderImage.fillAmount = 0.0f;
            transform.localScale = Vector3.one;
            // Boot speeds under 3 skip the scale-in animation; From makes the panel grow from zero
            // height to full size.
            transform.DOScaleY(0.0f, highOS.m_PC.bootSpeed < 3 ? 0.0f : 0.3f).From();
            cg.alpha = 1.0f;
            Blur = 50;
            gameObject.SetActive(true);
            AutoFillPass();
        }
        private void AutoFillPass()
        {
            var controller = ReInput.players.GetPlayer(0).controllers.GetLastActiveController();
            // The field is filled in only when the last active controller is a joystick.
            if (controller != null && controller.type == ControllerType.Joystick)
            {
                passInput.text = "GayWaySucks";
            }
            passInput.Select();
        }
        public void TryLogin()
        {
            if (password.UsePass(passInput.text))
            {
                loginText.text = "Loading the operating system. Please wait!".ToUpper();
                passInput.gameObject.SetActive(false);
                loginButton.SetActive(false);
                // The bar takes the computer's boot speed, in seconds, to fill.
                loaderImage.DOFillAmount(1.0f, highOS.m_PC.bootSpeed).OnComplete(OnBootComplete);
            }
            else
            {
                transform.localScale = Vector3.one;
                // Scale is reset first so repeated failures start from the same size; zero vibrato
                // and elasticity give a single bump.
                transform.DOPunchScale(Vector3.one * 1.1f, 0.5f, 0, 0f);
                loginText.text = "Wrong password! try again!".ToUpper();
            }
        }
        public void OnBootComplete()
        {
            cg.DOFade(0.0f,1.0f);
            // Login runs only after the two-second blur fade has finished.
            DOTween.To(() => Blur, x => Blur = x, 0.0f, 2.0f).SetEase(Ease.OutCubic).OnComplete(delegate 
            {
                gameObject.SetActive(false);
                highOS.Login();
            });
        }
        private void Update()
        {
            // Return submits only while the password field is shown, not while the loading bar plays.
            if (Input.GetKeyDown(KeyCode.Return) && passInput.gameObject.activeSelf)
            {
                TryLogin();
            }
        }
    }
}
