/*
 * Steers one dolphin each frame from state averages, keyboard or joystick input and a timed trick.
 * Other scripts feed it shared state through the setters: zones, camera rest points, targets, a
 * data threshold and the per-state means in UpdateDataMeans. Update reads this state and calls the
 * Dolphin scenarios. While mindsetConnection is connected with a poor-signal value under its
 * threshold, the dolphin swims to the target chosen by indexMean if its mean passes the threshold,
 * and otherwise rests under the camera in two steps. Without such a signal it wanders back and
 * forth for random counts, and a FlickFlack call overrides everything for two seconds.
 */
using UnityEngine;

using Dolphins;

public class DolphinAnimatingGame3O1 : MonoBehaviour {
							// the unique dolphin
	private Transform	mainObject;
	private MainD 		mainDScript;
	
	private float[]		dataVectorPrev;
	private float[]		dataVectorCurr;
	private float[]		impulseVector;					// versor of the passed impulse, to be applied to dolphins actions 
	
	bool				setPlayZoneFlag = true;
	bool				setBaseZoneFlag = true;
	
	Dolphin				thisDolphin;
	
	DolphinsAppsLibrary dolphinAppsLibrary;
	Transform			thisDolphinPlayZone;
	Transform			thisDolphinBaseZone;
	Transform			oceanCenter;
	
	/// <summary>
	/// True when the dolphin should chase its target rather than rest; recomputed every frame while
	/// the signal is good.
	/// </summary>
	bool				dolphinAction = true;
	
	/// <summary>
	/// mean and indexMean are the chosen state's value and index, set by UpdateDataMeans; indexMean
	/// also selects the entry of currentTargets.
	/// </summary>
	float				mean;
	int					indexMean;
	float				tempMean;
	int					tempIndexMean;
	
	Transform[]			currentTargets;
	Transform			lastTarget;
	
	void Awake()
	{
		dolphinAppsLibrary = GameObject.Find("MainObject").GetComponent<DolphinsAppsLibrary>();
		
		oceanCenter = dolphinAppsLibrary.oceanCenter;
	}
	
	void Start () {
	
		mainObject = GameObject.Find("MainObject").transform;
		
		mainDScript = mainObject.GetComponent<MainD>();
		
		buoyModel = GameObject.Find("BuoyModel").transform;
		
		thisDolphin = new Dolphin(transform);
		
		// The first wander leg lasts 0 to 299 scenario steps that returned true.
		tripNextMoveStay = randObj.Next(300);
	}
	
	bool						thisDolphinActive = false;
	float						thisDolphinDataThreshold;
	
	void Update () {
	
		
		// Passes the ocean centre to the scenarios once, on the first Update.
		if(!oceanCenterFlag)
		{
			thisDolphin.scenarios.SetOceanCenterPosition(oceanCenter.position);
			
			oceanCenterFlag = true;
		}
		
		// Re-sends both zones whenever either setter ran; the flags start true, so the first frame
		// sends them.
		if(setPlayZoneFlag || setBaseZoneFlag)
		{
			thisDolphin.scenarios.SetDolphinZones(thisDolphinPlayZone, thisDolphinBaseZone);
			
			setPlayZoneFlag = false;
			setBaseZoneFlag = false;
		}
		
		// FlickFlack overrides all other control for 2 seconds from its call.
		if(flickFlack)
		{
			thisDolphin.scenarios.FreeRide(1.0f, 1.0f, true, KeyCode.F4);
			
			if(Time.time > flickFlackStartTime + 2.0f)
				flickFlack = false;
			
		}else if(mainDScript.mindsetConnection.GetConnectStatus() == mainDScript.mindsetConnection.CONNECTED && mainDScript.mindsetConnection.Data.GetDataPoorSignal() < mainDScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD)
		{
			dolphinAction = mean > thisDolphinDataThreshold;
			// Pushing the buoy forces chasing whatever the mean.
			if (isPushingBuoy) dolphinAction = true;
			
			// Player input takes over only when this dolphin is active and FreeRide reports that
			// it acted; that also restarts the rest sequence.
			if(thisDolphinActive && Input.anyKey && thisDolphin.scenarios.FreeRide(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"), Input.anyKey, KeyCode.Joystick1Button0))
			{
				underCameraStep1done = false;
			}else if(dolphinAction)
			{
				// Broadcasts only when the target changes, so listeners under the buoy's parent
				// hear once per switch. currentTargets must be set and cover indexMean before this
				// runs.
				if(currentTargets[indexMean] != lastTarget)
				{
					buoyModel.parent.BroadcastMessage("UpdateCurrentTarget", currentTargets[indexMean]);
					lastTarget = currentTargets[indexMean];
				}
				thisDolphin.scenarios.GoTarget(1, currentTargets[indexMean], 0);
				underCameraStep1done = false;
			}else{
				// Rest has two stages: reach point 1 and level toward the ocean centre, then move
				// to point 2 and hold there.
				if(underCameraStep1done)
				{
					// AND REST IN THE UNDER THE CAMERA SIDE POSITION
					if(thisDolphin.scenarios.GoTarget(1, underTheCameraPoint2, 1))
						thisDolphin.scenarios.AutoLevel(1, 0.02f, oceanCenter);
				}else{
					// LOOK BEFORE UNDER THE CAMERA
					if(thisDolphin.scenarios.GoTarget(1, underTheCameraPoint1, 1))
					{
						if(thisDolphin.scenarios.AutoLevel(1, 0.02f, oceanCenter))
							underCameraStep1done = true;
					}
				}
			}
			
		}else{
			
			underCameraStep1done = false;
			
			// In the Floating build, the player can still steer an active dolphin without a
			// signal; other builds only wander.
			if(ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.Floating)
			{
				if(thisDolphinActive && Input.anyKey && thisDolphin.scenarios.FreeRide(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"), Input.anyKey, KeyCode.Joystick1Button0))
				{
				}else{
					if(tripNextMove){ // --> torna indietro
						if(thisDolphin.scenarios.GoBack(1))
						{
							tripNextMoveCount++;
						}
					}else{											// --> vai avanti
						if(thisDolphin.scenarios.ComePlay(1))
						{
							tripNextMoveCount++;
						}
					}
						
					// Each leg ends after tripNextMoveStay steps that returned true; then a new
					// length of 0 to 499 is drawn and the direction flips.
					if(tripNextMoveCount == tripNextMoveStay)
					{
						tripNextMoveCount = 0;
						tripNextMoveStay = randObj.Next(500);
						tripNextMove = !tripNextMove;
					}
				}
			}else{
				if(tripNextMove){ // --> torna indietro
					if(thisDolphin.scenarios.GoBack(1))
					{
						tripNextMoveCount++;
					}
				}else{											// --> vai avanti
					if(thisDolphin.scenarios.ComePlay(1))
					{
						tripNextMoveCount++;
					}
				}
					
				if(tripNextMoveCount == tripNextMoveStay)
				{
					tripNextMoveCount = 0;
					tripNextMoveStay = randObj.Next(500);
					tripNextMove = !tripNextMove;
				}
				
			}
		}
	}
	
	public void		SetActiveOn()
	{
		thisDolphinActive = true;
	}
	
	public void		SetActiveOff()
	{
		thisDolphinActive = false;
	}
	
	public void		SetDataThreshold(float thresholdValue)
	{
		thisDolphinDataThreshold = thresholdValue;
	}
	
	public void		SetPlayZone(Transform passedPlayZone)
	{
		setPlayZoneFlag = true;
		
		thisDolphinPlayZone = passedPlayZone;
	}
	
	public void		SetBaseZone(Transform passedBaseZone)
	{
		setBaseZoneFlag = true;
		
		thisDolphinBaseZone = passedBaseZone;
	}
	
	public void 	SetUnderTheCameraPoints(Transform passedUnderTheCameraPoint1, Transform passedUnderTheCameraPoint2)
	{
		underTheCameraPoint1 = passedUnderTheCameraPoint1;
		underTheCameraPoint2 = passedUnderTheCameraPoint2;
	}
	
	public void 	SetOceanCenterTransform(Transform passedOceanCenter)
	{
		oceanCenter = passedOceanCenter;
	}
	
	/// <summary>
	/// Keeps the predisposed state whenever its mean is over the threshold. Otherwise it switches
	/// to the highest mean only when that mean beats the current state's by more than 5; ties pick
	/// the last index. E.g. means {10, 40, 46}, threshold 50, indexMean 1: 46 - 40 = 6 switches to
	/// index 2, while 44 would keep index 1 with mean 40.
	/// </summary>
	public void UpdateDataMeans(float[] passedMeans, int predisposedIndex)			// this is to simply distinguish between dolphins regards just the % of basic states
	{
		if(passedMeans[predisposedIndex] > thisDolphinDataThreshold)
		{
			mean = passedMeans[predisposedIndex];
			indexMean = predisposedIndex;
		}else{
			tempMean = Mathf.Max(passedMeans);
			for(int i = 0 ; i < passedMeans.Length ; i++)
			{
				if(passedMeans[i] == tempMean)
					tempIndexMean = i;
			}
			
			if(tempIndexMean == indexMean)
			{
				mean = tempMean;
			}else if(tempMean - passedMeans[indexMean] > 5){
				mean = tempMean;
				indexMean = tempIndexMean;
			}else{
				mean = passedMeans[indexMean];
			}
		}
	}

	/// <summary>
	/// Set by FlickFlack; cleared in Update once 2 seconds have passed.
	/// </summary>
	bool flickFlack = false;
	float flickFlackStartTime;
	
	public void FlickFlack()
	{
		flickFlack = true;
		flickFlackStartTime = Time.time;
	}
	
	public void UpdateDolphinTarget(Transform[] passedTargets)
	{
		// The array stored is the caller's own, so any later changes the caller makes to it are
		// seen here.
		currentTargets = new Transform[passedTargets.Length];
		currentTargets = passedTargets;
	}
	
	
	// CORRECTION
	bool				oceanCenterFlag = false;
	
	
	// UNDER CAMERA
	bool				tripNextMove = false;
	/// <summary>
	/// Counts the scenario steps that returned true in the current wander leg.
	/// </summary>
	int					tripNextMoveCount = 0;
	int					tripNextMoveStay;
	System.Random 		randObj = new System.Random();
	
	Transform 			buoyModel;
	public bool 		isPushingBuoy = false;
	
	Transform			underTheCameraPoint1;
	Transform			underTheCameraPoint2;
	
	bool 				underCameraStep1done = false;
}
