/*
 * Drives an AI car toward its path's waypoints every physics step: CarSteer scans for obstacles,
 * CarPath supplies and advances the target, and a smoothed speed plus a clamped steering angle go
 * to CarMove. A NavMeshAgent is kept in step with the rigidbody but may not move the transform.
 * Running out of waypoints raises a despawn event rather than destroying the car.
 */
using UnityEngine;
using Opsive.Shared.Events;

[RequireComponent(typeof(CarMove))]
[RequireComponent(typeof(CarSteer))]
[RequireComponent(typeof(CarPath))]
public class CarAI : MonoBehaviour {

	[HideInInspector] public Rigidbody rigbody;
	[HideInInspector] public CarSteer steer;
	private CarPath carPath;
	private CarMove carMove;

	// Car Settings
	[Header("Car Settings")]
	public float maxSpeed = 40;
	public float accelerateSpeed = 2f;
	public float decelerateSpeed = 4f;
	public float maxSteerAngle = 35f;
	public float slowdownAngle = 8f;

	// Realtime Data
	[Header("Realtime Data")]
	[SerializeField]
	private float initialSpeed;
	public float currentSpeed;
	[SerializeField]
	private float targetSpeed;
	public float upcomingAngle;
	public float targetSteerAngle;
	public float finalSteerAngle;
	public bool slowDown;
	public bool stop;

	private UnityEngine.AI.NavMeshAgent navMeshAgent;

	public enum Direction { Forward, Reverse, Left, Right };
	public Direction carDirection;

	void Awake () {
		rigbody = GetComponent<Rigidbody> ();
		carPath = GetComponent<CarPath>();
		carMove = GetComponent<CarMove> ();
		steer = GetComponent<CarSteer> ();
	}
		
	void Start () {
		// Speeds are scaled by 0.33 here and for every waypoint limit, e.g. 40 becomes 13.2;
		// initialSpeed keeps this first value as the base for slowing down.
		maxSpeed *= 0.33f;
		initialSpeed = maxSpeed;
		maxSteerAngle = carMove.m_MaximumSteerAngle;

		navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent> ();
		navMeshAgent.updatePosition = false;
		navMeshAgent.updateRotation = false;
	}

	void Update () {
		navMeshAgent.velocity = rigbody.velocity;
		navMeshAgent.nextPosition = this.transform.position;
	}

	void FixedUpdate () {
		// CarSteer's scan runs before speed and steering read its avoidance values. Move gets
		// steering as a fraction, e.g. 17.5 of 35 degrees gives 0.5, negated while reversing; a
		// despawn inside UpdatePath does not end this step.
		steer.ScanForObstacles (this);
		UpdatePath ();
		UpdateSpeedAndSteering ();
		if (carMove != null) carMove.Move (currentSpeed, steer.isReversing ? -1 : 0, 0f, finalSteerAngle / maxSteerAngle * (steer.isReversing ? -1 : 1));
	}
	private void UpdatePath () {
		Vector3 carTarget = new Vector3(carPath.targetPosition.x, rigbody.transform.position.y, carPath.targetPosition.z);
		float distanceWaypoint = Vector3.Distance (Vector3.ProjectOnPlane (rigbody.transform.position, Vector3.up), Vector3.ProjectOnPlane (carPath.targetPosition, Vector3.up));

		float upcomingAngle = Vector3.SignedAngle (carPath.nextTargetPosition - transform.position, transform.forward, Vector3.up);
		UpdateDirection (upcomingAngle);

		// Within 10 units with the target behind the car (negative local z), the waypoint counts
		// as passed; the next waypoint's limit takes over, or the car despawns when none remains.
		if (distanceWaypoint < 10 && transform.InverseTransformPoint (carPath.targetPosition).z < 0) {
			if (carPath.GetNextWaypoint ())
				maxSpeed = carPath.waypoint.maxSpeed * 0.33f;
			else { DespawnCar (); return; }
		}
		else if(distanceWaypoint < 10) {
			// A zero next position means no following waypoint, so no slowdown is judged; once
			// set, slowDown stays on until the car is over 10 units from its target.
			if (carPath.nextTargetPosition != Vector3.zero) {
				this.upcomingAngle = Mathf.Abs (upcomingAngle);

				if (this.upcomingAngle > slowdownAngle) slowDown = true;
			}
		}
		else {
			slowDown = false;
		}

		if (distanceWaypoint > carPath.arriveDistance ) {
			if (Time.deltaTime > 0) {
				Vector3 velocity = carPath.targetPosition - rigbody.transform.position;
				velocity.y = rigbody.velocity.y;
			}
		}
		else if (distanceWaypoint <= carPath.arriveDistance ) {
			if (carPath.GetNextWaypoint ())
				maxSpeed = carPath.waypoint.maxSpeed * 0.33f;
			else DespawnCar ();
		}
	}
	private void UpdateDirection (float angle) {
		float treshold = 10;

		if (steer.isReversing) carDirection = Direction.Reverse;
		else if (angle > treshold) carDirection = Direction.Left;
		else if (angle < -treshold) carDirection = Direction.Right;
		else carDirection = Direction.Forward;
	}
	private void UpdateSpeedAndSteering () {
		if (slowDown) {
			// Half of initialSpeed, not of the current waypoint's limit, e.g. 13.2 gives 6.6; the
			// clamp below still caps it at maxSpeed.
			targetSpeed = initialSpeed * 0.5f;
		}
		else {
			targetSpeed = maxSpeed;
		}
		if (stop) {
			currentSpeed = Mathf.Lerp (currentSpeed, 0, Time.fixedDeltaTime * decelerateSpeed);
			if (currentSpeed < 0.15f) currentSpeed = 0;
		}
		else {
			// Avoidance scales the target, e.g. 10 with avoidSpeedInput -0.5 gives 5; the lerp
			// uses accelerateSpeed when rising and decelerateSpeed when falling.
			float speed = targetSpeed + targetSpeed * steer.avoidSpeedInput;
			currentSpeed = Mathf.Lerp (currentSpeed, (speed), Time.fixedDeltaTime * ((speed > currentSpeed) ? accelerateSpeed : decelerateSpeed));
		}

		currentSpeed = Mathf.Clamp (currentSpeed, 0, maxSpeed);

		targetSteerAngle = GetSignedAngle (this.transform.forward, carPath.targetPosition - this.transform.position, this.transform.up);
		// An avoidance input above 0.7 in magnitude, or active avoidance, replaces path steering;
		// otherwise the two are added, then clamped.
		if (Mathf.Abs (steer.avoidSteerInput) > 0.7f || steer.isAvoiding) {
			finalSteerAngle = Mathf.Clamp (steer.avoidSteerInput * maxSteerAngle, -maxSteerAngle, maxSteerAngle);
		}
		else {
			finalSteerAngle = Mathf.Clamp (targetSteerAngle + (steer.avoidSteerInput * maxSteerAngle), -maxSteerAngle, maxSteerAngle);
		}
		if (rigbody.velocity.magnitude > currentSpeed) {
			rigbody.velocity = rigbody.velocity.normalized * currentSpeed;
		}

	}

	/// <summary>
	/// Atan2 of the sine and cosine parts gives a signed angle in degrees; about up, a target
	/// straight right gives +90 and straight left -90.
	/// </summary>
	public float GetSignedAngle (Vector3 dir1, Vector3 dir2, Vector3 up) {
		return Mathf.Atan2 (Vector3.Dot (up, Vector3.Cross (dir1, dir2)), Vector3.Dot (dir1, dir2)) * Mathf.Rad2Deg;
	}

	void DespawnCar () {
		EventHandler.ExecuteEvent<GameObject>("DespawnCar", gameObject);
	}
}
