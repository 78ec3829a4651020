/*
 * Reads weighted band values from the headset each time new data arrives, smooths them into
 * 100-sample moving means and feeds those means to the active dolphin. A band value held at 0.5 or
 * more for 3 seconds of connected time earns one point, which is pushed to BuoyScript2. Connection
 * changes are broadcast to the buoys as game mode 2 when connected and 1 otherwise.
 */
using UnityEngine;

public class ManageDolphins2 : MonoBehaviour {

	private const int smoothBufferLength = 100;
	private const float SUSTAIN_DATA_THRESHOLD = 50.0f;
	private const float SUSTAIN_TIME_THRESHOLD = 3.0f;

	Transform mainObject;
	MainD mainScript;
	
	float[] dataVectorPrev;
	float[] dataVectorCurr;
	float[] impulseVector;
	float[] dolphinDataThresholds;
	
	public int nrFrequencies;
	Transform dolphinNew;
	Transform currentUpdatedDolphin;
	DolphinAnimatingGame2 [] dolphinScriptVector;
	DolphinAnimatingGame2 dolphinScript;
	Transform[] playZonesVect;
	Transform[] baseZonesVect;
	public Transform playZones;
	public Transform baseZones;
	public Transform oceanCenter;
	public GameObject buoyModel;

	private SelectCameraMode selectCameraModeScript;

	bool currentConnectStatus;
	/// <summary>
	/// Because this starts true, a disconnected first frame broadcasts mode 1, while a connected
	/// start broadcasts nothing.
	/// </summary>
	bool lastConnectStatus = true;

	float[] mean = new float[5];
	/// <summary>
	/// Starting at 99 makes the first sample land in the last slot before the index wraps to 0.
	/// </summary>
	int[] topIndex = {99,99,99,99,99};
	float[ , ] smoothBuffer = new float[5,smoothBufferLength];

	BuoyScript2 buoyScript2;
	float[] timeSustained = new float[5];
	float[] frequenciesScores = new float[5];
	
	float timeStamp;
	float lastTimeStamp;

	void Start () {
		mainObject = GameObject.Find("MainObject").transform;
		mainScript = mainObject.GetComponent<MainD>();
		selectCameraModeScript = GameObject.Find("Main Camera").transform.GetComponent<SelectCameraMode>();
		buoyScript2 = GameObject.Find("Buoys").transform.GetComponent<BuoyScript2>();
		
		nrFrequencies = mainScript.NUMBER_OF_FREQUENCIES;
		
		dataVectorPrev = new float[nrFrequencies];
		dataVectorCurr = new float[nrFrequencies];
		impulseVector = new float[nrFrequencies];
		
		dolphinScriptVector = new DolphinAnimatingGame2[nrFrequencies];
		// Holds five entries, one per dolphin, read by index in the loop below.
		dolphinDataThresholds = new float[]{0.5f,0.5f,0.5f,0.5f,0.5f};
		
		for (int i = 0; i < nrFrequencies; i++) {
			dataVectorPrev[i] = 0.0f;
			impulseVector[i] = 0.0f;
		}
		playZonesVect = new Transform[nrFrequencies];
		baseZonesVect = new Transform[nrFrequencies];
		
		for (int i = 0; i < nrFrequencies; i++) {
			playZonesVect[i] = playZones.Find("PlayZone" + (i+1).ToString());
			baseZonesVect[i] = baseZones.Find("BaseZone" + (i+1).ToString());
		}
		
		for (int i = 0; i < nrFrequencies; i++) {
			currentUpdatedDolphin = GameObject.Find("dolphin@swim"+(i+1).ToString()).transform;
			dolphinScriptVector[i] = currentUpdatedDolphin.GetComponent<DolphinAnimatingGame2>();	
			dolphinScriptVector[i].SetOceanCenterTransform(oceanCenter);
			dolphinScriptVector[i].SetDataThreshold(dolphinDataThresholds[i]);
			dolphinScriptVector[i].SetBaseZone(baseZonesVect[i]);
			dolphinScriptVector[i].SetPlayZone(playZonesVect[i]);
		}
		
		// Only dolphin index 1, dolphin@swim2, is switched to active and followed by the camera;
		// it is also the only dolphin given means below.
		dolphinScriptVector[1].SetActiveOn();
		dolphinNew = GameObject.Find("dolphin@swim2").transform;
		selectCameraModeScript.SetCurrentDolphin(dolphinNew);
		lastTimeStamp	 = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		
		currentConnectStatus = (mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED && mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD);
		if (currentConnectStatus) {
			if(mainScript.mindsetConnection.Data.GetDataValuesStatus() == mainScript.mindsetConnection.Data.DATA_CHANGED) { // data is ready to be read (was updated)

				if(lastConnectStatus != currentConnectStatus) {
					// The switch to mode 2 is broadcast only once fresh data arrives, not on
					// reconnection alone.
					buoyModel.transform.parent.BroadcastMessage("UpdateGameMode", 2);
					lastConnectStatus = currentConnectStatus;
				}

				mainScript.mindsetConnection.Data.SetDataValuesReaded();
				dataVectorCurr = mainScript.mindsetConnection.Data.GetWeightedDataValues();
				
				SmoothValues(dataVectorCurr);

				dolphinScriptVector[1].UpdateDataMeans(mean);

				timeStamp = Time.realtimeSinceStartup;

				for(int i=0; i < nrFrequencies; i++) {
					// Values are scaled by 100, so 0.5 or more counts. With updates 1 s apart at
					// 0.6, the third update reaches 3 s, adds a point and restarts the count; any
					// lower value resets it.
					if(dataVectorCurr[i] * 100 >= SUSTAIN_DATA_THRESHOLD) {
						timeSustained[i] += timeStamp - lastTimeStamp;
						if (timeSustained[i] >= SUSTAIN_TIME_THRESHOLD) {
							frequenciesScores[i] += 1.0f;
							timeSustained[i] = 0.0f;
							buoyScript2.UpdateScore(frequenciesScores);
						}
					} else {
						timeSustained[i] = 0.0f;
					}
				}
				lastTimeStamp = timeStamp;

			}
		} else {
			lastTimeStamp = Time.realtimeSinceStartup;	// no data: the time without it sustains nothing
			if(lastConnectStatus != currentConnectStatus) {
				buoyModel.transform.parent.BroadcastMessage("UpdateGameMode", 1);
				lastConnectStatus = currentConnectStatus;
			}
		}
		
	}
	
	private void SmoothValues(float[] newValues) {
		
		int i;
		
		for(i=0; i < 5; i++) {
			// This keeps a moving average over the last 100 samples: the slot's old value leaves
			// and the new one enters, each weighted by 1/100. Empty slots count as zero, so a
			// steady 0.8 gives 0.4 after 50 samples and 0.8 after 100.
			mean[i] -= smoothBuffer[i,topIndex[i]]/smoothBufferLength;
			smoothBuffer[i,topIndex[i]] = newValues[i];
			mean[i] += newValues[i]/smoothBufferLength;
			topIndex[i] = (topIndex[i] + 1) % smoothBufferLength;
		} 
	}
}
