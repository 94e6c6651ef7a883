/*
 * Runs a vertical action menu for whatever the player is interacting with. Interaction and
 * provider events supply a character, a target or an IActionProvider. GetNewActionData reads that
 * provider's action list, and RefreshButtons binds each action to a pooled left or right button,
 * then fades the panels in. While the menu is shown, Update re-checks each bound action's
 * availability every frame, drops a target whose BO reports IsDespawned, and raises OnCancel when
 * the target is no longer usable. An active provider set through OnShowActions takes precedence
 * over the interaction target, both as the action source and as the target passed to actions.
 */
namespace almost
{
    using System.Collections;
    using System.Collections.Generic;

    using DG.Tweening;
    using Opsive.Shared.Events;
    using Opsive.Shared.Game;
    using UnityEngine;
    using UnityEngine.UI;

    public class ActionUIVertical : ListAdapter<ActionBase>
    {
        /// <summary>
        /// contents[0] and contents[1] are the parents of the left and right button pools; FadeIn
        /// and FadeOut show or hide every entry.
        /// </summary>
        public Transform[]   contents;
        /// <summary>
        /// Button prefabs are matched by index to contents: index 0 spawns left buttons, index 1
        /// spawns right buttons.
        /// </summary>
        public GameObject[]  buttons;
        public Text          actionText;
        public ActionButtonUI secondaryActionButton;

        /// <summary>
        /// Holds the buttons bound to the current action list, in ActionData order; Update walks
        /// this list to switch each button on or off.
        /// </summary>
        public List<ActionButtonUI> buttonContainer = new List<ActionButtonUI>();

        public List<GameObject> interactTargets = new List<GameObject>();
        protected List<ActionBase>  ActionData  = new List<ActionBase>();
        /// <summary>
        /// Holds the action keys already shown this frame, so that when two available actions share
        /// a key only the first one's button is shown.
        /// </summary>
        private   List<string>      activeKeys  = new List<string>();

        protected GameObject character;
        protected GameObject target;

        public bool     IsEnabled { get; set; }
        IActionProvider actionProvider;
        protected string ActionName;

        public Rewired.Player m_Player;
        /// <summary>
        /// Only cg[0] and cg[1] are faded, and only cg[0]'s fade-out completion runs the after-hide
        /// logic.
        /// </summary>
        public CanvasGroup[]  cg;

        /// <summary>
        /// These count the pooled left and right buttons used by the last RefreshButtons; pool
        /// entries past these counts are hidden.
        /// </summary>
        private int leftIndex;
        private int rightIndex;

        private List<ActionButtonUI> leftButtons  = new List<ActionButtonUI>();
        private List<ActionButtonUI> rightButtons = new List<ActionButtonUI>();

        private void Awake()
        {
            m_Player = Rewired.ReInput.players.GetPlayer(0);
            Singleton<UI>.Instance.ActionUI = this;
            // The pool is built once, so RefreshButtons never instantiates; it needs no more
            // left-aligned or right-aligned actions than poolSize.
            GenerateButtonPool();
        }

        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent<GameObject, GameObject>(Singleton<Main>.Instance.Player, "OnInteract", OnInteract);
            EventHandler.RegisterEvent<IActionProvider, bool>("OnShowActions",                     OnShowActions);
            EventHandler.RegisterEvent(Singleton<Main>.Instance.Player, "UpdateActions", GetNewActionData);
            EventHandler.RegisterEvent("OnCancel",         Hide);
            EventHandler.RegisterEvent<ActionBase>("StartAction", StartAction);
            // Restores the cancel subscription on the current target, because OnDisable released
            // it.
            if (target != null)
                SetCancelTarget(target.gameObject);
            EventHandler.RegisterEvent<ActionBase, bool>(Singleton<Main>.Instance.Player, "OnShowSecondary", OnShowSecondary);
        }

        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent<GameObject, GameObject>(Singleton<Main>.Instance.Player, "OnInteract", OnInteract);
            EventHandler.UnregisterEvent("OnCancel", Hide);
            EventHandler.UnregisterEvent<ActionBase>("StartAction", StartAction);
            EventHandler.UnregisterEvent(Singleton<Main>.Instance.Player, "UpdateActions", GetNewActionData);
            // Passing null removes the Hide listener from the current target's OnInterractCancel
            // event.
            SetCancelTarget(null);
            EventHandler.UnregisterEvent<IActionProvider, bool>("OnShowActions", OnShowActions);
            EventHandler.UnregisterEvent<ActionBase, bool>(Singleton<Main>.Instance.Player, "OnShowSecondary", OnShowSecondary);
        }

        private GameObject cancelTarget;

        /// <summary>
        /// Moves the OnInterractCancel subscription from the old target to the new one; the
        /// reference check makes a repeat call with the same object do nothing, so Hide is not
        /// registered twice on one target.
        /// </summary>
        private void SetCancelTarget(GameObject newTarget)
        {
            if (ReferenceEquals(cancelTarget, newTarget)) return;
            if (cancelTarget != null)
                EventHandler.UnregisterEvent(cancelTarget, "OnInterractCancel", Hide);
            cancelTarget = newTarget;
            if (cancelTarget != null)
                EventHandler.RegisterEvent(cancelTarget, "OnInterractCancel", Hide);
        }

        private void Update()
        {
            if (IsEnabled)
            {
                // Dropping a despawned target lets the cancel check below fire when no provider is
                // active.
                if (target != null)
                {
                    //  если цель не доступна сбрасываем
                    if (target.GetCachedComponent<BO>().IsDespawned)
                        target = null;
                }

                if (actionProvider == null)
                {
                    // With no provider, cancel when the character or target is missing, or when
                    // the target is not picked up and is either more than 10 units away or outside
                    // the facing cone. A dot below 0.1 between the normalized direction and
                    // forward means roughly more than 84 degrees off forward.
                    if (character == null
                       || target    == null
                       || (!target.GetCachedComponent<BO>().IsPickedUp
                       && (Vector3.Distance(character.transform.position, target.transform.position) > 10f
                       || Vector3.Dot((target.transform.position - character.transform.position).normalized, character.transform.forward) < 0.1f)))
                    {
                        EventHandler.ExecuteEvent("OnCancel");
                    }
                }

                // The key list is rebuilt every frame. Example: two available actions both keyed
                // "open": the first enables its button, and the second finds the key taken and
                // stays hidden.
                activeKeys.Clear();

                // обновляем состояние доступных кнопок
                for (int i = 0; i < buttonContainer.Count; i++)
                {
                    ActionButtonUI holder = buttonContainer[i];

                    // Availability is tested against the provider's ActionTarget when a provider
                    // is active, otherwise against the interaction target.
                    if (holder.item.IsAvailable(character, actionProvider != null ? actionProvider.ActionTarget : target)
                        && !activeKeys.Contains(holder.item.action))
                    {
                        activeKeys.Add(holder.item.action);
                        holder.SetActive(true);
                    }
                    else holder.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Обработка триггера взаимодействия
        /// </summary>
        /// <param name="character"></param>
        /// <param name="target"></param>
        public void OnInteract(GameObject character, GameObject target)
        {
            // The pair is stored even when the target has no actions, so Hide can still see a
            // picked-up target. The cancel subscription is only moved while enabled; OnEnable
            // reapplies it later.
            this.character = character;
            this.target    = target;
            if (isActiveAndEnabled) SetCancelTarget(target);

            //  обновляем данные, если все правильно
            if (target == null || target.GetCachedComponent<IActionProvider>() == null || target.GetCachedComponent<IActionProvider>().Actions == null)
            {
                Hide();
                return;
            }

            GetNewActionData();
            Show();
        }

        /// <summary>
        /// Слушатель событий IActionProvider
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="isShow"></param>
        public void OnShowActions(IActionProvider provider, bool isShow)
        {
            if (isShow) // события старта использования поинта
            {
                // Repeated show events for the provider already in use are ignored.
                if (actionProvider != provider)
                {
                    // Clearing IsEnabled first lets the FadeIn at the end of RefreshButtons run
                    // again instead of returning early.
                    IsEnabled = false;
                    actionProvider = provider;
                    GetNewActionData();
                    Show();
                }
            }
            else // события окончания использования поинта
            {
                //  произодим очистку только если указан текущий провайдер протокола взаимодействия
                if (actionProvider == provider)
                {
                    // When the current provider ends, the menu falls back to the stored
                    // interaction pair through OnInteract, or hides if there is none. End events
                    // from other providers are ignored.
                    actionProvider = null;
                    if (character != null && target != null) OnInteract(character, target);
                    else Hide();
                }
            }
        }

        public void OnShowSecondary(ActionBase action, bool isShow)
        {
            if (isShow)
            {
                // Cleared so that the FadeIn inside RefreshButtons runs again.
                IsEnabled = false;
                if (secondaryActionButton.item != action)
                {
                    // When a different action takes over the secondary button, the button's
                    // OnClick runs before it is rebound to the new action.
                    secondaryActionButton.OnClick();
                }
                secondaryActionButton.OnInit(this, action);
                RefreshButtons();
            }
            else
            {
                // Clears the button only if it still holds this action, so a late hide for a
                // replaced action leaves the newer one shown.
                if (secondaryActionButton.item == action)
                {
                    secondaryActionButton.item = null;
                    secondaryActionButton.SetActive(false);
                }
            }
        }

        private void Show()
        {
            EventHandler.ExecuteEvent<bool>("ActionsShown", true);
            // Restarting by name keeps a single UpdateName loop; a string-based StopCoroutine only
            // stops coroutines started by name, so both calls use the string.
            StopCoroutine("UpdateName");
            StartCoroutine("UpdateName");
        }

        private void Hide()
        {
            // While the target is picked up, cancel requests are ignored and the menu stays open.
            if (target != null && target.GetCachedComponent<BO>() != null && target.GetCachedComponent<BO>().IsPickedUp) return;
            FadeOut(false);
            target    = null;
            character = null;
            EventHandler.ExecuteEvent<Transform>("OnHighlight", null);
        }

        public void StartAction(ActionBase action)
        {
            // Falls back to the player from Singleton<Main> when no interaction character is
            // stored, such as a menu opened only through a provider.
            GameObject character = this.character != null ? this.character : Singleton<Main>.Instance.Player;
            GameObject target    = actionProvider != null ? actionProvider.ActionTarget : this.target;

            if (action.hideActions)
            {
                action.StartAction(character, target);
                Hide();
            }
            else
            {
                action.StartAction(character, target);
                if (action.tempFade) TempFade();
                // Fading out with getNewOnComplete true makes the fade completion call
                // GetNewActionData 0.2 s later, so the menu comes back with the updated list.
                if (action.requiresRefresh) FadeOut(true);
            }
        }

        /// <summary>
        /// получаем и заполняем данные действия
        /// </summary>
        private void GetNewActionData()
        {
            // With no usable target the menu hides, unless a provider is active; in that case the
            // provider's list is used whatever the target is.
            if (target == null || target.GetCachedComponent<IActionProvider>() == null || target.GetCachedComponent<IActionProvider>().Actions == null)
            {
                if (actionProvider == null)
                {
                    Hide();
                    return;
                }
            }

            IActionProvider provider = actionProvider != null ? actionProvider : target.GetCachedComponent<IActionProvider>();
            ActionData = provider.Actions;
            ActionName = provider.ActionName;

            RefreshButtons();
        }

        private void RefreshButtons()
        {
            //  заполняем UI
            UpdateActionName();

            ActionButtonUI button = null;

            buttonContainer.Clear();

            leftIndex  = 0;
            rightIndex = 0;

            // Each action takes the next free pooled button on its side. Example: actions aligned
            // Left, Right, Left use leftButtons[0], rightButtons[0] and leftButtons[1], leaving
            // leftIndex 2 and rightIndex 1.
            for (int i = 0; i < ActionData.Count; i++)
            {
                ActionBase action = ActionData[i];

                if (action.align == ActionBase.Align.Left)
                {
                    button = leftButtons[leftIndex];
                    leftIndex++;
                }
                else
                {
                    button = rightButtons[rightIndex];
                    rightIndex++;
                }

                action.IsAvailable(character, actionProvider != null ? actionProvider.ActionTarget : target);

                button.OnInit(this, action);
                // Buttons start hidden; Update activates the available ones on its next frame.
                button.gameObject.SetActive(false);
                buttonContainer.Add(button);
            }

            // Pool entries past the used counts are hidden, so buttons from a longer earlier list
            // do not remain.
            for (int i = leftIndex; i < leftButtons.Count; i++) leftButtons[i].gameObject.SetActive(false);
            for (int i = rightIndex; i < rightButtons.Count; i++) rightButtons[i].gameObject.SetActive(false);

            FadeIn();
        }

        /// <summary>
        /// Polls every 0.1 s, so name changes on the provider appear without any event.
        /// </summary>
        private IEnumerator UpdateName()
        {
            while (true)
            {
                UpdateActionName();
                yield return new WaitForSeconds(0.1f);
            }
        }

        private void UpdateActionName()
        {
            IActionProvider provider = actionProvider != null ? actionProvider : target != null ? target.GetCachedComponent<IActionProvider>() : null;

            if (provider == null)
            {
                // The text's grandparent is the whole name panel; it is hidden when there is no
                // provider or the name is empty.
                actionText.transform.parent.parent.gameObject.SetActive(false);
                return;
            }

            ActionName = provider.ActionName;

            if (!string.IsNullOrEmpty(ActionName))
            {
                actionText.transform.parent.parent.gameObject.SetActive(true);
                actionText.text = ActionName.ToUpper();
            }
            else actionText.transform.parent.parent.gameObject.SetActive(false);
        }

        [DrawGUI(DGUI.Button, "FadeIn")]
        public void FadeIn()
        {
            // IsEnabled doubles as the shown flag: FadeIn acts only from the hidden state and
            // FadeOut only from the shown state.
            if (IsEnabled) return;
            IsEnabled = true;

            for (int i = 0; i < 2; i++)
            {
                // Killing running tweens stops a pending fade-out, whose completion callback would
                // otherwise hide the contents after this fade-in.
                cg[i].DOKill();
                cg[i].DOFade(1, 0.5f);
            }

            foreach (var content in contents)
            {
                content.gameObject.SetActive(true);
            }
        }

        [DrawGUI(DGUI.Button, "FadeOut")]

        public void FadeOut(bool getNewOnComplete)
        {
            if (!IsEnabled) return;
            IsEnabled = false;
            // The completion hides the contents, then either reloads the actions after 0.2 s or
            // announces ActionsShown false and clears the character and target.
            cg[0].DOFade(0, 0.2f).OnComplete(() =>
            {
                foreach (var content in contents)
                {
                    content.gameObject.SetActive(false);
                }

                // The name-based Invoke reaches the private GetNewActionData, which either hides
                // or refreshes and fades the menu back in.
                if (getNewOnComplete) Invoke("GetNewActionData", 0.2f);
                else
                {
                    EventHandler.ExecuteEvent<bool>("ActionsShown", false);
                    target    = null;
                    character = null;
                }
            });

            cg[1].DOFade(0, 0.2f);
        }

        /// <summary>
        /// Dips both panels to transparent over 0.2 s and brings them back to opaque after a 0.5 s
        /// delay, so they are fully visible again 0.7 s after the call; IsEnabled is not changed.
        /// </summary>
        public void TempFade()
        {
            for (int i = 0; i < 2; i++)
            {
                cg[i].DOKill();
                cg[i].DOFade(0, 0.2f);
                cg[i].DOFade(1, 0.2f).SetDelay(0.5f);
            }
        }

        /// <summary>
        /// Clones the prefab under the given parent and binds it to this adapter; the pool passes a
        /// null action.
        /// </summary>
        public ActionButtonUI InstantiateButton(Transform target, GameObject button, ActionBase action)
        {
            ActionButtonUI menuPoint = Object.Instantiate(button, target).GetComponent<ActionButtonUI>();
            menuPoint.OnInit(this, action);
            return menuPoint;
        }

        /// <summary>
        /// Creates poolSize pairs of buttons, one left and one right on each pass.
        /// </summary>
        private void GenerateButtonPool()
        {
            for (int i = 0; i < poolSize; i++)
            {
                int index = 0;
                leftButtons.Add(InstantiateButton(contents[index], buttons[index], null));
                
                index = 1;
                rightButtons.Add(InstantiateButton(contents[index], buttons[index], null));
            }
        }
    }
}
