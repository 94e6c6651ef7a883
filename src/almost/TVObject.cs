/*
 * Runs an in-world TV that shows a web page on a canvas, keeps its power state and last page in a
 * TVData payload, and lets a character use it to browse. OnSetup loads or creates the payload and
 * later applies the power state. TurnTVOn shows the canvas and restores the saved page, and
 * OnPreSave writes the current page back before saving. While in use, the character is turned
 * toward lookTransform and mouse and keyboard input go to the web view; all of this is undone when
 * use ends. OnShopChanged fades page media volume over one second.
 */
using System.Globalization;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;
using Vuplex.WebView;
using Vuplex.WebView.Demos;

namespace almost
{
    public class TVObject : UsableBaseObject<DecoData>
    {
        public Canvas canvas;
        [Header("Web View")]
        public CanvasWebViewPrefab webViewPrefab;
        public float webViewScale = 1f;
        public GameObject searchBar;
        [Header("Reference Transforms")]
        public Transform lookTransform;

        public Transform viewTransform;
        
        public bool AllowInteract = true;
        
        /// <summary>
        /// Its Value is read as a percentage and scaled by 0.01 in OnShopChanged.
        /// </summary>
        public Setting tvVolume;
        
        public Transform LookAtTarget => lookTransform;
        public override bool freeLook => false;
        private Transform canvasTransform;
        private HardwareKeyboardListener _hardwareKeyboardListener;
        public TVData tvData { get; set; }

        public CanvasPointerInputDetector inputDetector;

        public override void Init(Shop shop, InventoryItem inventoryItem, Transform parent)
        {
            base.Init(shop, inventoryItem, parent);
            // A world-space canvas needs an event camera for pointer input to reach the web view.
            canvas.worldCamera = Camera.main;
        }

        public override bool CanInteract(GameObject character)
        {
            // Both must hold; the base check also refuses while the TV is already in use.
            return AllowInteract && base.CanInteract(character);
        }

        /// <summary>
        /// False when no payload has been assigned yet.
        /// </summary>
        public bool IsOn => tvData is { isOn: true };
        protected override void OnSetup(ItemData data)
        {
            base.OnSetup(data);
            // A missing payload falls back to a fresh TVData, which is on by default.
            tvData = data.GetPayload<TVData>();
            if (tvData == null)
            {
                tvData = new TVData();
            }
            
            // The saved power state is applied half a second after setup, and only if the object
            // has not been picked up by then.
            SchedulerBase.Schedule(0.5f, () =>
            {
                if(IsPickedUp) return;
                TurnTVOn(tvData.isOn);
            });
        }

        public void TurnTVOn(bool isOn)
        {
            // A TV that is carried is never shown, but the requested state is still stored below.
            // For example, turning it on while picked up records isOn as true and leaves the
            // canvas hidden.
            if (isOn && !IsPickedUp)
            {
                canvas.gameObject.SetActive(true);
                LoadLastURL();
            }
            else 
            {
                canvas.gameObject.SetActive(false);
                if (webViewPrefab != null && webViewPrefab.WebView != null && webViewPrefab.WebView.IsInitialized)
                {
                    // Switching off also sends the view back to the prefab's initial page, and
                    // only does so once the view has initialized.
                    webViewPrefab.WebView.LoadUrl(webViewPrefab.InitialUrl);
                }
            }

            if (tvData != null) tvData.isOn = isOn;
        }

        public override void PlaceObject(GameObject parentObject)
        {
            base.PlaceObject(parentObject);
            // Placing always shows the canvas, and picking up always hides it.
            canvas.gameObject.SetActive(true);
        }

        public override void PickupObject()
        {
            base.PickupObject();
            canvas.gameObject.SetActive(false);
        }

        public override void OnPreSave()
        {
            base.OnPreSave();
            if (tvData != null && webViewPrefab != null && webViewPrefab.WebView != null && webViewPrefab.WebView.IsInitialized)
                tvData.lastUrl = webViewPrefab.WebView.Url;

            Data.SetPayload(tvData);
        }

        private void LoadLastURL()
        {
            if (tvData != null && webViewPrefab != null && webViewPrefab.WebView != null && webViewPrefab.WebView.IsInitialized)
            {
                // An empty address is skipped, and so is one the view already shows, which avoids
                // reloading the same page.
                if (!string.IsNullOrEmpty(tvData.lastUrl) && webViewPrefab.WebView.Url != tvData.lastUrl)
                    webViewPrefab.WebView.LoadUrl(tvData.lastUrl);
            }
        }

        public override bool CanUse(GameObject character)
        {
            // A switched-off TV cannot be used, whatever the base rules allow.
            if (!IsOn) return false;
            return base.CanUse(character);
        }

        public override void OnKeepUsing(GameObject character, bool isUse)
        {
            if (isUse)
            {
                EventHandler.ExecuteEvent<GameObject, GameObject>(character, "OnInteract", character, gameObject);

                VirtualMouse.Instance.EnableMouse(true);

                var disableRenderers = character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<DisableRenderers>();
                disableRenderers?.StartAbility();

                var lookAt = character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<LookAtObject>();

                if(canvas.worldCamera == null)
                    canvas.worldCamera = Camera.main;
                
                // Dragging stays off until the look-at ability reports completion. After that, the
                // collider is disabled, drag-to-scroll is enabled and the keyboard listener is
                // created. If the character has no LookAtObject ability, none of those steps
                // happen.
                webViewPrefab.DragMode = DragMode.Disabled;
                if (lookAt != null)
                {
                    lookAt.StartAbility(LookAtTarget, () =>
                    {
                        GetComponent<Collider>().enabled = false;
                        
                        webViewPrefab.DragMode = DragMode.DragToScroll;
                        
                        
                        SetUpKeyboards();
                    });
                }
                // Scrolling and the search bar are enabled right away, without waiting for the
                // look-at callback.
                webViewPrefab.ScrollingEnabled = true;
                
                if (searchBar != null)
                {
                    searchBar.SetActive(true);
                }
            }
            else
            {
                // Start calls this with a null character. Returning here also skips the base call,
                // so in that case isInUse and movement are left untouched.
                if(character == null) return;
                var lookAt = character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<LookAtObject>();
                if (lookAt != null)
                {
                    lookAt.Target = null;
                }
                var disableRenderers = character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<DisableRenderers>();
                disableRenderers?.StopAbility();

                if (_hardwareKeyboardListener != null)
                {
                    // The keyboard listener is destroyed so keys stop reaching the page once use
                    // ends.
                    Destroy(_hardwareKeyboardListener.gameObject);
                }
                
                webViewPrefab.DragMode = DragMode.Disabled;
                
                // The collider disabled during use is restored so the TV can be interacted with
                // again.
                GetComponent<Collider>().enabled = true;
                VirtualMouse.Instance.EnableMouse(false);
                if(searchBar != null)
                {
                    searchBar.SetActive(false);
                }
            }
            base.OnKeepUsing(character, isUse);
        }
        
        private void SetUpKeyboards()
        {
            _hardwareKeyboardListener = HardwareKeyboardListener.Instantiate();
            
            _hardwareKeyboardListener.KeyDownReceived += (sender, eventArgs) => {
                // Views that support separate key events get key-down with modifiers. Others get
                // only the key value through HandleKeyboardInput.
                var keyDownAndUp = webViewPrefab.WebView as IWithKeyDownAndUp;
                if (keyDownAndUp != null) {
                    keyDownAndUp.KeyDown(eventArgs.Value, eventArgs.Modifiers);
                } else {
                    webViewPrefab.WebView.HandleKeyboardInput(eventArgs.Value);
                }
            };

            _hardwareKeyboardListener.KeyUpReceived += (sender, eventArgs) => {
                // Key-up is forwarded only to views that support separate key events.
                var keyDownAndUp = webViewPrefab.WebView as IWithKeyDownAndUp;
                if (keyDownAndUp != null) {
                    keyDownAndUp.KeyUp(eventArgs.Value, eventArgs.Modifiers);
                }
            };
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private float Volume { get; set; }

        public void OnShopChanged(Shop shop)
        {
            // In its own, real shop the TV fades to full volume 1 over one second. Anywhere else
            // it fades to the setting's level. For example, a setting of 40 gives 0.4.
            if (shop != null && !shop.notAshop && shop == this.shop)
            {
                DOTween.Kill(this);

                DOTween.To(() => Volume, x => Volume = x, 1, 1)
                    .OnUpdate(SetVolume)
                    .OnComplete(SetVolume);
            }
            else
            {
                DOTween.Kill(this);
                DOTween.To(() => Volume, x => Volume = x, tvVolume.Value * 0.01f, 1)
                    .OnUpdate(SetVolume)
                    .OnComplete(SetVolume);
            }
        }
        
        

        private void SetVolume()
        {
            Debug.Log("Setting tv volume to "+Volume);
            if (webViewPrefab != null && webViewPrefab.WebView != null && webViewPrefab.WebView.IsInitialized)
            {
                // Sets the volume on every video and audio element on the page. The invariant
                // culture keeps a dot as the decimal separator, so 0.5 is not written as "0,5",
                // which would break the script.
                webViewPrefab.WebView.ExecuteJavaScript(
                    "document.querySelectorAll('video, audio').forEach(mediaElement => mediaElement.volume = " +
                    Volume.ToString(CultureInfo.InvariantCulture)  +
                    " )");
            }
        }
    }
}
