/*
 * Steers one dolphin each frame by moving and rotating its root bone transform: straight swimming
 * with acceleration and braking, turning on circles, figure eights, leveling, and homing on a
 * zone. The homing behaviours (GoTarget, ComePlay, GoBack, and Breathe through GoTarget) measure
 * the yaw and pitch offset to a point with RelativeRotation. They then turn with at most one
 * Circle step per call until aligned, and swim straight with Line. On arrival they stop or loiter.
 * They share the circle and line counters, currentDifferenceAngle and the forward speed, and each
 * resets the others' first-time state so a newly started one begins with its own setup. FreeRide
 * maps input axes and keys onto these actions. SetDolphinZones must run before Eights, ComePlay or
 * GoBack, which read playZone and baseZone. All sounds go through PlaySound, which shares one
 * AudioSource and a pause timer.
 */
using UnityEngine;
using System;

namespace Dolphins
{
	public class DolphinScenarios {

	//Dolphin 3D Bones index
	public const int dolphinTransform = 0;
	public const int dolphin = 1;
	public const int root = 2;
	public const int head = 3;
	public const int jaw = 4;
	public const int tail01 = 5;
	public const int tail02 = 6;
	public const int Lfin = 7;
	public const int Rfin = 8;
	public const int tail03 = 9;
	public const int tail04 = 10;
	public const int tail05 = 11;
	public const int tail06 = 12;

	private Transform[] dolphinBones = new Transform[13];
	private Vector3 oceanCenter = new Vector3 (0, 0, 0);
	public float dolphinMaxForwardSpeed = 8.0f;
	/// <summary>
	/// Starts above dolphinMaxForwardSpeed, but the constructor sets it to the maximum; later it is
	/// always clamped to plus or minus that maximum.
	/// </summary>
	public float dolphinCurrentForwardSpeed = 10.0f;
	public float dolphinTurnRadius = 8.0f;
	public float dolphinForwardAcceleration = 0.8f;
	public Vector3 turnCircleCenter = new Vector3(0,0,0);
	/// <summary>
	/// Values written to thisDolphinMovements.leanState so the body animation matches the current
	/// kind of movement.
	/// </summary>
	private const int LEAN_FORWARD=0;
	private const int LEAN_RIGHT=1;
	private const int LEAN_LEFT=2;
	private const int LEAN_UP=3;
	private const int LEAN_DOWN=4;
	/// <summary>
	/// playMoment values for PlaySound: play_now switches the clip at once, wait only replaces it
	/// when nothing is playing.
	/// </summary>
	private const int play_now=0;
	private const int wait=1;
	/// <summary>
	/// looping values for PlaySound, mapped directly onto the AudioSource loop flag.
	/// </summary>
	private const int once=0;
	private const int looped=1;
	
	
	private Vector3 currentDifferenceAngle = new Vector3 (0, 0, 0);
	private DolphinBody thisDolphinBody;
	private DolphinMovements thisDolphinMovements;
	
	private DolphinSoundLibrary soundLibrary;
	private GameObject mainCamera;
	private SelectCameraMode selectCameraMode;
	private Transform cameraPointAt;
	
	private Vector3 dolphinForwardDirection;
	private Vector3 dolphinLeftDirection;
	private Vector3 dolphinRightDirection;
	private Vector3 turnAxisRight;
	private Vector3 turnAxisLeft;
	private Vector3 turnAxisUp;
	private Vector3 turnAxisDown;
	
	private float frameDeltaTime;
	/// <summary>
	/// Cap on turning steps per axis before a homing behaviour gives up steering for a while; each
	/// homing behaviour overwrites it on its first call (300 or 400).
	/// </summary>
	private int maxCircleCount = 300;
	/// <summary>
	/// Tolerance in degrees for treating yaw or pitch as aligned, and for AutoLevel to treat the
	/// body as level.
	/// </summary>
	private float anglePrecision = 5.0f;
	
	private int circleCountX;
	private int circleCountY;
	/// <summary>
	/// Negative while a homing behaviour is steering; from 0 upward it counts the frames spent
	/// swimming straight after the yaw cap was passed.
	/// </summary>
	private int lineCount;
	
	private Transform playZone;
	private bool playZoneFlag;
	/// <summary>
	/// Zone radii start at 0, so the first distance check in each homing behaviour always reports
	/// the dolphin as outside its zone, which then sets the real radius.
	/// </summary>
	private float playZoneRadius = 0.0f;
	/// <summary>
	/// Single-action flags are reset to true on each call and cleared by the first turn taken, so
	/// at most one Circle runs per call.
	/// </summary>
	private bool comePlaySingleActionFlag = true;
	private bool firstTimeComePlay = true;
	
	private bool targetZoneFlag;
	private float targetZoneRadius = 0.0f;
	private bool goTargetSingleActionFlag = true;
	private bool firstTimeGoTarget = true;
	
	private Transform baseZone;
	private bool baseZoneFlag;
	private float baseZoneRadius = 0.0f;
	private bool goBackSingleActionFlag = true;
	private bool firstTimeGoBack = true;
	
	private float autoLevelProgress = 0.0f;
	private bool autoLevelDone = false;
	private Quaternion targetAutoLevelRotation = new Quaternion(0.0f,0.0f,0.0f,0.0f);
	private bool firstTimeEights = true;
	private float eightsStartStamp = 0.0f;
	private float eightsChangeCenterTime = 0.0f;
	private Vector3 eightsCenter = new Vector3(0,0,0);
	private int eightsRotationSide;
	/// <summary>
	/// Magnitude is taken from the play zone scale in Eights; the sign is state: positive waits for
	/// a pass near the eights center, negative means a side switch just happened.
	/// </summary>
	private float eightsCenterVicinity = 2.0f;
	
	private Transform waterPlane;
	
	private bool freeRideAction = true;
	
	private float beginPause = 0.0f;
	
	/// <summary>
	/// Wires this controller to one dolphin's bones and movement helper, then looks up shared scene
	/// objects by name, so those objects must exist when it is constructed.
	/// </summary>
	public DolphinScenarios (DolphinBody passedDolphinBody, DolphinMovements passedDolphinMovements) {
		
		thisDolphinBody = passedDolphinBody;
		thisDolphinMovements = passedDolphinMovements;
		dolphinBones = thisDolphinBody.bones;
		
		// These two scenes use a tighter default turn and a lower circle cap.
		if (Application.loadedLevelName == "DolphinGame" || Application.loadedLevelName == "DolphinsApp") {
			dolphinTurnRadius= 5.0f;
			maxCircleCount = 150;
		}
		
		// Randomises the turn radius by up to 10 percent either way so several dolphins do not
		// trace identical paths; for example 5 becomes a value between 4.5 and 5.5.
		dolphinTurnRadius = UnityEngine.Random.Range (dolphinTurnRadius*0.9f,dolphinTurnRadius*1.1f);
		dolphinCurrentForwardSpeed = dolphinMaxForwardSpeed;
		soundLibrary = dolphinBones[dolphinTransform].parent.GetComponent<DolphinSoundLibrary>();
		mainCamera = GameObject.Find("Main Camera");
		selectCameraMode = mainCamera.GetComponent<SelectCameraMode>();
		waterPlane = GameObject.Find("BreatheTarget").transform;
		
		// Looks up a child called CameraPointAt under an object named after the root bone;
		// ComePlay tests its on-screen position.
		cameraPointAt = GameObject.Find (dolphinBones[dolphinTransform].name + "/CameraPointAt").transform;
	}
	
	//Actions, can be run from any class:
	
	public void Circle (float dolphinTurnRadius, int rotationSide) {
		
		frameDeltaTime = Time.deltaTime;
		// Speeds up toward the maximum before turning, since the turning angle depends on the
		// current speed.
		dolphinCurrentForwardSpeed = Mathf.Clamp( (dolphinCurrentForwardSpeed + dolphinForwardAcceleration*frameDeltaTime), -dolphinMaxForwardSpeed, dolphinMaxForwardSpeed );
		
		if (rotationSide == 0) {
			thisDolphinMovements.leanState = LEAN_RIGHT;
			turnAxisRight = dolphinBones[dolphinTransform].position;
			turnAxisRight += dolphinBones[dolphinTransform].TransformDirection (Vector3.right * dolphinTurnRadius);
			// The degree step is the fraction of the circumference covered this frame times 360;
			// for speed 8, radius 5 and a 0.02 s frame, 0.16 / 31.42 * 360 gives about 1.83
			// degrees.
			dolphinBones[dolphinTransform].RotateAround (turnAxisRight, dolphinBones[dolphinTransform].TransformDirection (Vector3.up), frameDeltaTime * 360.0f * dolphinCurrentForwardSpeed / (2.0f * Mathf.PI * dolphinTurnRadius));
		}

		if (rotationSide == 1) {
			thisDolphinMovements.leanState = LEAN_LEFT;
			turnAxisLeft = dolphinBones[dolphinTransform].position;
			turnAxisLeft += dolphinBones[dolphinTransform].TransformDirection (Vector3.left * dolphinTurnRadius);
			dolphinBones[dolphinTransform].RotateAround (turnAxisLeft, dolphinBones[dolphinTransform].TransformDirection (Vector3.up), -frameDeltaTime * 360.0f * dolphinCurrentForwardSpeed / (2.0f * Mathf.PI * dolphinTurnRadius));
		}
		
		if (rotationSide == 2) {
			thisDolphinMovements.leanState = LEAN_UP;
			turnAxisUp = dolphinBones[dolphinTransform].position;
			turnAxisUp += dolphinBones[dolphinTransform].TransformDirection (Vector3.up * dolphinTurnRadius);
			dolphinBones[dolphinTransform].RotateAround (turnAxisUp, dolphinBones[dolphinTransform].TransformDirection (Vector3.right), -frameDeltaTime * 360.0f * dolphinCurrentForwardSpeed / (2.0f * Mathf.PI * dolphinTurnRadius));
		}
		
		if (rotationSide == 3) {
			thisDolphinMovements.leanState = LEAN_DOWN;
			turnAxisDown = dolphinBones[dolphinTransform].position;
			turnAxisDown += dolphinBones[dolphinTransform].TransformDirection (Vector3.up * -dolphinTurnRadius);
			dolphinBones[dolphinTransform].RotateAround (turnAxisDown, dolphinBones[dolphinTransform].TransformDirection (Vector3.right), frameDeltaTime * 360.0f * dolphinCurrentForwardSpeed / (2.0f * Mathf.PI * dolphinTurnRadius));
		}
		
		// A radius of 0 with side 0 resets the figure-eight state, so a later Eights call
		// re-anchors its center instead of resuming an old path.
		Eights (0.0f,0,0,1);
	
		thisDolphinMovements.Swim (1.0f,1.5f);
	}
	/// <summary>
	/// Status 0 clears the done flag and progress. Otherwise it turns toward targetTransform, or,
	/// with no target, pitches toward the world horizontal. It returns whether the goal is reached.
	/// A zero rotatingSpeed does nothing. Once done, it stays done until a status 0 call.
	/// </summary>
	public bool AutoLevel (int status=1, float rotatingSpeed= 0.0f, Transform targetTransform= null) {
		
		if (status == 0) {
			autoLevelDone = false;
			autoLevelProgress = 0.0f;
		}else{
		
		//Dolphin moves and stays toward the transform targeted:
			
			if (targetTransform != null && rotatingSpeed != 0.0f && !autoLevelDone) {
				// The goal rotation is captured only on the first step after a reset; the done
				// test compares against this snapshot even if the target moves.
				if (autoLevelProgress == 0.0f) {
					targetAutoLevelRotation = Quaternion.LookRotation (targetTransform.position - dolphinBones[dolphinTransform].position);
				}
				autoLevelProgress += rotatingSpeed * Time.deltaTime;
				// rotatingSpeed is used directly as the Lerp fraction per call, so 0.02 closes 2
				// percent of the remaining angle each frame.
				dolphinBones[dolphinTransform].rotation = 
				Quaternion.Lerp (dolphinBones[dolphinTransform].rotation, Quaternion.LookRotation (targetTransform.position - dolphinBones[dolphinTransform].position), rotatingSpeed);
				
				autoLevelDone = (Quaternion.Angle (dolphinBones[dolphinTransform].rotation, targetAutoLevelRotation) < 1.0f);
			}
			if (targetTransform == null && rotatingSpeed != 0.0f && !autoLevelDone) {
				// Mode 1 measures in world space a point 100 units straight ahead, so angle.x is
				// the nose's pitch against the world horizontal: positive when pointing down,
				// negative when pointing up.
				Vector3 angle = RelativeRotation (dolphinBones[dolphinTransform], dolphinBones[dolphinTransform].position + dolphinBones[dolphinTransform].TransformDirection (Vector3.forward*100), 1);
				if (angle.x > anglePrecision) {
					// Pitches at a fixed 30 degrees per second until within anglePrecision of
					// level.
					dolphinBones [dolphinTransform].RotateAround (dolphinBones [dolphinTransform].position, dolphinBones [dolphinTransform].TransformDirection (Vector3.left), Time.deltaTime * 30.0f);
					autoLevelDone = false;
				}
				if (angle.x < -anglePrecision) {
					dolphinBones [dolphinTransform].RotateAround (dolphinBones [dolphinTransform].position, dolphinBones [dolphinTransform].TransformDirection (Vector3.right), Time.deltaTime * 30.0f);
					autoLevelDone = false;
				}
				if (angle.x > -anglePrecision && angle.x < anglePrecision) {
					autoLevelDone = true;
				}
				
			}
			
		}
		return autoLevelDone;
	
	}
	
	/// <summary>
	/// Swims a figure eight: it circles around one pivot and switches to the opposite pivot each
	/// time it passes back near the starting center. A radius of 0 with side 0 resets. The return
	/// value is true right after a switch, until the dolphin has moved away again.
	/// </summary>
	public bool Eights (float radius,int rotationSide,int refreshMode=0,int orientationMode=1) {
		
		// The pivots sit 1.5 times the passed radius to each side.
		radius *= 1.5f;
		
		if (radius == 0.0f && rotationSide == 0.0f) {
			firstTimeEights = true;
			eightsStartStamp = 0.0f;
			eightsChangeCenterTime = 0.0f;
			
		}else{
			// The center is re-anchored every 15 real seconds. On the first call, both timestamps
			// are 0, so this always triggers.
			if (Time.realtimeSinceStartup - eightsStartStamp > eightsChangeCenterTime) {
				firstTimeEights = true;
			}
			if (firstTimeEights) {
				eightsCenter = dolphinBones[dolphinTransform].position;
				eightsRotationSide = rotationSide;
				firstTimeEights = false;
				eightsCenterVicinity = Mathf.Abs (eightsCenterVicinity);
			
				eightsStartStamp = Time.realtimeSinceStartup;
				eightsChangeCenterTime = 15.0f;
			
				// Resets leveling so the AutoLevel call below starts again from the current pose.
				AutoLevel (0);
				
				turnAxisRight = dolphinBones[dolphinTransform].position;
				turnAxisLeft = dolphinBones[dolphinTransform].position;
							
				turnAxisRight += dolphinBones[dolphinTransform].TransformDirection (Vector3.right * radius);
				turnAxisLeft += dolphinBones[dolphinTransform].TransformDirection (Vector3.left *radius);
				
			}
			if (orientationMode == 1){
				AutoLevel (1,0.001f);
			}
		
			dolphinCurrentForwardSpeed = Mathf.Clamp( (dolphinCurrentForwardSpeed + dolphinForwardAcceleration*Time.deltaTime), -dolphinMaxForwardSpeed, dolphinMaxForwardSpeed );
	
			// Vicinity follows the play zone's x scale while keeping its sign.
			eightsCenterVicinity = playZone.localScale.x * Mathf.Sign (eightsCenterVicinity);
		
			// Near the center the side flips (0 to 1 or 1 to 0) and the sign goes negative, so the
			// switch happens once per pass. Beyond three times the vicinity it re-arms; with scale
			// 2 it switches within 2 units and re-arms beyond 6.
			if (Vector3.Distance (eightsCenter, dolphinBones[dolphinTransform].position) < eightsCenterVicinity) {
				eightsRotationSide = ++eightsRotationSide % 2;
				eightsCenterVicinity *= -1;
				thisDolphinMovements.Swim (0, 0.0f);
			}
			if (eightsCenterVicinity < 0.0f && Vector3.Distance (eightsCenter, dolphinBones[dolphinTransform].position) > -3.0f*eightsCenterVicinity) {
				eightsCenterVicinity *= -1;
			}
		
			if (eightsRotationSide == 0) {
				thisDolphinMovements.leanState = LEAN_RIGHT;
				// The angular step uses dolphinTurnRadius times 1.5, not the radius argument,
				// while the pivots come from the argument.
				dolphinBones[dolphinTransform].RotateAround (turnAxisRight, dolphinBones[dolphinTransform].TransformDirection (Vector3.up), Time.deltaTime * 360.0f * dolphinCurrentForwardSpeed / (2.0f * Mathf.PI * dolphinTurnRadius*1.5f));
				}

			if (eightsRotationSide == 1) {
				thisDolphinMovements.leanState = LEAN_LEFT;
				dolphinBones[dolphinTransform].RotateAround (turnAxisLeft, dolphinBones[dolphinTransform].TransformDirection (Vector3.up), -Time.deltaTime * 360.0f * dolphinCurrentForwardSpeed / (2.0f * Mathf.PI * dolphinTurnRadius*1.5f));
				}

			thisDolphinMovements.Swim (1.0f,1.5f);
		
		}
		return eightsCenterVicinity < 0.0f;
	}
	
	/// <summary>
	/// Forces the next Eights call to re-anchor its center and pivots at the current position.
	/// </summary>
	public void EightsResetMovement(){
		firstTimeEights = true;
	}
		
	/// <summary>
	/// Turns one frame of axis input and key commands into movement. Keys are read from the
	/// keyboard or from passedKey, but most key commands only act when ifKey is true. It returns
	/// whether any action ran. When an action ran and no F1, F2 or F8 command is active, all homing
	/// and eights states are reset.
	/// </summary>
	public bool FreeRide (float verticalAxis, float horizontalAxis, bool ifKey, KeyCode passedKey) {
		freeRideAction = false;
		
		// With ifKey false, or Space held, the dolphin glides and brakes. The axis branches below
		// can still add movement in the same frame.
		if (!ifKey || Input.GetKey (KeyCode.Space) && ifKey) {
		
		thisDolphinMovements.ShakeTail (1, 1);
		thisDolphinMovements.Swim (0.0f, 0.0f);
		Line (0);
		freeRideAction = true;
		}
		//Adjusts speed while turning:
		
		if (horizontalAxis > 0.0f && verticalAxis > 0.0f) {
		
		Circle (dolphinTurnRadius*1.5f,0);
		thisDolphinMovements.ShakeTail (0,0);
		thisDolphinMovements.Swim (1.0f, 1.5f);
		freeRideAction = true;
		}

		if (horizontalAxis < 0.0f && verticalAxis > 0.0f) {
		
		Circle (dolphinTurnRadius*1.5f,1);
		thisDolphinMovements.ShakeTail (0,0);
		thisDolphinMovements.Swim (1.0f, 1.5f);
		freeRideAction = true;
		}
		
		if (horizontalAxis > 0.0f && verticalAxis < 0.0f) {
				
		Circle (dolphinTurnRadius*0.5f,0);
		thisDolphinMovements.ShakeTail (0,0);
		thisDolphinMovements.Swim (1.0f, 1.5f);
		freeRideAction = true;
		}

		if (horizontalAxis < 0.0f && verticalAxis < 0.0f) {
		
		Circle (dolphinTurnRadius*0.5f,1);
		thisDolphinMovements.ShakeTail (0,0);
		thisDolphinMovements.Swim (1.0f, 1.5f);
		freeRideAction = true;
		}
		
		if (horizontalAxis > 0.0f && verticalAxis == 0.0f) {
		Circle (dolphinTurnRadius,0);
		thisDolphinMovements.ShakeTail (0,0);
		thisDolphinMovements.Swim (1.0f, 1.5f);
		freeRideAction = true;
		}
		
		if (horizontalAxis < 0.0f && verticalAxis == 0.0f) {
		Circle (dolphinTurnRadius,1);
		thisDolphinMovements.Swim (1.0f, 1.5f);
		freeRideAction = true;
		}
		if (verticalAxis > 0.0f && horizontalAxis == 0.0f) {
		Line (1);		
		thisDolphinMovements.Swim (1.0f, 1.5f);
		freeRideAction = true;
		}
		// Holding v or f while pulling back leaves the reverse to the tight pitch turns further
		// down instead of swimming backward.
		if (verticalAxis < 0.0f && horizontalAxis == 0.0f && !Input.GetKey ("v") && !Input.GetKey ("f")) {
		Line (-1);		
		thisDolphinMovements.Swim (1.0f, 1.5f);
		freeRideAction = true;
		}

		
		//Commands by buttons:
		
		if (Input.GetKey (KeyCode.F8) || passedKey == KeyCode.F8) {
		if(ifKey) {
		Eights (dolphinTurnRadius,1,0,1);
		freeRideAction = true;
		}
		}
		if (Input.GetKey ("p") || passedKey == KeyCode.P) {
		if(ifKey) {
		AutoLevel (1,0.001f);
		thisDolphinMovements.ScrewBody (0,0,0);
		thisDolphinMovements.ShakeTail (0,0);
		thisDolphinMovements.Swim (1.0f, 1.5f);
		Line (0);
		freeRideAction = true;
		}
		}
		if (Input.GetKey (KeyCode.F1) || passedKey == KeyCode.F1) {
		if (ifKey) {
		ComePlay (1);
		freeRideAction = true;
		}
		}
		if (Input.GetKey (KeyCode.F2) || passedKey == KeyCode.F2) {
		if (ifKey) {
		GoBack (1);
		freeRideAction = true;
		}
		}
		// f pitches up and v pitches down, at the full radius when not pulling back and at half
		// radius when pulling back, so exactly one of each pair runs.
		if (Input.GetKey ("f") || passedKey == KeyCode.F) {
		if(ifKey && verticalAxis >= 0.0f) {
		Circle (dolphinTurnRadius,2);
		freeRideAction = true;
		}
		}
		if (Input.GetKey ("v") || passedKey == KeyCode.V) {
		if (ifKey && verticalAxis >= 0.0f) {
		Circle (dolphinTurnRadius,3);
		freeRideAction = true;
		}
		}
		if (Input.GetKey ("f") || passedKey == KeyCode.F) {
		if (ifKey && verticalAxis < 0.0f) {
		Circle (dolphinTurnRadius*0.5f,2);
		freeRideAction = true;
		}
		}
		if (Input.GetKey ("v") || passedKey == KeyCode.V) {
		if (ifKey && verticalAxis < 0.0f) {
		Circle (dolphinTurnRadius*0.5f,3);
		freeRideAction = true;
		}
		}
		if (Input.GetKey (KeyCode.F3) || passedKey == KeyCode.F3) {
		if(ifKey) {
		thisDolphinMovements.ScrewBody (360,2,1);
		freeRideAction = true;
		}
		}
		if (Input.GetKey (KeyCode.F4) || passedKey == KeyCode.F4) {
		if(ifKey) {
		thisDolphinMovements.ScrewBody (-360,2,1);
		freeRideAction = true;
		}
		}
		
		// Resetting here makes a later F1, F2 or F8 command start with fresh counters and a fresh
		// center instead of resuming.
		if (freeRideAction && !Input.GetKey (KeyCode.F1) && !Input.GetKey (KeyCode.F2) && !Input.GetKey (KeyCode.F8) && passedKey != KeyCode.F1 && passedKey != KeyCode.F2 && passedKey != KeyCode.F8) {
		GoTarget (0);
		GoBack (0);
		ComePlay (0);
		Eights (0,0,0,1);
		}
		
		return freeRideAction;
	}

		/// <summary>
		/// Homes on targetZone's position, measured from the head bone. Status 0 or a null target
		/// only resets. targetType 1 widens the zone to a stopping distance once inside. It returns
		/// whether the head was inside the zone on this call.
		/// </summary>
		public bool GoTarget (int status, Transform targetZone = null, int targetType = 0) {
			
			goTargetSingleActionFlag = true;
			
			if (status == 0 || targetZone == null) {
				firstTimeGoTarget = true;
			}else{
				
				// Cancels the other homing behaviours so their next activation starts fresh.
				GoBack (0);
				ComePlay (0);
				
				if (firstTimeGoTarget) {
					firstTimeGoTarget = false;
					AutoLevel (0);
					circleCountX = 0;
					circleCountY = 0;
					maxCircleCount = 300;
					lineCount = -1;
				}
				
				// Uses the radius from the previous call; the radius is recomputed only while
				// outside, which gives the zone some hysteresis.
				targetZoneFlag = (Vector3.Distance (dolphinBones[head].position, targetZone.position) < targetZoneRadius);
				
				if (!targetZoneFlag) {
					
					targetZoneRadius = targetZone.lossyScale.x/2 + 1;
					currentDifferenceAngle = RelativeRotation (dolphinBones[dolphinTransform], targetZone.position, 0);
					
					// Turn priority is yaw right, yaw left, then pitch down (target below gives
					// positive x, side 3), then pitch up; only the first matching branch runs.
					if(lineCount<0){
				
						if (currentDifferenceAngle.y > anglePrecision && goTargetSingleActionFlag && circleCountY <= maxCircleCount) {
							goTargetSingleActionFlag = false;
							Circle (dolphinTurnRadius, 0);
							circleCountY++;
						}
						if (currentDifferenceAngle.y < -anglePrecision && goTargetSingleActionFlag && circleCountY <= maxCircleCount) {
							goTargetSingleActionFlag = false;
							Circle (dolphinTurnRadius, 1);
							circleCountY++;
						}
						if (currentDifferenceAngle.x > anglePrecision && goTargetSingleActionFlag && circleCountX <= maxCircleCount) {
							goTargetSingleActionFlag = false;
							Circle (dolphinTurnRadius, 3);
							circleCountX++;
						}
						if (currentDifferenceAngle.x < -anglePrecision && goTargetSingleActionFlag && circleCountX <= maxCircleCount) {
							goTargetSingleActionFlag = false;
							Circle (dolphinTurnRadius, 2);
							circleCountX++;
						}
					}
						
					if(!goTargetSingleActionFlag){
						PlaySound (soundLibrary.click,wait,once,5.0f);
					}
					
					// Swims straight once both angles are within 5 degrees, or once yaw turns
					// exceed the cap. In that second case lineCount counts straight frames, and
					// after maxCircleCount/2 of them (150 for a cap of 300) the counters reset and
					// steering resumes.
					if ((Mathf.Abs (currentDifferenceAngle.x) <= anglePrecision && Mathf.Abs (currentDifferenceAngle.y) <= anglePrecision && goTargetSingleActionFlag) || circleCountY > maxCircleCount) {
						
						if(circleCountY > maxCircleCount){
							lineCount++;
						}
						if(lineCount >= maxCircleCount/2){
							circleCountX = 0;
							circleCountY = 0;
							lineCount = -1;
						}
						
						Line (1);
						thisDolphinMovements.ScrewBody (0,0,0);
						thisDolphinMovements.Swim (1.0f, 1.5f);
						PlaySound (soundLibrary.whistle,wait,once,5.0f);
					}				
				}else{
					
					thisDolphinMovements.ShakeTail (1, 1);
					thisDolphinMovements.Swim (0.0f, 0.0f);
					Line (0);
					thisDolphinMovements.ScrewBody (0,0,0);
					
					if(targetType == 1){
						// Stopping distance v squared over (2 times 5a), because Line(0) brakes at
						// five times the acceleration, plus 3; for speed 8 and acceleration 0.8
						// this is 64/8 + 3 = 11.
						targetZoneRadius = dolphinMaxForwardSpeed * dolphinMaxForwardSpeed / (dolphinForwardAcceleration*5*2) + 3;
					}
					
					PlaySound (soundLibrary.whistle,play_now,once,3.0f);
				}
			}
			return targetZoneFlag;
		}
	
		/// <summary>
		/// Homes the dolphin on playZone, turning and swimming like GoTarget but with a circle cap
		/// of 400 and a radius equal to the zone's full x scale. Inside, it stops and faces the
		/// camera. It returns whether the dolphin was inside the zone.
		/// </summary>
		public bool ComePlay (int status) {
			
			comePlaySingleActionFlag = true;
			
			if (status == 0) {
				firstTimeComePlay = true;
			}else{
				
				GoBack (0);
				GoTarget (0);
				
				if (firstTimeComePlay) {
					firstTimeComePlay = false;
					AutoLevel (0);
					circleCountX = 0;
					circleCountY = 0;
					maxCircleCount = 400;
					lineCount = -1;
				}
				
				playZoneFlag = (Vector3.Distance (dolphinBones[dolphinTransform].position,playZone.position) < playZoneRadius);
				
				if (!playZoneFlag) {
					
					playZoneRadius = playZone.lossyScale.x;
					// Leveling is reset on every outside call, so the AutoLevel facing the camera
					// starts afresh on arrival.
					AutoLevel (0);
					currentDifferenceAngle = RelativeRotation (dolphinBones[dolphinTransform], playZone.position, 0);
					
					if(lineCount<0){
				
						if (currentDifferenceAngle.y > anglePrecision && comePlaySingleActionFlag && circleCountY <= maxCircleCount) {
							comePlaySingleActionFlag = false;
							Circle (dolphinTurnRadius, 0);
							circleCountY++;
						}
						if (comePlaySingleActionFlag && circleCountY <= maxCircleCount && currentDifferenceAngle.y < -anglePrecision) {
							comePlaySingleActionFlag = false;
							Circle (dolphinTurnRadius, 1);
							circleCountY++;
						}
						if (comePlaySingleActionFlag && circleCountX <= maxCircleCount && currentDifferenceAngle.x > anglePrecision) {
							comePlaySingleActionFlag = false;
							Circle (dolphinTurnRadius, 3);
							circleCountX++;
						}
						if (comePlaySingleActionFlag && circleCountX <= maxCircleCount && currentDifferenceAngle.x < -anglePrecision) {
							comePlaySingleActionFlag = false;
							Circle (dolphinTurnRadius, 2);
							circleCountX++;
						}
					}

					if(!comePlaySingleActionFlag){
						PlaySound (soundLibrary.click,wait,once,5.0f);
					}
					
					if ((Mathf.Abs (currentDifferenceAngle.x) <= anglePrecision && Mathf.Abs (currentDifferenceAngle.y) <= anglePrecision && comePlaySingleActionFlag) || circleCountY > maxCircleCount) {
						
						if(circleCountY > maxCircleCount){
							lineCount++;
						}
						if(lineCount >= maxCircleCount/2){
							circleCountX = 0;
							circleCountY = 0;
							lineCount = -1;
						}
						
						Line (1);
						thisDolphinMovements.ScrewBody (0,0,0);
						thisDolphinMovements.Swim (1.0f, 1.5f);
						PlaySound (soundLibrary.whistle,wait,once,4.0f);
					}				
				}else{
					
					//On cameras different than the default one, the dolphin will look at the camera when approaches:
					if(selectCameraMode.cameraIndex != 2)
					AutoLevel (1,0.02f,mainCamera.transform.Find("CameraBubble").transform);
					
					thisDolphinMovements.ShakeTail (1, 1);
					thisDolphinMovements.Swim (0.0f, 0.0f);
					thisDolphinMovements.ScrewBody (0,0,0);
					Line (0);
					
					//This lets the game play pseudo-randomly, it will ask the dolphin to come play again when reach the playZone, if the camera no longer sees it.
					playZoneRadius = dolphinMaxForwardSpeed * dolphinMaxForwardSpeed / (dolphinForwardAcceleration*5*2);
					PlaySound (soundLibrary.whistle,play_now,once,3.0f);
					
					// If the dolphin's CameraPointAt lands within 10 percent of any viewport edge,
					// or off screen, the radius drops to 0, so the next call sees the dolphin as
					// outside and it swims back into view.
					if(Camera.main.WorldToViewportPoint(cameraPointAt.position).x <=0.1f || 
					   (Camera.main.WorldToViewportPoint(cameraPointAt.position).x >=0.9f ||
						Camera.main.WorldToViewportPoint(cameraPointAt.position).y <=0.1f ||
						Camera.main.WorldToViewportPoint(cameraPointAt.position).y >=0.9f)){
						playZoneRadius = 0;
					}
				}
			}
			return playZoneFlag;
		}

		/// <summary>
		/// Homes on baseZone with half its x scale as radius and a circle cap of 400. Inside, it
		/// levels out, then swims figure eights. It returns whether the dolphin was inside the base
		/// zone.
		/// </summary>
		public bool GoBack (int status) {
			
			goBackSingleActionFlag = true;
			
			if (status == 0) {
				firstTimeGoBack = true;
			}else{
				
				//These make the dolphin not work at the same time:
				ComePlay (0);
				GoTarget (0);
				
				if (firstTimeGoBack) {
					firstTimeGoBack = false;
					AutoLevel (0);
					circleCountX = 0;
					circleCountY = 0;
					maxCircleCount = 400;
					lineCount = -1;
				}
				
				baseZoneFlag = (Vector3.Distance (dolphinBones[dolphinTransform].position, baseZone.position) < baseZoneRadius);
				
				if (!baseZoneFlag) {
					baseZoneRadius = baseZone.lossyScale.x/2;
					currentDifferenceAngle = RelativeRotation (dolphinBones[dolphinTransform], baseZone.position, 0);
					
					if(lineCount<0){
				
						if (currentDifferenceAngle.y > anglePrecision && goBackSingleActionFlag && circleCountY <= maxCircleCount) {
							goBackSingleActionFlag = false;
							Circle (dolphinTurnRadius, 0);
							circleCountY++;
						}
						if (currentDifferenceAngle.y < -anglePrecision && goBackSingleActionFlag && circleCountY <= maxCircleCount) {
							goBackSingleActionFlag = false;
							Circle (dolphinTurnRadius, 1);
							circleCountY++;
						}
						if (currentDifferenceAngle.x > anglePrecision && goBackSingleActionFlag && circleCountX <= maxCircleCount) {
							goBackSingleActionFlag = false;
							Circle (dolphinTurnRadius, 3);
							circleCountX++;
						}
						if (currentDifferenceAngle.x < -anglePrecision && goBackSingleActionFlag && circleCountX <= maxCircleCount) {
							goBackSingleActionFlag = false;
							Circle (dolphinTurnRadius, 2);
							circleCountX++;
						}
					}
					if(!goBackSingleActionFlag){
						PlaySound (soundLibrary.click,wait,once,5.0f);
					}
					
					if ((Mathf.Abs (currentDifferenceAngle.x) <= anglePrecision && Mathf.Abs (currentDifferenceAngle.y) <= anglePrecision && goBackSingleActionFlag) || circleCountY > maxCircleCount) {
						
						if(circleCountY > maxCircleCount){
							lineCount++;
						}
						if(lineCount >= maxCircleCount/2){
							circleCountX = 0;
							circleCountY = 0;
							lineCount = -1;
						}
						
						Line (1);
						thisDolphinMovements.ScrewBody (0,0,0);
						thisDolphinMovements.Swim (1.0f, 1.5f);
						PlaySound (soundLibrary.whistle,wait,once,4.0f);
					}				
				}else{
					
					// Swims straight until level, then hands over to figure eights. Since leveling
					// stays done until reset, eights continue on later calls.
					if (AutoLevel (1, 0.001f)) {
						Eights (dolphinTurnRadius,1,1,1);
					
						// Roughly a 5 percent chance per call to queue a whistle, played only
						// after 6 quiet seconds.
						if (UnityEngine.Random.Range (0.0f, 100.0f) < 5.0f) {
							PlaySound (soundLibrary.whistle, wait, once, 6.0f);
						}
					}else{
						Line (1);
						thisDolphinMovements.ScrewBody (0,0,0);
						thisDolphinMovements.Swim (1.0f, 1.5f);
					}
					// Widens the zone to four turn radii so eights around the base do not count as
					// leaving it; a turn radius of 5 gives 20.
					baseZoneRadius = 4 * dolphinTurnRadius;
				}
			}
			return baseZoneFlag;
		}
	
		/// <summary>
		/// Homes on the BreatheTarget object found in the constructor and returns whether the head
		/// has reached it.
		/// </summary>
		public bool Breathe () {
		
			GoTarget (1,waterPlane);
	
			return targetZoneFlag;
		
		}
		/// <summary>
		/// Moves the dolphin along its local forward axis for one frame. Sense 1 accelerates and
		/// sense -1 reverses, both at three times the rate while still moving the other way. Sense
		/// 0 brakes at five times the rate. Any other value keeps the current speed.
		/// </summary>
		public void Line (int movementSense) {
			
			frameDeltaTime = Time.deltaTime;
			
			thisDolphinMovements.leanState = LEAN_FORWARD;
			
			dolphinForwardDirection = dolphinBones[dolphinTransform].TransformDirection (Vector3.forward);
			
			if (movementSense == 1) {
				if (dolphinCurrentForwardSpeed < 0) {
					dolphinCurrentForwardSpeed = Mathf.Clamp( (dolphinCurrentForwardSpeed + dolphinForwardAcceleration*frameDeltaTime*3), -dolphinMaxForwardSpeed, dolphinMaxForwardSpeed );
				}else{
					dolphinCurrentForwardSpeed = Mathf.Clamp( (dolphinCurrentForwardSpeed + dolphinForwardAcceleration*frameDeltaTime), -dolphinMaxForwardSpeed, dolphinMaxForwardSpeed );
				}
			}
			if (movementSense == 0) {
				// Snaps to zero when one braking step would overshoot; with acceleration 0.8 and a
				// 0.02 s frame the step is 0.08, so braking from 8 takes about 100 frames.
				if( Mathf.Abs(dolphinCurrentForwardSpeed) < dolphinForwardAcceleration*frameDeltaTime*5){
					dolphinCurrentForwardSpeed = 0;
				}else{
					dolphinCurrentForwardSpeed -= Mathf.Sign(dolphinCurrentForwardSpeed)*dolphinForwardAcceleration*frameDeltaTime*5;
				}
			}
			if (movementSense == -1) {
				if (dolphinCurrentForwardSpeed > 0) {
					dolphinCurrentForwardSpeed = Mathf.Clamp( (dolphinCurrentForwardSpeed - dolphinForwardAcceleration*frameDeltaTime*3), -dolphinMaxForwardSpeed, dolphinMaxForwardSpeed );
				}else{
					dolphinCurrentForwardSpeed = Mathf.Clamp( (dolphinCurrentForwardSpeed - dolphinForwardAcceleration*frameDeltaTime), -dolphinMaxForwardSpeed, dolphinMaxForwardSpeed );
				}
			}
			
			dolphinBones[dolphinTransform].position += dolphinForwardDirection * frameDeltaTime * dolphinCurrentForwardSpeed;
		}
		
		/// <summary>
		/// Returns the direction to worldSpacePoint as Euler-style degrees: y is yaw, positive to
		/// the right, in the range -180 to 180. x is pitch, negative when the point is above and
		/// positive when below. z is always 0. Mode 0 measures against the transform's own axes;
		/// any other mode uses world axes.
		/// </summary>
		public Vector3 RelativeRotation (Transform refferenceTransform, Vector3 worldSpacePoint, int RotationMode=0) {
			
			Vector3 heading = new Vector3 (0,0,0);
			Vector3 angle = new Vector3 (0,0,0);

			if (RotationMode == 0)
				heading  = refferenceTransform.InverseTransformDirection (worldSpacePoint - refferenceTransform.position);
			else
				heading  = (worldSpacePoint - refferenceTransform.position);
	
			
			// Each quadrant is computed separately; for example heading (1,0,1) gives yaw 45 and
			// (1,0,-1) gives 90 + 45 = 135.
			if (heading.z > 0){
				if (heading.x > 0) {
					angle.y = Mathf.Atan2 (heading.x, heading.z) * Mathf.Rad2Deg; 
				}
				if (heading.x <= 0) {
					angle.y = -Mathf.Atan2 (-heading.x, heading.z) * Mathf.Rad2Deg; 
				}
			}

			if (heading.z <= 0) {
				if (heading.x > 0) {
					angle.y = 90 + Mathf.Atan2 (-heading.z, heading.x) * Mathf.Rad2Deg; 
				}
				if (heading.x < 0) {
					angle.y = -90 - Mathf.Atan2 (-heading.z, -heading.x) * Mathf.Rad2Deg; 
				}
				// A point straight behind, or straight above or below, gets yaw 180.
				if (heading.x == 0) {
					angle.y = 180.0f;
				}
			}
			
			if (heading.y >= 0 && (heading.x != 0 || heading.z != 0)) {
				angle.x = -Mathf.Atan2 (heading.y, Mathf.Sqrt (heading.z * heading.z + heading.x * heading.x)) * Mathf.Rad2Deg; 
				}
			if (heading.y < 0 && (heading.x != 0 || heading.z != 0)) {
				angle.x = Mathf.Atan2 (-heading.y, Mathf.Sqrt (heading.z * heading.z + heading.x * heading.x)) * Mathf.Rad2Deg; 
			}
			if (heading.y < 0 && heading.x == 0 && heading.z == 0) {
				angle.x = 90;
			}
			if (heading.y > 0 && heading.x == 0 && heading.z == 0) {
				angle.x = -90;
			}
			// A point at the transform's own position gives all zeros.
			if (heading.y == 0 && heading.x == 0 && heading.z == 0) {
				angle.x = 0;
				angle.y = 0;
				angle.z = 0;
			}	

			return angle;
		}
		
		/// <summary>
		/// Must be called before Eights, ComePlay or GoBack, which read these transforms.
		/// </summary>
		public void SetDolphinZones (Transform passedPlayZone, Transform passedBaseZone) {
		
			playZone = passedPlayZone;
			baseZone = passedBaseZone;
		
		}
		
		/// <summary>
		/// Besides storing the center, it places the dolphin at a random spot 20 units from it with
		/// a random orientation.
		/// </summary>
		public void SetOceanCenterPosition (Vector3 passedOceanCenter) {
	
			oceanCenter = passedOceanCenter;
			dolphinBones[dolphinTransform].rotation = UnityEngine.Random.rotation;
			dolphinBones[dolphinTransform].position = UnityEngine.Random.onUnitSphere * 20.0f + oceanCenter;

		}

	
	/// <summary>
	/// Plays passedAudioClip on the body's AudioSource, gated by a quiet period. beginPause is
	/// refreshed on every call while something plays, so pauseTime counts from when the last sound
	/// was last seen playing. play_now swaps a different clip in and drops the pause. wait only
	/// swaps the clip when the source is idle.
	/// </summary>
	public void PlaySound (AudioClip passedAudioClip,int playMoment,int looping, float pauseTime=0.0f) {
	
		if (playMoment == play_now && thisDolphinBody.sound.clip != passedAudioClip) {
		thisDolphinBody.sound.clip = passedAudioClip;
		pauseTime = 0.0f;
		beginPause = Time.realtimeSinceStartup;
		}
	
	
		if (playMoment == wait && !thisDolphinBody.sound.isPlaying) {
			thisDolphinBody.sound.clip = passedAudioClip;
		}
		
		if (looping == looped) {
			thisDolphinBody.sound.loop = true;
		}else{
			thisDolphinBody.sound.loop = false;
		}

		
		// Starts playback only when idle and the pause has elapsed; a click with pauseTime 5 waits
		// at least 5 seconds after the previous sound.
		if (!thisDolphinBody.sound.isPlaying && Time.realtimeSinceStartup - beginPause > pauseTime) {
			thisDolphinBody.sound.Play ();
		}
		
		if (thisDolphinBody.sound.isPlaying) {
			beginPause = Time.realtimeSinceStartup;
		}
	}
	
}
}
