/*
 * Player 0's Action button toggles dragging. A press picks the object up only if a ray from the
 * camera's centre hits this transform, and the next press drops it. While dragging, each frame
 * moves the object to where that ray hits the mask layers.
 */
using System;
using Rewired;
using UnityEngine;
using Random = System.Random;

public class DragableObject : MonoBehaviour
{
    private Player player;
    private bool isBeingDragged = false;
    public Transform from;
    public LayerMask mask;
    public Transform to;
    private void Start()
    {
        player = ReInput.players.GetPlayer(0);
    }

    void Update ()
    {
        if (player.GetButtonDown("Action"))
        {
            Click();
        }

        if(isBeingDragged && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out var hit, Mathf.Infinity, mask))
        {
            transform.position = hit.point;
        }
    }

    void Click()
    {
        print("click");
       // Raycast to the drag object with a ray enetering the screen from camera
       if (!isBeingDragged)
       {
           // This ray has no layer mask, so any nearer collider blocks the pick.
           if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out var hit,
               Mathf.Infinity))
           {
               print("hitpoint "+hit.transform.name);
               if (hit.transform == transform)
               {
                   isBeingDragged = true;
               }
           }
       }
       else
       {
           isBeingDragged = false;
       }
    }
    
    /// <summary>
    /// Projects the obstacle onto the robot-to-target line, since cos(angle)·|toObst| is the dot
    /// product with the unit direction. For example, robot at origin, target (10,0,0) and obstacle
    /// (3,4,0) give (3,0,0). An obstacle behind the robot gives a point behind it.
    /// </summary>
    Vector3 GetClosestPointToObstacleOnPathToTarget(Transform robot, Transform obstacle, Transform target)
    {
        Vector3 toTarget = target.position - robot.position;
        Vector3 toObst = obstacle.position - robot.position;
        float mag = toObst.magnitude;
        float angle = Vector3.Angle(toTarget, toObst);
        float projectedDistance = Mathf.Cos(angle * Mathf.Deg2Rad) * mag;
        return robot.position + toTarget.normalized * projectedDistance;
    }
}
