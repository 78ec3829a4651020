/*
 * Steers one dolphin through a Dolphins.Dolphin scenarios object, using values pushed in by other
 * scripts: zones, threshold, ocean centre, band means and buoy targets. Each frame it sends the
 * ocean centre once, and sends the zones again after either is set. While the headset is connected
 * with a good signal, an active dolphin with a key held goes to free ride. Otherwise it swims to
 * the target of the strongest band when that band's mean beats the threshold, and returns to base
 * when it does not. SetOceanCenterTransform must be called before the first Update, because
 * oceanCenter is read there.
 */
using UnityEngine;

public class DolphinAnimatingGame3 : MonoBehaviour
	{
	/*
	 * 	External References
	 * 
	 */
	
			private Transform mainObject;
			private Main mainScript;
		
			private float[] dataVectorPrev;  
			private float[] dataVectorCurr;
			private float[] impulseVector;

		
			private Dolphins.Dolphin thisDolphin;
			private Transform thisDolphinPlayZone;
			private Transform thisDolphinBaseZone;
			
			private Transform oceanCenter;
			
			private float mean;
			private int indexMean;
			private Transform lastTraget;
			
			private bool thisDolphinActive;
			private float thisDolphinDataThreshold;
			
			private bool oceanCenterFlag;
		    private bool setPlayZoneFlag = true;
		    private bool setBaseZoneFlag = true;
			
			private Transform buoyModel;
		
			/// <summary>
			/// Indexed by band: currentTargets[i] is the buoy chosen for the band with index i.
			/// </summary>
			private Transform[] currentTargets = new Transform[5];
		
		
		private bool dolphinAction = true;
	
	
		void Start ()
		{
			mainObject = GameObject.Find("MainObject").transform;
			mainScript = mainObject.GetComponent<Main>();
			
			buoyModel = GameObject.Find("BuoyModel").transform;
			
			thisDolphin = new Dolphins.Dolphin(transform);

		}
		
		void Update ()
		{		
			if(!oceanCenterFlag){
				thisDolphin.scenarios.SetOceanCenterPosition(oceanCenter.position);
				oceanCenterFlag = true;
			}
				
			
			// Both flags start true, so the zones are sent on the first frame and again after each
			// SetPlayZone or SetBaseZone call.
			if (setPlayZoneFlag || setBaseZoneFlag) {
			  	thisDolphin.scenarios.SetDolphinZones(thisDolphinPlayZone, thisDolphinBaseZone);
			    setPlayZoneFlag = false;
			    setBaseZoneFlag = false;
			}
			
			
			if(mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED && mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD){

				// mean holds the largest band mean, so the dolphin acts when any band exceeds the
				// threshold.
				dolphinAction = mean > thisDolphinDataThreshold;
				
				// Short-circuiting calls FreeRide only for an active dolphin with a key held. If
				// it returns false, control falls through to the target logic.
				if(thisDolphinActive && Input.anyKey && thisDolphin.scenarios.FreeRide(Input.GetAxis("Vertical") , Input.GetAxis("Horizontal") , Input.anyKey , KeyCode.Joystick1Button0)){
				}	
				else {
					if(dolphinAction){
					print("Go Target " + transform.name);
						// The buoys are told only when the target changes, not on every frame.
						if(currentTargets[indexMean] != lastTraget){
							buoyModel.parent.BroadcastMessage("UpdateCurrentTarget", currentTargets[indexMean]);
							lastTraget = currentTargets[indexMean];
						}
					print("current target "+currentTargets[indexMean].name);
						thisDolphin.scenarios.GoTarget(1, currentTargets[indexMean], 0);
					}
					else{
						thisDolphin.scenarios.GoBack(1);
					}
				}
			}
			else {
				if(thisDolphinActive && Input.anyKey && thisDolphin.scenarios.FreeRide(Input.GetAxis("Vertical") , Input.GetAxis("Horizontal") , Input.anyKey , KeyCode.Joystick1Button0)){	
				}
				else {
					thisDolphin.scenarios.GoBack(1);
				}
			}
		}
		
		
		

		
		
		
		public void SetActiveOn(){
			thisDolphinActive = true;
		}
		public void SetActiveOff(){
			thisDolphinActive = false;
		}
		
		public void SetDataThreshold(float thresholdValue){
			thisDolphinDataThreshold = thresholdValue;
		}
		
		public void SetPlayZone(Transform passedPlayZone){
			setPlayZoneFlag = true;
			thisDolphinPlayZone = passedPlayZone;
		}
		
		public void SetBaseZone(Transform passedBaseZone){
			setBaseZoneFlag = true;
			thisDolphinBaseZone = passedBaseZone;
		}
		
		public void SetOceanCenterTransform(Transform passedOceanCenter){
			oceanCenter = passedOceanCenter;
		}
		
		public void UpdateDataMeans(float[] passedMeans){
			// Uses the first five values; when two values tie for the maximum, the later index
			// wins. For example, {0.2, 0.7, 0.7, 0.1, 0.0} gives index 2.
			mean = Mathf.Max(passedMeans);
			for(int i =0; i<5; i++){
				if(passedMeans[i] == mean){
					indexMean = i;
				}
			}
		}
	
		public void UpdateDolphinTarget(Transform[] passedTargets){
			// Stores the caller's array reference, so later writes into that array by the sender
			// change the targets here.
			currentTargets = passedTargets;
			print("received targets+++++++++++++++++++++++++++++++++++++++++++++++++");
		}
	}	
