/*
 * Drives the grinding stage of rolling as a small state machine over a Grinder placed on the
 * table. Selecting a grinder returns the previous one to inventory and spawns the new one, and
 * adding a nug fills it and closes the lid. Scroll-wheel reversals grind until progress reaches 1,
 * then the lid opens and the grinder is dragged. Inside the paper trigger, vertical mouse
 * reversals shake weed into the paper. Counts live on the shared RollingLogic, and tween callbacks
 * set the state when lid or move animations finish.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using Rewired;

namespace almost
{
    public class GrinderStep : DragStep, IRollStep, IInteractableTarget, IInteractableMessage
    {
        /// <summary>
        /// Empty means no weed; Grinding means the lid is closed and the grinder can be ground;
        /// Dragged means it is lifted off the table; ShakeZone means it is held over the paper and
        /// tilted.
        /// </summary>
        public enum State
        {
            Empty = 0,
            Grinding = 1,
            Dragged = 2,
            ShakeZone = 3,
        }

        public Transform grinderTarget;
        public Transform lidTarget;

        public Grinder grinder { get; set; }
        public State state = State.Empty;

        /// <summary>
        /// Becomes true only when the OpenLid tween finishes and false when CloseLid finishes.
        /// LateUpdate handles dragging and shaking only while it is true.
        /// </summary>
        bool isGrinderOpen = false;
        /// <summary>
        /// Set by RemoveGrinder so that the next OnGrinderPickedUp call is skipped once, instead of
        /// wiping state for the replacement grinder.
        /// </summary>
        bool ignorePickedUp = false;

        // Use this for initialization
        void Start()
        {
            player = ReInput.players.GetPlayer(0);
        }

        public RollingLogic logic { get; set; }
        public bool shake = false;

        public bool IsFinished => logic == null || logic.weedInGrinder <= 0;

        /// <summary>
        /// A cancel during active grinding is ignored. Otherwise the drag stops and, if weed
        /// remains, a lifted grinder returns to Grinding. When Shake empties the grinder,
        /// IsFinished is true and the state is left as is.
        /// </summary>
        public void OnCancel()
        {
            if (state != State.Grinding)
            {
                StopDrag(true);
                if (!IsFinished)
                {
                    if(state == State.Dragged || state == State.ShakeZone )
                    {
                        state = State.Grinding;
                    }
                   
                }
            }

        }

        public bool CanInteract(GameObject character)
        {

            if (logic == null) return false;

            return logic.weedInGrinder > 0 && (state == State.Empty || state == State.Grinding);
        }

        public void Interact(GameObject character)
        {
            state = State.Grinding;
            Grind();
        }

        public string AbilityMessage()
        {
            if (logic.grindProgress < 1)
            {
                return "Grind it up";
            }
            else
            {
                return "Shake it out";
            }
        }

        /// <summary>
        /// Reselecting the item already in use does nothing. The old selection is returned to
        /// inventory before selectedGrinder is overwritten, because AddGrinderToInventory reads
        /// that field.
        /// </summary>
        public void OnItemSelected(RollingLogic rLogic, InventoryItem inventoryItem)
        {

            logic = rLogic;
            if (logic.selectedGrinder != null && inventoryItem.Item == logic.selectedGrinder.Item) return;


            AddGrinderToInventory();
            RemoveGrinder();
            logic.selectedGrinder = inventoryItem;

            InstantiateGrinder();
        }

        /// <summary>
        /// Resets all grind counters and puts the lid back on the grinder body, since
        /// AnimateGrinder parented it to this step's lidTarget.
        /// </summary>
        public void OnGrinderPickedUp()
        {
            if(ignorePickedUp)
            {
                ignorePickedUp = false;
                return;
            }
            logic.weedInGrinder = 0;
            logic.grindProgress = 0;
            state = State.Empty;

            if (grinder != null)
            {
                grinder.lid.transform.parent = grinder.transform;
                grinder.lid.transform.position = grinder.lidTarget.position;
            }
            grinder = null;
            logic.selectedGrinder = null;
        }

        /// <summary>
        /// Returns one unit of the previously selected grinder: to its own container stack when it
        /// has one, otherwise into the active inventory of the character at the table.
        /// </summary>
        void AddGrinderToInventory()
        {
            if (logic.selectedGrinder == null) return;
            if (logic.selectedGrinder.inventoryContainer != null)
            {
                logic.selectedGrinder.Quantity++;
            }
            else if (logic.table.Character != null)
            {
                var inventory = logic.table.Character.GetCachedComponent<PlayerInventory>();
                if (inventory != null)
                {
                    inventory.ActiveInventory.Add(logic.selectedGrinder.Item, logic.selectedGrinder.SimpleQuality);
                }
            }

        }


        void RemoveGrinder()
        {
            Debug.Log("remove grinder" + Time.deltaTime);

            if (grinder != null)
            {
                ignorePickedUp = true;
                Destroy(grinder.lid);
                Destroy(grinder.gameObject);
                grinder = null;
            }

            logic.weedInGrinder = 0;
            logic.grindProgress = 0;
            state = State.Empty;
        }

        /// <summary>
        /// Takes one unit out of the selected stack and spawns its prefab 0.2 units above
        /// grinderTarget along its up axis, as a child of the table, with the lid treated as
        /// closed.
        /// </summary>
        void InstantiateGrinder()
        {
            Debug.Log("instantiate  grinder" + Time.deltaTime);
            logic.selectedGrinder.Quantity--;
            GameObject gr = Instantiate(logic.selectedGrinder.Item.Prefab, grinderTarget.position + grinderTarget.up * 0.2f, grinderTarget.rotation, logic.table.transform);
            grinder = gr.GetComponent<Grinder>();

            isGrinderOpen = false;

            grinder.Init(logic.table, new ItemData()
            {
                Item = logic.selectedGrinder.Item,
                Quality = logic.selectedGrinder.SimpleQuality,
                position = gr.transform.localPosition
            }, logic.table.transform);

            logic.table.OnChildAttached(grinder);
        }
        /// <summary>
        /// Handles a grinder already in the world. If the selection doesn't match its item, a
        /// one-unit InventoryItem of that item and quality becomes the selection. After the 0.5 s
        /// move, the lid goes to lidTarget and the final local pose is stored before the lid
        /// animates.
        /// </summary>
        public void AnimateGrinder(Grinder grinder)
        {
            if (logic.selectedGrinder == null || logic.selectedGrinder.Item != grinder.itemData.Item)
            {
                logic.selectedGrinder = new InventoryItem(grinder.itemData.Item, 1, grinder.itemData.Quality);
            }
            this.grinder = grinder;
            dragTransform = grinder.gameObject.transform;
            grinder.transform.DOMove(grinderTarget.position, 0.5f).OnComplete(() =>
            {
                grinder.lid.transform.parent = lidTarget;
                grinder.itemData.position = grinder.transform.localPosition;
                grinder.itemData.rotation = grinder.transform.localRotation;

                MasterAudio.PlaySound3DAtTransform("putOnTable", transform);
                AnimateLid();
            });
        }

        /// <summary>
        /// Last axis value that triggered a grind or shake. Starting at -1 means the first positive
        /// movement counts as a reversal.
        /// </summary>
        float oldAxisX = -1;
        float oldAxisY = -1;

        protected override void Update()
        {
            if (state == State.Grinding)
            {
                var axis = player.GetAxis("Mouse ScrollWheel"); // use for grinding with wheel

                    // Only a change of scroll direction grinds, so scrolling back and forth turns
                    // the grinder. Scrolling one way keeps oldAxisX's sign and does nothing, and a
                    // zero axis value never triggers.
                    if (axis > 0 && oldAxisX < 0 || axis < 0 && oldAxisX > 0)
                    {
                        Grind();
                        oldAxisX = axis;
                    }
            }

            if(grinder!= null)
            {
                if(state == State.ShakeZone)
                {
                    grinder.transform.localRotation = Quaternion.Lerp(grinder.transform.localRotation, Quaternion.Euler(-115, -75,0), Time.deltaTime*15);
                }
                else grinder.transform.localRotation = Quaternion.Lerp(grinder.transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime*15);

            }
        }

        protected override void LateUpdate()
        {
            if (isGrinderOpen)
            {

                base.LateUpdate();
                if (state == State.ShakeZone)
                {
                    var axis = player.GetAxis("Mouse Y"); // use for shaking the mouse up and down

                    // Mouse Y moves under 0.3 in magnitude are ignored, and only a reversal in
                    // direction counts as one shake.
                    if (Mathf.Abs(axis) > 0.3f)
                    {
                        if (axis > 0 && oldAxisY < 0 || axis < 0 && oldAxisY > 0)
                        {
                            Shake();
                            oldAxisY = axis;
                        }
                    }
                }
            }
        }

        public override void StartDrag()
        {
            base.StartDrag();
            logic.SetClipboardText("now shake it over yo paper");

        }
        public override void OnFinishedDrag()
        {
            base.OnFinishedDrag();
        }

        public override void OnCancelDrag()
        {
            base.OnCancelDrag();
            // Once back at grinderTarget, the state follows the remaining weed. AnimateLid then
            // closes the lid for Grinding or opens it for Empty.
            dragTransform.DOMove(grinderTarget.transform.position, 0.3f).OnComplete(() =>
            {
                if (logic.weedInGrinder > 0)
                {
                    state = State.Grinding;
                }
                else
                {
                    state = State.Empty;
                }
                AnimateLid();
            });
        }

        void AnimateLid()
        {
            if (state == State.Grinding)
            {
                CloseLid();
            }
            else
            {
                OpenLid();
            }
        }
        /// <summary>
        /// Does nothing if the lid is already closed. The lid rises 0.1 above its seat and then
        /// drops onto it. Only after the second tween does the state follow the remaining weed.
        /// </summary>
        void CloseLid()
        {
            if (isGrinderOpen)
            {
                grinder.lid.transform.DOKill();
                grinder.lid.transform.DOMove(grinder.lidTarget.position + Vector3.up * 0.1f, 0.2f).OnComplete(() =>
                {
                    grinder.lid.transform.DOMove(grinder.lidTarget.position, 0.2f).OnComplete(() =>
                    {
                        isGrinderOpen = false;

                        if (logic.weedInGrinder > 0)
                        {
                            state = State.Grinding;
                        }
                        else
                        {
                            state = State.Empty;
                        }
                    });

                });

            }

        }
        /// <summary>
        /// Lifts the lid 0.1 above the grinder's seat, then moves it to this step's lidTarget. The
        /// lid is marked open only after both tweens finish.
        /// </summary>
        void OpenLid()
        {
            if (!isGrinderOpen)
            {
                grinder.lid.transform.DOKill();
                grinder.lid.transform.DOMove(grinder.lidTarget.position + Vector3.up * 0.1f, 0.1f).OnComplete(() =>
                {
                    grinder.lid.transform.DOMove(lidTarget.position, 0.3f).OnComplete(() =>
                    {
                        isGrinderOpen = true;
                    });

                });
            }
        }

        public void OnReachedPaper(bool isOverPaper)
        {
            if (isOverPaper)
                state = State.ShakeZone;
            else
                state = State.Dragged;
        }

        bool isOverPaper;
        bool countShake;
        /// <summary>
        /// Resets the shake parity, so the first shake after arriving removes nothing when
        /// RequiredWeed is 5 or less.
        /// </summary>
        public void OnReachedTarget(bool isOverPaper)
        {
            this.isOverPaper = isOverPaper;



            countShake = false;

        }
        /// <summary>
        /// Filling sets weed to RequiredWeed and progress to 0 before closing the lid, so
        /// CloseLid's callback lands in Grinding.
        /// </summary>
        public void OnAddedNug(GameObject weedObject)
        {
            grinder.AddedNug(weedObject);
            logic.weedInGrinder = logic.RequiredWeed;
            logic.grindProgress = 0;
            CloseLid();
            logic.SetClipboardText("Grind that shit up");
        }

        float lastGrind;
        float grindCull = 0.2f;

        /// <summary>
        /// Each accepted grind adds Speed / (weedInGrinder * 3), clamped to 1. With Speed 3 and 5
        /// weed, each grind adds 0.2, so five grinds fill it and the sixth call opens the lid and
        /// starts the drag instead.
        /// </summary>
        void Grind()
        {
            if (Time.time - lastGrind < grindCull) return;
            lastGrind = Time.time;

            if (logic.grindProgress >= 1)
            {
                state = State.Dragged;
                AnimateLid();
                StartDrag();

            }
            else
            {
                grinder.Grind();

                logic.grindProgress += (logic.selectedGrinder.Item as ShopItem).GetRealValue(Value.Type.Speed) / (logic.weedInGrinder * 3f);
                logic.grindProgress = Mathf.Clamp(logic.grindProgress, 0, 1);

                grinder.ScaleWeedInGrinder(logic.grindProgress);

            }
        }
        float lastShake;
        float shakeCull = 0.2f;

        /// <summary>
        /// Removes one weed per two shakes, or one every shake when RequiredWeed exceeds 5, and
        /// adds it to the paper only while isOverPaper. For example, with RequiredWeed 4 from fresh
        /// parity, shakes 2, 4, 6 and 8 bring the count to 0. Shake 10 pushes it to -1, which
        /// clamps to 0 and cancels the drag.
        /// </summary>
        void Shake()
        {
            if (Time.time - lastShake < shakeCull)
            {
                return;
            }

            lastShake = Time.time;

            grinder.Shake();

            {
                if (countShake || logic.RequiredWeed > 5)
                {
                    logic.weedInGrinder -= 1;
                    if (isOverPaper)
                        logic.weedInPaper += 1;
                }
                countShake = !countShake;

                if (logic.weedInGrinder < 0)// gone!
                {
                    if (logic.weedInPaper > 0 && logic.weedInGrinder <= 0)
                    {
                        logic.SetClipboardText("get to rollin'");
                    }
                    logic.weedInGrinder = 0;
                    OnCancel();
                }

                // Shows remaining weed over required weed, cast to float to avoid integer
                // division: 2 of 4 shows half full.
                grinder.ScaleWeedInGrinder(((float)logic.weedInGrinder / logic.RequiredWeed));

                logic.pStep.OnWeedChanged();

            }
        }
    }

    /// <summary>
    /// Stops the weed drag on the given WeedStep as soon as a WeedNug enters this trigger.
    /// </summary>
    public class GrinderTrigger : MonoBehaviour
    {
        public WeedStep step;

        void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<WeedNug>() != null)
            {
                step.StopDrag(false);
            }
        }
    }

    /// <summary>
    /// Reports to the GrinderStep whether a Grinder collider is inside the paper area, which
    /// switches it between ShakeZone and Dragged.
    /// </summary>
    public class PaperTrigger : MonoBehaviour
    {
        public GrinderStep step;

        void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<Grinder>() != null)
            {
                step.OnReachedPaper(true);
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.GetComponent<Grinder>() != null)
            {
                step.OnReachedPaper(false);
            }
        }
    }



}
