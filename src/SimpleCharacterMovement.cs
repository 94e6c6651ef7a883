/*
 * Moves and turns the object's CharacterController from the Horizontal and Vertical input axes
 * every frame. Update passes the axes to MovementManagement. That method turns toward the input
 * only when some input is present, then moves along world axes at moveSpeed with gravity added.
 */
using UnityEngine;

public class SimpleCharacterMovement : MonoBehaviour
{

    public float turnSmoothing = 25f;
    public float moveSpeed = 8f;

    private void Update()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        MovementManagement(horizontal, vertical);
    }

    private void MovementManagement(float horizontal, float vertical)
    {
        // LookRotation has no direction for a zero vector, so the turn is skipped when there is no
        // input and the object keeps its facing.
        if (horizontal != 0f || vertical != 0f)
        {
            Rotating(horizontal, vertical);
        }

        Vector3 camDist = new Vector3(horizontal, 0f, vertical);

        // Diagonal input such as (1, 0, 1) has length about 1.414 and is scaled to (0.707, 0,
        // 0.707), so diagonals are not faster; smaller analog input is left as is.
        if (camDist.magnitude > 1f)
        {
            camDist.Normalize();
        }
        
        Vector3 movement = camDist * moveSpeed + Physics.gravity;
        movement *= Time.deltaTime;

        GetComponent<CharacterController>().Move(movement);
    }

    private void Rotating(float horizontal, float vertical)
    {
        Quaternion targetRotation = Quaternion.LookRotation(new Vector3(horizontal, 0, vertical), Vector3.up);
        Quaternion newRotation = Quaternion.Lerp(transform.rotation, targetRotation, turnSmoothing * Time.deltaTime);

        transform.rotation = newRotation;
    }

}
