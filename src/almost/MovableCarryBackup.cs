/*
 * Carries an object with a character and, when it is placeable, steers it toward the nearest free
 * spot on a display it is aimed at. StartMove parents the object to the held item's visible object
 * or to the character and subscribes to a ready-to-place event. MoveTo casts a short ray on each
 * call and targets a display spot, some other hit surface, or the carry pose offset from the carry
 * target. MoveObject switches layers along the way. StopMove either lets the base place the object
 * on a display or tweens it down onto the ground first.
 */
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using DG.Tweening;
using DarkTonic.MasterAudio;

namespace almost
{
    public class MovableCarryBackup : MovableBase
    {
        /// <summary>
        /// Only rigidbodies with this tag are searched for a display component.
        /// </summary>
        public string placeOnTag = "Display";
        public bool isPlacable = false;

        /// <summary>
        /// The carry pose relative to carryTarget: the position is in its local space, and the
        /// rotation is in euler degrees applied after its rotation.
        /// </summary>
        public Vector3 carryPositionOffset = Vector3.zero;
        public Vector3 carryRotationOffset = new Vector3(-4,-1,-4);

        public Transform carryTarget;
        
        public IDisplay targetDisplay { get; set; }
        public PlacementSpot targetSpot = null;
        public GameObject targetObject = null;

        /// <summary>
        /// Seconds after a placeable pickup during which MoveTo skips the placement raycast and
        /// keeps the object in the carry pose.
        /// </summary>
        public float autoPlaceTime = 1f;

        /// <summary>
        /// While set, CanStop refuses, so the object cannot be put down.
        /// </summary>
        public bool BlockPlacement { get; set; }

        private IPlacable placable;

        private Vector3 position;
        private Vector3 direction;

        private bool isDropping;

        /// <summary>
        /// True from pickup until autoPlaceTime has passed.
        /// </summary>
        private bool followCarryTarget = false;
        /// <summary>
        /// Whether the latest MoveTo raycast hit something to aim at.
        /// </summary>
        private bool foundSpot = false;
        /// <summary>
        /// Set by the ready-to-place event. Until it is set, a found spot is only reported to the
        /// ability and the object stays in hand. It is cleared when a MoveTo finds no spot.
        /// </summary>
        private bool readyToPlace = false;

        /// <summary>
        /// The carry parent saved when the object is detached to move to a display spot, and
        /// restored when it returns to the carry pose. A non-null value means the object is
        /// currently detached.
        /// </summary>
        private Transform targetParent;

        private CarryObject carryObjectAbility;

        /// <summary>
        /// ownLayer is the layer at pickup and is restored on stop and throw. The overlay layer is
        /// used once the object has settled in the carry pose, and ignore-raycast is used while it
        /// is moving.
        /// </summary>
        private LayerMask ownLayer;
        private LayerMask overlayLayer;
        private LayerMask ignoreLayer;

        protected override void InitializeFader()
        {
            // Layer indices are looked up by name once, when the base sets up its fader.
            overlayLayer = LayerMask.NameToLayer("Overlay");
            ignoreLayer = LayerMask.NameToLayer("Ignore Raycast");

            rendererFader = new RendererFader(null);
        }

        /// <summary>
        /// The ray starts at position, runs along direction for up to 3 units against snapToLayers,
        /// and ignores triggers. A tagged rigidbody whose display offers a spot gives the spot
        /// pose; any other hit gives the hit object with no display; no hit, the follow delay, or a
        /// non-placeable object falls back to the carry pose.
        /// </summary>
        public override void MoveTo(Vector3 position, Vector3 direction)
        {
            
            // placable is only looked up in StartMove for placeable objects, so other pickups
            // always take the carry-pose path.
            if (!followCarryTarget && isPlacable && placable != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(position, direction, out hit, 3f, snapToLayers, QueryTriggerInteraction.Ignore))
                {
                    IDisplay display = null;

                    if (hit.rigidbody != null && hit.rigidbody.CompareTag(placeOnTag))
                    {
                        TargetObject = hit.rigidbody.gameObject;
                        display = hit.rigidbody.gameObject.GetComponent<IDisplay>();
                    }

                    if (display != null && display.GetPlacement(hit.point, placable, out targetSpot))
                    {
                        // The spot's rotation is turned rotateOffset degrees about the spot's up
                        // axis, and the position is raised snapOffset along the object's own up
                        // axis.
                        targetRotation = targetSpot.spotTransform.rotation * Quaternion.AngleAxis(rotateOffset, targetSpot.spotTransform.up);
                        targetPosition = targetSpot.spotTransform.position + transform.up * snapOffset;

                        targetDisplay = display;

                        // The object is detached only once per spot visit; targetParent lets the
                        // carry-pose path below reattach it.
                        if (targetParent == null)
                        {
                            targetParent = transform.parent;
                            transform.parent = null;
                        }

                        foundSpot = true;
                        carryObjectAbility.OnFoundDisplaySpot(true);

                        // Before the ready event, the code falls through to the carry pose below,
                        // but foundSpot stays true, so the ability is not told the spot was lost.
                        if (readyToPlace)
                        {
                            MoveObject();
                            return;
                        }
                    }
                    else
                    {
                        // On a non-display surface, targeting is handed to the base MoveTo once
                        // the object is ready.
                        TargetObject = hit.collider.gameObject;

                        foundSpot = true;

                        targetDisplay = null;
                        targetSpot = null;
                        
                        carryObjectAbility.OnFoundDisplaySpot(true);

                        if(readyToPlace)
                        {
                            base.MoveTo(position, direction);
                            return;
                        }
                    }
                }
                else
                {
                    foundSpot = false;
                }
            }
            else
            {
                foundSpot = false;
            }

            // Reached whenever nothing is placed on this call. Clearing the spot makes CanStop and
            // canRotate fall back, and the target becomes the carry pose.
            targetDisplay = null;
            targetSpot = null;
            TargetObject = null;

            targetPosition = carryTarget.TransformPoint(carryPositionOffset);
            targetRotation = carryTarget.rotation * Quaternion.Euler(carryRotationOffset);

            if(targetParent != null)
            {
                transform.parent = targetParent;
                targetParent = null;
            }

            MoveObject();
            
            // Losing the spot also clears readiness, so the ready-to-place event must fire again
            // before a later spot is used.
            if(!foundSpot)
            {
                readyToPlace = false;
                carryObjectAbility.OnFoundDisplaySpot(false);
            }
        }

        void OnReadyToPlace()
        {
            // Readiness takes effect on the next MoveTo that finds a spot.
            if (!readyToPlace)
            {
                readyToPlace = true;
            }
            
            //se non ho trovato spot per oggetto non è pronto per essere piazzato
            if(!foundSpot)
            {
                carryObjectAbility.SetItemStateIndexParameter(0, -1);
            }
        }

        /// <summary>
        /// Three cases. When throwing, the object gets its own layer back and is unparented. When
        /// it has no target object and is within 0.1 units of the carry pose, it snaps there on the
        /// overlay layer; for example, at 0.05 units away it snaps. Otherwise it goes to
        /// ignore-raycast and the base moves it.
        /// </summary>
        protected override void MoveObject()
        {
            if (!isMoving) return;

            if(isThrowing)
            {
                if (gameObject.layer != ownLayer)
                {
                    gameObject.SetLayer(ownLayer);
                }

                transform.SetParent(null);
                
                return;
            }

            if (TargetObject == null && Vector3.Distance(transform.position, targetPosition) < 0.1f)
            {
                // Setting localPosition to the offset lands on targetPosition while the parent is
                // carryTarget, because that target was carryTarget.TransformPoint of the same
                // offset.
                transform.localPosition = carryPositionOffset;
                transform.rotation = targetRotation;

                if (gameObject.layer != overlayLayer)
                {
                    gameObject.SetLayer(overlayLayer);
                }
                return;
            }

            if(gameObject.layer != ignoreLayer)
            {
                gameObject.SetLayer(ignoreLayer);
            }

            base.MoveObject();
        }

        public override bool CanStop(GameObject go)
        {
            // BlockPlacement overrides everything; with a display spot chosen, stopping is
            // allowed; otherwise the base decides.
            if (BlockPlacement) return false;

            if (targetDisplay != null && targetSpot != null) return true;

            return base.CanStop(go);
        }

        /// <summary>
        /// Start moving the game object
        /// </summary>
        /// <param name="go">The gameobject</param>
        public override void StartMove(GameObject go, bool instant)
        {
            base.StartMove(go, instant);

            EventHandler.RegisterEvent(m_Character, "OnReadyToPlace", OnReadyToPlace);

            // Saved before any layer change so that stopping or throwing can restore it.
            ownLayer = gameObject.layer;

            // A tracker holding no item of that type gives no visible object; the character carries it then.
            var visibleObject = go.GetCachedComponent<ItemTracker>().GetVisibleObject(equipItemType);
            carryTarget = visibleObject != null ? visibleObject.transform : go.transform;
            gameObject.transform.SetParent(carryTarget);

            // The carry ability is told whether a display spot is found and receives the item
            // state parameter.
            carryObjectAbility = m_Character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<CarryObject>();

            // Non-placeable objects and objects in the middle of a drop only follow the carry
            // target; for placeable objects, placement raycasts are held off for autoPlaceTime
            // seconds.
            if (!isPlacable || isDropping) return;
            
            followCarryTarget = true;
            
            Scheduler.Schedule(autoPlaceTime, () => { followCarryTarget = false; });

            // The IPlacable component is looked up again on each placeable pickup and told it was
            // picked up.
            placable = GetComponent<IPlacable>();
            placable.PickupObject();
        }

        /// <summary>
        /// Stops the game object from moving.
        /// </summary>
        /// <param name="go">The game object being stopped.</param>
        public override void StopMove(GameObject go, bool force)
        {
            // Repeated calls after the first return here.
            if (!isMoving)
            {
                return;
            }

            EventHandler.UnregisterEvent(m_Character, "OnReadyToPlace", OnReadyToPlace);            
            
            isMoving = false;

            if (transform.parent != null)
            {
                transform.parent = null;
            }
            
            // Clearing the saved parent stops a later MoveTo from reattaching the object to the
            // old carry target.
            targetParent = null;

            //il il layer non è quello del player dovrei riportarlo
            if (gameObject.layer != ownLayer)
            {
                gameObject.SetLayer(ownLayer);
            }
            
            if(isThrowing)
            {
                Debug.Log("Tryaint to throw object");

                return;
            }

            // Without a display, the object is first tweened to the ground in front of the
            // character. base.StopMove and the reset of isDropping run only when that tween
            // completes.
            if (targetDisplay == null)
            {
                DropObject(go, () => { base.StopMove(go, force); isDropping = false; });
                return;
            }

            base.StopMove(go, force);
        }

        /// <summary>
        /// The ray starts 1 unit above and 1 unit ahead of the character, points straight down for
        /// up to 5 units, and ignores triggers. On a hit, the object sits on the hit point aligned
        /// to the surface normal. On a miss, it goes 1 unit ahead at the character's height,
        /// upright with its current yaw. For example, a character at (0,0,0) facing +z casts from
        /// (0,1,1) and lands the object at (0,0,1) on flat ground.
        /// </summary>
        public void DropObject(GameObject go, System.Action dropFinishedCallback)
        {
            isDropping = true;
            //drop normale con raycast verso il basso per ottenere la posizione giusta

            RaycastHit hit;

            if (Physics.Raycast(go.transform.position + Vector3.up + go.transform.forward * 1f, Vector3.down, out hit, 5, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
            {
                targetPosition = hit.point;
                targetRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            }
            else
            {
                targetPosition = go.transform.position + go.transform.forward * 1f;
                targetRotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            }
            
            // The drop pose is also recorded as the base's original pose.
            origPosition = targetPosition;
            origRotation = targetRotation;

            // The rotation takes 0.4 s and the move takes 0.5 s, both delayed 0.01 s with OutBack
            // easing; the callback fires only when the move completes.
            transform.DORotateQuaternion(targetRotation, 0.4f).SetDelay(0.01f).SetEase(Ease.OutBack);
            
            transform.DOMove(targetPosition, 0.5f).OnComplete(() => dropFinishedCallback()).SetDelay(0.01f).SetEase(Ease.OutBack);
        }

        public override bool canRotate { get
            {
                // Rotation is allowed only while a display spot is targeted.
                if (targetDisplay != null && targetSpot != null) return true;

                return false;
            }
        }

        void CopyOffsetData()
        {
            // Captures the current local pose as the carry offsets; UseOffsetData applies them
            // back.
            carryPositionOffset = transform.localPosition;
            carryRotationOffset = transform.localRotation.eulerAngles;
        }

        void UseOffsetData()
        {
            transform.localPosition = carryPositionOffset;
            transform.localRotation = Quaternion.Euler(carryRotationOffset);
        }
    }
}
