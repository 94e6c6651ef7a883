/*
 * Lets a character carry and place an object: StartMove makes it kinematic, turns its move
 * colliders into triggers and records where it was. Each MoveTo raycasts from the caller, derives
 * a target position and rotation for the hit surface by placement mode, grid and stack spot, and
 * moves the object toward them. Trigger contacts during a move are counted; they block placement
 * and fade the renderers. StopMove restores solid colliders and, on a forced stop that cannot
 * place, returns the object to where the move began. Wall objects also re-seat themselves when an
 * OnReposition event names their shop.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Utility;
using almost;

public class MovableBase : MonoBehaviour, IMovable
{
    /// <summary>
    /// Lerp rate while gliding into place; rotation uses five times this.
    /// </summary>
    protected float moveSpeed = 10;
    public LayerMask snapToLayers;
    /// <summary>
    /// Trigger contacts during a move, each collider once; its count decides CanPlace.
    /// </summary>
    public List<Collider> collisions = new List<Collider>();
    public enum Placement
    {
        Everywhere,
        Floor,
        Ceiling,
        Walls
    }
    public Placement placement;

    public enum MoveState
    {
        Spawned,
        PlaceInProgress,
        PickupInProgress,
        Carried,
        Moving,
        Thrown,
        Stopped,
    }

    /// <summary>
    /// Tags of surfaces this may be placed on; an empty array accepts any surface hit.
    /// </summary>
    public string[] allowedTags;

    public ItemType equipItemType;
    /// <summary>
    /// Gap from the hit point to the placed position, along the object's up, or its forward on
    /// walls.
    /// </summary>
    public float snapOffset;

    /// <summary>
    /// Colliders made into triggers while moving; if empty or its first entry is missing, every
    /// child collider is used.
    /// </summary>
    public List<Collider> moveColliders;
    /// <summary>
    /// Child colliders that are neither move colliders nor the drop collider; disabled while
    /// moving.
    /// </summary>
    List<Collider> otherColliders;
    public Collider dropCollider;

    /// <summary>
    /// Grid cell size in world units used by GetNearestPointOnGrid.
    /// </summary>
    float size = 0.2f;

    protected Rigidbody rigid;

    protected Vector3 origPosition;
    protected Quaternion origRotation;

    [HideInInspector]
    public GameObject m_Character;
    protected Vector3 targetPosition;
    protected Quaternion targetRotation;
    /// <summary>
    /// User-set angle in degrees, around the forward axis on walls and around world Y elsewhere.
    /// </summary>
    protected float rotateOffset;
    protected NavMeshObstacle navObstacle;

    public int activeCollisions;
    public bool ignoreCollisions;
    protected RendererFader rendererFader;
    public bool stackSpotCompatible;
    private StackSpot stackSpot;

    /// <summary>
    /// Each move collider's original convex flag, by index, restored when movement stops.
    /// </summary>
    protected bool[] convex;

    public bool IsFirstPerson { get; set; }
    public GameObject TargetObject { get; set; }
    public bool SnapToGrid { get; set; }
    public MoveState moveState { get; set; }

    public virtual void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        moveState = MoveState.Stopped;
        InitializeColliders();

        // Only wall objects listen for OnReposition, matching the wall-only unregister in
        // OnDestroy.
        if (placement == Placement.Walls)
        {
            EventHandler.RegisterEvent<Shop>("OnReposition", OnReposition);
        }
    }

    public void InitializeColliders()
    {
        if (moveColliders == null || moveColliders.Count < 1 || moveColliders[0] == null)
        {
            GetAllMoveColliders();
        }

        // Rebuilt on every call because UpdateColliders indexes convex and moveColliders together.
        convex = new bool[moveColliders.Count];
        for (var i = 0; i < convex.Length; i++)
        {
            if (moveColliders[i] is MeshCollider)
            {
                convex[i] = (moveColliders[i] as MeshCollider).convex;
            }
            else
            {
                convex[i] = false;
            }
        }

        var cs = gameObject.GetComponentsInChildren<Collider>();
        otherColliders = new List<Collider>();
        for (var i = 0; i < cs.Length; i++)
        {
            if (!moveColliders.Contains(cs[i]) && dropCollider != cs[i])
            {
                otherColliders.Add(cs[i]);
            }
        }

        navObstacle = GetComponentInChildren<NavMeshObstacle>();
        canMove = true;
    }

    private void GetAllMoveColliders()
    {
        moveColliders = gameObject.GetComponentsInChildren<Collider>().ToList();
    }

    protected virtual void InitializeFader()
    {
        rendererFader = new RendererFader(gameObject);
    }

    /// <summary>
    /// true turns move colliders into triggers and disables the nav obstacle and other colliders;
    /// false makes them solid again and re-enables the rest. The drop collider is disabled in both
    /// cases.
    /// </summary>
    public void UpdateColliders(bool startedMoving)
    {
        if (dropCollider != null)
        {
            dropCollider.enabled = false;
        }

        for (int i = 0; i < moveColliders.Count; i++)
        {
            moveColliders[i].enabled = true;
            // Unity allows a MeshCollider to be a trigger only when convex, so convexity is forced
            // before isTrigger is set.
            if (startedMoving && moveColliders[i] is MeshCollider)
            {
                (moveColliders[i] as MeshCollider).convex = true;
            }
            moveColliders[i].isTrigger = startedMoving;
            // Original convexity returns only after isTrigger is cleared, for the same reason.
            if (!startedMoving && moveColliders[i] is MeshCollider)
            {
                (moveColliders[i] as MeshCollider).convex = convex[i];
            }
        }
        if (navObstacle != null) navObstacle.enabled = !startedMoving;

        for (int i = 0; i < otherColliders.Count; i++)
        {
            otherColliders[i].enabled = !startedMoving;
        }
    }

    /// <summary>
    /// Does the IMoveableObject script have target to move to?
    /// </summary>
    public bool isMoving { get; set; }
    
    public bool isThrowing { get; set; }
    /// <summary>
    /// Can the IMoveableObject be rotated?
    /// </summary>
    public virtual bool canRotate
    {
        get { return true; }
    }
    public bool canMove
    {
        get; set;
    }
    /// <summary>
    /// Return the GameObject of the IMoveableObject component.
    /// </summary>
    public GameObject m_GameObject
    {
        get
        {
            if (gameObject == null)
            {
                return null;
            }

            return gameObject;
        }
    }

    public ItemType m_Item
    {
        get
        {
            return equipItemType;
        }
    }

    public virtual bool CanStart(GameObject go)
    {
        return moveState == MoveState.Stopped && canMove;
    }

    /// <summary>
    /// Start the movement of the item.
    /// </summary>
    /// <param name="go">The GameObject that started the movement.</param>
    /// <param name="instant">Should the movement start immediately?</param>
    public virtual void StartMove(GameObject go, bool instant = false)
    {
        // Physics stops driving the object so the computed transform alone positions it.
        rigid.isKinematic = true;
        rigid.useGravity = false;
        gameObject.SetActive(true);
        if (instant)
        {
            // Spawned snaps straight to each target in MoveObject; PlaceInProgress glides until
            // within 0.1 units.
            moveState = MoveState.Spawned;
        }
        else
        {
            moveState = MoveState.PlaceInProgress;
        }
        InitializeFader();
        InitializeColliders();
        UpdateColliders(true);
        m_Character = go;
        origPosition = transform.position;
        origRotation = transform.rotation;
        // Target starts at the current position, so a first MoveTo that hits nothing leaves the
        // object's position unchanged.
        targetPosition = transform.position;
        // Seeds rotateOffset from the current angle so RotateBy steps from the existing
        // orientation.
        if (placement == Placement.Walls)
        {
            rotateOffset = transform.rotation.eulerAngles.z;
        }
        else
        {
            rotateOffset = transform.rotation.eulerAngles.y;
        }

        ExecutePickupEvent();
        isMoving = true;
        isThrowing = false;
    }

    protected virtual void ExecutePickupEvent()
    {
        EventHandler.ExecuteEvent(gameObject, "PickupObject");
    }

    public virtual bool CanStop(GameObject go)
    {
        return CanPlace;
    }

    public void Start()
    {
        EventHandler.RegisterEvent(gameObject, "OnStartThrow", OnStartThrow);
    }

    public void OnDestroy()
    {
        EventHandler.UnregisterEvent(gameObject, "OnStartThrow", OnStartThrow);
        if (placement == Placement.Walls)
        {
            EventHandler.UnregisterEvent<Shop>("OnReposition", OnReposition);
        }
    }
    /// <summary>
    /// Stop the movement of the object.
    /// </summary>
    /// <param name="go">The GameObject that started the movement.</param>
    /// <param name="force">Should the item be forcefully removed? This occurs if the item is placed in an unavailable state.</param>
    public virtual void StopMove(GameObject go, bool force)
    {

        // Only a forced stop that cannot place returns the object to its start; otherwise it stays
        // where it is.
        if (force && !CanStop(go))
        {
            transform.position = origPosition;
            transform.rotation = origRotation;

        }

        moveState = MoveState.Stopped;
        collisions.Clear();
        activeCollisions = 0;
        // rendererFader is created in StartMove, so StopMove needs a move to have started.
        rendererFader.SetFade(false);
        transform.parent = null;

        m_Character = null;

        isMoving = false;
        UpdateColliders(false);
    }

    /// <summary>
    /// Move towards the specified point.
    /// </summary>
    /// <param name="position">The position to start the raycast from.</param>
    /// <param name="direction">The direction of the raycast.</param>
    public virtual void MoveTo(Vector3 position, Vector3 direction)
    {
        if (!isMoving) return;
        // Cast a ray to determine where the item should be positioned.
        RaycastHit m_RaycastResult;
        // 5 unit ray on snapToLayers, ignoring trigger colliders.
        if (Physics.Raycast(position, direction, out m_RaycastResult, 5, snapToLayers, QueryTriggerInteraction.Ignore))
        {
            // TargetObject is set from every hit, even one the tag check then rejects.
            TargetObject = m_RaycastResult.collider.attachedRigidbody ? m_RaycastResult.collider.attachedRigidbody.gameObject : m_RaycastResult.collider.gameObject;
            // A rejected surface keeps the previous target, but MoveObject still runs.
            if (allowedTags.Length == 0 || IsCompatible(m_RaycastResult.collider.gameObject))
            {
                ProcessRaycastHit(position, m_RaycastResult);
            }
        }

        MoveObject();
    }

    public Vector3 GetNearestPointOnGrid(Vector3 position)
    {
        if (!SnapToGrid)
        {
            return position;
        }

        // Rounds each axis to the nearest multiple of size, e.g. x 0.33 with size 0.2 gives
        // round(1.65) = 2, so 0.4.
        var x = Mathf.RoundToInt(position.x / size);
        var y = Mathf.RoundToInt(position.y / size);
        var z = Mathf.RoundToInt(position.z / size);

        Vector3 result = new Vector3(x * size,
                                     y * size,
                                     z * size);
        if (placement != MovableBase.Placement.Walls)
        {
            // Height is not snapped off walls; it stays at the object's current Y.
            result.y = transform.position.y;
        }
        else
        {
            // Walls facing mostly along z (near 0 or 180 degrees) keep z; walls facing mostly
            // along x keep x.
            Vector3 facing = targetRotation * Vector3.forward;
            if (Mathf.Abs(facing.z) >= Mathf.Abs(facing.x))
            {
                // Keeping the raycast depth holds the object against the wall instead of a grid
                // line.
                result.z = position.z;
            }
            else
            {
                result.x = position.x;
            }

        }

        return result;
    }

    private bool IsCompatible(GameObject go)
    {
        for (int i = 0; i < allowedTags.Length; i++)
        {
            if (go.CompareTag(allowedTags[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Process the raycast hit.
    /// </summary>
    /// <param name="position">The position to start the raycast from.</param>
    /// <param name="m_RaycastResult">The result of the raycast.</param>
    protected void ProcessRaycastHit(Vector3 position, RaycastHit m_RaycastResult)
    {
        if (placement == Placement.Walls)
        {
            // Faces out along the hit normal, turned by rotateOffset around its own forward axis,
            // then sits snapOffset out along its current forward.
            targetRotation = Quaternion.LookRotation(m_RaycastResult.normal) * Quaternion.AngleAxis(rotateOffset, Vector3.forward);
            targetPosition = m_RaycastResult.point + transform.forward * snapOffset;
        }
        else
        {
            // Tilts to the surface normal but replaces yaw with rotateOffset; a flat floor gives
            // Euler (0, rotateOffset, 0).
            var rot = Quaternion.FromToRotation(Vector3.up, m_RaycastResult.normal).eulerAngles;
            rot.y = rotateOffset;
            targetRotation = Quaternion.Euler(rot);
            targetPosition = m_RaycastResult.point + transform.up * snapOffset;
        }
        // For stack-compatible objects StackCheck runs last, so its position replaces any height
        // set by ValidateMove.
        ValidateMove(position, m_RaycastResult);
        StackCheck(m_RaycastResult);
    }

    public virtual void ValidateMove(Vector3 position, RaycastHit hit)
    {
        switch (placement)
        {
            case Placement.Everywhere:
                // A normal more than 10 degrees from both straight up and straight down counts as
                // a wall, so the object faces out along it.
                if (Vector3.Angle(Vector3.down, hit.normal) > Mathf.Abs(10) && Vector3.Angle(Vector3.up, hit.normal) > Mathf.Abs(10))
                {
                    targetRotation = Quaternion.LookRotation(hit.normal) * Quaternion.AngleAxis(rotateOffset, transform.up);
                }
                break;
            case Placement.Floor:
                // On slopes over 10 degrees, zeroing the quaternion's x and z keeps only its y and
                // w parts, and height comes from a second ray.
                if (Vector3.Angle(Vector3.up, hit.normal) > Mathf.Abs(10))
                {
                    targetRotation.x = 0;
                    targetRotation.z = 0;
                    RaycastHit m_RaycastResult;
                    // Starts 90% of the way from the caller to the hit and looks down up to 5
                    // units; with no hit the height stays as it is.
                    if (Physics.Raycast(Vector3.Lerp(position, hit.point, 0.9f), Vector3.down, out m_RaycastResult, 5, snapToLayers, QueryTriggerInteraction.Ignore))
                    {
                        targetPosition.y = m_RaycastResult.point.y + snapOffset;
                    }
                    else
                    {
                        targetPosition.y = transform.position.y;
                    }

                }
                break;
            case Placement.Ceiling:
                // Anything but a downward-facing surface within 10 degrees holds the object at its
                // current height.
                if (Vector3.Angle(Vector3.down, hit.normal) > Mathf.Abs(10))
                {
                    targetRotation.x = 0;
                    targetRotation.z = 0;
                    targetPosition.y = transform.position.y;
                }
                break;
            case Placement.Walls:
                // A floor or ceiling hit within 10 degrees of vertical cancels the move by
                // targeting the current transform.
                if (Vector3.Angle(Vector3.down, hit.normal) < Mathf.Abs(10) || Vector3.Angle(Vector3.up, hit.normal) < Mathf.Abs(10))
                {
                    targetRotation = transform.rotation;
                    targetPosition = transform.position;
                }
                break;

        }



    }

    private void StackCheck(RaycastHit m_RaycastResult)
    {
        if (stackSpotCompatible && TargetObject != null)
        {
            // Objects hit that carry a StackSpot place this at that spot's position; any other
            // target uses the raycast point.
            stackSpot = TargetObject.GetComponent<StackSpot>();
            if (stackSpot != null)
            {
                targetPosition = stackSpot.spot.transform.position + transform.up * snapOffset;
            }
            else
            {
                targetPosition = m_RaycastResult.point + transform.up * snapOffset;
            }
            
        }
        else stackSpot = null;
    }
    /// <summary>
    /// Rotate the IMovableObject by a fixed step in the direction of the desired degrees.
    /// </summary>
    /// <param name="degrees">Number of degrees to rotate.</param>
    public virtual void RotateBy(float degrees)
    {
        // Only the sign counts: any positive input turns 15 degrees, zero or negative turns -15.
        if (degrees > 0)
        {
            degrees = 15;
        }
        else
        {
            degrees = -15;
        }
        rotateOffset += degrees;
    }

    protected virtual void MoveObject()
    {
        if (!isMoving) return;
        // Every state except the two in-progress ones snaps to the grid point at once.
        if (moveState != MoveState.PlaceInProgress && moveState != MoveState.PickupInProgress)
        {
            transform.position = GetNearestPointOnGrid(targetPosition);
            transform.rotation = targetRotation;


        }
        else
        {


            // Distance is checked before lerping, so the switch to Moving makes the next call
            // snap.
            if (moveState == MoveState.PlaceInProgress && Vector3.Distance(transform.position, targetPosition) < 0.1f)
            {
                moveState = MoveState.Moving;
            }
            // Fraction deltaTime*10; at 60 fps about 0.17 of the remaining distance per frame, and
            // rotation about 0.83.
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * moveSpeed * 1);

            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * moveSpeed * 5);

        }

    }


    public virtual bool CanPlace
    {
        get
        {
            // On a stack spot placement is allowed despite overlaps; otherwise no trigger contact
            // may remain.
            return stackSpot || activeCollisions < 1;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Counts contacts only while moving, ignoring other triggers and this object's parent.
        if (!isMoving || other.isTrigger || other.transform == transform.parent) return;
        if (!collisions.Contains(other)) collisions.Add(other);

        activeCollisions = collisions.Count;
        // Renderers fade while placement is blocked, except when carried.
        rendererFader.SetFade(!CanPlace && moveState != MoveState.Carried);

    }
    private void OnTriggerExit(Collider other)
    {
        if (!isMoving || other.isTrigger) return;
        if (collisions.Contains(other)) collisions.Remove(other);
        activeCollisions = collisions.Count;
        rendererFader.SetFade(!CanPlace && moveState != MoveState.Carried);
    }

    public virtual void OnStartThrow()
    {
        // With isMoving false, MoveTo and MoveObject return at once, leaving the object to the
        // throw.
        isMoving = false;
        isThrowing = true;
    }

    void OnReposition(Shop shop)
    {
        BO bo = GetComponent<BO>();
        if (bo == null)
        {
            return;
        }

        // Objects whose bo.shop is a different shop are left alone.
        if (bo.shop != shop)
        {
            return;
        }

        // Casts backward from one unit in front, up to 50 units, to find the wall behind, then
        // re-seats the object and writes its new local position to bo.itemData.position.
        if (UnityEngine.Physics.Raycast(new Ray(transform.position + transform.forward, -transform.forward), out RaycastHit hit, 50, snapToLayers))
        {
            transform.position = hit.point + transform.forward * snapOffset;
            bo.itemData.position = transform.localPosition;
        }
    }
}
