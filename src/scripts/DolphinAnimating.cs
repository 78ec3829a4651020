/*
 * Drives one dolphin each frame by choosing which movement routine to run on a Dolphins.Dolphin.
 * It picks between a timed flick-flack ride, a player-steered ride, coming to play, breathing and
 * going back. Other scripts feed it a data value and threshold, active state, zones and the ocean
 * centre through the public setters. Update reads these each frame. When the headset is connected
 * with a good signal, or in the no-headset build, the data value decides between coming to play
 * and going back.
 */
using UnityEngine;

public class DolphinAnimating : MonoBehaviour
{
	private const int smoothBufferLength = 100;

	/// <summary>
	/// Circular buffer of the last 100 values used by SmoothValue; it starts all zero.
	/// </summary>
	private float[] smoothBuffer = new float[smoothBufferLength];
	/// <summary>
	/// Begins at the last slot, so the first sample goes in slot 99 and the index then wraps to 0.
	/// </summary>
	private int topIndex = smoothBufferLength-1;

	private Transform mainObject;
	private MainD mainScript;
	private float[] dataVectorPrev;
	private float[] dataVectorCurr;
	private float[] impulseVector;

	private Dolphins.Dolphin thisDolphin;
	private float mean;

	private Transform thisDolphinPlayZone;
	private Transform thisDolphinBaseZone;
	private Transform oceanCenter;

	private bool thisDolphinActive;
	private float thisDolphinData;
	private float thisDolphinDataThreshold;
	private bool oceanCenterFlag = false;

	private bool setPlayZoneFlag = true;
	private bool setBaseZoneFlag = true;

	private bool dolphinAction = true;
	private bool flickFlack = false;
	private float flickFlackStartTime;

	public bool isComingPlaying = false;
	public bool shouldBreathe = false;

	//Flick Flack paramters
	public bool inFrontOfCamera = false;
	private float inFrontOfCameraTime = 0;

	bool noHeadsetVersion;

	// Use this for initialization
	void Start()
	{
		mainObject = GameObject.Find("MainObject").transform;
		mainScript = mainObject.GetComponent<MainD>();
		thisDolphin = new Dolphins.Dolphin(transform);

		noHeadsetVersion = (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET);
	}

	// Update is called once per frame
	void Update()
	{
		//FlickFlack paramters

        if (inFrontOfCamera && inFrontOfCameraTime > 8f)
        {
            inFrontOfCameraTime = 0;
            FlickFlack();
            inFrontOfCamera = false;
        }

		// SetOceanCenterTransform must be called before the first Update, because oceanCenter is
		// used here only once.
		if (!oceanCenterFlag)
		{
			thisDolphin.scenarios.SetOceanCenterPosition(oceanCenter.position);
			oceanCenterFlag = true;
		}

		// Both flags start true, so the zones are sent on the first frame; SetPlayZone or
		// SetBaseZone sends both zones again.
		if (setPlayZoneFlag || setBaseZoneFlag)
		{
			thisDolphin.scenarios.SetDolphinZones(thisDolphinPlayZone, thisDolphinBaseZone);
			setPlayZoneFlag = false;
			setBaseZoneFlag = false;
		}

		// A flick-flack overrides everything else and runs FreeRide for 2 seconds after FlickFlack
		// was called.
		if (flickFlack)
		{
			thisDolphin.scenarios.FreeRide(1, 1, true, KeyCode.F4);
            if ((Time.time) > flickFlackStartTime + 2)
            {
                flickFlack = false;
            }
		}
        else if (((mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED) && (mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD)) || noHeadsetVersion)
		{
			if (thisDolphinData > thisDolphinDataThreshold)
			{
				dolphinAction = true;
			}
			else
			{
				dolphinAction = false;
			}

			// Steering by the player wins only when the dolphin is active, a key is held and
			// FreeRide returns true.
			if (thisDolphinActive == true && Input.anyKey && thisDolphin.scenarios.FreeRide(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"), Input.anyKey, KeyCode.Joystick1Button0))
			{
				isComingPlaying = false;
				inFrontOfCamera = false;
			}
			else if(dolphinAction == true)
			{
				inFrontOfCamera = thisDolphin.scenarios.ComePlay(1);
				
				// Time only adds up while ComePlay reports the dolphin in front of the camera; it
				// resets only when a flick-flack fires.
				if(inFrontOfCamera)
					inFrontOfCameraTime += Time.deltaTime;	

				isComingPlaying = true;
			}
			else
			{
				inFrontOfCamera = false;
				if (shouldBreathe)
				{
					// Breathing repeats each frame until Breathe returns true, which clears the
					// flag.
					shouldBreathe = !thisDolphin.scenarios.Breathe();
				}
                else
                {
				    thisDolphin.scenarios.GoBack(1);
                }
				isComingPlaying = false;
			}
		}
		else
		{
			isComingPlaying = false;
			inFrontOfCamera = false;
			// Without a usable headset signal the dolphin never comes to play; here the called
			// methods do the work, so the branches stay empty.
			if (thisDolphinActive == true && Input.anyKey && thisDolphin.scenarios.FreeRide(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"), Input.anyKey, KeyCode.Joystick1Button0))
			{
				
			}
			else if (shouldBreathe && !thisDolphin.scenarios.Breathe())
			{
				
			}
            else
            {
				thisDolphin.scenarios.GoBack(1);
				shouldBreathe = false;
            }
		}
	}

	/// <summary>
	/// Keeps a running mean of the last 100 samples by dropping the oldest sample's share and
	/// adding the new one. From zero, a first sample of 50 gives 0.5.
	/// </summary>
	private float SmoothValue(float newValue) {
		mean -= smoothBuffer[topIndex]/smoothBufferLength;
		smoothBuffer[topIndex] = newValue;
		mean += newValue/smoothBufferLength;
		topIndex = (topIndex+1) % smoothBufferLength;
		return mean;
	}

	public void FlickFlack()
	{
		flickFlack = true;
		flickFlackStartTime = Time.time;
	}

	public void Breathe()
	{
		shouldBreathe = true;
	}

	public void SetActiveOn()
	{
		thisDolphinActive = true;
	}

	public void SetActiveOff()
	{
		thisDolphinActive = false;
	}

	public void UpdateData(float passedValue)
	{
		thisDolphinData = passedValue;
	}

	public void SetDataThreshold(float thresholdValue)
	{
		thisDolphinDataThreshold = thresholdValue;
	}

	public void SetPlayZone(Transform passedPlayZone)
	{
		setPlayZoneFlag = true;
		thisDolphinPlayZone = passedPlayZone;
	}

	public void SetBaseZone(Transform passedBaseZone)
	{
		setBaseZoneFlag = true;
		thisDolphinBaseZone = passedBaseZone;
	}

	public void SetOceanCenterTransform(Transform passedOceanCenter)
	{
		oceanCenter = passedOceanCenter;
	}

	/// <summary>
	/// Leaving any collision resets the figure-eight movement.
	/// </summary>
	private void OnCollisionExit(Collision collisionInfo)
	{
		thisDolphin.scenarios.EightsResetMovement();
	}
}
