/*
 * Drives a physics car along a chain of waypoints using four wheel colliders. Each physics step
 * works through a pipeline. Engine turns the steer, motor and brake inputs into wheel steer angles
 * and torques. Navigation sets new inputs by following the desiredVelocity of a NavMeshAgent on a
 * child object, and FixedRaycasts adds an avoidance steer from obstacle rays. Resetting switches
 * to reversing when the car is stuck, and AntiRollBars pushes opposite wheels against each other.
 * Because Engine runs first, it always uses inputs from the previous step. Each frame, Update
 * places the wheel meshes, fades skid sound, picks gears, tilts the chassis and toggles wheel
 * smoke. A second path (SetWaypoint, TrafficNavigation, ProcessWaypoints, ObstacleChecks) keeps
 * two waypoints ahead and reads speed limits, intersection flags and turn direction from them.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Rigidbody))]
public class AlmostCarAI : MonoBehaviour
{
	Rigidbody rigid;

	public Transform FrontLeftWheelTransform;
	public Transform FrontRightWheelTransform;
	public Transform RearLeftWheelTransform;
	public Transform RearRightWheelTransform;


	public WheelCollider FrontLeftWheelCollider;
	public WheelCollider FrontRightWheelCollider;
	public WheelCollider RearLeftWheelCollider;
	public WheelCollider RearRightWheelCollider;
	/// <summary>
	/// Filled in Start with every WheelCollider under this object. Its index order is also the
	/// index order of wheelParticles, which SmokeInit and SmokeInstantiateRate both rely on.
	/// </summary>
	WheelCollider[] allWheelColliders;



	/// <summary>
	/// Navigation and TrafficNavigation do nothing while this is null. Once the car is within
	/// nextWaypointPassRadius of it, it advances through GetNextWaypoint or the look-ahead array.
	/// </summary>
	public almost.CarWaypoint currentWaypoint;
	/// <summary>
	/// The avoidance rays only see colliders on these layers.
	/// </summary>
	public LayerMask obstacleLayers;

	/// <summary>
	/// Avoidance steer summed from the ray hits; it is not clamped here. A hit on a ray angled to
	/// the car's right adds a negative term, and one on the left adds a positive term.
	/// </summary>
	private float newInputSteer;
	private bool raycasting;
	/// <summary>
	/// Seconds spent slow and not moving forward. Reversing starts at 4, and the counter clears at
	/// 6 or when speed reaches 25.
	/// </summary>
	private float resetTime;
	public Transform COM;
	private bool reversing;

	/// <summary>
	/// Kept in -1..1 by Navigation and scaled by steerAngle in ApplySteering.
	/// </summary>
	private float steerInput;
	private float motorInput;
	private float brakeInput;

	[Header("Raycast Details")]
	public float antiRoll = 10000f;
	/// <summary>
	/// Ray lengths are in world units and also divide the hit distance, so a hit at the ray's tip
	/// adds nothing and a hit at its origin adds the full term.
	/// </summary>
	public int wideRayLength = 20;
	public int tightRayLength = 20;
	public int sideRayLength = 3;
	/// <summary>
	/// Compared with the waypoint's distance after it is flattened to the car's height and moved
	/// into local space.
	/// </summary>
	public int nextWaypointPassRadius = 20;

	[Header("Vehicle Details")]
	public float engineTorque = 750;
	public float brakeTorque = 1000;
	public float minimumEngineRPM = 1000f;
	public float maximumEngineRPM = 6000f;
	public float maximumSpeed = 180f;

	/// <summary>
	/// steerAngle is rewritten every physics step, blending from the inspector value toward
	/// highSpeedSteerAngle. It reaches highSpeedSteerAngle at highSpeedSteerAngleAtSpeed; for
	/// example, with 20, 10 and 80, a speed of 40 gives 15 degrees.
	/// </summary>
	public float steerAngle = 20f;
	public float highSpeedSteerAngle = 10;
	public float highSpeedSteerAngleAtSpeed = 80f; 


	/// <summary>
	/// Taken from the targetSpeed of the brake zone trigger the car is in, and set to 0 on leaving
	/// it.
	/// </summary>
	private float maximumSpeedInBrakeZone; 
	private bool inBrakeZone;
	

	public int lap;
	public int totalWaypointPassed;
	/// <summary>
	/// Set by the ray checks when the summed avoidance exceeds 0.5 in magnitude. While it is set,
	/// forward steering ignores the navigator and follows the avoidance term alone.
	/// </summary>
	public bool ignoreWaypointNow;
	/// <summary>
	/// The agent sits on a child object at the car's origin. Its desiredVelocity, read in the car's
	/// local space, gives the steer and throttle hints; Update puts its local position back to zero
	/// every frame.
	/// </summary>
	NavMeshAgent navigator;
	GameObject navigatorObject;
	public WheelType _wheelTypeChoise;

	/// <summary>
	/// Chooses which wheel pair receives motor torque in Engine, and which pair the debug panel
	/// reports.
	/// </summary>
	[System.Serializable]
	public enum WheelType { FWD, RWD, AWD }

	/// <summary>
	/// One curve per gear, indexed by currentGear and evaluated at speed. It needs an entry for
	/// every gear that ShiftGears can select.
	/// </summary>
	public AnimationCurve[] engineTorqueCurve;

	/// <summary>
	/// Rigidbody velocity magnitude times 3, recomputed at the start of Engine.
	/// </summary>
	[HideInInspector]
	public float speed;
	private float engineRPM;

	private float defsteerAngle;

	/// <summary>
	/// ShiftGears moves currentGear between 0 and totalGears - 1.
	/// </summary>
	public int totalGears = 6;
	public int currentGear = 0;
	/// <summary>
	/// True for the 0.25 s of a shift. During that time motor torque is zero, engine volume drops,
	/// and no further shift starts.
	/// </summary>
	[HideInInspector]
	public bool changingGear = false;
	/// <summary>
	/// Per-gear speed thresholds. The car shifts up at 1.1 times gearSpeed[currentGear] and down
	/// below 0.9 times gearSpeed[currentGear - 1]; with 40 for gear 0 it shifts up at 44, and from
	/// gear 1 it shifts down below 36.
	/// </summary>
	public float[] gearSpeed;
	private float acceleration;
	/// <summary>
	/// Forward local velocity from the previous physics step, used to derive acceleration.
	/// </summary>
	private float lastVelocity;

	AudioSource engineAudio;
	public AudioClip engineClip;
	AudioSource skidAudio;
	public AudioClip skidClip;
	AudioSource crashAudio;
	public AudioClip[] crashClips;

	/// <summary>
	/// Spin angles in degrees, accumulated from each collider's rpm so the wheel meshes roll.
	/// </summary>
	private float rotationValueFL;
	private float rotationValueFR;
	private float rotationValueRL;
	private float rotationValueRR;
	private float[] rotationValueExtra;

	public GameObject wheelSmoke;
	/// <summary>
	/// One smoke system per entry of allWheelColliders, in the same order.
	/// </summary>
	List<ParticleSystem> wheelParticles = new List<ParticleSystem>();

	public GameObject chassis;
	/// <summary>
	/// Eased tilt angles for the chassis, each kept within -3..3 degrees.
	/// </summary>
	private float horizontalLean;
	private float verticalLean;

	/// <summary>
	/// Shows the on-screen engine and wheel readout in OnGUI.
	/// </summary>
	public bool info;

	// AI Variables
	enum Direction { Left, Right, Fwd }
	/// <summary>
	/// Turn toward the next waypoint, set in UpdateNavigationValues from AngleDir. Right and Left
	/// raise braking in TrafficNavigation and choose which wide ray ObstacleChecks casts.
	/// </summary>
	private Direction direction = Direction.Fwd;
	private float currentSpeedLimit;
	private float nextSpeedLimit;
	private bool inIntersection;
	/// <summary>
	/// Look-ahead window: [0] is the waypoint after currentWaypoint and [1] is the one after that.
	/// </summary>
	private almost.CarWaypoint[] waypoints = new almost.CarWaypoint[2];

	void Start()
	{
		rigid = GetComponent<Rigidbody>();
		// Gathered before SmokeInit, which needs the colliders and attaches one smoke object per
		// entry.
		allWheelColliders = GetComponentsInChildren<WheelCollider>();

		SoundsInitialize();

		if (wheelSmoke)
		{
			SmokeInit();
		}

		// The navigator lives on a child object, so its NavMeshAgent never moves the car itself.
		// Avoidance priority 99 lets other agents' avoidance rank above it.
		navigatorObject = new GameObject("Navigator");
		navigatorObject.transform.parent = this.transform;
		navigatorObject.transform.localPosition = Vector3.zero;
		navigatorObject.AddComponent<NavMeshAgent>();
		navigatorObject.GetComponent<NavMeshAgent>().radius = 1;
		navigatorObject.GetComponent<NavMeshAgent>().speed = 1;
		navigatorObject.GetComponent<NavMeshAgent>().height = 1;
		navigatorObject.GetComponent<NavMeshAgent>().avoidancePriority = 99;
		navigator = navigatorObject.GetComponent<NavMeshAgent>();

		// COM's local offset is multiplied by the car's scale on each axis. For example, COM at y
		// -0.5 on a car scaled by 2 gives a centre of mass at y -1; Chassis repeats this every
		// frame.
		rigid.centerOfMass = new Vector3(COM.localPosition.x * transform.localScale.x, COM.localPosition.y * transform.localScale.y, COM.localPosition.z * transform.localScale.z);
		rigid.maxAngularVelocity = 3f;

		// Captured before Engine starts overwriting steerAngle, so the low-speed angle stays
		// available.
		defsteerAngle = steerAngle;

		// SetWaypoint needs two successors behind the given waypoint, and it calls the navigator
		// created above.
		if (currentWaypoint != null)
		{
			SetWaypoint(currentWaypoint);
		}
	}

	/// <summary>
	/// Builds four WheelCollider objects under a new "Wheel Colliders" child, one at each wheel
	/// mesh position, on the "Wheel" layer. It then stores them in the four collider fields.
	/// </summary>
	public void CreateWheelColliders()
	{
		List<Transform> allWheels = new List<Transform>();

		allWheels.Add(FrontLeftWheelTransform);
		allWheels.Add(FrontRightWheelTransform);
		allWheels.Add(RearLeftWheelTransform);
		allWheels.Add(RearRightWheelTransform);

		// Only the front-left transform is checked; the rest of the method also reads the
		// MeshRenderer of every wheel.
		if (allWheels[0] == null)
		{
			Debug.LogError("You haven't choose your Wheel Transforms. Please select all of your Wheel Transforms before creating Wheel Colliders. Script needs to know their positions, aye?");
			return;
		}

		// Resets the car's rotation so the new colliders line up with its own axes.
		transform.rotation = Quaternion.identity;

		GameObject wheelColliders = new GameObject("Wheel Colliders");
		wheelColliders.transform.parent = this.transform;
		wheelColliders.transform.rotation = this.transform.rotation;
		wheelColliders.transform.localPosition = Vector3.zero;
		wheelColliders.transform.localScale = Vector3.one;

		foreach (Transform wheel in allWheels)
		{
			GameObject wheelCollider = new GameObject(wheel.transform.name);
			wheelCollider.transform.position = wheel.transform.position;
			wheelCollider.transform.rotation = this.transform.rotation;
			wheelCollider.transform.name = wheel.transform.name;
			wheelCollider.transform.parent = wheelColliders.transform;
			wheelCollider.transform.localScale = Vector3.one;
			wheelCollider.layer = LayerMask.NameToLayer("Wheel");
			wheelCollider.AddComponent<WheelCollider>();
			// Radius is half the mesh bounds height, divided by the car's y scale so it stays
			// correct after scaling. For example, bounds 0.7 high at scale 1 gives 0.35.
			wheelCollider.GetComponent<WheelCollider>().radius = (wheel.GetComponent<MeshRenderer>().bounds.size.y / 2) / transform.localScale.y;
			wheelCollider.AddComponent<SAICWheelCollider>();

			JointSpring spring = wheelCollider.GetComponent<WheelCollider>().suspensionSpring;
			spring.spring = 30000;
			spring.damper = 2000;
			wheelCollider.GetComponent<WheelCollider>().suspensionSpring = spring;
			wheelCollider.GetComponent<WheelCollider>().suspensionDistance = 0.25f;
			wheelCollider.GetComponent<WheelCollider>().forceAppPointDistance = 0.25f;
		    wheelCollider.GetComponent<WheelCollider>().mass = 100;
			wheelCollider.GetComponent<WheelCollider>().wheelDampingRate = 0.5f;
			// Raises the collider by half its suspension distance (0.125 for 0.25), so the wheel
			// rests near the mesh at mid-travel.
			wheelCollider.transform.localPosition = new Vector3(wheelCollider.transform.localPosition.x, wheelCollider.transform.localPosition.y + (wheelCollider.GetComponent<WheelCollider>().suspensionDistance / 2f), wheelCollider.transform.localPosition.z);
			// The local named forwardFriction holds the sideways curve and is written back to
			// sidewaysFriction, and the reverse holds for the other local. Sideways grip ends up
			// with extremum slip 0.25 and stiffness 2, and forward grip with 0.4 and 1.75.
			WheelFrictionCurve forwardFriction = wheelCollider.GetComponent<WheelCollider>().sidewaysFriction;
			WheelFrictionCurve sidewaysFriction = wheelCollider.GetComponent<WheelCollider>().forwardFriction;
			sidewaysFriction.extremumSlip = 0.4f;
			sidewaysFriction.extremumValue = 1f;
			sidewaysFriction.asymptoteSlip = 0.8f;
			sidewaysFriction.asymptoteValue = 0.75f;
			sidewaysFriction.stiffness = 1.75f;
			forwardFriction.extremumSlip = 0.25f;
			forwardFriction.extremumValue = 1f;
			forwardFriction.asymptoteSlip = 0.5f;
			forwardFriction.asymptoteValue = 0.75f;
			forwardFriction.stiffness = 2f;
			wheelCollider.GetComponent<WheelCollider>().sidewaysFriction = forwardFriction;
			wheelCollider.GetComponent<WheelCollider>().forwardFriction = sidewaysFriction;
		}

		wheelColliders.layer = LayerMask.NameToLayer("Wheel");
		WheelCollider[] wheelCol = new WheelCollider[allWheels.Count];
		// The four fields below take the first four colliders found, in order, as front-left,
		// front-right, rear-left and rear-right. This matches creation order only when no other
		// colliders already sit under this object.
		wheelCol = GetComponentsInChildren<WheelCollider>();

		FrontLeftWheelCollider = wheelCol[0];
		FrontRightWheelCollider = wheelCol[1];
		RearLeftWheelCollider = wheelCol[2];
		RearRightWheelCollider = wheelCol[3];
	}

	/// <summary>
	/// Creates a child object with a fully 3D AudioSource at the car's position and returns that
	/// source. With destroyAfterFinished, the object is destroyed after the clip's length, so a
	/// clip must be given.
	/// </summary>
	public AudioSource CreateAudioSource(string audioName, float minDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
	{
		GameObject audioCreate = new GameObject(audioName);
		audioCreate.transform.position = transform.position;
		audioCreate.transform.rotation = transform.rotation;
		audioCreate.transform.parent = transform;
		audioCreate.AddComponent<AudioSource>();
		audioCreate.GetComponent<AudioSource>().minDistance = minDistance;
		audioCreate.GetComponent<AudioSource>().volume = volume;
		audioCreate.GetComponent<AudioSource>().clip = audioClip;
		audioCreate.GetComponent<AudioSource>().loop = loop;
		audioCreate.GetComponent<AudioSource>().spatialBlend = 1;
		if (playNow)
		{
			audioCreate.GetComponent<AudioSource>().Play();
		}
		if (destroyAfterFinished)
		{
			Destroy(audioCreate, audioClip.length);
		}
		return audioCreate.GetComponent<AudioSource>();
	}

	void SoundsInitialize()
	{
		// Both loop from the start. Engine changes the engine volume and pitch every step, and the
		// skid source starts silent until SkidAudio raises it.
		engineAudio = CreateAudioSource("engineSound", 5, 1f, engineClip, true, true, false);
		skidAudio = CreateAudioSource("skidSound", 5, 0f, skidClip, true, true, false);
	}

	/// <summary>
	/// Run only after allWheelColliders is filled. Each smoke instance starts with emission off and
	/// is parented at its wheel collider's centre.
	/// </summary>
	public void SmokeInit()
	{
		for (int i = 0; i < allWheelColliders.Length; i++)
		{
			GameObject wheelSmokeObject = (GameObject)Instantiate(wheelSmoke, transform.position, transform.rotation);
			wheelParticles.Add(wheelSmokeObject.GetComponent<ParticleSystem>());

			wheelSmokeObject.GetComponent<ParticleSystem>().enableEmission = false;
			wheelSmokeObject.transform.SetParent(allWheelColliders[i].transform);
			wheelSmokeObject.transform.localPosition = Vector3.zero;
		}
	}

	void OnGUI()
	{
		if (info)
		{
			GUI.backgroundColor = Color.black;

			// Shifts the panel left on wide screens, so it starts at Screen.width / 2 - 210. For
			// example, a 1920-wide screen gives an offset of 760 and a box at x 750.
			float infoMoveOnSmallScreens = Screen.width/2 - 200;
			GUI.Box(new Rect(Screen.width - 410-infoMoveOnSmallScreens, 10, 400, 220), "");
			GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 10, 400, 150), "Engine RPM : " + Mathf.CeilToInt(engineRPM).ToString());
			GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 30, 400, 150), "speed : " + Mathf.CeilToInt(speed).ToString());


			// FWD reports the front wheels; RWD and AWD report the rear wheels. The steer angle
			// always comes from the front-left wheel.
			if (_wheelTypeChoise.Equals(WheelType.FWD))
			{
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 50, 400, 150), "Left Wheel RPM : " + Mathf.CeilToInt(FrontLeftWheelCollider.rpm).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 70, 400, 150), "Right Wheel RPM : " + Mathf.CeilToInt(FrontRightWheelCollider.rpm).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 90, 400, 150), "Left Wheel Torque : " + Mathf.CeilToInt(FrontLeftWheelCollider.motorTorque).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 110, 400, 150), "Right Wheel Torque : " + Mathf.CeilToInt(FrontRightWheelCollider.motorTorque).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 130, 400, 150), "Left Wheel brake : " + Mathf.CeilToInt(FrontLeftWheelCollider.brakeTorque).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 150, 400, 150), "Right Wheel brake : " + Mathf.CeilToInt(FrontRightWheelCollider.brakeTorque).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 170, 400, 150), "Steer Angle : " + Mathf.CeilToInt(FrontLeftWheelCollider.steerAngle).ToString());
			}
			if (_wheelTypeChoise == WheelType.RWD || _wheelTypeChoise == WheelType.AWD)
			{
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 50, 400, 150), "Left Wheel RPM : " + Mathf.CeilToInt(RearLeftWheelCollider.rpm).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 70, 400, 150), "Right Wheel RPM : " + Mathf.CeilToInt(RearRightWheelCollider.rpm).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 90, 400, 150), "Left Wheel Torque : " + Mathf.CeilToInt(RearLeftWheelCollider.motorTorque).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 110, 400, 150), "Right Wheel Torque : " + Mathf.CeilToInt(RearRightWheelCollider.motorTorque).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 130, 400, 150), "Left Wheel brake : " + Mathf.CeilToInt(RearLeftWheelCollider.brakeTorque).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 150, 400, 150), "Right Wheel brake : " + Mathf.CeilToInt(RearRightWheelCollider.brakeTorque).ToString());
				GUI.Label(new Rect(Screen.width - 400-infoMoveOnSmallScreens, 170, 400, 150), "Steer Angle : " + Mathf.CeilToInt(FrontLeftWheelCollider.steerAngle).ToString());
			}

			GUI.backgroundColor = Color.blue;
			// A negative height draws the bar upward from y 165, up to 100 pixels when the input
			// is 1.
			GUI.Button(new Rect(Screen.width - 30-infoMoveOnSmallScreens, 165, 10, Mathf.Clamp(-motorInput * 100f, -100f, 0f)), "");
			GUI.backgroundColor = Color.red;
			GUI.Button(new Rect(Screen.width - 45-infoMoveOnSmallScreens, 165, 10, Mathf.Clamp(-brakeInput * 100f, -100f, 0f)), "");
		}
	}

	void Update()
	{
		// Visual work runs per frame here, while forces and inputs run in FixedUpdate.
		WheelAlign();
		SkidAudio();
		ShiftGears();

		if (chassis)
		{
			Chassis();
		}
		if (wheelSmoke)
		{
			SmokeInstantiateRate();
		}

		// Pins the navigator to the car's origin every frame, so the path it plans always starts
		// where the car is.
		navigator.transform.localPosition = Vector3.zero;
	}


	void FixedUpdate()
	{
		// Engine uses the inputs left by the previous step. Navigation reads the avoidance from
		// the previous FixedRaycasts, which then updates it for the next step.
		Engine();
		Navigation();
		FixedRaycasts();
		Resetting();
		AntiRollBars();
	}

	void Engine()
	{
		speed = rigid.velocity.magnitude * 3;
		acceleration = 0;
		// Acceleration along the car's forward axis, in m/s² per physics step.
		acceleration = (transform.InverseTransformDirection(rigid.velocity).z - lastVelocity) / Time.fixedDeltaTime;
		lastVelocity = transform.InverseTransformDirection(rigid.velocity).z;
		// Drag rises only while speeding up: 25 m/s² gives 0.5, and braking or steady speed gives
		// 0.
		rigid.drag = Mathf.Clamp(acceleration / 50, 0f, 1f);


		// Lerp clamps its factor, so above highSpeedSteerAngleAtSpeed the angle stays at
		// highSpeedSteerAngle.
		steerAngle = Mathf.Lerp(defsteerAngle, highSpeedSteerAngle, speed / highSpeedSteerAngleAtSpeed);
		FrontLeftWheelCollider.steerAngle = ApplySteering();
		FrontRightWheelCollider.steerAngle = ApplySteering();

		// Engine speed proxy from the front wheels only, whatever the drive type: the average of
		// rpm times radius, divided by 3.25. For example, 500 rpm at radius 0.35 on both wheels
		// gives 175, then about 53.8.
		float rpm = Mathf.Abs((FrontLeftWheelCollider.rpm * FrontLeftWheelCollider.radius) + (FrontRightWheelCollider.rpm * FrontRightWheelCollider.radius)) / 2 / 3.25f;
		// Blends from -minimumEngineRPM × (gear + 1) up to maximumEngineRPM over 1.25 ×
		// gearSpeed[currentGear], adds minimumEngineRPM, and clamps the result. For example, with
		// a proxy of 25, gearSpeed 40, gear 0 and limits 1000 and 6000: the factor is 0.5, the
		// blend gives 2500, and the result is 3500.
		engineRPM = Mathf.Clamp((Mathf.Lerp(-minimumEngineRPM * (currentGear + 1), maximumEngineRPM, rpm / (gearSpeed[currentGear] * 1.25f)) + minimumEngineRPM), minimumEngineRPM, maximumEngineRPM);

		if (engineAudio)
		{
			// Target pitch goes from 1 to 2 as engineRPM rises. At 3500 rpm with the default
			// limits it is about 1.4, and the current pitch eases toward it.
			engineAudio.GetComponent<AudioSource>().pitch = Mathf.Lerp(engineAudio.GetComponent<AudioSource>().pitch, Mathf.Lerp(1, 2, (engineRPM - (minimumEngineRPM / 1.5f)) / (maximumEngineRPM + minimumEngineRPM)), Time.deltaTime * 5);
			if (!changingGear)
			{
				// Sound is raised according to the accelerator input
				engineAudio.GetComponent<AudioSource>().volume = Mathf.Lerp(engineAudio.GetComponent<AudioSource>().volume, Mathf.Clamp((motorInput - brakeInput), 0.35f, 0.85f), Time.deltaTime * 5);
			}
			else
			{
				// When switching gears, the sound is lowered
				engineAudio.GetComponent<AudioSource>().volume = Mathf.Lerp(engineAudio.GetComponent<AudioSource>().volume, 0.35f, Time.deltaTime * 5);
			}
		}

		// Only the driven pair gets torque here. The torque is recomputed for each wheel, but
		// every call returns the same value within a step.
		switch (_wheelTypeChoise)
		{
			case WheelType.FWD:
				FrontLeftWheelCollider.motorTorque = ApplyWheelMotorTorque();
				FrontRightWheelCollider.motorTorque = ApplyWheelMotorTorque();
				break;
			case WheelType.RWD:
				RearLeftWheelCollider.motorTorque = ApplyWheelMotorTorque();
				RearRightWheelCollider.motorTorque = ApplyWheelMotorTorque();
				break;
			case WheelType.AWD:
				FrontLeftWheelCollider.motorTorque = ApplyWheelMotorTorque();
				FrontRightWheelCollider.motorTorque = ApplyWheelMotorTorque();
				RearLeftWheelCollider.motorTorque = ApplyWheelMotorTorque();
				RearRightWheelCollider.motorTorque = ApplyWheelMotorTorque();
				break;
		}

		// Brakes act on all four wheels equally.
		FrontLeftWheelCollider.brakeTorque = ApplyWheelBrakeTorque() / 1f;
		FrontRightWheelCollider.brakeTorque = ApplyWheelBrakeTorque() / 1f;
		RearLeftWheelCollider.brakeTorque = ApplyWheelBrakeTorque();
		RearRightWheelCollider.brakeTorque = ApplyWheelBrakeTorque();


	}

	/// <summary>
	/// Returns zero during a shift. Going forward, throttle is reduced by two thirds of the brake
	/// input; for example, motor 0.8 and brake 0.3 give 0.6, so 750 × 0.6 × curve(speed). While
	/// reversing, the torque is negative and uses throttle alone.
	/// </summary>
	public float ApplyWheelMotorTorque()
	{
		float motorTorque = 0f;
		if (changingGear)
			motorTorque = 0f;
		else
		{
			if (!reversing)
			{
				motorTorque = engineTorque * (Mathf.Clamp(motorInput - (brakeInput) / 1.5f, 0, 1)) * engineTorqueCurve[currentGear].Evaluate(speed);
			}
			else
			{
				motorTorque = -engineTorque * (Mathf.Clamp(motorInput, 0, 1)) * engineTorqueCurve[currentGear].Evaluate(speed);
			}
		}

		return motorTorque;
	}

	/// <summary>
	/// Braking is off while reversing, so it cannot fight the negative motor torque.
	/// </summary>
	public float ApplyWheelBrakeTorque()
	{
		float brakingTorque = 0f;

		if (!reversing)
		{
			brakingTorque = brakeTorque * brakeInput;
		}
		else
		{
			brakingTorque = 0;
		}

		return brakingTorque;

	}

	/// <summary>
	/// Steer angle in degrees. For example, 15 × -0.4 gives -6.
	/// </summary>
	public float ApplySteering()
	{
		return Mathf.Clamp(steerAngle * steerInput, -steerAngle, steerAngle);
	}



	/// <summary>
	/// Travel is the suspension extension as a fraction of suspensionDistance, and it is 1 for a
	/// wheel off the ground. The more compressed wheel of each pair is pushed up and the other
	/// pushed down by antiRoll times their difference. For example, 0.2 against 0.6 gives 4000 per
	/// wheel at the default strength.
	/// </summary>
	public void AntiRollBars()
	{
		WheelHit FrontWheelHit;

		float travelL = 1.0f;
		float travelR = 1.0f;

		bool groundedL = FrontLeftWheelCollider.GetGroundHit(out FrontWheelHit);
		if (groundedL)
			travelL = (-FrontLeftWheelCollider.transform.InverseTransformPoint(FrontWheelHit.point).y - FrontLeftWheelCollider.radius) / FrontLeftWheelCollider.suspensionDistance;

		bool groundedR = FrontRightWheelCollider.GetGroundHit(out FrontWheelHit);
		if (groundedR)
			travelR = (-FrontRightWheelCollider.transform.InverseTransformPoint(FrontWheelHit.point).y - FrontRightWheelCollider.radius) / FrontRightWheelCollider.suspensionDistance;

		float antiRollForce = (travelL - travelR) * antiRoll;

		if (groundedL)
			rigid.AddForceAtPosition(FrontLeftWheelCollider.transform.up * -antiRollForce,
				FrontLeftWheelCollider.transform.position);
		if (groundedR)
			rigid.AddForceAtPosition (FrontRightWheelCollider.transform.up * antiRollForce,
				FrontRightWheelCollider.transform.position);

		WheelHit RearWheelHit;

		float travelrl = 1.0f;
		float travelrr = 1.0f;

		bool groundedrl = RearLeftWheelCollider.GetGroundHit(out RearWheelHit);
		if (groundedrl)
			travelrl = (-RearLeftWheelCollider.transform.InverseTransformPoint(RearWheelHit.point).y - RearLeftWheelCollider.radius) / RearLeftWheelCollider.suspensionDistance;

		bool groundedrr = RearRightWheelCollider.GetGroundHit(out RearWheelHit);
		if (groundedrr)
			travelrr = (-RearRightWheelCollider.transform.InverseTransformPoint(RearWheelHit.point).y - RearRightWheelCollider.radius) / RearRightWheelCollider.suspensionDistance;

		float antiRollForcer = (travelrl - travelrr) * antiRoll;

		if (groundedrl)
			rigid.AddForceAtPosition(RearLeftWheelCollider.transform.up * -antiRollForcer,
				RearLeftWheelCollider.transform.position);
		if (groundedrr)
			rigid.AddForceAtPosition(RearRightWheelCollider.transform.up * antiRollForcer,
				RearRightWheelCollider.transform.position);

		// With both rear wheels grounded, adds a yaw torque of steer × throttle × 2000 about the
		// car's up axis to help it turn.
		if (groundedrr & groundedrl)
			rigid.AddRelativeTorque((Vector3.up * steerInput * motorInput) * 2000);
	}

	public void ShiftGears()
	{
		// StartCoroutine runs ChangingGear up to its first wait before returning, so changingGear
		// is already true and the downshift check below cannot start a second shift in the same
		// call.
		if (currentGear < totalGears - 1)
		{
			if (!changingGear)
			{
				if (speed >= gearSpeed[currentGear] * 1.1f)
				{
					// Upshifts only while the front-left wheel is not spinning backward.
					if (FrontLeftWheelCollider.rpm >= 0f)
						StartCoroutine("ChangingGear", currentGear + 1);
				}
			}
		}

		if (currentGear > 0)
		{
			if (!changingGear)
			{
				if (speed < gearSpeed[currentGear - 1]*.9f)
				{
					StartCoroutine("ChangingGear", currentGear - 1);
				}
			}
		}
	}

	/// <summary>
	/// Holds the shift for 0.25 s. The new gear takes effect only after the wait, so torque and the
	/// engine sound drop during it.
	/// </summary>
	IEnumerator ChangingGear(int gear)
	{
		changingGear = true;
		yield return new WaitForSeconds(.25f);
		changingGear = false;
		currentGear = gear;
	}

	void Navigation()
	{
		if (currentWaypoint == null)
			return;

		// Target moved to the car's own height and into local space, so the pass-radius check
		// ignores height difference.
		Vector3 nextPoint = transform.InverseTransformPoint(new Vector3(currentWaypoint.transform.position.x, transform.position.y, currentWaypoint.transform.position.z));


		// Refreshed every physics step so desiredVelocity follows the path to the current
		// waypoint.
		navigator.SetDestination(currentWaypoint.transform.position);

		if (!reversing)
		{
			if (!ignoreWaypointNow)
			{
				// The lateral part of the agent's desired velocity in local space becomes the
				// steer, plus the avoidance term.
				steerInput = Mathf.Clamp((transform.InverseTransformDirection(navigator.desiredVelocity).x + newInputSteer), -1, 1);
			}
			else
			{
				steerInput = Mathf.Clamp((newInputSteer), -1, 1);
			}
		}
		else
		{
			// Backing up mirrors the path steer, so the car turns the nose the right way in
			// reverse.
			steerInput = Mathf.Clamp((-transform.InverseTransformDirection(navigator.desiredVelocity).x + newInputSteer), -1, 1);
		}


		if (!inBrakeZone)
		{
			if (speed >= 25)
			{
				// Outside brake zones above speed 25, brake follows how hard the car is steering;
				// for example, steer 0.6 gives brake 0.6.
				brakeInput = Mathf.Lerp(0f, 1f, Mathf.Abs(steerInput));
			}
			else
			{
				brakeInput = 0;
			}
		}
		else
		{
			if (speed >= 5)
			{
				// Inside a zone, brake grows with overspeed relative to the zone's target. For
				// example, target 30 at speed 45 gives 0.5, at or below 30 it gives 0, and at 60
				// or more it gives 1.
				brakeInput = Mathf.Lerp(0f, 1f, (speed-maximumSpeedInBrakeZone) / maximumSpeedInBrakeZone);
			}
			else
			{
				brakeInput = 0;
			}
		}


		if (!inBrakeZone)
		{							  
			// Throttle is forward minus lateral desire, kept within 0.5..1, then reduced by half
			// the avoidance. For example, z 0.9, x 0.3 and avoidance 0.4 give 0.4. A large
			// avoidance can push it below zero, and the torque clamps turn that into no drive.
			motorInput = Mathf.Clamp(Mathf.Abs(transform.InverseTransformDirection(navigator.desiredVelocity).z) - Mathf.Abs(transform.InverseTransformDirection(navigator.desiredVelocity).x), 0.5f, 1) - (Mathf.Abs(newInputSteer) / 2);
		}
		else
		{
			// In a zone, throttle is capped by a factor that is 1 at or below the target and falls
			// to 0 at twice the target. Below speed 5 the floor of 0.5 keeps the car moving.
			if(speed >= 5)
			motorInput = Mathf.Clamp(Mathf.Abs(transform.InverseTransformDirection(navigator.desiredVelocity).z), 0, Mathf.Lerp(1, 0, (speed - maximumSpeedInBrakeZone) / maximumSpeedInBrakeZone));
			else
			motorInput = Mathf.Clamp(Mathf.Abs(transform.InverseTransformDirection(navigator.desiredVelocity).z), 0.5f, Mathf.Lerp(1, 0, (speed - maximumSpeedInBrakeZone) / maximumSpeedInBrakeZone));
		}

		// Switching here means the next step steers toward the following waypoint.
		if (nextPoint.magnitude < nextWaypointPassRadius)
		{
			currentWaypoint = currentWaypoint.GetNextWaypoint();
		}



	}

	void Resetting()
	{
		// Counts time spent at speed 15 or less while not moving forward at 1 m/s. The count is
		// not cleared between 15 and 25, so separate slow spells add up.
		if (speed <= 15f  && transform.InverseTransformDirection(rigid.velocity).z < 1f )
		{
			resetTime += Time.deltaTime;
		}

		if (resetTime >= 4f)
		{
			reversing = true;
		}

		// Reversing lasts from 4 to 6 seconds of counted time, or until speed reaches 25.
		if (resetTime >= 6f || speed >= 25f)
		{
			reversing = false;
			resetTime = 0;
		}

		Vector3 predictedUp = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
		// Euler z lies in 0..360, so this range means the car is rolled more than 60 degrees
		// either way. Once nearly stopped, the roll is set back to zero.
		if (predictedUp.z < 300 && predictedUp.z > 60 && speed <= 5)
		{
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
		}
	}

	/// <summary>
	/// For each wheel, casts down from the collider centre over suspension plus radius, scaled by
	/// the car's y scale. On a hit the mesh sits one radius above the hit point; otherwise it hangs
	/// at full suspension drop. Debug lines show load, shown magenta when the suspension is fully
	/// compressed, and forward and sideways slip.
	/// </summary>
	public void WheelAlign()
	{
		RaycastHit hit;
		WheelHit CorrespondingCollider;

		//FrontLeftWheel

		Vector3 ColliderCenterPoint = FrontLeftWheelCollider.transform.TransformPoint(FrontLeftWheelCollider.center);

		FrontLeftWheelCollider.GetGroundHit(out CorrespondingCollider);

		if (Physics.Raycast(ColliderCenterPoint, -FrontLeftWheelCollider.transform.up, out hit, (FrontLeftWheelCollider.suspensionDistance + FrontLeftWheelCollider.radius) * transform.localScale.y) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			FrontLeftWheelTransform.transform.position = hit.point + (FrontLeftWheelCollider.transform.up * FrontLeftWheelCollider.radius * transform.localScale.y);

			float extension = (-FrontLeftWheelCollider.transform.InverseTransformPoint(CorrespondingCollider.point).y - FrontLeftWheelCollider.radius) / FrontLeftWheelCollider.suspensionDistance;
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point + FrontLeftWheelCollider.transform.up * (CorrespondingCollider.force / rigid.mass), extension <= 0.0 ? Color.magenta : Color.white);
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point - FrontLeftWheelCollider.transform.forward * CorrespondingCollider.forwardSlip, Color.green);
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point - FrontLeftWheelCollider.transform.right * CorrespondingCollider.sidewaysSlip, Color.red);
		}
		else
		{
			FrontLeftWheelTransform.transform.position = ColliderCenterPoint - (FrontLeftWheelCollider.transform.up * FrontLeftWheelCollider.suspensionDistance * transform.localScale.y);
		}
		// rpm × 6 gives degrees per second, since 360 / 60 = 6. For example, 100 rpm over 0.02 s
		// adds 12 degrees.
		rotationValueFL += FrontLeftWheelCollider.rpm * 6 * Time.deltaTime;
		// Front meshes take the collider's steer angle as yaw; the rear meshes below use 0.
		FrontLeftWheelTransform.transform.rotation = FrontLeftWheelCollider.transform.rotation * Quaternion.Euler(rotationValueFL, FrontLeftWheelCollider.steerAngle, FrontLeftWheelCollider.transform.rotation.z);


		//FrontRightWheel
		Vector3 ColliderCenterPointR = FrontRightWheelCollider.transform.TransformPoint(FrontRightWheelCollider.center);

		FrontRightWheelCollider.GetGroundHit(out CorrespondingCollider);

		if (Physics.Raycast(ColliderCenterPointR, -FrontRightWheelCollider.transform.up, out hit, (FrontRightWheelCollider.suspensionDistance + FrontRightWheelCollider.radius) * transform.localScale.y) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			FrontRightWheelTransform.transform.position = hit.point + (FrontRightWheelCollider.transform.up * FrontRightWheelCollider.radius * transform.localScale.y);


			float extension = (-FrontRightWheelCollider.transform.InverseTransformPoint(CorrespondingCollider.point).y - FrontRightWheelCollider.radius) / FrontRightWheelCollider.suspensionDistance;
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point + FrontRightWheelCollider.transform.up * (CorrespondingCollider.force / rigid.mass), extension <= 0.0 ? Color.magenta : Color.white);
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point - FrontRightWheelCollider.transform.forward * CorrespondingCollider.forwardSlip, Color.green);
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point - FrontRightWheelCollider.transform.right * CorrespondingCollider.sidewaysSlip, Color.red);
		}
		else
		{
			FrontRightWheelTransform.transform.position = ColliderCenterPointR - (FrontRightWheelCollider.transform.up * FrontRightWheelCollider.suspensionDistance * transform.localScale.y);
		}
		rotationValueFR += FrontRightWheelCollider.rpm * 6 * Time.deltaTime;
		FrontRightWheelTransform.transform.rotation = FrontRightWheelCollider.transform.rotation * Quaternion.Euler(rotationValueFR, FrontRightWheelCollider.steerAngle, FrontRightWheelCollider.transform.rotation.z);




		//RearLeftWheel
		Vector3 RearColliderCenterPoint = RearLeftWheelCollider.transform.TransformPoint(RearLeftWheelCollider.center);

		RearLeftWheelCollider.GetGroundHit(out CorrespondingCollider);

		if (Physics.Raycast(RearColliderCenterPoint, -RearLeftWheelCollider.transform.up, out hit, (RearLeftWheelCollider.suspensionDistance + RearLeftWheelCollider.radius) * transform.localScale.y) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			RearLeftWheelTransform.transform.position = hit.point + (RearLeftWheelCollider.transform.up * RearLeftWheelCollider.radius * transform.localScale.y);

			float extension = (-RearLeftWheelCollider.transform.InverseTransformPoint(CorrespondingCollider.point).y - RearLeftWheelCollider.radius) / RearLeftWheelCollider.suspensionDistance;
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point + RearLeftWheelCollider.transform.up * (CorrespondingCollider.force / rigid.mass), extension <= 0.0 ? Color.magenta : Color.white);
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point - RearLeftWheelCollider.transform.forward * CorrespondingCollider.forwardSlip, Color.green);
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point - RearLeftWheelCollider.transform.right * CorrespondingCollider.sidewaysSlip, Color.red);
		}
		else
		{
			RearLeftWheelTransform.transform.position = RearColliderCenterPoint - (RearLeftWheelCollider.transform.up * RearLeftWheelCollider.suspensionDistance * transform.localScale.y);
		}




		// The rear meshes apply the angle before this frame's spin is added, so they show the
		// previous frame's roll.
		RearLeftWheelTransform.transform.rotation = RearLeftWheelCollider.transform.rotation * Quaternion.Euler(rotationValueRL, 0, RearLeftWheelCollider.transform.rotation.z);
		rotationValueRL += RearLeftWheelCollider.rpm * 6 * Time.deltaTime;

		// RearRightWheel
		Vector3 RearColliderCenterPointR = RearRightWheelCollider.transform.TransformPoint(RearRightWheelCollider.center);

		RearRightWheelCollider.GetGroundHit(out CorrespondingCollider);

		if (Physics.Raycast(RearColliderCenterPointR, -RearRightWheelCollider.transform.up, out hit, (RearRightWheelCollider.suspensionDistance + RearRightWheelCollider.radius) * transform.localScale.y) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			RearRightWheelTransform.transform.position = hit.point + (RearRightWheelCollider.transform.up * RearRightWheelCollider.radius * transform.localScale.y);

			float extension = (-RearRightWheelCollider.transform.InverseTransformPoint(CorrespondingCollider.point).y - RearRightWheelCollider.radius) / RearRightWheelCollider.suspensionDistance;
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point + RearRightWheelCollider.transform.up * (CorrespondingCollider.force / rigid.mass), extension <= 0.0 ? Color.magenta : Color.white);
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point - RearRightWheelCollider.transform.forward * CorrespondingCollider.forwardSlip, Color.green);
			Debug.DrawLine(CorrespondingCollider.point, CorrespondingCollider.point - RearRightWheelCollider.transform.right * CorrespondingCollider.sidewaysSlip, Color.red);
		}
		else
		{
			RearRightWheelTransform.transform.position = RearColliderCenterPointR - (RearRightWheelCollider.transform.up * RearRightWheelCollider.suspensionDistance * transform.localScale.y);
		}


		RearRightWheelTransform.transform.rotation = RearRightWheelCollider.transform.rotation * Quaternion.Euler(rotationValueRR, 0, RearRightWheelCollider.transform.rotation.z);
		rotationValueRR += RearRightWheelCollider.rpm * 6 * Time.deltaTime;
	}

	/// <summary>
	/// Casts six rays on obstacleLayers from a point at the front-left wheel's height: ±25 degrees
	/// (wide), ±7 degrees (tight) and ±90 degrees (side). Each hit adds a term that grows as the
	/// hit gets closer. Rays angled to the right give negative terms and rays angled to the left
	/// give positive ones.
	/// </summary>
	void FixedRaycasts()
	{
		var forward = transform.TransformDirection(new Vector3(0, 0, 1));
		var predictedPosition = new Vector3(transform.localPosition.x, FrontLeftWheelCollider.transform.position.y, transform.localPosition.z);

		RaycastHit hit;
		bool tightL = false;
		bool wideL = false;
		bool sideL = false;
		bool tightR = false;
		bool wideR = false;
		bool sideR = false;
		float newSteerWideL = 0;
		float newSteerTightL = 0;
		float newSideStepL = 0;
		float newSteerWideR = 0;
		float newSteerTightR = 0;
		float newSideStepR = 0;

		Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(25, transform.up) * forward * wideRayLength, Color.white);
		Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-25, transform.up) * forward * wideRayLength, Color.white);
		Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(7, transform.up) * forward * tightRayLength, Color.white);
		Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-7, transform.up) * forward * tightRayLength, Color.white);
		Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(90f, transform.up) * forward * sideRayLength, Color.white);
		Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-90f, transform.up) * forward * sideRayLength, Color.white);
		if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(25, transform.up) * forward, out hit, wideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(25, transform.up) * forward * wideRayLength, Color.red);
			// Wide rays give at most 0.5. For example, a hit at 10 of 20 gives -0.25.
			newSteerWideL = Mathf.Lerp(-0.5f, 0, hit.distance / wideRayLength);
			wideL = true;
		}
		else
		{
			newSteerWideL = 0;
			wideL = false;
		}
		if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(-25, transform.up) * forward, out hit, wideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-25, transform.up) * forward * wideRayLength, Color.red);
			newSteerWideR = Mathf.Lerp(0.5f, 0f, hit.distance / wideRayLength);
			wideR = true;
		}
		else
		{
			newSteerWideR = 0;
			wideR = false;
		}
		if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(7, transform.up) * forward, out hit, tightRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(7, transform.up) * forward * tightRayLength, Color.red);
			// Tight and side rays give up to 1. For example, a hit at 5 of 20 gives -0.75.
			newSteerTightL = Mathf.Lerp(-1, 0, hit.distance / tightRayLength);
			tightL = true;
		}
		else
		{
			newSteerTightL = 0;
			tightL = false;
		}
		if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(-7, transform.up) * forward, out hit, tightRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-7, transform.up) * forward * tightRayLength, Color.red);
			newSteerTightR = Mathf.Lerp(1, 0, hit.distance / tightRayLength);
			tightR = true;
		}
		else
		{
			newSteerTightR = 0;
			tightR = false;
		}
		if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(90, transform.up) * forward, out hit, sideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(90, transform.up) * forward * sideRayLength, Color.red);
			newSideStepL = Mathf.Lerp(-1, 0, hit.distance / sideRayLength);
			sideL = true;
		}
		else
		{
			newSideStepL = 0;
			sideL = false;
		}
		if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(-90, transform.up) * forward, out hit, sideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-90, transform.up) * forward * sideRayLength, Color.red);
			newSideStepR = Mathf.Lerp(1, 0, hit.distance / sideRayLength);
			sideR = true;
		}
		else
		{
			newSideStepR = 0;
			sideR = false;
		}
		// Rays that hit this car's own hierarchy or a trigger are ignored above, so only real
		// obstacles set this.
		if (wideL || wideR || tightL || tightR || sideL || sideR)
		{
			raycasting = true;
		}
		else
		{
			raycasting = false;
		}



		if (raycasting)
		{
			// The sum can reach ±2.5 from one side alone, and Navigation clamps the final steer to
			// -1..1.
			newInputSteer = newSteerWideL + newSteerWideR + newSteerTightL + newSteerTightR + newSideStepL + newSideStepR;
		}
		else
		{
			newInputSteer = 0;
		}

		// A single close tight-ray hit, such as the -0.75 above, is enough to stop following the
		// waypoint.
		if (raycasting && (Mathf.Abs(newInputSteer) > 0.5f))
		{
			ignoreWaypointNow = true;
		}
		else
		{
			ignoreWaypointNow = false;
		}
	}

	/// <summary>
	/// Reads the front-right and rear-right wheels only. Volume is front-right sideways slip plus a
	/// quarter of both forward slips; for example, 0.3, 0.2 and 0.6 give 0.5. When there is no
	/// slip, or the car is nearly still, the volume fades at 1 per second.
	/// </summary>
	public void SkidAudio()
	{
		if (!skidClip)
			return;

		WheelHit RightFrictionHit;
		WheelHit RearLeftHit;

		FrontRightWheelCollider.GetGroundHit(out RightFrictionHit);
		RearRightWheelCollider.GetGroundHit(out RearLeftHit);

		if (Mathf.Abs(RightFrictionHit.sidewaysSlip) > 0.25f || Mathf.Abs(RearLeftHit.forwardSlip) > 0.5f || Mathf.Abs(RightFrictionHit.forwardSlip) > 0.5f)
		{
			if (rigid.velocity.magnitude > 1)
			{
				skidAudio.volume = Mathf.Abs(RightFrictionHit.sidewaysSlip) + ((Mathf.Abs(RightFrictionHit.forwardSlip) + Mathf.Abs(RearLeftHit.forwardSlip)) / 4);
			}
			else
				skidAudio.volume -= Time.deltaTime;

		}

		else
			skidAudio.volume -= Time.deltaTime;

	}

	/// <summary>
	/// Turns smoke on for a wheel that slips past the same thresholds as the skid sound while the
	/// car moves faster than 1, and off when it stops slipping. A slipping wheel at speed 1 or less
	/// keeps its current state.
	/// </summary>
	void SmokeInstantiateRate()
	{
		for (int i = 0; i < allWheelColliders.Length; i++)
		{
			WheelHit hit;
			allWheelColliders[i].GetGroundHit(out hit);
	
			if (Mathf.Abs(hit.sidewaysSlip) > 0.25f || Mathf.Abs(hit.forwardSlip) > 0.5f)
			{
					if (!wheelParticles[i].enableEmission && speed > 1f)
					{
						wheelParticles[i].enableEmission = true;
					}
					
			}
			else
			{
				if (wheelParticles[i].enableEmission)
				{
					wheelParticles[i].enableEmission = false;
				}
			}

		}

	}

	public void Chassis()
	{
		// Pitch lean eases toward 4 times the x angular velocity, within ±3 degrees.
		verticalLean = Mathf.Clamp(Mathf.Lerp(verticalLean, rigid.angularVelocity.x * 4, Time.deltaTime * 3), -3, 3);

		WheelHit targetTestFriction;
		FrontRightWheelCollider.GetGroundHit(out targetTestFriction);
		// Only the sign of the front-right sideways slip is kept; zero counts as -1.
		float sideTs = Mathf.Clamp(targetTestFriction.sidewaysSlip, -1, 1);

		if (sideTs > 0)
		{
			sideTs = 1;
		}
		else
		{
			sideTs = -1;
		}
		// Roll lean eases toward 4 times the yaw rate magnitude, leaning against the slip
		// direction, within ±3 degrees.
		horizontalLean = Mathf.Clamp(Mathf.Lerp(horizontalLean, (Mathf.Abs(transform.InverseTransformDirection(rigid.angularVelocity).y) * -sideTs) * 4, Time.deltaTime * 3), -3, 3);

		Quaternion chassisRotation = Quaternion.Euler(verticalLean, chassis.transform.localRotation.y + rigid.angularVelocity.z, horizontalLean);
		chassis.transform.localRotation = chassisRotation;

		// Re-applied every frame so the centre of mass follows COM and the car's scale.
		rigid.centerOfMass = new Vector3(COM.localPosition.x * transform.localScale.x, COM.localPosition.y * transform.localScale.y, COM.localPosition.z * transform.localScale.z);

	}

	void OnCollisionEnter(Collision collision)
	{
		// Plays one random crash clip when the impact is faster than 5 m/s and the first contact
		// is not on the Wheel layer. The source destroys itself when the clip ends.
		if (collision.contacts.Length != 0)
		{
			if (collision.relativeVelocity.magnitude > 5)
			{
				if (crashClips.Length != 0)
				{
					if (collision.contacts[0].thisCollider.gameObject.layer != LayerMask.NameToLayer("Wheel"))
					{
						crashAudio = CreateAudioSource("crashSound", 5, 1f, crashClips[Random.Range(0, crashClips.Length)], false, true, true);
					}
				}
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Entering a brake zone stores its targetSpeed for Navigation's brake and throttle caps.
		if (other.gameObject.GetComponent<SAICBrakeZone>())
		{
			inBrakeZone = true;
			maximumSpeedInBrakeZone = other.gameObject.GetComponent<SAICBrakeZone>().targetSpeed;
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Leaving any brake zone clears the limit, even if the car still overlaps another one.
		if (other.gameObject.GetComponent<SAICBrakeZone>())
		{
			inBrakeZone = false;
			maximumSpeedInBrakeZone = 0;
		}
	}

	/// <summary>
	/// Variant of Navigation driven by look-ahead waypoints. It brakes harder for turns and inside
	/// intersections, and limits throttle by the current and next speed limits. It then lets
	/// ProcessWaypoints advance the window. It does not call SetDestination itself;
	/// UpdateNavigationValues does that when the waypoint changes.
	/// </summary>
	void TrafficNavigation()
	{

		if (currentWaypoint == null)
			return;

		if (!reversing)
		{
			if (!ignoreWaypointNow)
			{
				steerInput = Mathf.Clamp((transform.InverseTransformDirection(navigator.desiredVelocity).x + newInputSteer), -1, 1);
			}
			else
			{
				steerInput = Mathf.Clamp((newInputSteer), -1, 1);
			}
		}
		else
		{
			steerInput = Mathf.Clamp((-transform.InverseTransformDirection(navigator.desiredVelocity).x + newInputSteer), -1, 1);
		}


		if (!inIntersection)
		{
			// A coming left or right turn lowers the speed at which steering starts to brake, from
			// 25 to 10.
			if (speed >= 25 || (speed >= 10 && direction != Direction.Fwd))
			{
				brakeInput = Mathf.Lerp(0F, 1f, Mathf.Abs(steerInput));
			}
			else
			{
				brakeInput = 0;
			}
		}
		else
		{
			if (speed >= 5)
			{
				// Inside an intersection, brake follows overspeed relative to the current
				// waypoint's limit, as in a brake zone.
				brakeInput = Mathf.Lerp(0f, 1f, (speed - currentSpeedLimit) / currentSpeedLimit);
			}
			else
			{
				brakeInput = 0;
			}
		}


		// Full cruise throttle is used only when the next limit is not lower and the car is under
		// the current one.
		if (nextSpeedLimit >= currentSpeedLimit && currentSpeedLimit > speed)
		{
			motorInput = Mathf.Clamp(Mathf.Abs(transform.InverseTransformDirection(navigator.desiredVelocity).z) - Mathf.Abs(transform.InverseTransformDirection(navigator.desiredVelocity).x), 0.5f, 1) - (Mathf.Abs(newInputSteer) / 2);
		}
		else if(speed >= nextSpeedLimit)
		{
			// Above the coming limit, throttle is capped by overspeed against it. For example, a
			// next limit of 30 at speed 40 caps throttle at about 0.67.
			motorInput = Mathf.Clamp(Mathf.Abs(transform.InverseTransformDirection(navigator.desiredVelocity).z), 0, Mathf.Lerp(1, 0, (speed - nextSpeedLimit) / nextSpeedLimit));
		}
		else
		{
			motorInput = Mathf.Clamp(Mathf.Abs(transform.InverseTransformDirection(navigator.desiredVelocity).z), 0, Mathf.Lerp(1, 0, (speed - currentSpeedLimit) / currentSpeedLimit));
		}

		ProcessWaypoints();
	}

	/// <summary>
	/// Fills the two-waypoint look-ahead, so the chain after carWaypoint needs at least two more
	/// waypoints.
	/// </summary>
	public void SetWaypoint(almost.CarWaypoint carWaypoint)
	{
		currentWaypoint = carWaypoint;
		waypoints[0] = currentWaypoint.GetNextWaypoint();
		waypoints[1] = waypoints[0].GetNextWaypoint();
		UpdateNavigationValues();
	}

	/// <summary>
	/// When the current waypoint is within the pass radius, the window shifts by one and a new last
	/// entry is fetched from the chain.
	/// </summary>
	private void ProcessWaypoints()
	{
		if (transform.InverseTransformPoint(new Vector3(currentWaypoint.transform.position.x, transform.position.y, currentWaypoint.transform.position.z)).magnitude < nextWaypointPassRadius)
		{
			currentWaypoint = waypoints[0];
			waypoints[0] = waypoints[1];
			waypoints[1] = waypoints[0].GetNextWaypoint() as almost.CarWaypoint;
			UpdateNavigationValues();
		}
	}

	/// <summary>
	/// Recomputes destination, intersection state, turn direction and speed limits whenever the
	/// current waypoint changes.
	/// </summary>
	private void UpdateNavigationValues()
	{
		navigator.SetDestination(currentWaypoint.transform.position);

		// Counts as inside an intersection only when both the current and the next waypoint are
		// flagged.
		if (currentWaypoint.isIntersection && waypoints[0].isIntersection)
		{
			inIntersection = true;
		}
		else
		{
			inIntersection = false;
		}

		// The current waypoint's forward axis is compared with the position of the next waypoint,
		// as passed here. Values beyond ±0.3 count as a turn.
		var angleDirection = AngleDir(currentWaypoint.transform.forward, waypoints[0].transform.position, Vector3.up);
		switch (angleDirection)
		{
			case var n when n > 0.3f:
				direction = Direction.Right;
				break;
			case var n when n < -0.3f:
				direction = Direction.Left;
				break;
			default:
				direction = Direction.Fwd;
				break;
		}

		currentSpeedLimit = currentWaypoint.maxSpeed;
		// If the next waypoint is an intersection, its limit applies; otherwise the one after it
		// is used.
		nextSpeedLimit = waypoints[0].isIntersection ? waypoints[0].maxSpeed : waypoints[1].maxSpeed;
	}

	/// <summary>
	/// Cross(up, fwd) is the right-hand vector of fwd, so the result is positive when targetDir
	/// leans right. For example, fwd (0,0,1) and target (2,0,5) give 2, which counts as Right.
	/// </summary>
	private float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		var cross = Vector3.Cross(up, fwd);
		var dot = Vector3.Dot(cross, targetDir);
		return dot;
	}

	/// <summary>
	/// Like FixedRaycasts, but with no side rays. A wide ray is cast only on the side of the coming
	/// turn: +25 degrees for Right and -25 for Left, and none going straight. Clear rays are drawn
	/// white.
	/// </summary>
	void ObstacleChecks()
	{
		var forward = transform.TransformDirection(new Vector3(0, 0, 1));
		var predictedPosition = new Vector3(transform.localPosition.x, FrontLeftWheelCollider.transform.position.y, transform.localPosition.z);

		RaycastHit hit;
		bool tightL = false;
		bool wideL = false;
		bool tightR = false;
		bool wideR = false;
		float newSteerWideL = 0;
		float newSteerTightL = 0;
		float newSteerWideR = 0;
		float newSteerTightR = 0;

		if (direction == Direction.Right)
		{
			if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(25, transform.up) * forward, out hit, wideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
			{
				Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(25, transform.up) * forward * wideRayLength, Color.red);
				newSteerWideL = Mathf.Lerp(-0.5f, 0, hit.distance / wideRayLength);
				wideL = true;
			}
			else
			{
				Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(25, transform.up) * forward * wideRayLength, Color.white);
				newSteerWideL = 0;
				wideL = false;
			}
		}
		if (direction == Direction.Left)
		{
			if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(-25, transform.up) * forward, out hit, wideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
			{
				Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-25, transform.up) * forward * wideRayLength, Color.red);
				newSteerWideR = Mathf.Lerp(0.5f, 0f, hit.distance / wideRayLength);
				wideR = true;
			}
			else
			{
				Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-25, transform.up) * forward * wideRayLength, Color.white);
				newSteerWideR = 0;
				wideR = false;
			}
		}
		//Tight Check
		if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(7, transform.up) * forward, out hit, tightRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(7, transform.up) * forward * tightRayLength, Color.red);
			newSteerTightL = Mathf.Lerp(-1, 0, hit.distance / tightRayLength);
			tightL = true;
		}
		else
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(7, transform.up) * forward * tightRayLength, Color.white);
			newSteerTightL = 0;
			tightL = false;
		}
		if (Physics.Raycast(predictedPosition, Quaternion.AngleAxis(-7, transform.up) * forward, out hit, tightRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != this.transform)
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-7, transform.up) * forward * tightRayLength, Color.red);
			newSteerTightR = Mathf.Lerp(1, 0, hit.distance / tightRayLength);
			tightR = true;
		}
		else
		{
			Debug.DrawRay(predictedPosition, Quaternion.AngleAxis(-7, transform.up) * forward * tightRayLength, Color.white);
			newSteerTightR = 0;
			tightR = false;
		}

		if (wideL || wideR || tightL || tightR)
		{
			raycasting = true;
		}
		else
		{
			raycasting = false;
		}

		if (raycasting)
		{
			newInputSteer = newSteerWideL + newSteerWideR + newSteerTightL + newSteerTightR;
		}
		else
		{
			newInputSteer = 0;
		}

		if (raycasting && (Mathf.Abs(newInputSteer) > 0.5f))
		{
			ignoreWaypointNow = true;
		}
		else
		{
			ignoreWaypointNow = false;
		}
	}
}
