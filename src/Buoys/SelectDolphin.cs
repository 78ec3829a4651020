//////////// SelectDolphin.cs //////////////
#region StandardUnity Header
//
// Script description: This script is needed for the dolphin inhabitants of the sea scene and some of it's methods are responsible for:
//	1. detection of the players keyboard requests to bring a different dolphin to focus by calling SelectCameraMode.cs (and Main Camera methods).
//	2. forwarding the headset data to the dolphins, the log and the frequency meters.
//
//////////////////////////
#endregion

using UnityEngine;

using System;


/// <summary>
/// Runs the dolphin scene each frame. It picks the dolphin in focus from bracket keys, number keys
/// or a mouse click on a dolphin, moves the active flag from the old dolphin to the new one and
/// passes the new one to the camera script. When the headset connection reports fresh data, it
/// sends the weighted values to the log, to the message component and to each dolphin by index; the
/// no-headset build feeds random values instead. OnGUI draws five read-only frequency meters with
/// colored labels from the latest data vector, laid out by UpdateResolution. Start must run first,
/// because it fills every array and reference the other methods use.
/// </summary>
public class SelectDolphin : MonoBehaviour {
	
	#region public variables

	public Ray testRay;
    public RaycastHit hit;
    public RaycastHit hitNull;


    /// <summary>
    /// Zero-based index of the dolphin in focus. Dolphin objects are named with index plus one, so
    /// index 0 is "dolphin@swim1".
    /// </summary>
    public int newDolphinNumber;
	/// <summary>
	/// Pending step from the bracket keys (+1 or -1). It is held while '.' or ',' is down and
	/// cleared once applied in Update.
	/// </summary>
	public int keyFlag;

    /// <summary>
    /// Set in Start from the main script's frequency count. It sizes every per-dolphin array: one
    /// dolphin per frequency value.
    /// </summary>
    public int nrDolphins;

    public Transform playZones;
    public Transform baseZones;

    public Transform oceanCenter;

    /// <summary>
    /// Gates all meter and label drawing in OnGUI.
    /// </summary>
    public bool isVisible = true;

    public GUISkin defaultSkin;

    #endregion
	
	
	#region private variables

    // Colors of respective Frequency Circles
    Color[] FrequencyAssociatedColors = new Color[5];
	
	Transform mainObject;
	private MainD mainScript;
	
	private float[] dataVectorPrev;
    private float[] dataVectorCurr;
	private float[] AlgorithmsVectorCurr;
	private float[] impulseVector;
	/// <summary>
	/// One threshold per dolphin, handed to each dolphin in Start; the array is fixed at five
	/// entries.
	/// </summary>
	private float[] dolphinDataThresholds;
	
	private Transform dolphinNew;
	private Transform dolphinOld;
	private Transform currentUpdatedDolphin;
	
	private Transform[] dolphinsVect;
	private DolphinAnimating[] dolphinScriptVector;
	private DolphinAnimating dolphinScript;
	private Transform[] playZonesVect;
	private Transform[] baseZonesVect;
	
	SelectCameraMode selectCameraModeScript;
	CollectAndSendDataD collectAndSendDataD;
	PRMessageHC prMessageHC;

    GUIDisplayD guiDisplayDScript;


	private Camera CameraBubble;
	#endregion
	
	
	#region flags
	private bool resolutionChanged;
	/// <summary>
	/// Counts OnGUI passes since a layout change; see the resolution block in OnGUI.
	/// </summary>
	private int resolutionChangedContor;
    /// <summary>
    /// Recomputed at the end of every Update. It decides whether Distance2Alpha and
    /// Distance2MeterFill return a distance-based value or just minimumAlphaValue.
    /// </summary>
    private bool fadeEffectActive = false;
	/// <summary>
	/// Cleared by DisableUserInput; no shown code sets it back to true.
	/// </summary>
	private bool userInputEnabled = true;
	#endregion



    // Frequency Meters:
    // -----------------
    Rect DeltaRect, ThetaRect, AlphaRect, BetaRect, GammaRect;

    GUIContent DeltaGUIContent, ThetaGUIContent, AlphaGUIContent, BetaGUIContent, GammaGUIContent;

    GUIStyle DeltaGUIStyle, ThetaGUIStyle, AlphaGUIStyle, BetaGUIStyle, GammaGUIStyle;

    Rect DeltaMeterRect, ThetaMeterRect, AlphaMeterRect, BetaMeterRect, GammaMeterRect;

    GUIStyle frequencyMeterStyle;

    public GUISkin attentionScrollbarSkin;

    Color tempColor;

    /// <summary>
    /// Lower clamp bound for both distance helpers, and their return value while the fade is
    /// inactive.
    /// </summary>
    float minimumAlphaValue = 0.0f;

    float timeOffsetDelta, timeOffsetTheta, timeOffsetAlpha, timeOffsetBeta, timeOffsetGamma;

    /// <summary>
    /// Frame counter that paces simulated data in the no-headset build.
    /// </summary>
    int simulatedMindsetDataChanged = 0;


    float[] simulatedArray;
    /// <summary>
    /// Static, so every instance of this component draws from the same generator.
    /// </summary>
    static System.Random simulatedRandomSource;

    /// <summary>
    /// In simulated data, a dolphin whose entry is false always gets 0 instead of a random value.
    /// </summary>
    public bool[] soundActiveDolphin;




	#region MonoBehavior

    void Start()
    {
        // Calculated once for each start
        // ------------------------------
        FrequencyAssociatedColors[0] = new Color(0.30f, 0.30f, 0.99f, 1.00f);
        // The color index order matches the labels drawn in OnGUI: 0 Delta, 1 Theta, 2 Alpha, 3
        // Beta, 4 Gamma.
        FrequencyAssociatedColors[1] = new Color(0.99f, 0.99f, 0.99f, 1f);
        FrequencyAssociatedColors[2] = new Color(0.99f, 0.99f, 0.00f, 1f);
        FrequencyAssociatedColors[3] = new Color(0.00f, 0.99f, 0.00f, 1f);
        FrequencyAssociatedColors[4] = new Color(0.99f, 0.20f, 0.10f, 1f);


        // Find referenced objects in the scene
        // ------------------------------------
        mainObject = GameObject.Find("MainObject").transform;
		mainScript = mainObject.GetComponent<MainD>();

        collectAndSendDataD = mainObject.GetComponent<CollectAndSendDataD>();
		prMessageHC = mainObject.GetComponent<PRMessageHC>();
        guiDisplayDScript = mainObject.GetComponent<GUIDisplayD>();
		
		// Scene lookups by exact object name. If an object is missing, the member access on the
		// null result throws and the rest of Start is skipped.
		selectCameraModeScript = GameObject.Find("Main Camera").transform.GetComponent<SelectCameraMode>();

        CameraBubble = GameObject.Find("CameraBubble").GetComponent<Camera>();


        nrDolphins = mainScript.NUMBER_OF_FREQUENCIES;


        // Allocation of variables associated with the Mindset Data Vector (5 frequency values) and with the Mindset Algorithms Vector (10 values)
        dataVectorPrev = new float[nrDolphins];
        dataVectorCurr = new float[nrDolphins];
        impulseVector = new float[nrDolphins];
        dolphinScriptVector = new DolphinAnimating[nrDolphins];
        // Placeholder only; the array returned by GetAdditionalLogData replaces it when data
        // arrives.
        AlgorithmsVectorCurr = new float[10]; 
        
        
        dolphinDataThresholds = new float[5]{0.5f,
											0.5f,
											0.5f,
											0.5f,
											0.5f};

		// Initialize the data vectors and impulse vector
		for (int i = 0; i < nrDolphins; i=i+1)
	    {
	        // dataVectorCurr is left at its default zeros, so OnGUI shows empty meters until the
	        // first data arrives.
	        dataVectorPrev[i] = 0.0f;
	        impulseVector[i] = 0.0f;
	    }



		playZonesVect = new Transform[nrDolphins];
		baseZonesVect = new Transform[nrDolphins];
		
		for (int i = 0; i < nrDolphins; i++)
		{
			// Zones are child objects named PlayZone1..N and BaseZone1..N; child i+1 belongs to
			// the dolphin at index i.
			playZonesVect[i] = playZones.Find("PlayZone"+(i+1).ToString());
			baseZonesVect[i] = baseZones.Find("BaseZone"+(i+1).ToString());
		}

		
		// Initialize the vector that contains the references to the dolphin objects
		dolphinsVect = new Transform[nrDolphins];
		
	    for (int i = 0; i < nrDolphins; i=i+1)
		{
			// Dolphins are found by the names dolphin@swim1..N. Each one is given the ocean
			// center, its own threshold, and the base and play zone with the same index.
			currentUpdatedDolphin = GameObject.Find("dolphin@swim"+(i+1).ToString()).transform;
			dolphinScriptVector[i] = currentUpdatedDolphin.GetComponent<DolphinAnimating>();
			
			dolphinScriptVector[i].SetOceanCenterTransform(oceanCenter);
			dolphinScriptVector[i].SetDataThreshold(dolphinDataThresholds[i]);
			
			dolphinScriptVector[i].SetBaseZone(baseZonesVect[i]);
			dolphinScriptVector[i].SetPlayZone(playZonesVect[i]);
		    dolphinsVect[i] = currentUpdatedDolphin;
		}
		
		// Initial one dolphin legacy and active functions on:
		dolphinScriptVector[0].SetActiveOn();

        // Starting focus is dolphin 1, which matches the default newDolphinNumber of 0, so the
        // first Update sees no change.
        dolphinNew = GameObject.Find("dolphin@swim1").transform;
		selectCameraModeScript.SetCurrentDolphin(dolphinNew);



        // Provisional label column near the bottom-right corner. UpdateResolution replaces it when
        // a GUIDisplayD is present.
        DeltaRect = new Rect(0.99f * mainScript.ScreenWidth - 100, 0.99f * mainScript.ScreenHeight - 150, 100, 30);
        ThetaRect = new Rect(DeltaRect.x, DeltaRect.yMax, DeltaRect.width, DeltaRect.height);
        AlphaRect = new Rect(DeltaRect.x, ThetaRect.yMax, DeltaRect.width, DeltaRect.height);
        BetaRect = new Rect(DeltaRect.x, AlphaRect.yMax, DeltaRect.width, DeltaRect.height);
        GammaRect = new Rect(DeltaRect.x, BetaRect.yMax, DeltaRect.width, DeltaRect.height);

        DeltaGUIContent = new GUIContent(Translation.getTr("algorithm_name.delta"));
        ThetaGUIContent = new GUIContent(Translation.getTr("algorithm_name.theta"));
        AlphaGUIContent = new GUIContent(Translation.getTr("algorithm_name.alpha"));
        BetaGUIContent = new GUIContent(Translation.getTr("algorithm_name.beta"));
        GammaGUIContent = new GUIContent(Translation.getTr("algorithm_name.gamma"));
            

        simulatedArray = new float[nrDolphins];
        simulatedRandomSource = new System.Random();

        soundActiveDolphin = new bool[nrDolphins];
        // All five start as active, so simulated data gives every dolphin a random value.
        soundActiveDolphin[0] = true;
        soundActiveDolphin[1] = true;
        soundActiveDolphin[2] = true;
        soundActiveDolphin[3] = true;
        soundActiveDolphin[4] = true;


        // Using the projectWide set skin (for label text colors)
        defaultSkin.font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
        defaultSkin.GetStyle("Label").font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
        defaultSkin.GetStyle("Label").fontSize = 20;
        defaultSkin.GetStyle("Label").alignment = TextAnchor.MiddleLeft;
        // The Alpha style copies the shared Label style after its font, size and alignment are
        // set. The other four are cloned from Alpha, so all five labels are right-aligned.
        AlphaGUIStyle = new GUIStyle(defaultSkin.GetStyle("Label"));

        AlphaGUIStyle.alignment = TextAnchor.MiddleRight;

        BetaGUIStyle = new GUIStyle(AlphaGUIStyle);
        DeltaGUIStyle = new GUIStyle(AlphaGUIStyle);
        GammaGUIStyle = new GUIStyle(AlphaGUIStyle);
        ThetaGUIStyle = new GUIStyle(AlphaGUIStyle);


        frequencyMeterStyle = new GUIStyle(attentionScrollbarSkin.GetStyle("HorizontalScrollbar"));
    }
	
	
	void Update()
	{

		if (userInputEnabled)
        {
            // Snapshot taken before reading input, so a focus change made later in this frame can
            // be detected at the end.
            dolphinOld = dolphinNew;

            if (Input.GetKeyDown("]"))
            {
                keyFlag = 1;
            }

            if (Input.GetKeyDown("["))
            {
                keyFlag = -1;
            }

            // While '.' or ',' is held, a bracket step stays pending in keyFlag and is applied on
            // the first frame neither key is down.
            if (!(Input.GetKey(".") || Input.GetKey(",")))
            {
                // Example with 5 dolphins: index 4 plus 1 gives 5 % 5 = 0, wrapping forward to the
                // first dolphin.
                newDolphinNumber = (newDolphinNumber + keyFlag) % nrDolphins;
                keyFlag = 0;
            }

            // The C# remainder keeps the sign, so stepping back from 0 gives -1 % 5 = -1, which is
            // wrapped here to 4.
            if (newDolphinNumber < 0)
            {
                newDolphinNumber = nrDolphins - 1;
            }

            // Number keys set the index directly and override any bracket step from this frame.
            if (Input.GetKeyDown("1"))
            {
                newDolphinNumber = 0;
            }
            if (Input.GetKeyDown("2"))
            {
                newDolphinNumber = 1;
            }
            if (Input.GetKeyDown("3"))
            {
                newDolphinNumber = 2;
            }
            if (Input.GetKeyDown("4"))
            {
                newDolphinNumber = 3;
            }
            if (Input.GetKeyDown("5"))
            {
                newDolphinNumber = 4;
            }

            // The focus dolphin is re-resolved by name every frame from the current index.
            dolphinNew = GameObject.Find("dolphin@swim" + (newDolphinNumber + 1).ToString()).transform;

			

			// send a Raycast to check if the mouse click hit an object,and if that object is a dolphin object:
            if (Input.GetAxis("Fire1") == 1 | Input.GetAxis("Fire2") == 1)
            {
				// The ray is cast from CameraBubble through the mouse position, with a maximum
				// distance of 10000.
				testRay = CameraBubble.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(testRay, out hit, 10000))
				{
                    string hitTransformName = hit.transform.name;

                    if (hitTransformName.IndexOf("dolphin@swim") >= 0)
					{
                        dolphinNew = GameObject.Find(hitTransformName).transform;
                        // The index comes from the last character of the hit name. For example,
                        // "dolphin@swim3" gives 3 - 1 = 2, which keeps keyboard stepping in line
                        // with the clicked dolphin.
                        newDolphinNumber = int.Parse(hitTransformName[hitTransformName.Length - 1].ToString()) - 1;
					}
					
				}
			}
			
            // On a change, the old dolphin is switched off before the new one is switched on, then
            // the camera follows the new one.
            if (dolphinOld.name != dolphinNew.name)
            {
				
				dolphinScript = dolphinOld.GetComponent<DolphinAnimating>();
				
				dolphinScript.SetActiveOff();
				
				dolphinScript = dolphinNew.GetComponent<DolphinAnimating>();
				
				dolphinScript.SetActiveOn();
                

				selectCameraModeScript.SetCurrentDolphin(dolphinNew);
			}
        }


		// Runs only when connected and the data is flagged as changed. The flag is marked read
		// first, so the same values are not forwarded again on later frames.
		if (mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED
            && mainScript.mindsetConnection.Data.GetDataValuesStatus() == mainScript.mindsetConnection.Data.DATA_CHANGED)
		{
			mainScript.mindsetConnection.Data.SetDataValuesReaded();
			dataVectorCurr = mainScript.mindsetConnection.Data.GetWeightedDataValues();
			AlgorithmsVectorCurr = mainScript.mindsetConnection.Data.GetAdditionalLogData();
			
			collectAndSendDataD.UpdateLog(dataVectorCurr,AlgorithmsVectorCurr);
			// The message component gets the full weighted vector plus only the first three
			// additional values.
			prMessageHC.UpdateData(dataVectorCurr,new float[3]{AlgorithmsVectorCurr[0],AlgorithmsVectorCurr[1],AlgorithmsVectorCurr[2]});




			// Dolphin i receives frequency value i.
			for (int i = 0; i < nrDolphins; i=i+1)
	   		{
					dolphinScriptVector[i].UpdateData(dataVectorCurr[i]);
	   		}
		}
		

        // Simulated Mindset Data (if no access to real mindset data is available)
        if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET)
        {
            // The counter goes up by one per frame and fires when it passes 750, so new random
            // values arrive every 752 frames; the real rate depends on frame rate.
            if (simulatedMindsetDataChanged > 750)
            {
                dataVectorCurr = SimulatedMindsetValues();
                for (int i = 0; i < nrDolphins; i = i + 1)
                {
                    dolphinScriptVector[i].UpdateData(dataVectorCurr[i]);
                }
                simulatedMindsetDataChanged = 0;
            }
            else
                simulatedMindsetDataChanged++;
            
        }



        ////// Fading effect while headset not worn correctly: /////
        if (mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD && mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED)
            fadeEffectActive = true;
        else
            fadeEffectActive = false;

        // The no-headset build always forces the fade on, whatever the signal check above decided.
        if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET)
            fadeEffectActive = true;

	}
    ////////////////// End of Update //////////////////




    public float Distance2Alpha (Transform passedTrsf1, Transform passedTrsf2)
    {
        // Alpha falls linearly with distance: at 30 units it is 1 - 30/100 = 0.7, and at 100 units
        // or more it clamps to 0.
        if (fadeEffectActive)
            return Mathf.Clamp((1 - Vector3.Distance(passedTrsf1.position, passedTrsf2.position) / 100), minimumAlphaValue, 1.0f);
        else
            return minimumAlphaValue;
    }

    public float Distance2MeterFill(Transform passedTrsf1, Transform passedTrsf2)
    {
        // The value is capped at 0.8 and then scaled by 1.25, so the result tops out at 1.0. At 10
        // units, 0.9 is capped to 0.8 and gives 1.0; at 60 units, 0.4 gives 0.5.
        if (fadeEffectActive)
            return Mathf.Clamp((1 - Vector3.Distance(passedTrsf1.position, passedTrsf2.position) / 100), minimumAlphaValue, 0.80f) * 1.25f;
        else
            return minimumAlphaValue;
    }


    void OnGUI()
    {
        // Depth 3 draws this layer behind GUI that uses a lower depth value.
        GUI.depth = 3;
        
        GUI.skin = attentionScrollbarSkin;


        
        // Once UpdateResolution has run, layout is recomputed on eight OnGUI passes in a row. Each
        // call sets the flag again, and only the counter reaching 8 clears it. Until then the
        // meter rectangles keep their zero default size.
        if (resolutionChanged)
        {
			UpdateResolution();
            resolutionChangedContor++;

            if (resolutionChangedContor == 8)
            {
                resolutionChanged = false;
                resolutionChangedContor = 0;
            }
        }
		
		
		
		if (isVisible)
		{
	        
            tempColor = GUI.color;
            tempColor.a = 0.9f;
            GUI.color = tempColor;

            // Disabling the GUI turns the scrollbars into display-only meters the user cannot
            // drag.
            GUI.enabled = false;
            // A value of 0.5 gives a thumb position of 50.7 on a 0..100 bar with thumb size 100;
            // the extra 0.7 keeps zero from sitting exactly at the start.
            GUI.HorizontalScrollbar(DeltaMeterRect, 100, 100.0f * dataVectorCurr[0] + 0.7f, 0.0f, 100, frequencyMeterStyle);
	        GUI.HorizontalScrollbar(ThetaMeterRect, 100, 100.0f * dataVectorCurr[1] + 0.7f, 0.0f, 100, frequencyMeterStyle);
	        GUI.HorizontalScrollbar(AlphaMeterRect, 100, 100.0f * dataVectorCurr[2] + 0.7f, 0.0f, 100, frequencyMeterStyle);
	        GUI.HorizontalScrollbar(BetaMeterRect,  100, 100.0f * dataVectorCurr[3] + 0.7f, 0.0f, 100, frequencyMeterStyle);
	        GUI.HorizontalScrollbar(GammaMeterRect, 100, 100.0f * dataVectorCurr[4] + 0.7f, 0.0f, 100, frequencyMeterStyle);
            GUI.enabled = true;

            tempColor.a = 1.0f;
            GUI.color = tempColor;

            // Colors are set on each draw, so any later change to FrequencyAssociatedColors shows
            // up at once.
            DeltaGUIStyle.normal.textColor = FrequencyAssociatedColors[0];
            GUI.Label(DeltaRect, DeltaGUIContent, DeltaGUIStyle);

            ThetaGUIStyle.normal.textColor = FrequencyAssociatedColors[1];
            GUI.Label(ThetaRect, ThetaGUIContent, ThetaGUIStyle);

            AlphaGUIStyle.normal.textColor = FrequencyAssociatedColors[2];
            GUI.Label(AlphaRect, AlphaGUIContent, AlphaGUIStyle);

            BetaGUIStyle.normal.textColor = FrequencyAssociatedColors[3];
            GUI.Label(BetaRect, BetaGUIContent, BetaGUIStyle);

            GammaGUIStyle.normal.textColor = FrequencyAssociatedColors[4];
            GUI.Label(GammaRect, GammaGUIContent, GammaGUIStyle);

		}

    }
	
	#endregion
	
	
	#region methoden
	
    

    /// <summary>
    /// Refills and returns the same array instance each time, so dataVectorCurr and simulatedArray
    /// end up sharing it.
    /// </summary>
    float[] SimulatedMindsetValues()
    {
        for (int i = 0; i < simulatedArray.Length; i++)
        {
            if (soundActiveDolphin[i] == true)
                simulatedArray[i] = (float)simulatedRandomSource.NextDouble();
            else
                simulatedArray[i] = 0;
                
        }

        return simulatedArray;

    }


    /// <summary>
    /// Stops keyboard and mouse focus changes and switches every dolphin inactive. Headset data
    /// forwarding in Update keeps running.
    /// </summary>
    public void DisableUserInput()
    {
        userInputEnabled = false;
        for (int i = 0; i < nrDolphins; i = i + 1)
        {
            dolphinScriptVector[i].SetActiveOff();
        }
    }



    /// <summary>
    /// Stacks the five meters upward from the bottom of the camera view. With a bar height of 20,
    /// heightSum is 22; on a 1000-pixel view, Delta starts at 990 - 110 - 5 = 875 and Theta at 897,
    /// and Gamma ends at 983.
    /// </summary>
    public void UpdateResolution()
	{
        if (guiDisplayDScript != null)
        {
            float separationSpace = 2;
            float heightSum = guiDisplayDScript.attentionScrollbarRect.height + separationSpace;

            DeltaMeterRect = new Rect(guiDisplayDScript.attentionGUIObjectPoint.x, 0.99f * Camera.main.pixelHeight - heightSum * 5 - 5.0f,
                                        guiDisplayDScript.attentionScrollbarRect.width, guiDisplayDScript.attentionScrollbarRect.height);
            ThetaMeterRect = new Rect(DeltaMeterRect.x, DeltaMeterRect.yMax + separationSpace, DeltaMeterRect.width, DeltaMeterRect.height);
            AlphaMeterRect = new Rect(DeltaMeterRect.x, ThetaMeterRect.yMax + separationSpace, DeltaMeterRect.width, DeltaMeterRect.height);
            BetaMeterRect = new Rect(DeltaMeterRect.x, AlphaMeterRect.yMax + separationSpace, DeltaMeterRect.width, DeltaMeterRect.height);
            GammaMeterRect = new Rect(DeltaMeterRect.x, BetaMeterRect.yMax + separationSpace, DeltaMeterRect.width, DeltaMeterRect.height);


            float separationFromMeters = 10;
            // Each label shares its meter's position but is 10 pixels narrower, so the
            // right-aligned text ends 10 pixels before the meter's right edge.
            DeltaRect = new Rect(DeltaMeterRect.x, DeltaMeterRect.y, DeltaMeterRect.width - separationFromMeters, DeltaMeterRect.height);
            ThetaRect = new Rect(ThetaMeterRect.x, ThetaMeterRect.y, ThetaMeterRect.width - separationFromMeters, ThetaMeterRect.height);
            AlphaRect = new Rect(AlphaMeterRect.x, AlphaMeterRect.y, AlphaMeterRect.width - separationFromMeters, AlphaMeterRect.height);
            BetaRect = new Rect(BetaMeterRect.x, BetaMeterRect.y, BetaMeterRect.width - separationFromMeters, BetaMeterRect.height);
            GammaRect = new Rect(GammaMeterRect.x, GammaMeterRect.y, GammaMeterRect.width - separationFromMeters, GammaMeterRect.height);

        }

		// Set even when GUIDisplayD is absent, so OnGUI still runs its eight-pass recompute.
		resolutionChanged = true;
	}
	
	#endregion


}
