/*
 * Links the headset data to five dolphins and the score. Start looks up the main, camera and buoy
 * scripts, sizes per-band buffers, and hands each dolphin its ocean centre, threshold and zones.
 * It activates only the second dolphin and gives it to the camera. On each new data sample while
 * connected, it broadcasts game mode 2 after a reconnection and smooths the weighted values into
 * 100-sample running means for the active dolphin. It also awards a band a point for every 3 s it
 * stays at or above 0.5, forwarding the scores to BuoyScript3. Losing the connection broadcasts
 * mode 1.
 */
using UnityEngine;


public class ManageDolphins3 : MonoBehaviour {
/*
 * 	External References
 */
		private Transform mainObject;
		private MainD mainScript;
    
		private float[] dataVectorPrev;  
		private float[] dataVectorCurr;  
		private float[] impulseVector;
		
		
		public int nrFrequencies;
		private Transform dolphinNew;
		
		private Transform currentUpdatedDolphin;
		private DolphinAnimatingGame2[] dolphinScriptVector;
		private DolphinAnimatingGame2 dolphinScript;
		
		public Transform playZones;
		public Transform baseZones;
		
		public Transform oceanCenter;

		public GameObject buoyModel;

		private Transform[] playZonesVect;
		private Transform[] baseZonesVect;
		
		private SelectCameraMode selectCameraModeScript;
		private bool currentConnectStatus;
		private bool  lastConnectStatus = true;
		
		private BuoyScript3 buoyScript3;
		
/*
 * 	Internal variables
 */	
		private float[] dolphinDataThresholds;
		
		private const int smoothBufferLength = 100;
		
		private float[] mean = new float[] { 0.0f, 0.0f , 0.0f, 0.0f , 0.0f };
		private int[] topIndex = new[] { 99, 99, 99, 99, 99 };	//this is a parking index, we always overwrite the oldest value/...
		/// <summary>
		/// Five rows of 100 samples, starting at zero, so the means ramp up over the first 100
		/// samples; a constant 0.8 gives a mean of 0.4 after 50 samples.
		/// </summary>
		private float[,] smoothBuffer = new float[5,smoothBufferLength];
		
		/// <summary>
		/// Compared against value * 100, so a band counts as sustained at a raw value of 0.5 or
		/// more.
		/// </summary>
		private const float SUSTAIN_DATA_THRESHOLD = 50.0f;
		private const float SUSTAIN_TIME_THRESHOLD = 3.0f;
		
		private float[] timeSustained = new float[5];
		
		private float[] frequenciesScores = new float[5];
		private float timeStamp;
		private float lastTimeStamp;

/* *******************************************************
* Subroutines
* ********************************************************/

		void Start ()
		{
			mainObject = GameObject.Find("MainObject").transform;
			mainScript = mainObject.GetComponent<MainD>();
			
			
			selectCameraModeScript = GameObject.Find("Main Camera").transform.GetComponent<SelectCameraMode>();
			
			buoyScript3 = GameObject.Find("Buoys").transform.GetComponent<BuoyScript3>();
			
			nrFrequencies = mainScript.NUMBER_OF_FREQUENCIES;
			
			//main data buffers. maintains data between Update calls and Intra-class behaviours.
			dataVectorPrev = new float[nrFrequencies];
			dataVectorCurr = new float[nrFrequencies];
			
			impulseVector  = new float[nrFrequencies];
			
			dolphinScriptVector = new DolphinAnimatingGame2[nrFrequencies];
			
 			// Five entries, so the setup loop below needs nrFrequencies of at most 5.
 			dolphinDataThresholds = new float[]{0.5f, 0.5f, 0.5f, 0.5f, 0.5f};
			

			for (int i = 0; i < nrFrequencies; i++) {
				dataVectorPrev[i] = 0.0f;
				impulseVector[i] = 0.0f;
			}
			
			playZonesVect = new Transform[nrFrequencies];
			baseZonesVect = new Transform[nrFrequencies];
			
			for(int i = 0; i < nrFrequencies; i++){
				// Zone child names are 1-based: band 0 uses PlayZone1 and BaseZone1.
				playZonesVect[i] = playZones.Find("PlayZone" + (i+1).ToString());
				baseZonesVect[i] = baseZones.Find("BaseZone" + (i+1).ToString());
			}

            for(int i = 0; i < nrFrequencies; i++){

				currentUpdatedDolphin = GameObject.Find("dolphin@swim" + (i+1).ToString()).transform;
                dolphinScriptVector[i] = currentUpdatedDolphin.GetComponent<DolphinAnimatingGame2>();
                dolphinScriptVector[i].SetOceanCenterTransform(oceanCenter);
				dolphinScriptVector[i].SetDataThreshold(dolphinDataThresholds[i]);
				dolphinScriptVector[i].SetBaseZone(baseZonesVect[i]);
				dolphinScriptVector[i].SetPlayZone(playZonesVect[i]);
            }	
			// Index 1 is dolphin@swim2, the same dolphin handed to the camera below, and the only
			// one fed means in Update.
			dolphinScriptVector[1].SetActiveOn();
			
			dolphinNew = GameObject.Find("dolphin@swim2").transform;
			selectCameraModeScript.SetCurrentDolphin(dolphinNew);
			
			lastTimeStamp = 	Time.realtimeSinceStartup;
		}
		
		
		
		void Update ()
		{		
			
			// lastConnectStatus starts true, so a first frame without a connection broadcasts mode
			// 1, while a first connected frame broadcasts nothing.
			currentConnectStatus = mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED && mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD;
			
			if(currentConnectStatus)
			{
				if (mainScript.mindsetConnection.Data.GetDataValuesStatus() == mainScript.mindsetConnection.Data.DATA_CHANGED)
		        {
		        	if(lastConnectStatus != currentConnectStatus){
						buoyModel.transform.parent.BroadcastMessage("UpdateGameMode", 2);
		        		lastConnectStatus = currentConnectStatus;
		        	}
		        	
		        	
		        	// 1. data is ready fetch it.
		        	mainScript.mindsetConnection.Data.SetDataValuesReaded();
		        	dataVectorCurr = mainScript.mindsetConnection.Data.GetWeightedDataValues();
	
		        	SmoothValues(dataVectorCurr);
		        	dolphinScriptVector[1].UpdateDataMeans(mean);
		        	
			        //2. manage game related issues
			        timeStamp = Time.realtimeSinceStartup;
			        
			        for (int i = 0; i < nrFrequencies; i++){
			        	if(dataVectorCurr[i]*100.0f >= SUSTAIN_DATA_THRESHOLD){
							// Deltas accumulate per band. At 0.6 with samples 1 s apart, the band
							// scores on the third sample and restarts from zero; any sample below
							// 0.5 resets it.
							timeSustained[i] = timeSustained[i] + (timeStamp - lastTimeStamp);
							if(timeSustained[i] >= SUSTAIN_TIME_THRESHOLD){
								frequenciesScores[i] ++;
								timeSustained[i] = 0.0f;
								buoyScript3.UpdateScore(frequenciesScores);
							}
						}
						else{ 
							timeSustained[i] = 0.0f;
						}
			     	}
			        // Updated only on frames that processed data, so connected frames without new
			        // data are included in the next delta.
			        lastTimeStamp = timeStamp;
				}
			}
			else{
				lastTimeStamp = Time.realtimeSinceStartup;	// no data: the time without it sustains nothing
				if(lastConnectStatus != currentConnectStatus){
					buoyModel.transform.parent.BroadcastMessage("UpdateGameMode", 1);
	        		lastConnectStatus = currentConnectStatus;
            	}
			}
		}
		
		private void SmoothValues(float[] newValues){
			for(int i = 0; i < 5; i++){
				// The oldest sample's share leaves and the new one's share enters, keeping the
				// mean over the last 100 samples without summing the row.
				mean[i] = mean[i] - smoothBuffer[i, topIndex[i]]/smoothBufferLength;
				smoothBuffer[i, topIndex[i]] = newValues[i];
				mean[i] = mean[i] + newValues[i]/smoothBufferLength;				
				// Wraps from 99 back to 0, overwriting the oldest sample next time.
				topIndex[i] = (topIndex[i] + 1) % smoothBufferLength;
			}
		}
}
