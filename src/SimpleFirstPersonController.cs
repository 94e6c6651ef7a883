/*
 * Moves a CharacterController first-person style: the vertical axis walks forward or back, the
 * horizontal axis turns, and the eye camera is parented to the body and bobs while walking. Awake
 * places the eye, starts a footstep loop when clips are set, and disables the component unless
 * both axis names and the eye are set. Other code can subscribe to OnStartMoving, which fires the
 * first time the player walks.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CharacterController))]
public class SimpleFirstPersonController : MonoBehaviour 
{    
    [SerializeField]
    private string horizontalInputName = "Horizontal";
    [SerializeField]
    private string verticalInputName = "Vertical";
    [SerializeField]
    private float walkSpeed = 1f;
    [SerializeField]
    private float rotationSpeed = 75f;
    [SerializeField]
    private float runBuildUpSpeed = 2f;
    [SerializeField]
    private float slopeForce = 1f;
    [SerializeField]
    private float walkingBobbingSpeed = 10f;   
    [SerializeField]
    private float bobbingAmount = 0.025f;
    [SerializeField]
    private Camera eye;
    [SerializeField]
    private AudioClip[] footStepClips;

    public delegate void StartMoving();
    /// <summary>
    /// Raised once, on the first frame with forward or back input, because startMoving is never
    /// reset.
    /// </summary>
    public event StartMoving OnStartMoving;

    bool startMoving = false;
    bool isMoving = false;
    float movementSpeed;

    const float stepDelay = 0.75f;

    float defaultPosY = 0;
    float timer = 0;

    CharacterController characterController;
    AudioSource audioSource;

    /// <summary>
    /// Every 0.75 s, plays a random clip at a random pitch if moving, then starts itself again.
    /// </summary>
    IEnumerator Footsteps()
    {
        if (isMoving)
        {
            audioSource.clip = footStepClips[Random.Range(0, footStepClips.Length)];
            audioSource.pitch = Random.Range(0.8f, 1.2f);
            audioSource.Play();
        }

        yield return new WaitForSeconds(stepDelay);

        StartCoroutine(Footsteps());
    }

    void Awake()
    {
        characterController = GetComponent<CharacterController>();

        if (eye != null)
        {
            eye.transform.parent = transform;
            // For example, a height of 2 puts the eye 0.8 up; that y becomes the rest point for
            // bobbing.
            eye.transform.localPosition = transform.up * characterController.height * 0.4f;
            defaultPosY = eye.transform.localPosition.y;
        }

        if (footStepClips.Length > 0)
        {
            audioSource = transform.gameObject.AddComponent<AudioSource>();
            audioSource.volume = 0.1f;

            StartCoroutine(Footsteps());
        }

        // Without both axis names and an eye, Update never runs.
        base.enabled = (string.IsNullOrEmpty(horizontalInputName) == false && string.IsNullOrEmpty(verticalInputName) == false && eye != null);
    }

    void Update()
    {   
        float horizontal = Input.GetAxis(horizontalInputName);
        float vertical = Input.GetAxis(verticalInputName);
        // Only forward or back input counts as moving, so turning alone neither bobs the eye nor
        // plays steps.
        isMoving = System.Math.Abs(vertical) > float.Epsilon;

        if (isMoving == true && startMoving == false)
        {
            startMoving = true;

            if (OnStartMoving != null)
            {
                OnStartMoving();
            }
        }

        // SimpleMove applies gravity itself. The speed comes from movementSpeed, which starts at 0
        // and eases up below.
        characterController.SimpleMove(Vector3.ClampMagnitude(transform.forward * vertical, 1f) * movementSpeed);

        if (System.Math.Abs(vertical) > float.Epsilon || System.Math.Abs(horizontal) > float.Epsilon)
        {
            if (characterController.isGrounded == true)
            {
                // While grounded and given input, an extra downward push scaled by height and
                // slopeForce keeps the controller on slopes.
                characterController.Move(Vector3.down * characterController.height * 0.5f * slopeForce * Time.deltaTime);
            }
        }

        transform.Rotate(new Vector3(0f, horizontal * rotationSpeed * Time.deltaTime, 0f));

        // Closes a fraction of the gap each frame; for example, runBuildUpSpeed 2 at 0.02 s per
        // frame closes 4%.
        movementSpeed = Mathf.Lerp(movementSpeed, walkSpeed, Time.deltaTime * runBuildUpSpeed);

        if (isMoving == true)
        {
            timer += Time.deltaTime * walkingBobbingSpeed;

            // The sine of the accumulated timer moves the eye up and down by bobbingAmount.
            eye.transform.localPosition = new Vector3(eye.transform.localPosition.x, defaultPosY + Mathf.Sin(timer) * bobbingAmount, eye.transform.localPosition.z);
        }
        else
        {
            timer = 0;
            // When stopped, the eye eases back to its rest height.
            eye.transform.localPosition = new Vector3(eye.transform.localPosition.x, Mathf.Lerp(eye.transform.localPosition.y, defaultPosY, Time.deltaTime * walkingBobbingSpeed), eye.transform.localPosition.z);
        }
    }
}
