/*
 * Steers one dolphin each frame from smoothed band means and buoy targets that other scripts push
 * in. With a connected headset and a good signal, the largest mean picks the buoy to chase once it
 * exceeds this dolphin's threshold; otherwise the dolphin goes back. Without a signal it always
 * goes back. SetOceanCenterTransform must be called before the first Update.
 */
using UnityEngine;

public class DolphinAnimatingGame2 : MonoBehaviour {

	Transform mainObject;
	MainD mainScript; 

	// Data related 
	float[] dataVectorPrev;
	float[] dataVectorCurr;
	float[] impulseVector;
	float mean;
	int indexMean;

	Transform lastTraget;
	
	// Dolphins related 
	
	Dolphins.Dolphin thisDolphin;		
	Transform thisDolphinPlayZone;
	Transform thisDolphinBaseZone;
	Transform oceanCenter;

	bool setPlayZoneFlag = true;
	bool setBaseZoneFlag = true;
	bool thisDolphinActive = false;
	float thisDolphinDataThreshold;
	bool oceanCenterFlag = false;

	private Transform buoyModel;

	private bool dolphinAction = true;

	/// <summary>
	/// Holds the array BuoyScript2 passes in, indexed by band. Arrays are shared by reference, so
	/// slots refilled there are seen here at once.
	/// </summary>
	Transform[] currentTargets = new Transform[5];

	void Start () {
		mainObject = GameObject.Find("MainObject").transform;
		mainScript = mainObject.GetComponent<MainD>();
		buoyModel = GameObject.Find("BuoyModel").transform;
		
		thisDolphin = new Dolphins.Dolphin(this.transform);
	}
	
	// Update is called once per frame
	void Update () {

		if(oceanCenterFlag == false) {
			thisDolphin.scenarios.SetOceanCenterPosition(oceanCenter.position);
			oceanCenterFlag = true;
		}


		// Both flags start true, so the zones reach the scenarios on the first frame, and again
		// after any SetPlayZone or SetBaseZone call.
		if(setPlayZoneFlag || setBaseZoneFlag) {
			thisDolphin.scenarios.SetDolphinZones(thisDolphinPlayZone, thisDolphinBaseZone);
			setPlayZoneFlag = false;
			setBaseZoneFlag = false;
		}

		if(mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED && mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD) {

			if(mean > thisDolphinDataThreshold) {
				dolphinAction = true;
			} else {
				dolphinAction = false;
			}

			// Because of short-circuiting, FreeRide is only asked when this dolphin is active and
			// a key is held; if it returns false, the data-driven branch runs instead.
			if(thisDolphinActive && Input.anyKey && thisDolphin.scenarios.FreeRide(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"), Input.anyKey, KeyCode.Joystick1Button0)) {
				// Nothing, free ride
			} else { 

				if(dolphinAction) {

					// Broadcasting only on a change tells every buoy under the buoy parent which
					// transform is now chased, which targetscript2 uses in its hit rule.
					if(currentTargets[indexMean] != lastTraget) {
						buoyModel.transform.parent.BroadcastMessage("UpdateCurrentTarget", currentTargets[indexMean]);
						lastTraget = currentTargets[indexMean];
					}

					thisDolphin.scenarios.GoTarget(1, currentTargets[indexMean], 0);
				} else {
					thisDolphin.scenarios.GoBack(1);
				}
			}
		} else {

			if(thisDolphinActive && Input.anyKey && thisDolphin.scenarios.FreeRide(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"), Input.anyKey, KeyCode.Joystick1Button0)) {
				// Nothing, free ride
			} else {
				thisDolphin.scenarios.GoBack(1);
			}
		}
		

		
	}
	
	public void SetActiveOn() {
		thisDolphinActive = true;
	}
	
	public void SetActiveOff () {
		thisDolphinActive = false;
	}
	
	public void SetDataThreshold (float thresholdValue) {
		thisDolphinDataThreshold = thresholdValue;
	}
	
	public void SetPlayZone (Transform passedPlayZone) {
		setPlayZoneFlag = true;
		thisDolphinPlayZone = passedPlayZone;
	}
	
	public void SetBaseZone (Transform passedBaseZone) {
		setBaseZoneFlag = true;
		thisDolphinBaseZone = passedBaseZone;
	}

	public void SetOceanCenterTransform (Transform passedOceanCenter) {
		oceanCenter = passedOceanCenter;
	}

	public void UpdateDataMeans (float[] passedMeans) {
		// The index of the largest mean wins, and on ties the loop keeps the last one: {0.2, 0.6,
		// 0.6, 0.1, 0} gives mean 0.6 and indexMean 2. The loop reads five entries whatever the
		// array length.
		mean = Mathf.Max(passedMeans);
		for(int i = 0; i < 5; i++) {
			if(passedMeans[i] == mean) {
				indexMean = i;
			}
		}
	}

	public void UpdateDolphinTarget(Transform[] passedTargets) {
		currentTargets = passedTargets;
	}
	

}
