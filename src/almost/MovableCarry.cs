/*
 * Lets a character pick up, carry and set down an object. StartMove parents it to the character's
 * held item or to the character and starts a pickup; MoveObject finishes the pickup once the
 * object is within 0.1 of its carry point and then holds it at the carry offset. SetMoveState, or
 * the character's OnReadyToPlace event when WaitForPlaceEvent is set, switches to placing. While
 * placing, MoveTo aims rays to find a display spot or a surface, and CanStop decides whether the
 * object may be set down. StopMove ends the move, and DropWithPhysics and CancelPhysics hand the
 * object to the rigidbody and take it back.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;
using UnityEngine.Animations;
using Opsive.Shared.Events;
using Opsive.Shared.Game;

namespace  almost
{
    public class MovableCarry : MovableBase
    {
        public bool isPlacable = false;

        public Vector3 carryPositionOffset;
        public Vector3 carryRotationOffset;
        public Transform carryTarget;
        public PlacementSpot targetSpot;
        public GameObject targetObject;
        public bool disableColliderOnCarry;
        /// <summary>
        /// Display and spot found by the latest placing ray; MoveTo clears both on each placing
        /// call, and CanStop accepts a stop at once when both are set.
        /// </summary>
        public IDisplay targetDisplay { get; set; }

        /// <summary>
        /// While true, CanStop refuses every stop.
        /// </summary>
        public bool BlockPlacement { get; set; }

        private IPlacable placable;
        private Vector3 position;
        private Vector3 direction;
        private bool isDropping;
        private bool foundSpot;
        public string placeOnTag = "Display";
        private bool readyToPlace = false;
        public float autoPlaceTime = 1;
        /// <summary>
        /// Set by DropWithPhysics so that StopMove leaves the colliders to the drop; cleared again
        /// in StartMove.
        /// </summary>
        private bool isDropped = false;
        /// <summary>
        /// Parent the object had when a display spot first detached it during placing; StopMove
        /// clears it.
        /// </summary>
        private Transform targetParent;

        BO bo;

        /// <summary>
        /// Looks the component up once and caches it.
        /// </summary>
        BO BO
        {
            get
            {
                if (bo == null)
                {
                    bo = gameObject.GetCachedComponent<BO>();
                }

                return bo;
            }
        }

        private CarryObject carryObjectAbility;

        /// <summary>
        /// These hold layer indices from NameToLayer and gameObject.layer, not bit masks.
        /// </summary>
        private LayerMask ownLayer,
            overlayLayer,
            ignoreLayer;

        protected override void InitializeFader()
        {
            overlayLayer = LayerMask.NameToLayer("Overlay");
            ignoreLayer = LayerMask.NameToLayer("Ignore Raycast");

            rendererFader = new RendererFader(this.gameObject);
        }

        public override void MoveTo(Vector3 position, Vector3 direction)
        {
            foundSpot = false;
            // While picking up or carried, the target follows the carry point with the stored
            // offsets on every call.
            if (moveState == MoveState.Carried || moveState == MoveState.PickupInProgress)
            {
                targetPosition = carryTarget.TransformPoint(carryPositionOffset);
                targetRotation = carryTarget.rotation * Quaternion.Euler(carryRotationOffset);
            }
            else if (moveState == MoveState.Stopped || moveState == MoveState.Thrown)
            {
            }
            else
            {
                // Any other state is placing: the last spot is forgotten so a stale spot cannot
                // let CanStop pass.
                targetDisplay = null;
                targetSpot = null;
                RaycastHit hit;
                // Only a placable object aims straight along the view direction, up to 10 units;
                // if that ray misses or the object is not placable, the fallback below looks down
                // from 5 units ahead.
                if (placable != null && Physics.Raycast(position, direction, out hit, 10f, snapToLayers, QueryTriggerInteraction.Ignore))
                {
                    IDisplay display = null;
                    // A spot is only taken from a rigidbody tagged placeOnTag whose IDisplay
                    // offers one for the hit point.
                    if (hit.rigidbody != null && hit.rigidbody.CompareTag(placeOnTag))
                    {
                        TargetObject = hit.rigidbody.gameObject;
                        display = hit.rigidbody.gameObject.GetComponent<IDisplay>();

                        if (display != null &&display.GetPlacement(hit.point, placable, out targetSpot))
                        {
                            // Snaps to the spot, turned rotateOffset degrees around the spot's up
                            // axis and lifted by snapOffset along the object's own up.
                            targetRotation = targetSpot.spotTransform.rotation *
                                             Quaternion.AngleAxis(rotateOffset, targetSpot.spotTransform.up);
                            targetPosition = targetSpot.spotTransform.position + transform.up * snapOffset;
                            targetDisplay = display;
                            // The first snap detaches the object and remembers its parent; later
                            // snaps keep that first parent.
                            if (targetParent == null)
                            {
                                targetParent = transform.parent;
                                transform.parent = null;
                            }

                            foundSpot = true;
                        }
                    }

                    // A tagged body without a free spot, or any other hit, is handled as a plain
                    // surface.
                    if (!foundSpot)
                    {
                        TargetObject = hit.rigidbody == null ? hit.collider.gameObject : hit.rigidbody.gameObject;
                        ProcessRaycastHit(position, hit);
                    }
                }
                else if (Physics.Raycast(position + direction * 5f, Vector3.down, out hit, 10f, snapToLayers,
                    QueryTriggerInteraction.Ignore))
                {
                    TargetObject = hit.rigidbody == null ? hit.collider.gameObject : hit.rigidbody.gameObject;
                    ProcessRaycastHit(position, hit);
                }
                else
                {
                    // Nothing under the aim, so CanStop refuses while TargetObject stays null.
                    TargetObject = null;
                    foundSpot = false;
                }
            }

            MoveObject();
        }

        public bool WaitForPlaceEvent = false;

        /// <summary>
        /// Only two requests do anything. Carried to PlaceInProgress is skipped when
        /// WaitForPlaceEvent is set, so that OnReadyToPlace makes that switch instead.
        /// PickupInProgress is accepted from any state. Every other request is ignored.
        /// </summary>
        public void SetMoveState(MoveState state)
        {
            if (this.moveState == MoveState.Carried && state == MoveState.PlaceInProgress)
            {
                if (!WaitForPlaceEvent)
                {
                    BO.DisableShadows(true);
                    moveState = MoveState.PlaceInProgress;
                    DisableColliderOnCarry(false);
                    Parent(false);
                }
            }
            else if (state == MoveState.PickupInProgress)
            {
                BO.DisableShadows(false);
                DisableColliderOnCarry(true);
                moveState = MoveState.PickupInProgress;
                rendererFader.SetFade(false);
            }
        }

        /// <summary>
        /// Raised on the character, registered in StartMove and removed in StopMove; makes the same
        /// switch that SetMoveState skips while waiting for the event.
        /// </summary>
        void OnReadyToPlace()
        {
            if (WaitForPlaceEvent && this.moveState == MoveState.Carried)
            {
                BO.DisableShadows(true);
                DisableColliderOnCarry(false);
                Parent(false);
                moveState = MoveState.PlaceInProgress;                
            }
        }

        Transform origParent;

        /// <summary>
        /// Parent(false) detaches and remembers the first parent it saw; Parent(true) restores that
        /// parent and forgets it, and does nothing if none was stored.
        /// </summary>
        public void Parent(bool isParent)
        {
            if (!isParent)
            {
                if (origParent == null)
                    origParent = transform.parent;
                transform.parent = null;
            }
            else
            {
                if (origParent != null)
                {
                    transform.parent = origParent;
                    origParent = null;
                }
            }
        }

        protected override void MoveObject()
        {
            if (!isMoving)
                return;
            // When carried, the object is drawn on the overlay layer and pinned at the carry
            // offset under its parent.
            if (moveState == MoveState.Carried)
            {
                SetLayer(overlayLayer);
                transform.localPosition = carryPositionOffset;
                transform.rotation = targetRotation;
            }
            else if (moveState == MoveState.PickupInProgress &&
                     Vector3.Distance(transform.position, targetPosition) < 0.1f)
            {
                // Within 0.1 of the carry point the pickup completes; farther away, a pickup falls
                // to the last branch, where the base movement moves it closer.
                Parent(true);
                moveState = MoveState.Carried;
                carryObjectAbility.SetItemStateIndexParameter(0, 0);
            }
            else
            {
                SetLayer(ownLayer);
                base.MoveObject();
            }
        }

        private void SetLayer(LayerMask layer)
        {
            // Layer changes only apply in first person, and only when the layer differs.
            if (IsFirstPerson && gameObject.layer != layer)
            {
                gameObject.SetLayer(layer);
            }
        }

        public override bool CanStop(GameObject go)
        {
            // Stopping needs a target, no block and the Moving state; a display spot then allows
            // it outright, otherwise the base rules decide.
            if ((TargetObject == null)|| BlockPlacement || moveState != MoveState.Moving)
                return false;

            if (targetDisplay != null && targetSpot != null)
            {
                return true;
            }
            return base.CanStop(go);
        }

        public override void StartMove(GameObject go, bool instant = false)
        {
            base.StartMove(go, instant);
            EventHandler.RegisterEvent(m_Character, "OnReadyToPlace", OnReadyToPlace);

            // Remembered so that StopMove can restore the layer after the overlay layer used while
            // carried.
            ownLayer = gameObject.layer;

            if (go.GetCachedComponent<ItemTracker>() != null)
            {
                // A tracker holding no item of that type gives no visible object; the character carries it then.
                var visibleObject = go.GetCachedComponent<ItemTracker>().GetVisibleObject(equipItemType);
                carryTarget = visibleObject != null ? visibleObject.transform : go.transform;
                gameObject.transform.SetParent(carryTarget);
            }
            else
            {
                gameObject.transform.SetParent(go.transform);
            }

            carryObjectAbility = m_Character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<CarryObject>();
            // With instant, the pickup approach is skipped and the object starts out carried.
            if (instant)
            {
                moveState = MoveState.Carried;
            }
            else
            {
                moveState = MoveState.PickupInProgress;
            }

            placable = GetComponent<IPlacable>();
            if (placable != null) placable.PickupObject();

            isDropped = false;
            DisableColliderOnCarry(true);
        }

        /// <summary>
        /// Does nothing unless disableColliderOnCarry is set; the drop collider is switched off in
        /// both directions, because only DropWithPhysics turns it on.
        /// </summary>
        void DisableColliderOnCarry(bool isDisable)
        {
            if (disableColliderOnCarry)
            {
                foreach (Collider c in moveColliders)
                {
                    c.enabled = !isDisable;
                }

                if (dropCollider != null)
                {
                    dropCollider.enabled = false;
                }
            }
        }

        protected override void ExecutePickupEvent()
        {
            EventHandler.ExecuteEvent(gameObject, "PickupCarryObject");
        }

        public override void StopMove(GameObject go, bool force)
        {
            if (!isMoving) return;

            EventHandler.UnregisterEvent(m_Character, "OnReadyToPlace", OnReadyToPlace);
            isMoving = false;
            if (transform.parent != null)
                transform.parent = null;

            targetParent = null;
            if (gameObject.layer != ownLayer)
            {
                gameObject.SetLayer(ownLayer);
            }

            moveState = MoveState.Stopped;
            collisions.Clear();
            activeCollisions = 0;
            rendererFader.SetFade(false);
            transform.parent = null;
            m_Character = null;
            isMoving = false;
            
            // A dropped object keeps the colliders DropWithPhysics set up; otherwise
            // UpdateColliders(false) runs.
            if (!isDropped)
                UpdateColliders(false);
        }

        /// <summary>
        /// Sets isDropped at once. After 0.04 seconds it readies the colliders and raises
        /// OnDropped, and after another 0.05 seconds, 0.09 in all, it lets the rigidbody fall.
        /// </summary>
        public void DropWithPhysics(bool deparent = true)
        {
            isDropped = true;
            SchedulerBase.Schedule(0.04f, () =>
            {
                if (deparent)
                    transform.parent = null;

                for (int i = 0; i < moveColliders.Count; i++)
                {
                    // With no drop collider the move colliders are used; Unity does not allow a
                    // non-convex mesh collider on a non-kinematic rigidbody, so mesh colliders are
                    // made convex. With a drop collider the move colliders are turned off.
                    if (dropCollider == null)
                    {
                        moveColliders[i].enabled = true;
                        if (moveColliders[i] is MeshCollider)
                        {
                            (moveColliders[i] as MeshCollider).convex = true;
                        }
                    }
                    else
                    {
                        moveColliders[i].enabled = false;
                    }

                    moveColliders[i].isTrigger = false;
                }

                if (dropCollider != null)
                {
                    dropCollider.enabled = true;
                }

                SchedulerBase.Schedule(0.05f, () =>
                {
                    rigid.useGravity = true;
                    rigid.isKinematic = false;
                    rigid.interpolation = RigidbodyInterpolation.None;
                });
                
                EventHandler.ExecuteEvent(gameObject, "OnDropped");

            });
        }

        public void CancelPhysics(float delay = 0)
        {
            // A zero delay freezes the body at once. Otherwise the same steps are scheduled; that
            // path first checks that the rigidbody still exists and also turns interpolation off.
            if (delay == 0)
            {
                rigid.useGravity = false;

                CancelDropCollider();
                EventHandler.ExecuteEvent(gameObject, "UpdatePositionData");
            }
            else
            {
                SchedulerBase.Schedule(delay, () =>
                {
                    if (rigid == null) return;
                    rigid.useGravity = false;
                    
                    CancelDropCollider();
                    rigid.interpolation = RigidbodyInterpolation.None;
                    EventHandler.ExecuteEvent(gameObject, "UpdatePositionData");
                });
            }
        }

        /// <summary>
        /// Makes the body kinematic and undoes the drop setup. Without a drop collider, each mesh
        /// collider gets its convex flag back from convex, which is indexed like moveColliders.
        /// With one, the move colliders are turned back on and the drop collider off.
        /// </summary>
        void CancelDropCollider()
        {
            rigid.isKinematic = true;

            for (int i = 0; i < moveColliders.Count; i++)
            {
                if (dropCollider != null)
                {
                    dropCollider.enabled = false;
                }

                if (dropCollider == null)
                {
                    if (moveColliders[i] is MeshCollider)
                    {
                        (moveColliders[i] as MeshCollider).convex = convex[i];
                    }
                    
                    moveColliders[i].isTrigger = false;
                }
                else
                {
                    moveColliders[i].enabled = true;
                }
            }
        }

        public override bool canRotate
        {
            get
            {
                // No rotating while carried.
                if (this.moveState == MoveState.Carried)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Records the current local pose as the carry offsets; UseOffsetData below applies them
        /// again, so the two form a round trip.
        /// </summary>
        void CopyOffsetData()
        {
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
