/*
 * Obstacle sensing for an AI car. CheckCollisions casts seven rays in a fan around the car's
 * forward axis against avoidLayers. It turns the hits into a braking value in avoidSpeedInput and
 * a stop flag on the given car. Per-call results are cleared first, then the rays run in a fixed
 * order, then TieBreaker and CheckIfStuck read what they left. The stuck check can switch on a
 * reversing state, which ends on a timer or once no close hits remain. It can also push reversing
 * onto the nearest car.
 */
using UnityEngine;

public class SteerLogic1 : MonoBehaviour
{
	/// <summary>
	/// Ray ranges in world units, one per sensor pair. CloseHit counts a hit as close below 40% of
	/// the range, for example 8 for the default forward ray of 20.
	/// </summary>
	public float forwardRayLength = 20, tightRayLength = 15, wideRayLength = 10, sideRayLength = 5, reverseRayLength = 10;
	public LayerMask avoidLayers; // layers that the raycast can interact with, this is used to detect statics like buildings, we don't want the AI to avoid vehicles here.

	public float avoidSteerInput;
	/// <summary>
	/// Braking demand: 0 means none and negative values slow the car. It normally lies in -1..0,
	/// but a priority above 1 can push it toward -2, which TieBreaker and CheckIfStuck treat as
	/// hard braking by testing below -1.
	/// </summary>
	public float avoidSpeedInput;
	public bool speedInputOverriden;
	public bool isAvoiding, isReversing, isStuck, isWaiting, inIntersection;

	/// <summary>
	/// Nearest CarAI hit during the current CheckCollisions call; Infinity and null mean no car was
	/// seen.
	/// </summary>
	float closestCarDistance = Mathf.Infinity;
	BoxCollider bc;
	Vector3 fwdVector;
	Vector3 sideVector;
	CarAI closestCar;
	/// <summary>
	/// Number of rays this call whose hit lies within 40% of their range. Only the forward, tight
	/// and wide rays add to it, so it ranges from 0 to 5.
	/// </summary>
	float closeHitCount;
	/// <summary>
	/// Seconds of crowded, hard-braking sensing accumulated across calls. It is cleared when the
	/// car is no longer crowded or when reversing stops.
	/// </summary>
	float stuckTime;

	// ======

	public virtual void Start()
	{
		// Requires at least one BoxCollider on this object or its children, because the first one
		// found is taken.
		BoxCollider[] bcs = GetComponentsInChildren<BoxCollider>();

		bc = bcs[0];
	}

	/// <summary>
	/// Results from all rays are combined through shared fields, so a later ray can overwrite the
	/// speed value an earlier ray set.
	/// </summary>
	public void CheckCollisions(CarAI myCar)
	{
		// Resetting some values
		avoidSteerInput = 0f; // This value gets overwritten by CheckWayPointDistance() if not avoiding anything
		// Cleared on every call so the previous call's hits never carry over. isReversing and
		// stuckTime are left alone because they span calls.
		avoidSpeedInput = 0f;
		closestCar = null;
		closestCarDistance = Mathf.Infinity;
		closeHitCount = 0;

		fwdVector = new Vector3(transform.position.x + (transform.forward.x * (bc.size.z / 2) + 0.1f), transform.position.y + 0.5f, transform.position.z + (transform.forward.z * (bc.size.z / 2) + 0.1f));
		sideVector = new Vector3(transform.position.x + (transform.forward.x * (bc.size.z / 2) + 0.1f), transform.position.y + 0.5f, transform.position.z + (transform.forward.z * (bc.size.z / 2) + 0.1f));


		// foward ray
		Vector3 sensorStartPos = transform.TransformDirection(new Vector3(0f, 0f, 1f));
		// Each ray starts 0.4 above the pivot. It points along the car's forward axis, turned
		// about its up axis by 0, ±7, ±25 or ±45 degrees.
		Vector3 rayCastStart = new Vector3(transform.position.x, transform.position.y + 0.4f, transform.position.z);
		RaycastHit sensorHit;
		// Only the forward ray drives FullStop, so a clear forward ray releases the stop flag even
		// if another ray sees something. Its speed priority of 2 lets it brake harder than the
		// tight rays.
		if (Physics.Raycast(rayCastStart, Quaternion.AngleAxis(0, transform.up) * sensorStartPos, out sensorHit, forwardRayLength, (int)avoidLayers))
		{
			Debug.DrawLine(rayCastStart, sensorHit.point, Color.red);
			CalculateSpeedInput(myCar, sensorHit, forwardRayLength, 2f, true);
			CloseHit(sensorHit, forwardRayLength);
			FullStop(myCar, sensorHit.distance);
		}
		else
		{
			FullStop(myCar, Mathf.Infinity);
		}

		// right front
		if (Physics.Raycast(rayCastStart, Quaternion.AngleAxis(7, transform.up) * sensorStartPos, out sensorHit, tightRayLength, (int)avoidLayers))
		{
			// Tight rays brake with priority 1 and count toward closeHitCount.
			Debug.DrawLine(rayCastStart, sensorHit.point, Color.blue);
			CalculateSpeedInput(myCar, sensorHit, tightRayLength, 1f, false);
			CloseHit(sensorHit, tightRayLength);
			float carAngle = Mathf.Abs(AngleBetweenForward(transform, sensorHit.transform));
		}

		// left front
		if (Physics.Raycast(rayCastStart, Quaternion.AngleAxis(-7, transform.up) * sensorStartPos, out sensorHit, tightRayLength, (int)avoidLayers))
		{
			Debug.DrawLine(rayCastStart, sensorHit.point, Color.blue);
			CalculateSpeedInput(myCar, sensorHit, tightRayLength, 1f, false);
			CloseHit(sensorHit, tightRayLength);
			float carAngle = Mathf.Abs(AngleBetweenForward(transform, sensorHit.transform));
		}

		// right wide
		if (Physics.Raycast(rayCastStart, Quaternion.AngleAxis(25, transform.up) * sensorStartPos, out sensorHit, wideRayLength, (int)avoidLayers))
		{
			// Wide rays apply no braking; they only record the nearest car and count close hits
			// for the stuck check.
			Debug.DrawLine(rayCastStart, sensorHit.point, Color.blue);
			ClosestCar(sensorHit);
			CloseHit(sensorHit, wideRayLength);
			float carAngle = Mathf.Abs(AngleBetweenForward(transform, sensorHit.transform));
		}

		// left wide
		if (Physics.Raycast(rayCastStart, Quaternion.AngleAxis(-25, transform.up) * sensorStartPos, out sensorHit, wideRayLength, (int)avoidLayers))
		{
			Debug.DrawLine(rayCastStart, sensorHit.point, Color.blue);
			ClosestCar(sensorHit);
			CloseHit(sensorHit, wideRayLength);
			float carAngle = Mathf.Abs(AngleBetweenForward(transform, sensorHit.transform));
		}

		// right side
		if (Physics.Raycast(rayCastStart, Quaternion.AngleAxis(45, transform.up) * sensorStartPos, out sensorHit, sideRayLength, (int)avoidLayers))
		{
			// Side rays use the turning rule. They are cast last, so any value they assign
			// replaces what earlier rays set.
			Debug.DrawLine(rayCastStart, sensorHit.point, Color.blue);
			CalculateSpeedInputTurn(myCar, sensorHit, sideRayLength, 1.5f);
			float carAngle = Mathf.Abs(AngleBetweenForward(transform, sensorHit.transform));

		}

		// left side
		if (Physics.Raycast(rayCastStart, Quaternion.AngleAxis(-45, transform.up) * sensorStartPos, out sensorHit, sideRayLength, (int)avoidLayers))
		{
			Debug.DrawLine(rayCastStart, sensorHit.point, Color.blue);
			CalculateSpeedInputTurn(myCar, sensorHit, sideRayLength, 1.5f);
			float carAngle = Mathf.Abs(AngleBetweenForward(transform, sensorHit.transform));
		}

		// Both run after every ray so they see this call's final speed value, stop flag, nearest
		// car and close-hit count.
		TieBreaker(myCar);
		CheckIfStuck(myCar);
	}

	void CloseHit(RaycastHit hit, float rayLength)
	{
		// The test is strictly below 40% of the range, so a wide ray of 10 counts a hit at 3.9 but
		// not at 4.
		if (hit.distance < rayLength * 0.4f)
			closeHitCount++;
	}

	// Storing the closest car in game for sorting later
	CarAI ClosestCar(RaycastHit hit)
	{
		// Hits without a rigidbody are skipped. The CarAI is looked up on the rigidbody's object
		// rather than on the hit collider.
		if (hit.rigidbody == null)
			return null;

		CarAI foundCar = hit.rigidbody.GetComponent<CarAI>();

		if (foundCar != null)
		{
			// Keeps only the nearer car; a hit at an equal distance leaves the earlier one in
			// place.
			if (closestCarDistance > hit.distance)
			{
				closestCarDistance = hit.distance;
				closestCar = foundCar;
			}
		}

		return foundCar;
	}

	// Slow down or stops if a car is too close infront
	void CalculateSpeedInput(CarAI myCar, RaycastHit hit, float rayLength, float priority, bool forwardRay)
	{
		// While reversing, no braking is applied, so avoidSpeedInput keeps the 0 from the per-call
		// reset.
		if (isReversing == true)
			return;

		// Buildings brake regardless of priority: -1 at a distance of 3 or less, otherwise a Lerp
		// over forwardRayLength - 2. For example, 9/18 with the default 20 gives -0.5. Mathf.Lerp
		// clamps, so 18 or more gives 0.
		if (hit.collider.CompareTag("Building"))
		{
			// If its a building, we dont care what it is, just hit the brakes
			if (hit.distance > 3f)
				avoidSpeedInput = Mathf.Lerp(-1f, 0f, hit.distance / (forwardRayLength - 2f));
			else
				avoidSpeedInput = -1f;
		}
		else if (hit.collider.CompareTag("Vehicle"))
		{
			CarAI foundCar = ClosestCar(hit);

			// A Vehicle-tagged hit with no CarAI on its rigidbody applies no braking.
			if (foundCar != null)
			{
				// If a car is in front, stop smoothly but quickly
				if ((hit.distance < rayLength * 0.4f && IsCarSideways(myCar, foundCar) == true) ||
					(hit.distance < rayLength * 0.4f && foundCar.carDirection == CarAI.Direction.Forward && myCar.carDirection != CarAI.Direction.Forward) ||
					(hit.distance < rayLength * 0.3f && IsCarInFrontAndSameDirection(myCar, foundCar) == true) ||
					(hit.distance < rayLength * 0.3f && myCar.rigbody.velocity.sqrMagnitude > foundCar.rigbody.velocity.sqrMagnitude))
				{
					// Scaled by priority and always by forwardRayLength, whichever ray this is.
					// The forward ray hitting at 4 gives Lerp(-2, 0, 0.2) = -1.6, below the -1
					// threshold used later.
					avoidSpeedInput = Mathf.Lerp(-1f * priority, 0f, hit.distance / forwardRayLength);
				}
				else if (forwardRay == true)
				{
					// On the forward ray only, any other car ahead still brakes linearly, for
					// example -0.75 at distance 5 with length 20.
					avoidSpeedInput = Mathf.Lerp(-1f, 0, hit.distance / forwardRayLength);
				}
			}
		}
	}

	// Slow down or stop and let turn if a car is in front
	void CalculateSpeedInputTurn(CarAI myCar, RaycastHit hit, float rayLength, float priority)
	{
		if (isReversing == true)
			return;

		if (hit.collider.CompareTag("Vehicle"))
		{
			CarAI foundCar = ClosestCar(hit);

			if (foundCar != null)
			{
				// If hit car is sideway
				if (hit.distance > rayLength * 0.3f && IsCarSideways(myCar, foundCar) == true && IsCarInFront(myCar, foundCar) == true && myCar.carDirection != CarAI.Direction.Forward)
				{
					// The default side ray of 5 with priority 1.5 acts only beyond 1.5. At a
					// distance of 2 it gives Lerp(-1.5, 0, 0.1) = -1.35.
					avoidSpeedInput = Mathf.Lerp(-1f * priority, 0f, hit.distance / forwardRayLength);
				}
			}
		}
	}

	void FullStop(CarAI myCar, float distance)
	{
		if (isReversing == true)
			return;

		// The threshold is fixed at 4 whatever the ray length. The caller passes Infinity when the
		// forward ray misses, which clears the stop flag.
		if (distance < 4f)
		{
			myCar.stop = true;
		}
		else
		{
			myCar.stop = false;
		}
	}

	void TieBreaker(CarAI myCar)
	{
		if (isReversing == true)
			return;

		// Applies only when braking hard or stopped, and only when a car that is not moving is
		// within 5 while this car is not in the Forward direction.
		if (avoidSpeedInput < -1f || myCar.stop == true)
		{
			if (closestCarDistance < 5f && closestCar != null && closestCar.currentSpeed <= 0f && myCar.carDirection != CarAI.Direction.Forward)
			{
				print("Tie breaker " + name);

				// Both cars shouldn't stop at once, this codes fixes this
				if (myCar.stop == false || closestCar.stop == true)
				{
					// Reached unless this car is stopped while the other is not. When both are
					// stopped, this one clears its flag and takes -0.5.
					avoidSpeedInput = -0.5f;
					myCar.stop = false;
				}
			}
		}
	}

	// Forcing the AI to reverse in stuck situations
	void CheckIfStuck(CarAI myCar)
	{
		// While reversing, this only checks for open space. With no close hit this call, the
		// reverse ends before the timer set in StartReversing.
		if (isReversing == true)
		{
			if (closeHitCount < 1f)
			{
				StopReversing();
			}
			return;
		}

		// Crowded means one of these: more than 3 close hits; more than 2 with no car seen; or a
		// car within 3.5 plus either more than 2 close hits or more than 1 when that car is
		// sideways or head-on.
		if (closeHitCount > 3f || (closeHitCount > 2f && closestCar == null) ||
			(closestCarDistance < 3.5f && (closeHitCount > 2f || (closeHitCount > 1f && (IsCarSideways(myCar, closestCar) == true || IsCarHeadOn(myCar, closestCar) == true)))))
		{
			// When crowded but not braking hard, stuckTime is left unchanged rather than cleared.
			if (avoidSpeedInput < -1f || myCar.stop == true)
			{
				// Adds one fixed step per call. With fixedDeltaTime at 0.02, the 3-second limit is
				// passed after just over 150 crowded, braking calls.
				stuckTime += Time.fixedDeltaTime;

				if (stuckTime > 3f)
				{
					// Once reversing starts, later calls return at the top, so this runs once per
					// stuck episode.
					StartReversing(myCar);

					// If im reversing im stuck, this forces the car infront to also reverse
					if (closestCar != null && closestCar.stop == true)
						closestCar.steer.StartReversing(closestCar);
				}
			}
		}
		else
		{
			stuckTime = 0;
		}
	}

	/// <summary>
	/// Public so another car's CheckIfStuck can force this car to reverse; releasing the stop flag
	/// lets the car move.
	/// </summary>
	public void StartReversing(CarAI myCar)
	{
		myCar.stop = false;
		isReversing = true;
		avoidSpeedInput = 0f;

		// Ends after a random 2 to 5 seconds unless CheckIfStuck ends it sooner.
		Invoke("StopReversing", Random.Range(2f, 5f));
	}

	void StopReversing()
	{
		// Cancels the timer so an early stop leaves no pending call that could cut short a later
		// reverse.
		CancelInvoke("StopReversing");
		isReversing = false;
		stuckTime = 0;
	}

	// Supporting functions
	float AngleBetweenForward(Transform car1, Transform car2)
	{
		// Signed heading difference about world up, from -180 to 180 degrees; positive when car2
		// faces toward car1's right.
		return Vector3.SignedAngle(car1.forward, car2.forward, Vector3.up);
	}

	public bool AreCarsParrallel(CarAI car1, CarAI car2)
	{
		float carAngle = Mathf.Abs(AngleBetweenForward(car1.transform, car2.transform));

		// Parallel means within 30 degrees of the same or the opposite heading, and both cars must
		// be in the Forward direction.
		if (carAngle < 30 || carAngle > 150)
			if (car1.carDirection == CarAI.Direction.Forward && car2.carDirection == CarAI.Direction.Forward)
				return true;

		return false;
	}

	public bool IsCarHeadOn(CarAI car1, CarAI car2)
	{
		// A missing car is never head-on, and only signed differences below -150 count.
		if (car2 == null)
			return false;
		else if (AngleBetweenForward(car1.transform, car2.transform) < -150)
			return true;

		return false;
	}

	public bool IsCarInFront(CarAI myCar, CarAI car2)
	{
		// Uses car2's position in myCar's local space. Positive z means ahead of myCar's pivot,
		// however far to the side.
		if (myCar.transform.InverseTransformPoint(car2.transform.position).z > 0)
			return true;

		return false;
	}

	public bool IsCarSideways(CarAI car1, CarAI car2)
	{
		if (car2 == null)
			return false;

		float carAngle = Mathf.Abs(AngleBetweenForward(car1.transform, car2.transform));

		// The bounds are strict, so exactly 30 or 150 degrees counts as neither sideways nor
		// parallel.
		if (carAngle > 30 && carAngle < 150)
			return true;

		return false;
	}

	public bool IsCarInFrontAndSameDirection(CarAI car1, CarAI car2)
	{
		// Needs car2 ahead of car1's pivot and headings within 30 degrees; an opposite heading
		// does not qualify.
		if (IsCarInFront(car1, car2) == true && Mathf.Abs(AngleBetweenForward(car1.transform, car2.transform)) < 30)
			return true;

		return false;
	}
}
