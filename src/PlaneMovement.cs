/*
 * Flies a player aircraft in Unity's fixed physics step: each FixedUpdate reads pitch, roll and
 * throttle from dev-mode keys, on-screen sticks or the accelerometer, rotates and moves the
 * transform, then raycasts downward to decide whether it rests on a runway, helipad or water or
 * must crash. Start has to run first: it fills every tuning field left at -1 with a default for
 * planeType, applies difficulty to minimumAirspeed and starts the engine sound fading in. Speed
 * eases toward a throttle-derived target and then drives movement, exhaust, trails, engine pitch,
 * splashes and help prompts. The trigger callbacks record the airport, carrier, help zone and
 * other tagged volumes the plane is in, which FixedUpdate and setGrounded read. A contact with an
 * unlisted tag calls crashPlane, which sets crashed and deactivates the plane.
 */
using UnityEngine;

[System.Serializable]
public class PlaneMovement : MonoBehaviour {
	
	/// <summary>
	/// Pitch taken at the start of the current tick and truncated to whole degrees; the soft-pitch
	/// and rotate-back steps read this value, not the live transform.
	/// </summary>
	private int rotationx;
	[System.NonSerialized]
	public static bool debug;
	public PlaneType planeType = PlaneType.None;

	private bool developmentMode;
	private float developmentModeThrottle = -1;

	/// <summary>
	/// Static multipliers that turn device tilt into stick values; being static, one value is
	/// shared by every plane instance, and the Low pair is used when low sensitivity is chosen.
	/// </summary>
	[System.NonSerialized]
	public static float accelerometerHorizFactorHigh = 3.8f;
	[System.NonSerialized]
	public static float accelerometerVertFactorHigh = 3.2f;
	[System.NonSerialized]
	public static float accelerometerHorizFactorLow = 1.9f;
	[System.NonSerialized]
	public static float accelerometerVertFactorLow = 1.5f;
	/// <summary>
	/// Offset added to the tilt reading before scaling, so a device held at that tilt reads as
	/// level pitch; see getVerticalAxis.
	/// </summary>
	[
        System.NonSerialized
    ]
    public static float startingAccelerometerVerticalRotation = 0.67f;
	//I know, bad coding, but Unity Serialization doesn't do it otherwise
	[System.NonSerialized]
	public static Vector3 raycastDir = new Vector3(0,-1,0);
	[System.NonSerialized]
	public static float altitudeModifierBaseline = 2400;
	[System.NonSerialized]
	public static float altitudeGainSpeedModifier = 120;
	[System.NonSerialized]
	public static float speedModifierMax = 6500;
	/// <summary>
	/// Units per second of sink applied while flying between minimumAirspeed and takeoffspeed,
	/// faded out as speed nears takeoffspeed.
	/// </summary>
	[System.NonSerialized]
	public static float dropRate = 3;
	private bool checkAbove = true;
	public GameObject gear;

	public bool rotateBelowCamera = false;
	public float rotateBelowCameraMod = 60;
	public float speedModifier = 0;
	public bool tookOff = false;
	public bool overWater = false;
	
	/// <summary>
	/// A -1 in any of these tuning fields means unset; Start replaces each -1 with the default for
	/// planeType and keeps any value set in the inspector.
	/// </summary>
	public float upDownResponsiveness = -1.0f;
	public float rotationRate = -1.0f;
	public float maxSpeed = -1.0f;
	public float maxRotation = -1.0f;
	public float rotateBackRotation = -1.0f;
	public float dampening = -1.0f;
	public float takeoffspeed = -1.0f;
	public float easyMinimumAirspeed = -1.0f;
	public float minimumAirspeed = -1.0f;
	public float hardMinimumAirspeed = -1.0f;
	public float slowspeed = -1.0f;
	public float throttleRate = -1.0f;
	public float decelerationFactor = -1.0f;
	public float vtolDropRate = -1.0f;
	public float bankRate = -1.0f;
	public float groundHitDist = -1.0f;
	public float groundHitDistCheck = -1.0f;
	public float waterAngleModifier = -1.0f;
	public float waterFlatModifier = -1.0f;
	public float waterAngleReduceModifier = -1.0f;
	public float waterHitDist = -1.0f;
	public float dampenSeaplaneBounce = -1.0f;
	public float vtolHoverMax = -1.0f;
	public float vtolTransMax = -1.0f;
	public float vtolResponsiveness = -1.0f;

	public float shadowSize = -1;

	public float followDistanceFactor = 1.6f;
	public float followHeightFactor = 0.4f;
	private bool carrierSpace = false;
	public float frontViewMod = 1;
	/// <summary>
	/// Pending nose-up correction in degrees, built up when a seaplane meets the water fast; each
	/// tick it is taken off the pitch and decays at waterAngleReduceModifier per second.
	/// </summary>
	private float waterAngleHit;
	public bool worldSettled = false;
	public float startTime;
	public Transform belowCameraPosition;
	public bool seaplane = false;
	public bool seaAndLandPlane = false;
	private int waterLayerMask = 1024;

	public ParticleSystem waterSplash;
	public ParticleSystem waterSplash2;
	public ParticleSystem waterSplash3;
	public ParticleEmitter waterDisturb;
	public float emmisionMod = 1.0f;
	public float groundedRotation = 0.0f;

	/// <summary>
	/// Time the nose first came within 20 degrees of the destination heading; 0 means not lined up.
	/// </summary>
	private float directionLinedUpStartTime;

	public float rotationy = 0.0f;
	public float rotationz = 0.0f;
	private float positionx;
	public float positiony = 0.0f;
	private float positionz;

	public Settings settings;

	public StormEffect storm;
	public float windMultiplier = 1.0f;
	public bool updateCameraImmediately = false;
	public bool rotateNormalOnGround = false;

	private float maxBank = -1.0f;
	
	private int groundLayerMask = 4096 + 512;

	public bool rotateProps = false;
	public float minPropRotation = 0;
	public float maxPropRotation = 90;
	public GameObject[] props;
	public bool vtol = false;
	public bool blimp = false;

	public bool brakeAutomatically = true;

	/// <summary>
	/// minimumAirspeed after the difficulty choice in Start; it is the low end of the speed ramps
	/// that run up to takeoffspeed.
	/// </summary>
	private float minimumAirspeedFactor;
	
	private bool landing = false;

	/// <summary>
	/// Change this through setGrounded, so that takeoff detection, help zones and the landing sound
	/// stay in step with it.
	/// </summary>
	public bool grounded = true;
	private float groundFriction = 20.0f;
	private float waterFriction = 20.0f;

	/// <summary>
	/// In realistic mode bank input is scaled by 1 - |rightleftsoft| / this value, so a full soft
	/// value of 1 leaves about 0.81 of the input.
	/// </summary>
	private float realisticSoftModifier = 5.3f;

	public float speed = 0.0f;
	public float desiredSpeed = 0.0f;
	
	/// <summary>
	/// Self-levelling signals from bank and pitch, each in -1..1 and recomputed every tick; the abs
	/// copies scale bank input and the rotate-back speed.
	/// </summary>
	private float rightleftsoft;
	private float rightleftsoftabs;
	private float updownsoft;
	private float updownsoftabs;
	
	public bool realistic = false;

	public bool crashed = false;

	public GameObject explosion;
	public GameObject explosion2;

	public Joystick joystick1;
	public Joystick joystick2;

	public ParticleAnimator leftExhaust;
	public ParticleAnimator rightExhaust;
	public ParticleAnimator centerExhaust;

	public ParticleSystem leftExhaust2;
	public ParticleSystem rightExhaust2;

	public float maxExhaustForce = 5;
	public int maxY = 30000;
	
	public bool rusty = false;
	
	public int height = 0;
	public GameObject trails;
	public float trailMinSpeed = 20;
	private bool trailsOn = false;
	private float trailsOnTime;
	private bool stretchOn = false;

	private GameObject autoLandZone;

	public int landedAtAirport = 0;
	
	private AudioSource audioSource;
	public bool playLandingSound = true;
	private float volume;
	[System.NonSerialized]
	public static float volumeMax = 1;
	private bool volumeDone = false;
	
	private GameObject destination;
	
	public bool smallProp = false;
	public bool largeProp = false;
	public bool smallJet = false;
	public bool largeJet = false;

	/// <summary>
	/// True until the first FixedUpdate finishes, so getThrottle reports idle (-1) until the
	/// on-screen throttle has been read once.
	/// </summary>
	private bool firstThrottleCheck = true;

	public void Start () {
		// Each branch sets the type flags that select the engine-sound pitch range, then fills the
		// unset tuning fields; the default numbers are the same in all six branches, and only the
		// flags and seaplane differ. A type with no branch, such as None, leaves every -1 in
		// place.
		if (planeType == PlaneType.SmallProp){
			smallProp = true;
			largeProp = false;
			smallJet = false;
			largeJet = false;
			if (upDownResponsiveness == -1) 	upDownResponsiveness = 7;
			if (rotationRate == -1) 			rotationRate = 40;
			if (maxSpeed == -1) 				maxSpeed = 7700;
			if (maxRotation == -1) 				maxRotation = 70;
			if (rotateBackRotation == -1) 		rotateBackRotation = 80;
			if (dampening == -1) 				dampening = 0.3f;
			if (takeoffspeed == -1) 			takeoffspeed = 2000.0f;
			if (easyMinimumAirspeed == -1) 		easyMinimumAirspeed = 2000.0f;
			if (minimumAirspeed == -1) 			minimumAirspeed = 2000.0f;
			if (hardMinimumAirspeed == -1) 		hardMinimumAirspeed = 3000.0f;
			if (slowspeed == -1) 				slowspeed = 400.0f;
			if (throttleRate == -1) 			throttleRate = 300;
			if (decelerationFactor == -1) 		decelerationFactor = 2;
			if (vtolDropRate == -1) 			vtolDropRate = 0;
			if (bankRate == -1) 				bankRate = 40;
			if (groundHitDist == -1) 			groundHitDist = 0.23f;
			if (groundHitDistCheck == -1) 		groundHitDistCheck = 2;
			if (waterAngleModifier == -1) 		waterAngleModifier = 1.5f;
			if (waterFlatModifier == -1) 		waterFlatModifier = 7;
			if (waterAngleReduceModifier == -1) waterAngleReduceModifier = 5;
			if (waterHitDist == -1) 			waterHitDist = 0.1f;
			if (dampenSeaplaneBounce == -1) 	dampenSeaplaneBounce = 0.3f;
			if (vtolHoverMax == -1) 			vtolHoverMax = 2000;
			if (vtolTransMax == -1) 			vtolTransMax = 8000;
			if (vtolResponsiveness == -1) 		vtolResponsiveness = 3;
		}
		else if (planeType == PlaneType.LargeProp){
			smallProp = false;
			largeProp = true;
			smallJet = false;
			largeJet = false;
			if (upDownResponsiveness == -1) 	upDownResponsiveness = 7;
			if (rotationRate == -1) 			rotationRate = 40;
			if (maxSpeed == -1) 				maxSpeed = 7700;
			if (maxRotation == -1) 				maxRotation = 70;
			if (rotateBackRotation == -1) 		rotateBackRotation = 80;
			if (dampening == -1) 				dampening = 0.3f;
			if (takeoffspeed == -1) 			takeoffspeed = 2000.0f;
			if (easyMinimumAirspeed == -1) 		easyMinimumAirspeed = 2000.0f;
			if (minimumAirspeed == -1) 			minimumAirspeed = 2000.0f;
			if (hardMinimumAirspeed == -1) 		hardMinimumAirspeed = 3000.0f;
			if (slowspeed == -1) 				slowspeed = 400.0f;
			if (throttleRate == -1) 			throttleRate = 300;
			if (decelerationFactor == -1) 		decelerationFactor = 2;
			if (vtolDropRate == -1) 			vtolDropRate = 0;
			if (bankRate == -1) 				bankRate = 40;
			if (groundHitDist == -1) 			groundHitDist = 0.23f;
			if (groundHitDistCheck == -1) 		groundHitDistCheck = 2;
			if (waterAngleModifier == -1) 		waterAngleModifier = 1.5f;
			if (waterFlatModifier == -1) 		waterFlatModifier = 7;
			if (waterAngleReduceModifier == -1) waterAngleReduceModifier = 5;
			if (waterHitDist == -1) 			waterHitDist = 0.1f;
			if (dampenSeaplaneBounce == -1) 	dampenSeaplaneBounce = 0.3f;
			if (vtolHoverMax == -1) 			vtolHoverMax = 2000;
			if (vtolTransMax == -1) 			vtolTransMax = 8000;
			if (vtolResponsiveness == -1) 		vtolResponsiveness = 3;
		}
		else if (planeType == PlaneType.SmallJet){
			smallProp = false;
			largeProp = false;
			smallJet = true;
			largeJet = false;
			if (upDownResponsiveness == -1) 	upDownResponsiveness = 7;
			if (rotationRate == -1) 			rotationRate = 40;
			if (maxSpeed == -1) 				maxSpeed = 7700;
			if (maxRotation == -1) 				maxRotation = 70;
			if (rotateBackRotation == -1) 		rotateBackRotation = 80;
			if (dampening == -1) 				dampening = 0.3f;
			if (takeoffspeed == -1) 			takeoffspeed = 2000.0f;
			if (easyMinimumAirspeed == -1) 		easyMinimumAirspeed = 2000.0f;
			if (minimumAirspeed == -1) 			minimumAirspeed = 2000.0f;
			if (hardMinimumAirspeed == -1) 		hardMinimumAirspeed = 3000.0f;
			if (slowspeed == -1) 				slowspeed = 400.0f;
			if (throttleRate == -1) 			throttleRate = 300;
			if (decelerationFactor == -1) 		decelerationFactor = 2;
			if (vtolDropRate == -1) 			vtolDropRate = 0;
			if (bankRate == -1) 				bankRate = 40;
			if (groundHitDist == -1) 			groundHitDist = 0.23f;
			if (groundHitDistCheck == -1) 		groundHitDistCheck = 2;
			if (waterAngleModifier == -1) 		waterAngleModifier = 1.5f;
			if (waterFlatModifier == -1) 		waterFlatModifier = 7;
			if (waterAngleReduceModifier == -1) waterAngleReduceModifier = 5;
			if (waterHitDist == -1) 			waterHitDist = 0.1f;
			if (dampenSeaplaneBounce == -1) 	dampenSeaplaneBounce = 0.3f;
			if (vtolHoverMax == -1) 			vtolHoverMax = 2000;
			if (vtolTransMax == -1) 			vtolTransMax = 8000;
			if (vtolResponsiveness == -1) 		vtolResponsiveness = 3;
		}
		else if (planeType == PlaneType.LargeJet){
			smallProp = false;
			largeProp = false;
			smallJet = false;
			largeJet = true;
			if (upDownResponsiveness == -1) 	upDownResponsiveness = 7;
			if (rotationRate == -1) 			rotationRate = 40;
			if (maxSpeed == -1) 				maxSpeed = 7700;
			if (maxRotation == -1) 				maxRotation = 70;
			if (rotateBackRotation == -1) 		rotateBackRotation = 80;
			if (dampening == -1) 				dampening = 0.3f;
			if (takeoffspeed == -1) 			takeoffspeed = 2000.0f;
			if (easyMinimumAirspeed == -1) 		easyMinimumAirspeed = 2000.0f;
			if (minimumAirspeed == -1) 			minimumAirspeed = 2000.0f;
			if (hardMinimumAirspeed == -1) 		hardMinimumAirspeed = 3000.0f;
			if (slowspeed == -1) 				slowspeed = 400.0f;
			if (throttleRate == -1) 			throttleRate = 300;
			if (decelerationFactor == -1) 		decelerationFactor = 2;
			if (vtolDropRate == -1) 			vtolDropRate = 0;
			if (bankRate == -1) 				bankRate = 40;
			if (groundHitDist == -1) 			groundHitDist = 0.23f;
			if (groundHitDistCheck == -1) 		groundHitDistCheck = 2;
			if (waterAngleModifier == -1) 		waterAngleModifier = 1.5f;
			if (waterFlatModifier == -1) 		waterFlatModifier = 7;
			if (waterAngleReduceModifier == -1) waterAngleReduceModifier = 5;
			if (waterHitDist == -1) 			waterHitDist = 0.1f;
			if (dampenSeaplaneBounce == -1) 	dampenSeaplaneBounce = 0.3f;
			if (vtolHoverMax == -1) 			vtolHoverMax = 2000;
			if (vtolTransMax == -1) 			vtolTransMax = 8000;
			if (vtolResponsiveness == -1) 		vtolResponsiveness = 3;
		}
		else if (planeType == PlaneType.SmallSeaplane){
			// Seaplane types also set seaplane, which hides the gear below and turns on the water
			// handling in FixedUpdate.
			seaplane = true;
			smallProp = true;
			largeProp = false;
			smallJet = false;
			largeJet = false;
			if (upDownResponsiveness == -1) 	upDownResponsiveness = 7;
			if (rotationRate == -1) 			rotationRate = 40;
			if (maxSpeed == -1) 				maxSpeed = 7700;
			if (maxRotation == -1) 				maxRotation = 70;
			if (rotateBackRotation == -1) 		rotateBackRotation = 80;
			if (dampening == -1) 				dampening = 0.3f;
			if (takeoffspeed == -1) 			takeoffspeed = 2000.0f;
			if (easyMinimumAirspeed == -1) 		easyMinimumAirspeed = 2000.0f;
			if (minimumAirspeed == -1) 			minimumAirspeed = 2000.0f;
			if (hardMinimumAirspeed == -1) 		hardMinimumAirspeed = 3000.0f;
			if (slowspeed == -1) 				slowspeed = 400.0f;
			if (throttleRate == -1) 			throttleRate = 300;
			if (decelerationFactor == -1) 		decelerationFactor = 2;
			if (vtolDropRate == -1) 			vtolDropRate = 0;
			if (bankRate == -1) 				bankRate = 40;
			if (groundHitDist == -1) 			groundHitDist = 0.23f;
			if (groundHitDistCheck == -1) 		groundHitDistCheck = 2;
			if (waterAngleModifier == -1) 		waterAngleModifier = 1.5f;
			if (waterFlatModifier == -1) 		waterFlatModifier = 7;
			if (waterAngleReduceModifier == -1) waterAngleReduceModifier = 5;
			if (waterHitDist == -1) 			waterHitDist = 0.1f;
			if (dampenSeaplaneBounce == -1) 	dampenSeaplaneBounce = 0.3f;
			if (vtolHoverMax == -1) 			vtolHoverMax = 2000;
			if (vtolTransMax == -1) 			vtolTransMax = 8000;
			if (vtolResponsiveness == -1) 		vtolResponsiveness = 3;
		}
		else if (planeType == PlaneType.LargeSeaplane){
			seaplane = true;
			smallProp = false;
			largeProp = true;
			smallJet = false;
			largeJet = false;
			if (upDownResponsiveness == -1) 	upDownResponsiveness = 7;
			if (rotationRate == -1) 			rotationRate = 40;
			if (maxSpeed == -1) 				maxSpeed = 7700;
			if (maxRotation == -1) 				maxRotation = 70;
			if (rotateBackRotation == -1) 		rotateBackRotation = 80;
			if (dampening == -1) 				dampening = 0.3f;
			if (takeoffspeed == -1) 			takeoffspeed = 2000.0f;
			if (easyMinimumAirspeed == -1) 		easyMinimumAirspeed = 2000.0f;
			if (minimumAirspeed == -1) 			minimumAirspeed = 2000.0f;
			if (hardMinimumAirspeed == -1) 		hardMinimumAirspeed = 3000.0f;
			if (slowspeed == -1) 				slowspeed = 400.0f;
			if (throttleRate == -1) 			throttleRate = 300;
			if (decelerationFactor == -1) 		decelerationFactor = 2;
			if (vtolDropRate == -1) 			vtolDropRate = 0;
			if (bankRate == -1) 				bankRate = 40;
			if (groundHitDist == -1) 			groundHitDist = 0.23f;
			if (groundHitDistCheck == -1) 		groundHitDistCheck = 2;
			if (waterAngleModifier == -1) 		waterAngleModifier = 1.5f;
			if (waterFlatModifier == -1) 		waterFlatModifier = 7;
			if (waterAngleReduceModifier == -1) waterAngleReduceModifier = 5;
			if (waterHitDist == -1) 			waterHitDist = 0.1f;
			if (dampenSeaplaneBounce == -1) 	dampenSeaplaneBounce = 0.3f;
			if (vtolHoverMax == -1) 			vtolHoverMax = 2000;
			if (vtolTransMax == -1) 			vtolTransMax = 8000;
			if (vtolResponsiveness == -1) 		vtolResponsiveness = 3;
		}
		// The zone is looked up by name as Airport plus the number plus SafeLandingZone; if no
		// such object exists, destination stays null and the heading help is skipped.
		if (Game.destinationAirport > 0) destination = GameObject.Find("Airport" + Game.destinationAirport + "SafeLandingZone");
		speed = 0;
		desiredSpeed = 0;
		if (developmentMode) {
			joystick1.gameObject.SetActive(false);
			joystick2.gameObject.SetActive(false);
			var throttleLine = GameObject.Find("ThrottleLine");
			if (throttleLine != null) throttleLine.SetActive(false);
			// Maps the target speed onto -1..1; with desiredSpeed just set to 0 this gives -1,
			// idle.
			developmentModeThrottle = desiredSpeed / maxSpeed * 2 - 1;
		}
		// setGrounded acts only on a change, so with grounded at its default of true this call has
		// no effect unless the inspector cleared it.
		setGrounded(true);
		if (gear != null) gear.SetActive(!seaplane);
		// Hard wins if both difficulty flags are set; with neither set, the inspector or type
		// default for minimumAirspeed stays.
		if (settings.hardDifficulty) minimumAirspeed = hardMinimumAirspeed;
		else if (settings.easyDifficulty) minimumAirspeed = easyMinimumAirspeed;
		minimumAirspeedFactor = minimumAirspeed;
		crashed = false;
		if (settings.accelerometer) joystick2.gameObject.SetActive(false);
		if (!blimp) {
			// volumeMax is read before SoundOn sets the volume to 0, so the inspector volume
			// becomes the fade-in target; being static, it is shared by every plane.
			audioSource = gameObject.GetComponent<AudioSource>();
			volumeMax = audioSource.volume;
		}
		SoundOn();
		// Clearing waterDisturb at these quality levels switches off its ripple emission, because
		// FixedUpdate checks it before use.
		if (Locks.quality == Quality.Low || Locks.quality == Quality.Lowest || Locks.quality == Quality.Medium) {
			waterDisturb = null;
		}
		startTime = Time.realtimeSinceStartup;
		if (Game.takeoffAirport != 7) worldSettled = true;
	}

	/// <summary>
	/// After Play, disabling and re-enabling the source restarts it with playOnAwake set; the
	/// source volume starts at 0 and fadeIn raises it each tick.
	/// </summary>
	public void SoundOn () {
		if (settings.soundOn) {
			if (!blimp){
				audioSource.playOnAwake = true;
				audioSource.Play();
				audioSource.rolloffMode = AudioRolloffMode.Linear;
				audioSource.enabled = false;
				audioSource.enabled = true;
				audioSource.volume = 0;
			}
			volumeDone = false;
			// Starting below zero at 0.6 per second keeps the sound silent for 0.5 s, then reaches
			// a volumeMax of 1 about 1.7 s later.
			volume = -0.3f;
		}
		else {
			if (!blimp) audioSource.volume = 0;
			// With sound off, volumeDone stops FixedUpdate from calling fadeIn.
			volumeDone = true;
		}
	}

	/// <summary>
	/// Returns pitch input. Dev keys are scaled by 1.2; only the accelerometer path is clamped to
	/// -1..1.
	/// </summary>
	public float getVerticalAxis () {
		float vertical;
		if (developmentMode) vertical = Input.GetAxis("Vertical") * 1.2f;
		else {
			if (!settings.accelerometer) {
				// The stick value is halved and then scaled by 1.2, so a full stick gives 0.6.
				vertical = joystick2.position.y / 2;
				vertical *= 1.2f;
				if (settings.joystickReversed) vertical = -vertical;
			}
			else {
				var acceleration = Vector3.zero;
				// The device axes are remapped so that forward-back tilt lands in x and side tilt
				// in z; readings longer than 1, as from a jolt, are normalised to unit length.
				acceleration.x = -Input.acceleration.y;
				acceleration.z = Input.acceleration.x;
				if (!(acceleration.sqrMagnitude <= 1)) acceleration.Normalize();
				// This equals Input.acceleration.y. With the high factor, y = -0.4 gives (-0.4 +
				// 0.67) * 3.2 = 0.864, and y = -0.67 reads as level.
				vertical = -acceleration.x;
			
				vertical += startingAccelerometerVerticalRotation;
				if (settings.accelerometerLowSensitivity) vertical *= accelerometerVertFactorLow;
                else vertical *= accelerometerVertFactorHigh;
				vertical = Mathf.Clamp(vertical, -1.0f, 1.0f);
			}
		}
		return vertical;
	}

	public float getHorizontalAxis () {
		float horizontal;
		// Dev keys and the stick are both scaled by 1.5; on the accelerometer, a side tilt of x =
		// 0.2 times 3.8 gives 0.76, and x = 0.3 clamps to 1.
		if (developmentMode) horizontal = Input.GetAxis("Horizontal") * 1.5f;
		else {
			if (!settings.accelerometer) horizontal = joystick2.position.x * 1.5f;
			else {
				var acceleration = Vector3.zero;
			
			    acceleration.x = -Input.acceleration.y;
			    acceleration.z = Input.acceleration.x;
			
			    if (!(acceleration.sqrMagnitude <= 1)) acceleration.Normalize();

				if (settings.accelerometerLowSensitivity) horizontal = acceleration.z * accelerometerHorizFactorLow;
                else horizontal = acceleration.z * accelerometerHorizFactorHigh;
				horizontal = Mathf.Clamp(horizontal, -1.0f, 1.0f);
			}
		}
		return horizontal;
	}  

	/// <summary>
	/// Returns throttle from -1 (idle) to 1. In dev mode Space or P raise it and L lowers it by
	/// fixedDeltaTime per call; FixedUpdate can call this more than once per tick, and each call
	/// moves it.
	/// </summary>
	public float getThrottle () {
		float throttle;
		if (developmentMode) {
			int joystickSensitivity = 1;
			if (Input.GetKey(KeyCode.Space)) developmentModeThrottle += joystickSensitivity * Time.fixedDeltaTime;
			if (Input.GetKey(KeyCode.P)) developmentModeThrottle += joystickSensitivity * Time.fixedDeltaTime;
			if (Input.GetKey(KeyCode.L)) developmentModeThrottle -= joystickSensitivity * Time.fixedDeltaTime;
			developmentModeThrottle = Mathf.Clamp(developmentModeThrottle, -1.0f, 1.0f);
			throttle = developmentModeThrottle;
		} else throttle = !firstThrottleCheck ? joystick1.position.y : -1;
		return throttle;
	}

	public void fadeIn() {
		// Called each tick until volumeDone; volume climbs 0.6 per second and is capped at
		// volumeMax, which ends the fade.
		volume += 0.6f*Time.fixedDeltaTime;
		if (volume <= 0) {
			if (!blimp) audioSource.volume = 0;
		}
		else {
			if (volume >= volumeMax) {
				volume = volumeMax;
				volumeDone = true;
			}
			if (!blimp) audioSource.volume = volume;
		}
	}

	/// <summary>
	/// Resets speed, target and throttle input to idle, so the next tick's desiredSpeed does not
	/// push speed up again.
	/// </summary>
	public void Stop () {
		speed = 0;
		desiredSpeed = 0;
		if (developmentMode) developmentModeThrottle = -1;
		else joystick1.Stop();
	}

	public void FixedUpdate () {

		// Each tick runs in order: pitch, yaw, bank, self-levelling, movement, water and ground
		// contact, throttle to speed, effects, landing, wind, help and sound. Later steps read the
		// rotation and position that earlier steps changed.
		if (!volumeDone) fadeIn();

		if (crashed) {
			// A crashed plane only has its speed held at zero; all other work is skipped.
			if (speed > 0) speed = 0;
		}
		else {

			// Snapshot of rotation and position at the start of the tick; later steps compare
			// against these even after the transform has been rotated or moved.
			rotationx = (int)transform.eulerAngles.x;
			rotationy = transform.eulerAngles.y;
			rotationz = transform.eulerAngles.z;

			positionx = transform.position.x;
			positiony = transform.position.y;
			positionz = transform.position.z;

			// Pitch control works only once speed is within 1 of minimumAirspeed.
			if (speed >= minimumAirspeed - 1) {
				// Positive values rotate the nose down about local x, and negative values raise
				// it.
				var upDownMod = getVerticalAxis() * Time.fixedDeltaTime * upDownResponsiveness;
				if (!grounded || speed >= takeoffspeed) {
					float upDownPositive;
					// Nose-down input is always full strength; below takeoffspeed, nose-up input
					// is scaled from a third to full. Example with minimum 2000 and takeoff 4000
					// at speed 3000: t = 0.5, so two thirds of the input applies.
					if (speed >= takeoffspeed || upDownMod >= 0) upDownPositive = upDownMod;
					else upDownPositive = Mathf.Lerp(upDownMod / 3, upDownMod, (speed - minimumAirspeedFactor) / (takeoffspeed - minimumAirspeedFactor));
					// A grounded VTOL ignores nose-down input here.
					if (!vtol || !grounded || upDownMod <= 0) {
						// Within 300 units of maxY, nose-up input fades out linearly. With maxY
						// 30000 at height 29850 the excess is 150, leaving 150 of 300, so half the
						// input applies; at 30000 and above none does.
						var ceilingExcess = positiony - (maxY - 300);
						if (ceilingExcess > 0 && upDownMod < 0) {
							ceilingExcess = Mathf.Clamp(ceilingExcess, 0, 300);
							ceilingExcess = 300 - ceilingExcess;
							upDownPositive = Mathf.Lerp(0.0f, upDownMod, ceilingExcess / 300);
						}
						// Until the first takeoff, nose-down pitch is blocked.
						if (upDownPositive > 0 && !tookOff) upDownPositive = 0;
						transform.Rotate(upDownPositive, 0, 0);
					}
				}
				// Euler x between 250 and 300 is more than 60 degrees nose up and is held at 300;
				// between 80 and 110 it is held at 80 degrees nose down.
				if (transform.eulerAngles.x < 300 && transform.eulerAngles.x > 250) {
					Vector3 eulerAngles = transform.eulerAngles;
					eulerAngles.x = 300;
					transform.eulerAngles = eulerAngles;
				}
				if (transform.eulerAngles.x > 80 && transform.eulerAngles.x < 110) {
					Vector3 eulerAngles = transform.eulerAngles;
					eulerAngles.x = 80;
					transform.eulerAngles = eulerAngles;
				}
			}

			var maxRotationTemp = maxRotation;
			var rotateBackRotationTemp = rotateBackRotation;
			// On the ground the bank limit drops to 2 degrees.
			if (grounded) maxRotationTemp = 2;
			var pastRotateBackRotation = false;
			var rightleftmod = getHorizontalAxis();
			// In the air, yaw comes from the current bank through rightleftsoft, so the plane
			// turns by banking; the stick yaws the plane directly only on the ground.
			var rotationyrl = Time.fixedDeltaTime * rotationRate * rightleftsoft;
			if (grounded) {
				// With rotateNormalOnGround the ground turn rate is cut by a further factor of
				// 0.2. Otherwise, a wheeled plane taxiing below takeoffspeed under 0.95 throttle
				// turns three times faster at rest, falling to normal at takeoffspeed; half of
				// takeoffspeed gives 2.
				rotationyrl = Time.fixedDeltaTime * rotationRate * rightleftmod * 0.2f;
				if (rotateNormalOnGround) rotationyrl *= 0.2f;
				else if (!seaplane && speed < takeoffspeed && getThrottle() < 0.95f) rotationyrl *= Mathf.Lerp(3.0f, 1.0f, speed / takeoffspeed);
			}
			transform.Rotate(0, rotationyrl, 0, Space.World);
	
			// Despite its name, stopped being true means bank input may be applied. Within the
			// limit it always may; past the limit on either side, only input that rolls back
			// toward level is allowed, since positive stick rotates negatively about z.
			var stopped = false;
			float degree;
			if (rotationz > maxRotationTemp && rotationz < 180) {
				if (rightleftmod > 0) stopped = true;
			}
			else if (rotationz < 360 - maxRotationTemp && rotationz > 180) {
				if (rightleftmod < 0) stopped = true;
			}
			else stopped = true;

			// degree is the bank as a fraction of the limit and is the same on both sides: 35 or
			// 325 degrees with a 70 limit both give 0.5.
			if (rotationz > 180) degree = (360 - rotationz) / maxRotationTemp;
			else degree = rotationz / maxRotationTemp;
			// On the ground roll input is dropped, except for a non-VTOL already at takeoffspeed.
			if (grounded && !(!vtol && speed >= takeoffspeed)) rightleftmod = 0;
			if (stopped) {
				// Realistic mode applies full input until the bank reaches 70 percent of the
				// limit, then scales it by 1 - |rightleftsoft| / 5.3; the other mode scales by 1 -
				// |rightleftsoft| at any bank.
				if (realistic) {
					float realisticSoft = 1 - rightleftsoftabs / realisticSoftModifier;
					if (degree < 0.7f) realisticSoft = 1;
					transform.Rotate(0, 0, Time.fixedDeltaTime * bankRate * rightleftmod * -1 * realisticSoft);
				}
				else transform.Rotate(0, 0, Time.fixedDeltaTime * bankRate * (1 - rightleftsoftabs) * rightleftmod * -1);
			}
		
			// rightleftsoft is 0.022 per degree of bank, with its sign opposite to the bank side:
			// 30 degrees gives -0.66 and 330 gives 0.66. Banks from 90 to 270 leave the previous
			// value in place.
			if (rotationz > 0 && rotationz < 90) rightleftsoft = rotationz * 2.2f / 100 * -1;
			if (rotationz > 270) rightleftsoft = 7.92f - rotationz * 2.2f / 100;
			// Set when the stick pushes further past the bank limit; it skips the self-levelling
			// below for this tick.
			if (transform.eulerAngles.z > maxRotationTemp && transform.eulerAngles.z < 180 && rightleftmod < 0) pastRotateBackRotation = true;
			else if (transform.eulerAngles.z < 360 - maxRotationTemp && transform.eulerAngles.z > 180 && rightleftmod > 0) pastRotateBackRotation = true;
			// Pitch softness uses the same formula but updates only above slowspeed; at lower
			// speeds the last value is kept.
			if (speed > slowspeed) {
				if (rotationx > 0 && rotationx < 90) updownsoft = rotationx * 2.2f / 100 * -1;
				if (rotationx > 270) updownsoft = 7.92f - rotationx * 2.2f / 100;
			}

			// The ±1 clamp saturates at about 45 degrees, and values within 0.01 of zero snap to 0
			// so tiny oscillations end.
			if (rightleftsoft > 1) rightleftsoft = 1;
			if (rightleftsoft < -1) rightleftsoft = -1;
			if (updownsoft > 1) updownsoft = 1;
			if (updownsoft < -1) updownsoft = -1;
			if (rightleftsoft > -0.01f && rightleftsoft < 0.01f) rightleftsoft = 0;
			if (updownsoft > -0.01f && updownsoft < 0.01f) updownsoft = 0;
			rightleftsoftabs = Mathf.Abs(rightleftsoft);
			updownsoftabs = Mathf.Abs(updownsoft);

			// Self-levelling rolls and pitches back toward level at rates proportional to the soft
			// values and dampening, using the tick's start rotation to pick the side; a nose-down
			// attitude recovers at rate 50 and a nose-up one at 30.
			if (!pastRotateBackRotation) {
				if (rotationz < rotateBackRotationTemp) transform.Rotate(0, 0, rightleftsoftabs * Time.fixedDeltaTime * -100 * dampening);
				if (rotationz > 360 - rotateBackRotationTemp) transform.Rotate(0, 0, rightleftsoftabs * Time.fixedDeltaTime * 100 * dampening);
				if (rotationx < rotateBackRotationTemp) transform.Rotate(updownsoftabs * Time.fixedDeltaTime * -50 * dampening, 0, 0);
				if (rotationx > 360 - rotateBackRotationTemp) transform.Rotate(updownsoftabs * Time.fixedDeltaTime * 30 * dampening, 0, 0);
			}

			// Tilts the prop objects with speed between 40 and 120 percent of vtolTransMax. With
			// 8000, props sit at minPropRotation below 3200 and at maxPropRotation above 9600; at
			// 6400 with full throttle, t = 0.225 + 0.35 = 0.575.
			if (rotateProps) {
				var transSpeed = vtolTransMax * 1.2f;
				var startVtolTransMax = vtolTransMax * 0.4f;
				var propThrottle = (getThrottle() + 1) * 0.5f;
				var propSpeedMod = 0.0f;
				if (speed < startVtolTransMax) {
					propSpeedMod = 0.0f;
					propThrottle = 0;
				}
				else if (speed < transSpeed) propSpeedMod = (speed - startVtolTransMax) / (transSpeed - startVtolTransMax);
				else {
					propSpeedMod = 1.0f;
					propThrottle = 1;
				}
				propThrottle *= 0.3f * propSpeedMod;
				propThrottle = Mathf.Lerp(propThrottle, 0.3f, propSpeedMod);
				propSpeedMod *= 0.7f;
				foreach (GameObject prop in props) {
					var propAngles = prop.transform.localEulerAngles;
					propAngles.x = Mathf.Lerp(minPropRotation, maxPropRotation, propThrottle + propSpeedMod);
					prop.transform.localEulerAngles = propAngles;
				}
			}

			// A VTOL below vtolTransMax moves by hover rules and does not move at all below
			// takeoffspeed; every other plane at or above takeoffspeed travels speed / 20 units
			// per second along the nose, so 4000 gives 200.
			if (vtol && speed < vtolTransMax) {
				if (speed >= takeoffspeed) {
					// The nose-up pitch, wrapped to -180..180, sets the climb rate, so euler x 350
					// gives +10. It is multiplied by max(1, speed / 2000) and faded to 0 as speed
					// goes from vtolHoverMax to vtolTransMax.
					var xRotation = -transform.localEulerAngles.x;
					while (xRotation > 180) xRotation -= 360;
					while (xRotation < -180) xRotation += 360;
					xRotation *= Time.fixedDeltaTime;
					xRotation *= vtolResponsiveness;
					var propSpeedMod = speed * 0.0005f;
					xRotation *= Mathf.Clamp(propSpeedMod, 1.0f, propSpeedMod);
					xRotation = Mathf.Lerp(xRotation, 0, (speed - vtolHoverMax) / (vtolTransMax - vtolHoverMax));
					transform.Translate(0, xRotation, 0, Space.World);
					// Above vtolHoverMax, forward motion ramps in from 0 to the normal speed / 20
					// per second.
					if (speed > vtolHoverMax) {
						var forwardness = Mathf.Lerp(0, speed / 20 * Time.fixedDeltaTime, (speed - vtolHoverMax) / (vtolTransMax - vtolHoverMax));
						transform.Translate(0,0,forwardness);
					}
				}
			}
			else if (speed >= takeoffspeed) transform.Translate(0,0,speed / 20 * Time.fixedDeltaTime);
			else if (speed >= minimumAirspeed && !grounded) {
				// Airborne between minimumAirspeed and takeoffspeed, the step is blended with a
				// sink of dropRate per second: at minimumAirspeed the plane cannot climb and
				// sinks, while at takeoffspeed it follows its path unchanged.
				var newForward = transform.position + transform.forward * speed / 20 * Time.fixedDeltaTime;
				if (newForward.y > positiony) newForward.y = Mathf.Lerp(positiony - dropRate * Time.fixedDeltaTime, newForward.y, (speed - minimumAirspeedFactor) / (takeoffspeed - minimumAirspeedFactor));
				else newForward.y = Mathf.Lerp(newForward.y - dropRate * Time.fixedDeltaTime, newForward.y, (speed - minimumAirspeedFactor) / (takeoffspeed - minimumAirspeedFactor));
				transform.position = newForward;
			}
			else {
				// Ground roll and slow movement keep the start height, so the nose angle can
				// neither lift nor sink the plane.
				transform.Translate(0,0,speed / 20 * Time.fixedDeltaTime);
				var newPos = transform.position;
				newPos.y = positiony;
				transform.position = newPos;
			}

			var down = new Vector3(0,-1,0);
			RaycastHit testRaycast = new RaycastHit();
			
			RaycastHit waterRaycast = new RaycastHit();
			
			var airLand = true;
			// Only seaplanes read water. airLand stays true unless the plane is on or skimming the
			// water this tick, and it gates the runway checks further down.
			if (seaplane) {
				// Pending bounce is taken off the pitch, which raises the nose.
				if (waterAngleHit > 0) {
					waterAngleHit -= waterAngleReduceModifier * Time.fixedDeltaTime;
					if (waterAngleHit < 0) waterAngleHit = 0;
					Vector3 newAngle = transform.eulerAngles;
					newAngle.x = transform.eulerAngles.x - waterAngleHit;
					transform.eulerAngles = newAngle;
				}
				var hittingWater = false;
				// Above minimumAirspeed, only a 25-unit cast from 20 above looks for water, and a
				// miss means airborne. Below minimumAirspeed that cast is skipped, so the default
				// hit point with y 0 triggers the 1000-unit cast from 2 above.
				if (speed >= minimumAirspeed) {
					hittingWater = Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 20, transform.position.z), raycastDir, out waterRaycast, 25, waterLayerMask);
				}
				if (speed < minimumAirspeed || hittingWater) {
					if (waterRaycast.point.y == 0) hittingWater = Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 2, transform.position.z), new Vector3(0,-1,0), out waterRaycast, 1000, waterLayerMask);
					if (hittingWater) {
						var settled = false;
						var waterHeight = waterRaycast.point.y + waterHitDist;
						// Meeting the surface faster than 1.3 times minimumAirspeed adds a nose-up
						// bounce and marks settled; a nose-down attitude adds more bounce in
						// proportion to its pitch.
						if (transform.position.y + waterHitDist < waterHeight) {
							if (speed > minimumAirspeed * 1.3f) {
								waterAngleHit += waterFlatModifier * Time.fixedDeltaTime;
								if (transform.eulerAngles.x < 180) {
									var noseDownBounce = transform.eulerAngles.x * waterAngleModifier * Time.fixedDeltaTime;
									waterAngleHit += noseDownBounce * dampenSeaplaneBounce;
								}
								settled = true;
							}
						}
						// Moving slowly or sitting below the surface pins the plane to the water
						// height and grounds it, and more than 1 unit above lifts it off; in
						// between, grounded is left as it was.
						if (speed < minimumAirspeed || transform.position.y < waterHeight) {
							Vector3 wtPosition = transform.position;
							wtPosition.y = waterHeight;
							transform.position = wtPosition;
							setGrounded(true);
						}
						else if (transform.position.y > waterHeight + 1) {
							setGrounded(false);
						}
						// A settled touchdown faster than 90 percent of the way from
						// minimumAirspeed to maxSpeed crashes the plane; with the defaults that is
						// 2000 + 0.9 * 5700 = 7130.
						var crashMax = minimumAirspeed + (maxSpeed - minimumAirspeed) * 0.9f;
						if (settled && speed > crashMax) {
							if (debug) print("crashplanex");
							crashPlane();
						}
						if (waterSplash) {
							// Splash runs while settled, or within 0.5 above the water at more
							// than 12 percent of takeoffspeed; emission goes from 75 to 125 and
							// gravity from 0.28 to 0.1 as speed reaches takeoffspeed, and Lerp
							// holds those values beyond it.
							if (settled || (transform.position.y < waterHeight + 0.5f && speed > takeoffspeed * 0.12f)) {
								if (!waterSplash.isPlaying) {
									waterSplash.Play();
									if (waterSplash2) waterSplash2.Play();
									if (waterSplash3) waterSplash3.Play();
								}
								var splashSpeed = speed / takeoffspeed;
								waterSplash.emissionRate = Mathf.Lerp(75 * emmisionMod, 125 * emmisionMod, splashSpeed);
								if (waterSplash2) waterSplash2.emissionRate = waterSplash.emissionRate;
								if (waterSplash3) waterSplash3.emissionRate = waterSplash.emissionRate;
								waterSplash.gravityModifier = Mathf.Lerp(0.28f, 0.1f, splashSpeed);
								if (waterSplash2) waterSplash2.gravityModifier = Mathf.Lerp(0.28f, 0.1f, splashSpeed);
								if (waterSplash3) waterSplash3.gravityModifier = Mathf.Lerp(0.28f, 0.1f, splashSpeed);
							}
							else {
								if (!waterSplash.isStopped) {
									waterSplash.Stop();
									if (waterSplash2) waterSplash2.Stop();
									if (waterSplash3) waterSplash3.Stop();
								}
							}
						}
                        if (waterDisturb) {
							// Ripples show when taxiing slower than 14 percent of takeoffspeed, or
							// when the stick is turned hard while stopped.
							if ((grounded && speed > 0.01f && speed < takeoffspeed * 0.14f) || (speed <= 0.01f && Mathf.Abs(rightleftmod) > 0.6f)) waterDisturb.emit = true;
							else waterDisturb.emit = false;
						}
						// Water drag applies only when the throttle reads exactly 0.
						if (getThrottle() == 0 && speed > 0 && brakeAutomatically) speed -= waterFriction * Time.fixedDeltaTime;
						if (speed < slowspeed) {
							// Below slowspeed, the pitch blends 0.4 * fixedDeltaTime of the way
							// toward groundedRotation each tick.
							if (transform.rotation.eulerAngles.x != groundedRotation) transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(groundedRotation, transform.eulerAngles.y, transform.eulerAngles.z), Time.fixedDeltaTime * 0.4f);
						}
						airLand = false;
					}
				}
				else setGrounded(false);
				// The splash systems stop whenever the plane is not on water this tick.
				if (airLand && waterSplash) { if (!waterSplash.isStopped) waterSplash.Stop(); }
				if (airLand && waterSplash2) { if (!waterSplash2.isStopped) waterSplash2.Stop(); }
				if (airLand && waterSplash3) { if (!waterSplash3.isStopped) waterSplash3.Stop(); }
			}

			// The cast starts 100 above the plane, so a length of 100 reaches down to the plane's
			// own height; for seaplanes it stops 2 above, leaving water contact to the code above.
			var maxRaycast = 100.0f;
			if (seaplane) maxRaycast = 98;
			// Below y 0 the plane is lifted to 10 and crashed.
			if (transform.position.y < 0) {
				Vector3 liftedPosition = transform.position;
				liftedPosition.y = 10;
				transform.position = liftedPosition;
				if (debug) print("crashPlane:1");
				crashPlane();
			}
			else {
				var layerCheck = groundLayerMask | waterLayerMask;
				// A hit here means ground or water at or above the plane. A helipad grounds the
				// plane and snaps it to the surface plus the scaled groundHitDist, less 0.1; any
				// other surface crashes the plane at that height.
				if (Physics.Raycast( transform.position + new Vector3(0,100,0), down, out testRaycast, maxRaycast, layerCheck)) {
					if (testRaycast.collider.name.Equals("helipad")) {
						setGrounded(true);
						var diff = testRaycast.point.y + groundHitDist * settings.scaleFactor - 0.1f;
						if (transform.position.y < diff || speed < takeoffspeed) {
							Vector3 newH = transform.position;
							newH.y = diff;
							transform.position = newH;
						}
					}
					else {
						Vector3 crashPosition = transform.position;
						crashPosition.y = testRaycast.point.y;
						transform.position = crashPosition;
						if (debug) print("crashPlane:2 " + testRaycast.collider);
						crashPlane();
					}
				}
				else {
					if (airLand) {
						testRaycast = new RaycastHit();
						var position = transform.position;
						var runwayHit = false;
						// At speed, only a short cast just past groundHitDist looks for a runway;
						// below minimumAirspeed the checks go on without it.
						if (speed >= minimumAirspeed) runwayHit = Physics.Raycast(position, raycastDir, out testRaycast, groundHitDist * settings.scaleFactor + 0.05f, groundLayerMask);
						if (speed < minimumAirspeed || runwayHit) {
							// A fast contact with a non-runway surface within that short reach
							// only clears grounded; the crash cases below apply only when slow or
							// over a runway.
							if (speed < minimumAirspeed || testRaycast.collider.gameObject.tag.Equals("runway")) {
								// A zero point means no hit has been taken yet, so a 1000-unit
								// cast finds the surface underneath.
								if (testRaycast.point.y == 0) {
									// On a carrier and slow, the cast also sees water; if the
									// first thing below is not a runway, the plane is given
									// takeoffspeed instead of crashing and keeps its height.
									if (carrierSpace && !(speed >= minimumAirspeed)) {
										runwayHit = Physics.Raycast(position, new Vector3(0,-1,0), out testRaycast, 1000, groundLayerMask | waterLayerMask);
										if (runwayHit && !testRaycast.collider.tag.Equals("runway")) {
											speed = takeoffspeed;
											runwayHit = false;
										}
									}
									else runwayHit = Physics.Raycast(position, new Vector3(0,-1,0), out testRaycast, 1000, groundLayerMask);
								}
								// Resting slowly on anything without the runway tag crashes the
								// plane, and so does a water-only seaplane on land.
								if (runwayHit && testRaycast.collider != null && !testRaycast.collider.tag.Equals("runway")) {
									if (debug) print("crashPlane:3" + testRaycast.collider + ":" + testRaycast.distance);
									crashPlane();
								}
								else if (seaplane && !seaAndLandPlane) {
									if (debug) print("crash plane y:" + testRaycast.collider);
									crashPlane();
								}
								else {
									// Otherwise the plane is grounded and snapped to the surface,
									// and a snap of more than 2 units asks the camera to follow at
									// once; if nothing was hit, the height is left as it is.
									setGrounded(true);
									if (runwayHit) {
										var diff = testRaycast.point.y + groundHitDist * settings.scaleFactor - 0.1f;
										if (transform.position.y < diff || speed < takeoffspeed) {
											var heightJump = transform.position.y - diff;
											if (heightJump < -2 || heightJump > 2) updateCameraImmediately = true;
											Vector3 newH = transform.position;
											newH.y = diff;
											transform.position = newH;
										}
									}
									// Below slowspeed the pitch eases toward groundedRotation, a
									// little faster than on water.
									if (speed < slowspeed) {
										if (transform.rotation.eulerAngles.x != groundedRotation) transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(groundedRotation, transform.eulerAngles.y, transform.eulerAngles.z), Time.fixedDeltaTime * 0.5f);
									}
								}
							}
							else setGrounded(false);
						}
						else setGrounded(false);
					}
				}
			}

			var throttle = getThrottle();
			
			var maxThrottle = 0.75f;
			
			// Throttle -1..1 maps to 0..maxSpeed, so 0 gives 3850 with maxSpeed 7700.
			desiredSpeed = (throttle + 1) / 2 * maxSpeed;
			
			// A wheeled plane on the ground below 0.75 throttle gets a much lower target, as the
			// divisor runs from 40 down to 2: with maxSpeed 7700, throttle 0 gives 192.5 and 0.5
			// about 787. Negative throttle keeps the divisor at 40 because Lerp clamps.
			if (!seaplane && grounded && throttle < maxThrottle) desiredSpeed = (throttle + 1) / Mathf.Lerp(40.0f, 2.0f, throttle / maxThrottle) * maxSpeed;
	
			var originalSpeed = speed;
			if (speed != desiredSpeed) {
				// Speed moves toward the target at throttleRate per second without overshooting.
				// On the ground below half throttle it accelerates at 20 percent of that; braking
				// is decelerationFactor times the rate in the air, 0.82 on a carrier, the full
				// rate on easy and half otherwise.
				var speedChangeRate = throttleRate * Time.fixedDeltaTime;
				if (speed < desiredSpeed) {
					if (grounded && throttle < 0.5f) speed += speedChangeRate * 0.2f;
					else speed += speedChangeRate;
					if (speed > desiredSpeed) speed = desiredSpeed;
				}
				else {
					if (!grounded) speed -= speedChangeRate * decelerationFactor;
					else if (carrierSpace) speed -= speedChangeRate * 0.82f;
					else if (settings.easyDifficulty) speed -= speedChangeRate;
					else  speed -= speedChangeRate * 0.5f;
					if (speed < desiredSpeed) speed = desiredSpeed;
				}

			}
			// The takeoff help fires on the tick when speed first crosses minimumAirspeed.
			if (settings.helpsOn && settings.helps.showTakeoff && originalSpeed < minimumAirspeed && speed >= minimumAirspeed) settings.helps.TakeoffHelp();
			
			// In the air, speed never falls below minimumAirspeed, so a flying plane cannot stop;
			// on the ground it can reach 0.
			var actualMinimumAirspeed = minimumAirspeed;
			if (grounded) actualMinimumAirspeed = 0;
			speed = Mathf.Clamp(speed, actualMinimumAirspeed, maxSpeed);
			// -1 marks the value as not yet computed; the legacy exhaust animators all share one
			// force that runs from 0 to maxExhaustForce with the target speed.
			float exhaustSpeed = -1;
		
			if (leftExhaust) {
				if (exhaustSpeed == -1) exhaustSpeed = desiredSpeed / maxSpeed * maxExhaustForce;
				var leftForce = leftExhaust.force;
				leftForce.z = exhaustSpeed;
				leftExhaust.force = leftForce;
			}
			if (rightExhaust) {
				if (exhaustSpeed == -1) exhaustSpeed = desiredSpeed / maxSpeed * maxExhaustForce;
				var rightForce = rightExhaust.force;
				rightForce.z = exhaustSpeed;
				rightExhaust.force = rightForce;
			}
		
			if (centerExhaust) {
				if (exhaustSpeed== -1) exhaustSpeed = desiredSpeed / maxSpeed * maxExhaustForce;
				var centerForce = centerExhaust.force;
				centerForce.z = exhaustSpeed;
				centerExhaust.force = centerForce;
			}
			// rightExhaust2 must be assigned whenever leftExhaust2 is; emission runs from 20 to
			// 100 with the target speed and is 0 when the target is below 1.
			if (leftExhaust2) {
				if (desiredSpeed < 1) {
					leftExhaust2.emissionRate = 0;
					rightExhaust2.emissionRate = 0;
				}
				else {
					var exhaustRate = (int)Mathf.Lerp(20, 100, (desiredSpeed / maxSpeed));
					leftExhaust2.emissionRate = exhaustRate;
					rightExhaust2.emissionRate = exhaustRate;
				}
			}

			// Trails turn on above trailMinSpeed and off below it, and are told to stretch 3
			// seconds after turning on; a speed exactly at trailMinSpeed changes nothing.
			if (trails) {
				if (speed < trailMinSpeed && trailsOn) {
					trailsOn = false;
					foreach (Transform trail in trails.transform) trail.SendMessage("Show", false);
				}
				else if (speed > trailMinSpeed && !trailsOn) {
					trailsOn = true;
					foreach (Transform trail in trails.transform) trail.SendMessage("Show", true);
					foreach (Transform trail in trails.transform) trail.SendMessage("Stretch", false);
					stretchOn = false;
					trailsOnTime = Time.timeSinceLevelLoad;
				}
				if (speed > trailMinSpeed && !stretchOn && Time.timeSinceLevelLoad > trailsOnTime + 3) {
					stretchOn = true;
					foreach (Transform trail in trails.transform) trail.SendMessage("Stretch", true);
				}
			}
			
			// The airport triggers keep landedAtAirport. While it matches the destination, the
			// distance display is marked too close when grounded, and a landing reported by
			// game.landed is counted once and clears the match.
			if (landedAtAirport == Game.destinationAirport) {
				if (settings.distance) {
					if (grounded) settings.distance.tooClose = true;
					else settings.distance.tooClose = false;
				}
				if (settings.game.landed(speed, transform)) {
					settings.helps.BumpSuccessfulLandings();
					landedAtAirport = 0;
				}
			}
			else if (settings.distance) settings.distance.tooClose = false;
			
			// Wind pushes the airborne plane and fades near the ground: a hit 10 units down with
			// windDistanceLerp 50 gives 0.2 of the push, and no hit gives all of it.
			if (storm.windy && !grounded) {
				Physics.Raycast(transform.position, raycastDir, out testRaycast, storm.windDistanceLerp, groundLayerMask);
				var amountModifiedByDistance = 1.0f;
				if (testRaycast.collider) amountModifiedByDistance = testRaycast.distance / storm.windDistanceLerp;
				var tempf = transform.position.x + storm.wind.x * Time.fixedDeltaTime * amountModifiedByDistance * windMultiplier;
				Vector3 newP = transform.position;
				newP.x = tempf;
				transform.position = newP;
				tempf = transform.position.z + storm.wind.z * Time.fixedDeltaTime * amountModifiedByDistance * windMultiplier;
				newP = transform.position;
				newP.z = tempf;
				transform.position = newP;
				tempf = transform.position.y + storm.wind.y * Time.fixedDeltaTime * amountModifiedByDistance * windMultiplier;
				newP = transform.position;
				newP.y = tempf;
				transform.position = newP;
				// The rotation blend rises by its delta each second, and the delta turns negative
				// once the blend reaches 1.
				if (storm.doWindRot) {
					transform.Rotate(storm.windRot * Time.fixedDeltaTime * amountModifiedByDistance * windMultiplier * storm.windRotLerp);
					storm.windRotLerp = storm.windRotLerp + storm.windRotLerpDelta * Time.fixedDeltaTime;
					if (storm.windRotLerpDelta > 0 && storm.windRotLerp >= 1) storm.windRotLerpDelta = -storm.windRotLerpDelta;
				}
				// Violent rotation follows the same ramp but is not scaled by windMultiplier.
				if (storm.doViolentWindRot) {
					transform.Rotate(storm.violentWindRot * Time.fixedDeltaTime * amountModifiedByDistance * storm.violentWindRotLerp);
					storm.violentWindRotLerp = storm.violentWindRotLerp + storm.violentWindRotLerpDelta * Time.fixedDeltaTime;
					if (storm.violentWindRotLerpDelta > 0 && storm.violentWindRotLerp >= 1) storm.violentWindRotLerpDelta = -storm.violentWindRotLerpDelta;
				}
			}

			if (settings.helpsOn && settings.helps.showDestinationDir && !grounded && destination != null) {
				var toDestination = destination.transform.position - transform.position;
				var dirToDestination = Quaternion.LookRotation(toDestination);
				// The yaw difference wraps around 0/360. After 8 seconds within 20 degrees, the
				// steady-flying help fires.
				var yawDifference = Mathf.Abs(Mathf.DeltaAngle(transform.rotation.eulerAngles.y, dirToDestination.eulerAngles.y));
				if (yawDifference <= 20) {
					if (directionLinedUpStartTime == 0) directionLinedUpStartTime = Time.timeSinceLevelLoad;
					else if (Time.timeSinceLevelLoad - directionLinedUpStartTime > 8) settings.helps.FlyingSteady();
				}
				else directionLinedUpStartTime = 0;
			}

			if (settings.soundOn && !blimp) {
				// The blend weighs actual speed at 0.35 and target speed at 0.15, so full speed
				// and full throttle give 0.5, at which an airborne small prop plays at pitch 1.5;
				// only the first matching type flag is used.
				var audioSpeed = (speed * 0.35f + desiredSpeed * 0.15f) / maxSpeed;
				if (smallProp) {
					if (grounded) audioSource.pitch = Mathf.Lerp(0.75f, 2.2f, audioSpeed);
					else audioSource.pitch = Mathf.Lerp(0.8f, 2.2f, audioSpeed);
				}
				else if (largeProp) audioSource.pitch = Mathf.Lerp(0.9f, 1.3f, audioSpeed);
				else if (smallJet) audioSource.pitch = Mathf.Lerp(0.8f, 1.8f, audioSpeed);
				else if (largeJet) audioSource.pitch = Mathf.Lerp(0.9f, 1.3f, audioSpeed);
			}
			// The trails are moved onto the plane after all of the tick's movement.
			if (trails) {
				trails.transform.position = transform.position;
				trails.transform.rotation = transform.rotation;
			}

			// Cleared here, so getThrottle reads the stick from the next call on.
			firstThrottleCheck = false;
		}
	}

	/// <summary>
	/// Tag order matters: airport and helps volumes are checked first, then water is ignored for
	/// seaplanes, and any tag not listed crashes the plane.
	/// </summary>
	public void OnTriggerEnter (Collider other) {
		if (other.CompareTag("airport")) {
            // The airport number is the parent's name after its first 7 characters, so Airport12
            // gives 12; int.Parse throws if the rest is not a number. The gear is shown only for
            // numbers below 20.
            string airportName = other.gameObject.transform.parent.name; //7 long == Airport
            airportName = airportName.Substring(7);
            landedAtAirport = int.Parse(airportName);
            if (gear != null && landedAtAirport < 20) gear.SetActive(true);
		}
		else if (other.CompareTag("helps")) {
		    // Kept so that setGrounded can leave and re-enter this zone as the plane lands and
		    // takes off.
		    autoLandZone = other.gameObject;
		    settings.helps.EnterTriggered(other.gameObject);
		}
		else {
			if (seaplane && other.CompareTag("water")) return;
			else if (other.CompareTag("gearcontroller")) return;
			else if (other.CompareTag("carrier")) {
				// carrierSpace changes the slow ground ray check and the ground braking rate in
				// FixedUpdate.
				carrierSpace = true;
                if (gear && landedAtAirport < 20) gear.SetActive(true);
			}
			else if (other.CompareTag("mist")) other.SendMessage("PlaneIn");
			else if (other.CompareTag("onoff")) other.SendMessage("Enter");
			else if (other.CompareTag("nocollide")) checkAbove = false;
			else {
				if (debug) print("crash plane zz " + other);
				crashPlane();
			}
		}
	}
	
	/// <summary>
	/// Sets crashed, tells settings, and deactivates the plane object so its updates stop, then
	/// shows the explosions at its position.
	/// </summary>
	public void crashPlane () {
		crashed = true;
		settings.Crash();
        gameObject.SetActive(false);
		explosion.transform.position = transform.position;
		explosion.SetActive(true);
		if (settings.soundOn) {
			var clip = settings.explosionAudioClip;
			// A new object plays the explosion clip, so the sound is not tied to the deactivated
			// plane, and toggling enabled starts it through playOnAwake. Pitch is 1 for a
			// BigExplosion and 1.3 for others, and a blimp gets 0.7 either way.
			GameObject soundObject = new GameObject();
            soundObject.transform.position = transform.position;
            AudioSource source = soundObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = false;
            source.playOnAwake = true;
            source.volume = 1;
            if (explosion.name.StartsWith("BigExplosion")) source.pitch = 1;
            else source.pitch = 1.3f;
            if (blimp) source.pitch = 0.7f;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.enabled = false;
            source.enabled = true;			
		}
		if (explosion2) {
			explosion2.transform.position = transform.position;
			explosion2.SetActive(true);
		}
	}
	
	public void OnTriggerExit (Collider other) {
		// Leaving an airport while moving hides the gear for numbers below 20; the number is then
		// cleared in every case, so a landing only counts while inside the trigger.
		if (other.CompareTag("airport")) {
			if (speed > 0) {
                string airportName = other.gameObject.transform.parent.name; //7 long == Airport
                airportName = airportName.Substring(7);
                landedAtAirport = int.Parse(airportName);
                if (gear != null && landedAtAirport < 20) gear.SetActive(false);
			}
			landedAtAirport = 0;
		}
		else if (other.CompareTag("helps")) {
		    autoLandZone = null;
		    settings.helps.ExitTriggered(other.gameObject);
		}
		else if (other.CompareTag("carrier")) {
			// Leaving the carrier restores normal ground braking and the normal ray check.
			carrierSpace = false;
			if (gear != null && landedAtAirport < 20) gear.SetActive(false);
		}
		else if (other.CompareTag("mist")) other.SendMessage("PlaneOut");
		else if (other.CompareTag("onoff")) other.SendMessage("Exit");
		else if (other.CompareTag("nocollide")) checkAbove = true;
	}

	/// <summary>
	/// Acts only when the state changes. The first liftoff within 1 of minimumAirspeed sets tookOff
	/// for good, which unblocks nose-down pitch; a help zone is left on touchdown and re-entered on
	/// liftoff, and wheeled planes that are not blimps play the landing sound on touchdown when
	/// sound is on.
	/// </summary>
	public void setGrounded (bool newGrounded) {
		if (grounded != newGrounded) {
			grounded = newGrounded;
			if (!tookOff && !grounded && speed >= minimumAirspeed - 1) tookOff = true;
			if (settings.helpsOn && settings.helps.showDestinationDir && !grounded) settings.helps.DirHelp();
			if (autoLandZone) {
				if (grounded) settings.helps.ExitTriggered(autoLandZone);
				else settings.helps.EnterTriggered(autoLandZone);
			}
			if (!blimp && !seaplane && settings.soundOn && grounded && playLandingSound) audioSource.PlayOneShot(settings.landingAudioClip);
		}
	}
}
