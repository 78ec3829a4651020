/*
 * Drives the mind-data dolphin game. Once a difficulty is picked in OnGUI, Update reads attention,
 * meditation and joy on each fresh sample and smooths them into 16-sample running means. It then
 * reports halo candidates to the buoy script, passes the means to the second dolphin and times how
 * long each value stays above the threshold. Awake repositions scene objects, and Start then
 * caches the components, zones and the three dolphins that Update and OnGUI rely on. Connection
 * changes are broadcast to the buoys as game mode 1 or 2, and the buoy pushing routine sets
 * isPushingBuoy while a dolphin pushes one.
 */
using UnityEngine;

public class ManageDolphins3O1 : MonoBehaviour {

	/// <summary>
	/// Running means of the three values, kept in step with smoothBuffer by SmoothValues; these
	/// means, not the raw values, are what the dolphin receives.
	/// </summary>
	private float[] means = new float[nrFrequencies]{0.0f, 0.0f, 0.0f};
	/// <summary>
	/// All-zero means, handed to the dolphin outside superscore mode while no buoy is being pushed.
	/// </summary>
	private float[] zero_means = new float[nrFrequencies];
	public const int nrFrequencies = 3;
	private Transform mainObject;
	private MainD mainScript;
	private float[] dataVectorPrev;
	private float[] dataVectorCurr;
	private float[] impulseVector;
	/// <summary>
	/// Per-dolphin thresholds. Only the first nrFrequencies entries are read, and picking a
	/// difficulty overwrites them with SUSTAIN_DATA_THRESHOLD.
	/// </summary>
	private float[] dolphinDataThresholds;
	private DolphinsAppsLibrary dolphinAppsLibrary;
	private ApplicationManager applicationManagerScript;
	private Transform dolphinNew;
	private Transform currentUpdatedDolphin;
	private DolphinAnimatingGame3O1[] dolphinScriptVector;
	private DolphinAnimatingGame3O1 dolphinScript;
	
	public Transform playZones;
	public Transform baseZones;
	public Transform oceanCenter;
	public GameObject buoyModel;
	
	private Transform[] playZonesVect;
	private Transform[] baseZonesVect;	
	private Transform underTheCameraPoint1;
	private Transform underTheCameraPoint2;
	private SelectCameraMode selectCameraModeScript;
	/// <summary>
	/// Starts true, so the first connected sample broadcasts nothing, while the first loss of
	/// connection broadcasts mode 1.
	/// </summary>
	private bool lastConnectStatus = true;
	private bool currentConnectStatus;
	private BuoyScript3O1 buoyScript3O1;
	private const int smoothBufferLength = 16;
	private GUISkin startRecButtonSkin;
	/// <summary>
	/// Set and cleared by the buoy pushing routine in targetscript3O1. Outside superscore mode it
	/// decides whether the dolphin gets real means or zeros.
	/// </summary>
	public bool isPushingBuoy;
	
	/// <summary>
	/// Ring buffer of the last 16 raw samples per value; topIndex holds the slot that the next
	/// sample overwrites.
	/// </summary>
	private float[,] smoothBuffer = new float[nrFrequencies, smoothBufferLength];
	private int[] topIndex = new int[] {15,15,15};
	
	/// <summary>
	/// Level a sample must pass for halos and sustain timing; OnGUI sets it to 0.3, 0.5 or 0.75.
	/// </summary>
	private float SUSTAIN_DATA_THRESHOLD = 0.5f;
	/// <summary>
	/// Seconds a value must stay at or above the threshold to earn one score point.
	/// </summary>
	private const float SUSTAIN_TIME_THRESHOLD = 3.0f;
    /// <summary>
    /// Gates the difficulty menu in OnGUI. Update waits on the buoy script's copy instead, and the
    /// same button press sets both.
    /// </summary>
    public bool dificultyLevelChosed = false;
    private Texture2D dificultyLevelButtonTexture;

    /// <summary>
    /// Seconds each value has stayed at or above the threshold, reset on a drop or after scoring.
    /// </summary>
    float[] timeSustained = new float[nrFrequencies];
    float[] frequenciesScores = new float[nrFrequencies];
    float timeStamp;
    float lastTimeStamp;

    PRMessageHC prMessageHC;

    // Use this for initialization
    void Awake () {
		// Takes the zones, ocean center, buoy model and button skin from the library, so any
		// values set on the public fields in the inspector are replaced.
		dolphinAppsLibrary = GameObject.Find("MainObject").GetComponent<DolphinsAppsLibrary>();
		playZones = dolphinAppsLibrary.playZones;
		baseZones = dolphinAppsLibrary.baseZones;
		oceanCenter = dolphinAppsLibrary.oceanCenter;
		buoyModel = dolphinAppsLibrary.buoyModel;
		startRecButtonSkin = dolphinAppsLibrary.startRecButtonSkin;
		SelectCameraMode scmScript = GameObject.Find("Main Camera").GetComponent<SelectCameraMode>();
		scmScript.cameraIndex = 4;
		// Shifts the ocean center 40 units toward negative z and places PlayZone2; Start later
		// hands both to the dolphins.
		oceanCenter.position += new Vector3(0,0,-40);
		Transform playZone = playZones.Find("PlayZone"+(2).ToString());
		playZone.transform.localPosition = new Vector3(-1,3,0);
	}
	void Start () {
		mainObject = GameObject.Find("MainObject").transform;
		mainScript = mainObject.GetComponent<MainD>();
		prMessageHC = mainObject.GetComponent<PRMessageHC> ();
		selectCameraModeScript = GameObject.Find("Main Camera").transform.GetComponent<SelectCameraMode>();
		buoyScript3O1 = GameObject.Find("Buoys").transform.GetComponent<BuoyScript3O1>();
		
		dataVectorPrev = new float[nrFrequencies];
		dataVectorCurr = new float[nrFrequencies];
		impulseVector = new float[nrFrequencies];
		dolphinScriptVector = new DolphinAnimatingGame3O1[nrFrequencies];
		
		dolphinDataThresholds = new float[] {0.5f, 0.5f, 0.5f, 0.5f, 0.5f};

		for(int indFrequencies = 0; indFrequencies < nrFrequencies; indFrequencies++) {
			dataVectorPrev[indFrequencies] = 0.0f;
			impulseVector[indFrequencies] = 0.0f;
		}
		
		underTheCameraPoint1 = GameObject.Find("UnderTheCameraPoint1").transform;
		underTheCameraPoint2 = GameObject.Find("UnderTheCameraPoint2").transform;
		
		// Both points go to the same spot, 3 units below and 12 units along world z from the
		// camera.
		underTheCameraPoint1.position = Camera.main.transform.position + new Vector3(0.0f, -3.0f, 12.0f);
		underTheCameraPoint2.position = Camera.main.transform.position + new Vector3(0.0f, -3.0f, 12.0f);
		
		playZonesVect = new Transform[nrFrequencies];
		baseZonesVect = new Transform[nrFrequencies];
		for(int indFrequencies = 0; indFrequencies < nrFrequencies; indFrequencies++) {
			playZonesVect[indFrequencies] = playZones.Find("PlayZone"+(indFrequencies+1).ToString());
			baseZonesVect[indFrequencies] = baseZones.Find("BaseZone"+(indFrequencies+1).ToString());
		}
		
		// Binds dolphin@swim1 to 3 in order to the PlayZone and BaseZone with the same number and
		// to the threshold at the same index.
		for(int indDolphins = 0; indDolphins < nrFrequencies; indDolphins++) {
			currentUpdatedDolphin = GameObject.Find("dolphin@swim"+(indDolphins+1).ToString()).transform;
			dolphinScriptVector[indDolphins] = currentUpdatedDolphin.GetComponent<DolphinAnimatingGame3O1>();
			dolphinScriptVector[indDolphins].SetOceanCenterTransform(oceanCenter);
			dolphinScriptVector[indDolphins].SetDataThreshold(dolphinDataThresholds[indDolphins]);
			dolphinScriptVector[indDolphins].SetBaseZone(baseZonesVect[indDolphins]);
			dolphinScriptVector[indDolphins].SetPlayZone(playZonesVect[indDolphins]);
			dolphinScriptVector[indDolphins].SetUnderTheCameraPoints(underTheCameraPoint1, underTheCameraPoint2);
		}
		// Only the second dolphin is activated and followed by the camera; Update likewise feeds
		// means only to index 1.
		dolphinScriptVector[1].SetActiveOn();
		dolphinNew = GameObject.Find("dolphin@swim2").transform;
		selectCameraModeScript.SetCurrentDolphin(dolphinNew);

	    // Starting point for sustain timing; Update keeps moving it forward until data flows.
	    lastTimeStamp = Time.realtimeSinceStartup;

		// Disabling the component stops Unity calling Update and OnGUI outside the superscore
		// build, though the rest of Start still runs.
		if (ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.superscore) {
			enabled = false;
		}

		applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
		startRecButtonSkin.font = applicationManagerScript.normalFont;
		startRecButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
	}

    // Update is called once per frame
    void Update() {
        if (buoyScript3O1.dificultyLevelChosed)
        {
            // Counts as connected only when the headset reports CONNECTED and the poor-signal
            // value is below its threshold.
            currentConnectStatus = (mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED && mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD);

            if (currentConnectStatus)
            {
                // Acts only on a new sample. Connected frames without one leave lastTimeStamp
                // alone, so the whole gap is added at the next sample.
                if (mainScript.mindsetConnection.Data.GetDataValuesStatus() == mainScript.mindsetConnection.Data.DATA_CHANGED)
                {
                    if (lastConnectStatus != currentConnectStatus)
                    {
                        // Regaining connection tells the buoys, and everything under their parent,
                        // to switch to mode 2, the only mode in which a buoy reacts to the
                        // dolphin.
                        buoyModel.transform.parent.BroadcastMessage("UpdateGameMode", 2);
                        lastConnectStatus = currentConnectStatus;
                    }
                    mainScript.mindsetConnection.Data.SetDataValuesReaded();

                    dataVectorCurr[0] = mainScript.mindsetConnection.Data.GetDataAttention();
                    dataVectorCurr[1] = mainScript.mindsetConnection.Data.GetDataMeditation();
                    dataVectorCurr[2] = mainScript.mindsetConnection.Data.GetDataJoy();

                    // Updates means from the raw values. dataVectorCurr itself stays raw, so the
                    // halo and sustain checks below use unsmoothed data.
                    SmoothValues(dataVectorCurr);
                    bool[] computedHaloCandidates = new bool[nrFrequencies];
                    for (int indFrequencies = 0; indFrequencies < nrFrequencies; indFrequencies++)
                    {
                        // Strictly above here, while sustain timing below uses at-or-above, so a
                        // value exactly at the threshold is timed but shows no halo.
                        if (dataVectorCurr[indFrequencies] > SUSTAIN_DATA_THRESHOLD)
                        {
                            computedHaloCandidates[indFrequencies] = true;
                        }
                        else
                        {
                            computedHaloCandidates[indFrequencies] = false;
                        }
                    }
                    buoyScript3O1.DisplayHaloCandidates(computedHaloCandidates[0],
                                                        computedHaloCandidates[1],
                                                        computedHaloCandidates[2]);

                    prMessageHC.UpdateData (new float[5]{0.0f,0.0f,0.0f,0.0f,0.0f}, dataVectorCurr);

                    // In superscore mode the dolphin always gets the means and the current buoy
                    // index. Otherwise it gets them only while pushing a buoy, and zeros with
                    // index 0 in between.
                    if (buoyScript3O1.superscore)
                    {
                        dolphinScriptVector[1].UpdateDataMeans(means, buoyScript3O1.currentBuoyModelIndex);
                    }
                    else
                    {
                        if (isPushingBuoy == false)
                        {
                            dolphinScriptVector[1].UpdateDataMeans(zero_means, 0);
                        }
                        else
                        {
                            dolphinScriptVector[1].UpdateDataMeans(means, buoyScript3O1.currentBuoyModelIndex);
                        }
                    }

                    timeStamp = Time.realtimeSinceStartup;
                    // Example at medium (0.5): a value holding at 0.6 over 3 s of samples sums to
                    // 3.0, scores one point and restarts from 0. A dip to 0.4 at 2.9 s resets it
                    // with no point.
                    for (int indFrequencies = 0; indFrequencies < nrFrequencies; indFrequencies++)
                    {
                        if (dataVectorCurr[indFrequencies] >= SUSTAIN_DATA_THRESHOLD)
                        {
                            timeSustained[indFrequencies] += timeStamp - lastTimeStamp;
                            if (timeSustained[indFrequencies] >= SUSTAIN_TIME_THRESHOLD)
                            {
                                frequenciesScores[indFrequencies]++;
                                timeSustained[indFrequencies] = 0;
                            }
                        }
                        else
                        {
                            timeSustained[indFrequencies] = 0;
                        }
                    }
                    lastTimeStamp = timeStamp;
                }
            }
            else
            {
                lastTimeStamp = Time.realtimeSinceStartup; // no data: the time without it sustains nothing
                if (lastConnectStatus != currentConnectStatus)
                {
                    // Losing connection switches the buoys to mode 1, in which their collisions do
                    // nothing.
                    buoyModel.transform.parent.BroadcastMessage("UpdateGameMode", 1);
                    lastConnectStatus = currentConnectStatus;
                }
            }
        }
        else
        {
            lastTimeStamp = Time.realtimeSinceStartup; // nor does the time in the difficulty menu
        }
    }
	
	void OnGUI() {			
		// Depth 9 draws this menu behind GUI that uses smaller depth values.
		GUI.depth = 9;
		// The menu shows only until a difficulty is chosen, and only while the signal is good
		// enough.
		if(!dificultyLevelChosed && mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD) {
			GUI.skin = startRecButtonSkin;
			float buttonSize = 100;
			float spaceBetween = 20;
			GUI.skin.GetStyle("Label").fontSize = 18;
			
			// Three 100-pixel buttons are stacked around the screen center 20 pixels apart, with
			// the 30-pixel label 20 pixels above the top one. On a 1080-pixel-high view the
			// buttons start at y 370, 490 and 610 and the label at 320.
			GUI.Label(new Rect(Camera.main.pixelWidth/2-200,Camera.main.pixelHeight/2-1.5f*buttonSize-2*spaceBetween-30, 400, 30),  Translation.getTr("dolphin_game.choose_difficulty"));
				
			GUI.skin.GetStyle("Button").fontSize = 18;
			if(GUI.Button(new Rect(Camera.main.pixelWidth/2-0.5f*buttonSize, Camera.main.pixelHeight/2-1.5f*buttonSize-spaceBetween, buttonSize, buttonSize), new GUIContent(Translation.getTr("dolphin_game.easy")))) {
				// Each button sets the threshold and raises both chosen flags so Update starts
				// processing. It also stores the level name on the buoy script and pushes the
				// threshold to all three dolphins.
				SUSTAIN_DATA_THRESHOLD = 0.3f;
				dificultyLevelChosed = true;
				buoyScript3O1.dificultyLevelChosed = true;
				buoyScript3O1.currentDifficultyLevel = Translation.getTr("dolphin_game.easy");
				for(int indDolphins = 0; indDolphins < nrFrequencies; indDolphins++) {
					dolphinDataThresholds[indDolphins] = SUSTAIN_DATA_THRESHOLD;
					dolphinScriptVector[indDolphins].SetDataThreshold(dolphinDataThresholds[indDolphins]);
				}
			}
			
			if(GUI.Button(new Rect(Camera.main.pixelWidth/2-0.5f*buttonSize, Camera.main.pixelHeight/2-0.5f*buttonSize, buttonSize, buttonSize), new GUIContent(Translation.getTr("dolphin_game.medium")))) {
				SUSTAIN_DATA_THRESHOLD = 0.5f;
				dificultyLevelChosed = true;
				buoyScript3O1.dificultyLevelChosed = true;
				buoyScript3O1.currentDifficultyLevel = Translation.getTr("dolphin_game.medium");
				for(int indDolphins = 0; indDolphins < nrFrequencies; indDolphins++) {
					dolphinDataThresholds[indDolphins] = SUSTAIN_DATA_THRESHOLD;
					dolphinScriptVector[indDolphins].SetDataThreshold(dolphinDataThresholds[indDolphins]);
				}
			}
			
			if(GUI.Button(new Rect(Camera.main.pixelWidth/2-0.5f*buttonSize, Camera.main.pixelHeight/2+0.5f*buttonSize+spaceBetween, buttonSize, buttonSize), new GUIContent(Translation.getTr("dolphin_game.hard")))) {
				SUSTAIN_DATA_THRESHOLD = 0.75f;
				dificultyLevelChosed = true;
				buoyScript3O1.dificultyLevelChosed = true;
				buoyScript3O1.currentDifficultyLevel = Translation.getTr("dolphin_game.hard");
				for(int indDolphins = 0; indDolphins < nrFrequencies; indDolphins++) {
					dolphinDataThresholds[indDolphins] = SUSTAIN_DATA_THRESHOLD;
					dolphinScriptVector[indDolphins].SetDataThreshold(dolphinDataThresholds[indDolphins]);
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps a sliding mean over the last 16 samples in constant time: the sample about to be
	/// overwritten is subtracted, the new one added, each divided by 16. Example: with 16 zeros
	/// buffered, a new 0.8 lifts the mean from 0 to 0.05; after 16 samples of 0.8 it is 0.8.
	/// newValues must not be longer than nrFrequencies.
	/// </summary>
	void SmoothValues(float [] newValues) {
		for(int indTypes = 0; indTypes < newValues.Length; indTypes++)	{
			means[indTypes] -= smoothBuffer[indTypes, topIndex[indTypes]]/smoothBufferLength;
			smoothBuffer[indTypes, topIndex[indTypes]] = newValues[indTypes];
			means[indTypes] += newValues[indTypes]/smoothBufferLength;
			// Advances the slot so the oldest sample is the next one replaced; 15 wraps to 0.
			topIndex[indTypes] = (topIndex[indTypes] + 1)%smoothBufferLength;
		}
	}

	public void UpdateResolution() {
	}
}
