/*
 * Each ScanForObstacles call casts a fan of rays from just above the car. It builds
 * avoidSpeedInput (negative slows or brakes) and avoidSteerInput from what the rays hit, and
 * handles plain obstacles differently from objects tagged vehicleTag that carry CarAI. The scan
 * also counts close hits and tracks the nearest vehicle, and CheckIfStuck uses these to switch
 * into reversing; while reversing, only the rear cast changes speed. Collision callbacks set
 * isAvoiding or force reversing, using the car stored by the last scan. The angle helpers sort two
 * cars into same, opposite or crossing headings.
 */
using Opsive.Shared.Game;
using UnityEngine;


public class CarSteer : MonoBehaviour
{
    [Tooltip("What layers my vehicle should avoid.")]
    public LayerMask avoidLayers;
    [Tooltip("Tags that identify obstacles.")]
    public string[] obstacleTags;
    public string vehicleTag = "Vehicle";
    public float forwardRayLength = 20;
    public float tightRayLength = 15;
    public float wideRayLength = 10;
    public float sideRayLength = 5;
    public float reverseRayLength = 10;
    [HideInInspector]
    public bool steerEnabled;
    [HideInInspector]
    public float avoidSteerInput;
    [HideInInspector]
    public float avoidSpeedInput;
    [HideInInspector]
    public bool speedInputOverriden;
    [HideInInspector]
    public bool isAvoiding;
    [HideInInspector]
    public bool isReversing;
    [HideInInspector]
    public bool isStuck;
    [HideInInspector]
    public bool isWaiting = false;
    [HideInInspector]
    public bool inIntersection;

    private Vector3 fwdVector, sideVector;
    private float closestCarDistance = Mathf.Infinity;
    private CarAI closestCar;
    /// <summary>
    /// Counted in whole steps, even though it is stored as a float.
    /// </summary>
    private float closeHitCount;
    /// <summary>
    /// Carries over between scans, unlike the other per-scan state. It is cleared by StopReversing
    /// or by a scan that finds no stuck condition.
    /// </summary>
    private float stuckTime;
    /// <summary>
    /// Stored by ScanForObstacles so the collision callbacks have a car to act on; a collision
    /// before the first scan finds it unset.
    /// </summary>
    private CarAI myCar;

    // Semi primitive way to make the cars avoid
    // each other. I used Raycast which act as
    // a sensor for finding objects in front of
    // the car. There is no steering wheel so
    // steering is calculated based on the
    // direction of the "hit" point. Fun fact, it is
    // how animals like bats navigates. (Echolocation)

    public void ScanForObstacles(CarAI myCar)
    {
        // Every scan starts from zero, so the inputs reflect only this scan's rays.
        avoidSteerInput = 0;
        avoidSpeedInput = 0;
        closestCar = null;
        closestCarDistance = Mathf.Infinity;
        closeHitCount = 0;
        this.myCar = myCar;

        Vector3 fwdVector = transform.TransformDirection(new Vector3(0, 0, 1));
        // Casts from 0.4 units above the pivot.
        Vector3 rayPosition = new Vector3(transform.position.x, transform.position.y + 0.4f, transform.position.z);
        RaycastHit hit;

        // center cast
        if (Physics.Raycast(rayPosition, Quaternion.AngleAxis(0, transform.up) * fwdVector, out hit, forwardRayLength, avoidLayers))
        {
            // The centre ray only affects speed, never steering.
            bool inputOverriden = CalculateSpeedInput(myCar, hit, forwardRayLength, 1, 0);
            CloseHit(hit, forwardRayLength);
            FullStop(myCar, hit.distance);
            Debug.DrawLine(rayPosition, hit.point, inputOverriden ? Color.red : Color.blue);
        }
        else
        {
            // With nothing ahead, FullStop gets an infinite distance.
            FullStop(myCar, Mathf.Infinity);
        }

        // left tight cast
        if (Physics.Raycast(rayPosition, Quaternion.AngleAxis(-9, transform.up) * fwdVector, out hit, tightRayLength, avoidLayers))
        {
            bool inputOverriden = CalculateSpeedInput(myCar, hit, tightRayLength, 1, -9);
            // This overwrites the speed result, so the debug colour shows only whether steering
            // was changed.
            inputOverriden = CalculateSteerInput(myCar, hit, tightRayLength, 0.9f, -9);
            CloseHit(hit, tightRayLength);
            Debug.DrawLine(rayPosition, hit.point, inputOverriden ? Color.red : Color.blue);
        }

        // right tight cast
        if (Physics.Raycast(rayPosition, Quaternion.AngleAxis(9, transform.up) * fwdVector, out hit, tightRayLength, avoidLayers))
        {
            bool inputOverriden = CalculateSpeedInput(myCar, hit, tightRayLength, 1, 9);
            inputOverriden = CalculateSteerInput(myCar, hit, tightRayLength, 0.9f, 9);
            CloseHit(hit, tightRayLength);
            Debug.DrawLine(rayPosition, hit.point, inputOverriden ? Color.red : Color.blue);
        }

        // left wide cast
        if (Physics.Raycast(rayPosition, Quaternion.AngleAxis(-35, transform.up) * fwdVector, out hit, wideRayLength, avoidLayers))
        {
            // The wide casts slow the car only for vehicles, with priority 3. Their steering uses
            // tightRayLength as the lerp range.
            bool inputOverriden = CalculateSpeedInputWide(myCar, hit, wideRayLength, -25, 3);
            inputOverriden = CalculateSteerInput(myCar, hit, tightRayLength, 0.7f, -25);
            CloseHit(hit, wideRayLength);
            Debug.DrawLine(rayPosition, hit.point, inputOverriden ? Color.red : Color.blue);
        }

        // right wide cast
        if (Physics.Raycast(rayPosition, Quaternion.AngleAxis(35, transform.up) * fwdVector, out hit, wideRayLength, avoidLayers))
        {
            bool inputOverriden = CalculateSpeedInputWide(myCar, hit, wideRayLength, 25, 3);
            inputOverriden = CalculateSteerInput(myCar, hit, tightRayLength, 0.7f, 25);
            CloseHit(hit, wideRayLength);
            Debug.DrawLine(rayPosition, hit.point, inputOverriden ? Color.red : Color.blue);
        }

        // right side cast
        if (Physics.Raycast(rayPosition, Quaternion.AngleAxis(45, transform.up) * fwdVector, out hit, sideRayLength, avoidLayers))
        {
            bool inputOverriden = CalculateSteerInput(myCar, hit, sideRayLength, 0.7f, 45);
            // The side rays only steer. They record the nearest car only once braking from the
            // earlier rays has built up below -1.
            if (avoidSpeedInput < -1)
                ClosestCar(hit);
            Debug.DrawLine(rayPosition, hit.point, inputOverriden ? Color.red : Color.blue);
        }

        // left side cast
        if (Physics.Raycast(rayPosition, Quaternion.AngleAxis(-45, transform.up) * fwdVector, out hit, sideRayLength, avoidLayers))
        {
            bool inputOverriden = CalculateSteerInput(myCar, hit, sideRayLength, 0.7f, -45);
            if (avoidSpeedInput < -1)
                ClosestCar(hit);
            Debug.DrawLine(rayPosition, hit.point, inputOverriden ? Color.red : Color.blue);
        }

        // reverse cast
        if (isReversing && Physics.Raycast(rayPosition, Quaternion.AngleAxis(0, transform.up) * -fwdVector, out hit, reverseRayLength, avoidLayers))
        {
            // The rear ray runs only while reversing.
            bool inputOverriden = CalculateSpeedInputReverse(myCar, hit, reverseRayLength, 2);
            // Reversing stops once the rear is blocked (speed input at or below -0.7) and fewer
            // than three close hits were counted in front.
            if (avoidSpeedInput <= -0.7f && closeHitCount < 3)
            {
                StopReversing();
            }
            Debug.DrawLine(rayPosition, hit.point, inputOverriden ? Color.red : Color.blue);
        }

        // This must come after all the casts, because it reads closeHitCount, closestCar and
        // avoidSpeedInput as they built up.
        CheckIfStuck(myCar);
        TieBreaker(myCar);
    }

    // Close hits decide if the car can continue
    // forward or it is stuck and needs reversing.
    private void CloseHit(RaycastHit hit, float rayLength)
    {
        // A hit counts as close below half the ray length or below 5 units. For the 20-unit
        // forward ray that means under 10; for a 10-unit wide ray, under 5.
        if (hit.distance < rayLength * 0.5f || hit.distance < 5)
            closeHitCount++;
    }

    // Store the closest vehicle cast and return it
    private CarAI ClosestCar(RaycastHit hit)
    {
        // A hit without a rigidbody cannot give a CarAI here.
        if (hit.rigidbody == null)
            return null;

        var car = hit.rigidbody.GetComponent<CarAI>();

        // Keeps the smallest hit distance over all the rays of this scan.
        if (car != null && closestCarDistance > hit.distance)
        {
            closestCarDistance = hit.distance;
            closestCar = car;
        }
        return car;
    }

    // Manipulate the speed input value according to the
    // distance hit.
    private bool CalculateSpeedInput(CarAI myCar, RaycastHit hit, float rayLength, float priority, float angle)
    {
        if(isReversing)
            return false;

        // Plain obstacles slow the car only within 6 units. Closer than 3 gives full -1. For
        // example, at 4 units on the forward ray it gives Lerp(-1, 0, 4/18) ≈ -0.78.
        if (IsObstacle(hit))
        {
            if (hit.distance < 6)
            {
                if (hit.distance > 3)
                    avoidSpeedInput += Mathf.Lerp(-1, 0, hit.distance / (rayLength - 2));
                else
                    avoidSpeedInput += -1;
                return true;
            }
        }
        else if (hit.collider.CompareTag(vehicleTag))
        {
            CarAI car = ClosestCar(hit);
            if (car != null)
            {
                // When these conditions hold, the car keeps going without braking for this
                // vehicle. One case is when it is turning more than 10 degrees and the other car
                // is neither ahead in the same direction nor hit on its right side. The other is
                // when both cars are head-on with direction Left, more than half the ray away, and
                // this car has braked less so far.
                if ((hit.distance < rayLength * 0.6f && !IsCarInFrontAndSameDirection(myCar, car) &&
                    !IsRightSideOfCar(car, hit) && myCar.targetSteerAngle > 10) ||
                    (IsCarHeadOn(myCar, car) && myCar.carDirection == CarAI.Direction.Left && 
                    car.carDirection == CarAI.Direction.Left && hit.distance > rayLength * 0.5f &&
                    myCar.steer.avoidSpeedInput > car.steer.avoidSpeedInput))
                    return false;
                else if (
                    (hit.distance < rayLength * 0.7f && myCar.carDirection == CarAI.Direction.Left &&
                    IsCarHeadOn(myCar, car) || (hit.distance < rayLength * 0.7f && myCar.carDirection == CarAI.Direction.Left &&
                    car.carDirection == CarAI.Direction.Left && IsCarSideways(myCar, car) && !IsCarOnTheRight(car, myCar)) ||
                    (hit.distance < rayLength * 0.4f && IsCarSideways(myCar, car) ||
                   (hit.distance < rayLength * 0.4f && car.carDirection == CarAI.Direction.Left && myCar.carDirection != CarAI.Direction.Left) ||
                    (hit.distance < rayLength * 0.3f && IsCarInFrontAndSameDirection(myCar, car)) ||
                   (hit.distance < rayLength * 0.3f && myCar.rigbody.velocity.sqrMagnitude > car.rigbody.velocity.sqrMagnitude))))
                {
                    // Braking grows with closeness and priority. For example, a forward hit at 8
                    // of 20 units adds Lerp(-1, 0, 0.4) = -0.6.
                    avoidSpeedInput += Mathf.Lerp(-1 * priority, 0, hit.distance / rayLength);
                    return true;
                }
                else if (angle == 0)
                {
                    // Only the centre ray has angle 0. It adds milder braking scaled over the full
                    // forward length, for example -0.35 at 10 units.
                    avoidSpeedInput += Mathf.Lerp(-0.7f, 0, hit.distance / forwardRayLength);
                }
            }
        }

        return false;
    }

    // Manipulate the speed input value according to the
    // distance hit.
    private bool CalculateSpeedInputWide(CarAI myCar, RaycastHit hit, float rayLength, float angle, float priority)
    {
        if(isReversing)
            return false;

        if (hit.collider.CompareTag(vehicleTag))
        {
            CarAI car = ClosestCar(hit);
            if (car != null)
            {
                // myLeft can be true only for the left-hand cast (negative angle), while myRight
                // applies to either side.
                bool myLeft = (myCar.targetSteerAngle > 10 || myCar.carDirection == CarAI.Direction.Right) && angle < 0;
                bool myRight = myCar.targetSteerAngle < -10 || myCar.carDirection == CarAI.Direction.Left;
                if(myLeft || myRight)
                {
                    if((avoidSpeedInput > -1.3f && car.steer.avoidSpeedInput > -1 
                        && ((myLeft && IsRightSideOfCar(car, hit) && car.carDirection != CarAI.Direction.Left) || myRight)
                        && (IsCarSideways(myCar, car) || !(IsCarHeadOn(myCar, car)) || car.carDirection == CarAI.Direction.Right))
                        || ((myCar.targetSteerAngle > 10 && angle > 0) && hit.distance < 4))
                    {
                        // With priority 3 the wide rays brake hard: a hit at 4 of 10 units adds
                        // Lerp(-3, 0, 0.4) = -1.8.
                        avoidSpeedInput += Mathf.Lerp(-1 * priority, 0, hit.distance / rayLength);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    // Manipulate the speed input value according to the
    // distance hit.
    private bool CalculateSpeedInputReverse(CarAI myCar, RaycastHit hit, float rayLength, float priority)
    {
        if(!isReversing)
            return false;

        if (IsObstacle(hit))
        {
            if (hit.distance < 6)
            {
                if (hit.distance > 3)
                    avoidSpeedInput += Mathf.Lerp(-1, 0, hit.distance / (rayLength - 3));
                else
                    avoidSpeedInput += -1;
                return true;
            }
        }
        else if (hit.collider.CompareTag(vehicleTag))
        {
            CarAI car = ClosestCar(hit);
            if (car != null)
            {
                // A vehicle behind at 3.5 units adds Lerp(-2, 0, 0.5) = -1.
                avoidSpeedInput += Mathf.Lerp(-1 * priority, 0, hit.distance / (rayLength - 3));
                return true;
            }
        }

        // This is reached only when this ray added nothing. Braking already at -1 or below from
        // earlier rays still ends reversing.
        if(avoidSpeedInput <= -1)
            isReversing = false;

        return false;
    }

    // Return false if what it hits is a vehicle.
    private bool IsObstacle(RaycastHit hit)
    {
        // Anything without the vehicle tag counts as an obstacle.
        if(hit.collider.CompareTag(vehicleTag))
            return false;

        return true;
    }

    private void FullStop(CarAI myCar, float distance)
    {
        if (isReversing)
            return;
    }

    private void TieBreaker(CarAI myCar)
    {
        if (isReversing)
            return;
    }

    // Uses close hit for stuck detection and reverse
    // the car.
    // Reverse cast is implemented to ensure that the
    // area is unoccupied and can be avoided by the
    // conventional method (sensors).
    private void CheckIfStuck(CarAI myCar)
    {
        if (isReversing)
        {
            // While reversing, it stops once the front is almost clear: no close hits, or a single
            // one with no car within 10 units.
            if(closeHitCount < 1 || (closeHitCount < 2 && closestCarDistance > 10))
                StopReversing();
        }
        else
        {
            // Stuck signs are many close hits, a nearby head-on or crossing car, or heavy braking
            // with a car under 4 units away.
            if (closeHitCount > 3 || 
                (closeHitCount > 2 && closestCar == null) ||
                (closeHitCount > 0 && IsCarHeadOn(myCar, closestCar)) ||
                (closeHitCount > 0 && avoidSpeedInput < -1.5f && closestCarDistance < 4) ||
                (closestCarDistance < 4 && (closeHitCount > 2 ||
                (closeHitCount > 1 && (IsCarSideways(myCar, closestCar) || IsCarHeadOn(myCar, closestCar))))))
            {
                // Time builds up only while braking below -1 or flagged stop. If a stuck sign
                // persists without these, stuckTime is held rather than reset.
                if (avoidSpeedInput < -1 || myCar.stop)
                {
                    stuckTime += Time.fixedDeltaTime;
                    // stuckTime grows by Time.fixedDeltaTime per scan, so this is 3 seconds only
                    // if scanning runs once per physics step.
                    if (stuckTime > 3)
                    {
                        StartReversing(myCar);

                        // A stopped blocking car is made to reverse too, so both back apart.
                        if (closestCar != null && closestCar.stop)
                        {
                            closestCar.steer.StartReversing(closestCar);
                        }
                    }
                }
            }
            else
            {
                stuckTime = 0;
            }
        }
    }

    public void StartReversing(CarAI myCar)
    {
        // Clears stop and the speed input so reversing is not held back by this scan's braking.
        myCar.stop = false;
        isReversing = true;
        avoidSpeedInput = 0;
    }

    private void StopReversing()
    {
        // Cancels any pending Invoke of StopReversing on this behaviour before resetting the
        // flags.
        CancelInvoke("StopReversing");
        isReversing = false;
        stuckTime = 0;
    }

    // Manipulate the steer input value according to the
    // distance.
    private bool CalculateSteerInput(CarAI myCar, RaycastHit hit, float rayLength, float priority, float angle)
    {
        // Steering is away from the ray side: a right-hand ray (positive angle) gives negative
        // input. For example, a right tight ray at 9 degrees hitting at 3.9 of 15 units adds
        // Lerp(-0.9, 0, 3.9/13) = -0.63.
        if(!steerEnabled)
            return false;

        if (IsObstacle(hit))
        {
            if (hit.distance < 6)
            {
                avoidSteerInput += Mathf.Lerp((angle > 0 ? -1 : 1) * priority, 0, hit.distance / (rayLength - 2));
                return true;
            }
        }
        else if (hit.collider.CompareTag(vehicleTag))
        {
            var car = hit.rigidbody.gameObject.GetCachedComponent<CarAI>();
            // While isAvoiding is set, any vehicle hit causes steering. Otherwise the rule applies
            // only with direction Left: close head-on or crossing cars on the narrow rays, or
            // same-direction or crossing cars on the rays wider than 10 degrees.
            if (isAvoiding || (myCar.carDirection == CarAI.Direction.Left && car != null &&
                (hit.distance < rayLength * 0.8f && Mathf.Abs(angle) < 10 && 
                (IsCarHeadOn(myCar, car) || IsCarSideways(myCar, car)) ||
                (Mathf.Abs(angle) > 10 && (IsCarInFrontAndSameDirection(myCar, car) || IsCarSideways(myCar, car))))))
            {
                avoidSteerInput += Mathf.Lerp((angle > 0 ? -1 : 1) * priority, 0, hit.distance / (rayLength - 2));
                return true;
            }
        }

        return false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Many close hits with a car under 3 units away from the last scan trigger reversing right
        // away.
        if (closeHitCount > 2 && closestCarDistance < 3)
        {
            StartReversing(myCar);
        }
        else
        {
            if(collision.rigidbody != null)
            {
                var car = collision.rigidbody.gameObject.GetCachedComponent<CarAI>();
                if(car != null && myCar.carDirection == CarAI.Direction.Left && car.carDirection != CarAI.Direction.Left)
                {
                    StartReversing(myCar);
                }
            }
            else
            {
                // Touching something without a rigidbody enables avoidance steering until the
                // contact ends.
                isAvoiding = true;
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (steerEnabled)
        {
            isAvoiding = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        isAvoiding = false;
    }

    // Multiple way to determine if cars are going similar, opposite or sideway directions based on their rotaitons
    private float AngleBetweenForward(Transform car1, Transform car2)
    {
        // The signed yaw between the two forward vectors about world up, in the range -180 to 180.
        return Vector3.SignedAngle(car1.forward, car2.forward, Vector3.up);
    }

    public bool AreCarsParrallel(CarAI car1, CarAI car2)
    {
        var angle = Mathf.Abs(AngleBetweenForward(car1.transform, car2.transform));
        // Both cars have direction Left and face within 30 degrees of the same or the opposite
        // way.
        if (angle < 30 || angle > 150)
        {
            if (car1.carDirection == CarAI.Direction.Left && car2.carDirection == CarAI.Direction.Left)
                return true;
        }
        return false;
    }

    public bool IsCarHeadOn(CarAI car1, CarAI car2)
    {
        if(car2 == null)
            return false;
        // Headings more than 130 degrees apart count as facing each other.
        if (Mathf.Abs(AngleBetweenForward(car1.transform, car2.transform)) > 130)
        {
            return true;
        }
        return false;
    }

    public bool IsCarInFront(CarAI myCar, CarAI car2)
    {
        // A positive projection on my forward axis means car2 is ahead of the plane through my
        // car.
        if (Vector3.Dot(myCar.transform.forward, (car2.transform.position - myCar.transform.position)) > 0)
        {
            return true;
        }
        return false;
    }

    // Returns true if car2 is on the right of my car
    public bool IsCarOnTheRight(CarAI myCar, CarAI car2)
    {
        if (Vector3.Dot(myCar.transform.right, (car2.transform.position - myCar.transform.position)) > 0)
        {
            return true;
        }
        return false;
    }

    // Returns true if hit is on the right of car2
    public bool IsRightSideOfCar(CarAI car2, RaycastHit hit)
    {
        if (Vector3.Dot(car2.transform.right, (hit.point - car2.transform.position)) > 0)
        {
            return true;
        }
        return false;
    }


    public bool IsCarSideways(CarAI car1, CarAI car2)
    {
        if (car2 == null)
            return false;

        var angle = Mathf.Abs(AngleBetweenForward(car1.transform, car2.transform));
        // Headings 45 to 135 degrees apart count as crossing.
        if (angle > 45 && angle < 135)
        {
            return true;
        }
        return false;
    }

    public bool IsCarInFrontAndSameDirection(CarAI car1, CarAI car2)
    {
        // Requires car2 to be ahead and to face within 30 degrees of my heading.
        return IsCarInFront(car1, car2) &&
            Mathf.Abs(AngleBetweenForward(car1.transform, car2.transform)) < 30;
    }
}
