/*
 * Sets up one dolphin per headset frequency channel: finds each dolphin and its numbered play and
 * base zones, gives each its ocean center, threshold and zones, then activates the second dolphin
 * and points the camera at it. Each frame with a good connection and fresh data, it smooths the
 * weighted values into running means and passes them to that dolphin only. Each change in
 * connection state broadcasts game mode 2 (connected) or 1 (not connected) to the buoys.
 */
using UnityEngine;

using Dolphins;

public class ManageDolphins : MonoBehaviour
{
	private Transform mainObject;
	private MainD mainScript;
	
	private float[] dataVectorPrev;
	private float[] dataVectorCurr;
	private float[] impulseVector;

	private float[] mean = new float[5];	
	/// <summary>
	/// Starting at 99 puts the first sample in the last buffer slot, after which the index wraps to
	/// 0.
	/// </summary>
	private int[] topIndex = new int[]{99,99,99,99,99};
	private const int smoothBufferLength = 100;
	private float[,] smoothBuffer = new float[5,smoothBufferLength];
	
	private float[] dolphinDataThresholds = {0.5f,0.5f,0.5f,0.5f,0.5f};
	
	public int nrFrequencies;
	
	private Transform dolphinNew;
	private Transform currentUpdatedDolphin;
	
	DolphinAnimatingGame[] dolphinScriptVector;
	DolphinAnimatingGame dolphinScript;
	
	public Transform playZones;
	public Transform baseZones;
	public Transform oceanCenter;
	
	private Transform[] playZonesVect;
	private Transform[] baseZonesVect;
	
	private SelectCameraMode selectCameraModeScript;
	
	private bool currentConnectStatus;
	/// <summary>
	/// Starts as true, so a start without a connection broadcasts mode 1 on the first frame.
	/// </summary>
	private bool lastConnectStatus = true;
	
	public GameObject buoyModel;

	// Use this for initialization
	void Start ()
	{
		mainObject = GameObject.Find("MainObject").transform;
		mainScript = mainObject.GetComponent<MainD>();	
		GameObject mainCamera = GameObject.Find("Main Camera");
		selectCameraModeScript = mainCamera.transform.GetComponent<SelectCameraMode>();
		
		nrFrequencies = mainScript.NUMBER_OF_FREQUENCIES;
		dataVectorPrev = new float[nrFrequencies];
		dataVectorCurr = new float[nrFrequencies];
		impulseVector = new float[nrFrequencies];
		dolphinScriptVector = new DolphinAnimatingGame[nrFrequencies];
		
		for (int i = 0; i<nrFrequencies; i++) {
			dataVectorPrev[i] = 0.0f;
			impulseVector[i] = 0.0f;
		}
		
		playZonesVect = new Transform[nrFrequencies];
		baseZonesVect = new Transform[nrFrequencies];
		
		for (int i = 0; i<nrFrequencies; i++) {
			playZonesVect[i] = playZones.Find("PlayZone"+(i+1).ToString());
			baseZonesVect[i] = baseZones.Find("BaseZone"+(i+1).ToString());
		}
		
		
		for (int i = 0; i<nrFrequencies; i++) {
			// Names are 1-based: channel i uses dolphin@swim(i+1), PlayZone(i+1) and
			// BaseZone(i+1).
			currentUpdatedDolphin = GameObject.Find("dolphin@swim"+(i+1).ToString()).transform;
			
			dolphinScriptVector[i] = currentUpdatedDolphin.GetComponent<DolphinAnimatingGame>();
			dolphinScriptVector[i].SetOceanCenterTransform(oceanCenter);
			dolphinScriptVector[i].SetDataThreshold(dolphinDataThresholds[i]);
			dolphinScriptVector[i].SetBaseZone(baseZonesVect[i]);
			dolphinScriptVector[i].SetPlayZone(playZonesVect[i]);
		}
		
		// Index 1 is dolphin@swim2, the same dolphin given to the camera below.
		dolphinScriptVector[1].SetActiveOn();
		
		dolphinNew = GameObject.Find("dolphin@swim2").transform;
		selectCameraModeScript.SetCurrentDolphin(dolphinNew);
	}
	
	// Update is called once per frame
	void Update ()
	{
		currentConnectStatus = (mainScript.mindsetConnection.GetConnectStatus()==mainScript.mindsetConnection.CONNECTED && mainScript.mindsetConnection.Data.GetDataPoorSignal()<mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD);
		if (currentConnectStatus) {
			if (mainScript.mindsetConnection.Data.GetDataValuesStatus()==mainScript.mindsetConnection.Data.DATA_CHANGED) {
				// The switch to mode 2 waits for the first new data after reconnecting, not only
				// for the connection itself.
				if (lastConnectStatus != currentConnectStatus) {
					buoyModel.transform.parent.BroadcastMessage("UpdateGameMode",2);
					lastConnectStatus = currentConnectStatus;
				}
				mainScript.mindsetConnection.Data.SetDataValuesReaded();
				dataVectorCurr = mainScript.mindsetConnection.Data.GetWeightedDataValues();
				SmoothValues(dataVectorCurr);
				dolphinScriptVector[1].UpdateDataMeans(mean);
			}
		} else {
			if (lastConnectStatus != currentConnectStatus) {
				buoyModel.transform.parent.BroadcastMessage("UpdateGameMode",1);
				lastConnectStatus = currentConnectStatus;
			}
		}
		
	}	
	
	/// <summary>
	/// Keeps a 100-sample moving average for each of the first five channels: the oldest sample's
	/// share is removed and the new one's share is added. The buffer starts at zero, so a steady
	/// input of 1.0 gives a mean of 0.01 after one sample and 1.0 after 100.
	/// </summary>
	void SmoothValues(float[] newValues) {
		for (int i = 0; i<5; i++) {
			mean[i] = mean[i]-smoothBuffer[i,topIndex[i]]/smoothBufferLength;
			smoothBuffer[i,topIndex[i]] = newValues[i];
			mean[i] = mean[i]+newValues[i]/smoothBufferLength;
			topIndex[i] = (topIndex[i]+1)%smoothBufferLength;
		}
	}
}
