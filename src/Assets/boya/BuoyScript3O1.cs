/*
 * Runs one timed session of a game with three coloured objects, one per model, spawned at random
 * points around the ocean centre and handed to the dolphin script as targets. Update alternates
 * random-length breaks with 26-second prompt phases, respawns and scores destroyed objects, and
 * advances a session clock only while the poor-signal value stays under its threshold. OnGUI draws
 * the intro text, prompt, countdown, scores, the stop-and-save button and the end-of-session menu.
 * Both loops share state through remainingSessionTime (-11 once saved), superscore,
 * continuePlayOrSaveOption and dificultyLevelChosed, and ending a session appends a row to a
 * per-user high-score file shown by DisplayHighScore.
 */
using UnityEngine;
using System.Collections;
using System;

public class BuoyScript3O1 : MonoBehaviour {

	private DolphinsAppsLibrary				dolphinAppsLibrary;			// get reference in Awake to scriptLibrary
	
	private const float infoMessageNoFadeDisplayTime = 18f;

	private MainD							mainDScript;				// get reference to MainD script in Start
	private GUIDisplayD						guiDisplayD;
	private ApplicationManager				applicationManagerScript;
	
	/// <summary>
	/// Sizes the colour, prompt and target arrays; multiplied by numberOfModelSets it also sizes
	/// buoys, so with one set the game keeps three live objects, one per model.
	/// </summary>
	private const int						numberOfModels = 3;	// number of neurofeedback models
	private const int						numberOfModelSets = 1;
	private const int						highScoreTableLength = 10;
	
	/// <summary>
	/// ATTENTION_SCORE defaults to 0, with MEDITATION_SCORE 1 and JOY_SCORE 2; all three index
	/// three-element arrays (colours, prompts, associated objects) and are compared with model
	/// indices, so they must stay distinct values from 0 to 2.
	/// </summary>
	public int								ATTENTION_SCORE; 

	public GameObject[] buoysModels; 
	public GameObject[] algorithmsAssociatedObjects;			// 0 - attention colly, 1 - innerCalm colly, 2 - joy colly
	private GameObject buoy;

	public bool								forcePRMessageHC;

	private int								buoyIndex = 0;
	
	public Transform dolphin;
	public Transform dolphinHead;
	public Transform oceanCenter;
	
	private DolphinAnimatingGame3O1 		dolphinScript;

	/// <summary>
	/// Radius of the sphere around poolCenter inside which objects are spawned and respawned.
	/// </summary>
	private float							poolRadius = 10.0f;

	private Vector3							poolCenter = new Vector3(0.0f, 0.0f, 0.0f);

	/// <summary>
	/// One slot per model per set; a slot that turns null is refilled by Update with the same model
	/// and colour.
	/// </summary>
	private GameObject[]					buoys = new GameObject[numberOfModels * numberOfModelSets];
	/// <summary>
	/// One target per model, rebuilt by ComputeCurrentTargets and passed to the dolphin script
	/// whenever objects change.
	/// </summary>
	private Transform[]						dolphinCurrentTargets = new Transform[numberOfModels];

	/// <summary>
	/// Written by PushedBuoy from its caller's value.
	/// </summary>
	public int								algorithmShouldBeScored = -1;	// -1 no algorithm colly attempted to be pushed
	/// <summary>
	/// Set to the matched model index when Update handles a pushed mesh, and put back to -1 by
	/// ResetAlgorithmScored.
	/// </summary>
	public int								algorithmScored = -1;			// -1 no algorithm colly pushed

	public int								MEDITATION_SCORE = 1; 
	public int								JOY_SCORE = 2;	

	private Color							currentGameColor;
	private Mesh							duringTheBreaksDummyMesh;				// used to display black during the breaks between displaying different game mods
	private Mesh							currentGameBuoyModel;
	
	/// <summary>
	/// Length in seconds of a prompt phase; a prompt only starts while more than this plus one
	/// second of the session is left.
	/// </summary>
	private float							gameMeshTime = 26f;		
	/// <summary>
	/// Model prompted in the current phase; it also selects the prompt text and colour in OnGUI and
	/// which halo may light.
	/// </summary>
	public int								currentBuoyModelIndex = 0;

	private int 							gameMode = 1;

	private float							realTime;
	private float							gameSessionStartTime;
	/// <summary>
	/// Seconds left in the session; -11 marks a session that was stopped and saved, a value
	/// Update's expiry check skips so the end menu does not reopen.
	/// </summary>
	private float							remainingSessionTime;
	
	/// <summary>
	/// Start and length of the current break or prompt phase, both measured against realTime.
	/// </summary>
	private float							gameRandomStartTime;
	private float							gameRandomTime;

	/// <summary>
	/// Raised each time Continue extends an expired session, and saved as part of the high-score
	/// row.
	/// </summary>
	private int								gameSessionNumber = 1;
	private float							gameSessionTime = 180f;
	/// <summary>
	/// True during a prompt phase, false during breaks.
	/// </summary>
	public bool 							superscore = false;					//presence of game mode

	public bool 							dificultyLevelChosed = false;		// difficulty mode chosed, false - in replay menu
	public string							savedUsername = string.Empty;
	public bool								continuePlayOrSaveOption = false;
	/// <summary>
	/// Set once a session has been extended, which keeps the intro message from showing again.
	/// </summary>
	private bool							extendedSession = false;
	
	private string							highscoreVersionMark = "abc#";		// highscore version mark
	public string							currentDifficultyLevel = string.Empty;

	private float							totalScore = 0.0f;
	private float							deltaScore = 0.0f;
	private float							thetaScore = 0.0f;
	private float							attentionScore = 0.0f;
	private float							meditationScore = 0.0f;
	private float							joyScore = 0.0f;
	/// <summary>
	/// Points for the next matching hit outside a prompt phase; grows by one per hit and falls back
	/// to 1 on a miss.
	/// </summary>
	private float							currentScoringPoints = 1.0f;

	/* visible prompted variables */
	private int								attentionPrompted = 0;
	private int								meditationPrompted = 0;
	private int								joyPrompted = 0;
	private int								totalPrompted = 0;
	
	/// <summary>
	/// Set to 0 once the intro fade-out ends, which closes the intro window in OnGUI for the rest
	/// of the session.
	/// </summary>
	private float							infoMessageTotalDisplayTime = 28f;

	/// <summary>
	/// Last cumulative values passed to UpdateScore, so each call only adds the change since the
	/// previous call.
	/// </summary>
	private float[]							previousFrequencyScores = new float[3];
	private targetscript3O1					targetScript3O1Script;

	/// <summary>
	/// Mesh reported by PushedBuoy; Update handles it on its next run and clears it.
	/// </summary>
	private Mesh							buoyPushed;
	
	private GUISkin							startRecButtonSkin;	
	public GUISkin							buoyScriptSkin;

	private Color[]							FrequencyAssociatedColors = new Color[numberOfModels];

	private string[] 						highscoreTableHead = new string[6] { Translation.getTr("highscore.date_time"), Translation.getTr("highscore.number_of_sessions"), Translation.getTr("highscore.attention_points"), Translation.getTr("highscore.inner_calm_points"), Translation.getTr("highscore.joy_points"), Translation.getTr("highscore.total_points") };
 	/// <summary>
 	/// One width per heading in highscoreTableHead; both are passed together to HighScore.
 	/// </summary>
 	private int[] 							highscoreColumnsWidth = new int[6] { 19, 17, 15, 17, 11, 11 };

	/*etichete - start*/
	private GUIContent 						LabelCountDownTimerContent;
	private GUIContent						LabelTotalScoreContent;
	private GUIContent						LabelCurrentScoringPointsContent;
	
	private Rect							LabelCountDownTimerRect; 
	private Rect							currentColorSignRect;
	private Rect							LabelCurrentScoringPointsRect;
	private Rect							LabelTotalScoreRect;
	
	/*freq specific*/
	private GUIContent						LabelDeltaScoreContent;
	private GUIContent						LabelThetaScoreContent;
	private GUIContent						LabelAttentionScoreContent;
	private GUIContent						LabelMeditationScoreContent;
	private GUIContent						LabelJoyScoreContent;	
	
	/*etichete - end*/

	private Rect							LabelDeltaScoreRect;
	private Rect							LabelThetaScoreRect;
	private Rect							LabelAttentionScoreRect;
	private Rect							LabelMeditationScoreRect;
	private Rect							LabelJoyScoreRect;
	
	private Rect							promptMessageRect;
	private GUIStyle						promptMessageStyle = null;
	
	/*intro game message start */
	private string[] 						promptMessages = new string[3]; //define algorithm specific instructions
	private Vector2 						tempTextFieldSize;
	private Rect							infoLabelRect;
	private GUIContent 						infoLabelContent = new GUIContent();
	/// <summary>
	/// Opacity of the intro text, raised or lowered by 0.01 on each OnGUI call.
	/// </summary>
	private float							infoMessageAlphaValue = 0.0f;

	private Color							tempGUIElementColor = new Color();
	
	/*GUIBuoy - start */
	public Camera							GUIBuoyCamera;
	
	public GameObject[]						GUIBuoys;
	/// <summary>
	/// Screen position of the first GUI buoy in GUI coordinates (origin top-left); the countdown
	/// box is anchored to it.
	/// </summary>
	private Vector3							GUIBuoyGUIPosition;
	/// <summary>
	/// Gap between the countdown and the GUI buoy, 5% of the GUI buoy camera's height.
	/// </summary>
	private float 							GUIBuoyGUIScale;

	/*GUIBuoy - end */

	/* HighScore display var. start */
	private DisplayHighScore				displayHighScoreScript;
	/// <summary>
	/// Passed to DisplayHighScore; they stay 0 until UpdateResolution has run.
	/// </summary>
	private int 							highscoreWidth;
	private int 							highscoreHeight;
	
	public bool 							highscoreDone = false;
	/// <summary>
	/// Once true the countdown reads 00:00 and RequestExit goes to the main menu instead of the end
	/// menu.
	/// </summary>
	public bool 							showGameHighScore = false;
	
	/*options: start*/
 	private GUIStyle 						tableCellStyle = null;
 	private GUIStyle 						selectedTableCellStyle = null;
	private Rect							highScoreBackgroundRect;
	private Rect							okButtonRect;
	private Rect							highScoreTitleRect;

	/// <summary>
	/// High-score table layout, reset and scaled to the screen height in UpdateResolution.
	/// </summary>
	private float							cellRowHeight = 35f;
	private float							rankCellColumnWidth = 70f;
	private float							dateTimesCellColumnWidth = 240f;
	private float							nrSessionsCellColumnWidth = 140f;
	private float							scoresCellColumnWidth = 100f;

	private int								lineCnt;
	private int 							verticalOffset = 15;
	private int 							horizontalOffset = 15;
	
	private float								tempY;
	
	private string[] 						dateTimes = new string[11];
	// date and time from all saved scores (10) 
	// + 1 that will be added for the next score, that is pressumed to be bigger then all the rest
	private int[] 							scores = new int[11];
	
	/// <summary>
	/// 1×1 texture used as the background of the selected-row cell style.
	/// </summary>
	private Texture2D						selectedRowTexture;
	private Color							selectedRowColor;
	/*options: end*/
	/* HighScore display var. end */
	
	/*secure app var. start*/
	private Emulator_embeddedPlayerD			emulator_embeddedPlayerDScript;					// secured app tool allows window collapsing
	/// <summary>
	/// While true the session clock in Update is frozen; RequestExit sets it and every menu choice
	/// clears it.
	/// </summary>
	private bool								requestExit = false;
	/*secure app var. end*/
	
	/*upload resource vars*/
	private	int								updateResFlag = 0;
	
	public GUISkin 					uploadButtonSkin;

	private Rect							SendButtonRect;
	private Rect							SendButtonTooltipRect;
	private Rect							SendButtonRectAdapted;
	private GUIContent						SendButtonContent;
	private GUIContent						SendButtonTooltipContent;
	private GUIStyle						SendButtonStyle;
	private GUIStyle						SendButtonTooltipStyle;
	
	/// <summary>
	/// Set by HighScoreMenuReturn; makes OnGUI show the loading text next to the cursor.
	/// </summary>
	private bool							showLoadingTooltip;

	/// <summary>
	/// The stop-and-save button is drawn when this is true or when the mouse is over the button.
	/// </summary>
	public bool 									isVisible = true;

void Awake()
{	
	// Awake only copies references from the library on MainObject, so Start and later code can
	// rely on them being set.
	guiDisplayD = GameObject.Find("MainObject").GetComponent<GUIDisplayD>();
	
	dolphinAppsLibrary = GameObject.Find ("MainObject").GetComponent<DolphinsAppsLibrary>();
	// The following assignment replaces this array with the library's own, so both scripts refer
	// to the same array object.
	buoysModels = new GameObject[dolphinAppsLibrary.buoysModels.Length];
			
	buoysModels = dolphinAppsLibrary.buoysModels;
	algorithmsAssociatedObjects = new GameObject[dolphinAppsLibrary.algorithmsAssociatedObjects.Length];
	algorithmsAssociatedObjects = dolphinAppsLibrary.algorithmsAssociatedObjects;
	dolphin = dolphinAppsLibrary.dolphin;
	dolphinHead = dolphinAppsLibrary.dolphinHead;
	oceanCenter = dolphinAppsLibrary.oceanCenter;
	buoyScriptSkin = dolphinAppsLibrary.buoyScriptSkin;
	uploadButtonSkin = dolphinAppsLibrary.uploadButtonSkin;
	
	GUIBuoyCamera = dolphinAppsLibrary.GUIBuoyCamera;
	GUIBuoys = new GameObject[dolphinAppsLibrary.GUIBuoys.Length];
	GUIBuoys = dolphinAppsLibrary.GUIBuoys;
	
	startRecButtonSkin = dolphinAppsLibrary.startRecButtonSkin;

}

void Start()
{
	emulator_embeddedPlayerDScript = GameObject.Find ("MainObject").GetComponent<Emulator_embeddedPlayerD> ();
	
	/*display the colors specific to each algorithm*/
	FrequencyAssociatedColors[ATTENTION_SCORE] = new Color(0.99f, 0.00f, 0.00f, 1.0f); // red, attention 	
	// Colours are indexed by the score constants, which are also the model indices used when
	// spawning, so object i, its GUI buoy and its prompt share a colour.
	FrequencyAssociatedColors[MEDITATION_SCORE] = new Color(0.0f, 0.99f, 0.0f, 1.0f); // green, meditation
	FrequencyAssociatedColors[JOY_SCORE] = new Color(0.99f, 0.99f, 0.00f, 1.0f); // yellow, joy
	/*display the colors specific to each algorithm - end*/
	
	promptMessages[ATTENTION_SCORE] = Translation.getTr("dolphin_game.prompt_attention"); 			
	// Prompt texts use the same indexing, so promptMessages[currentBuoyModelIndex] matches the
	// prompted model.
	promptMessages[MEDITATION_SCORE] = Translation.getTr("dolphin_game.prompt_inner_calm"); 			
	promptMessages[JOY_SCORE] = Translation.getTr("dolphin_game.prompt_joy");	
	
	/*intro game message start*/
	infoLabelContent = new GUIContent (Translation.getTr("dolphin_game.intro_message"));
	/*intro game message end*/
	
	mainDScript = GameObject.Find("MainObject").GetComponent<MainD>();
	
	// The zero value set at declaration is only a default; the ocean centre transform gives the
	// real centre.
	poolCenter = oceanCenter.position;

	// With one set this runs for i = 0, 1, 2, and i % numberOfModels picks each model and its
	// colour once.
	for (int i = 0; i < numberOfModels*numberOfModelSets; i++){
		// Each object starts at a random point inside a sphere of radius poolRadius around the
		// centre, with a random rotation.
		buoys[i] = Instantiate(buoysModels[i % numberOfModels], UnityEngine.Random.insideUnitSphere * poolRadius + poolCenter, UnityEngine.Random.rotation) as GameObject;
		buoys[i].transform.renderer.material.color = FrequencyAssociatedColors[i % numberOfModels];
		// Parenting under the models' parent lets the BroadcastMessage calls in Update reach the
		// spawned objects as well.
		buoys[i].transform.parent = buoysModels[0].transform.parent;
	}
	
	// Targets must be filled before the first UpdateDolphinTarget call below.
	ComputeCurrentTargets();

	dolphinScript = dolphin.GetComponent<DolphinAnimatingGame3O1>();
	dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);
	
	// For a 600-pixel-high camera the gap is 0.05 × 600 = 30 pixels.
	GUIBuoyGUIScale = 0.050f * GUIBuoyCamera.pixelHeight;
	GUIBuoyGUIPosition = GUIBuoyCamera.WorldToScreenPoint(GUIBuoys[0].transform.position);	
	// WorldToScreenPoint measures y from the bottom while GUI measures from the top; at height 600
	// a screen y of 450 becomes GUI y 150.
	GUIBuoyGUIPosition.y = GUIBuoyCamera.pixelHeight-GUIBuoyGUIPosition.y;
	
	applicationManagerScript = GameObject.Find ("ApplicationManager").GetComponent<ApplicationManager> ();
	// UpdateResolution rebuilds this style with its own alignment and size.
	tableCellStyle = new GUIStyle (applicationManagerScript.tableSkin.GetStyle ("TextField"));

	startRecButtonSkin.font = applicationManagerScript.normalFont;
	buoyScriptSkin.font = applicationManagerScript.normalFont;

	startRecButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
	buoyScriptSkin.GetStyle("Label").font = applicationManagerScript.normalFont;

	buoyScriptSkin.GetStyle ("TextField").font = applicationManagerScript.normalFont;
	buoyScriptSkin.GetStyle ("TextArea").font = applicationManagerScript.normalFont;
	
	// A copy of the skin's TextArea, so its alignment and font size can be set without going
	// through the skin.
	promptMessageStyle = new GUIStyle (buoyScriptSkin.GetStyle ("TextArea"));
	promptMessageStyle.font = applicationManagerScript.normalFont;
	promptMessageStyle.alignment = TextAnchor.MiddleCenter;

	/* upload button animation start */
	SendButtonTooltipStyle = new GUIStyle(uploadButtonSkin.GetStyle("TextField"));
	SendButtonStyle = new GUIStyle(uploadButtonSkin.GetStyle("Button"));
	
	SendButtonTooltipStyle.fontSize = 15;
	/* upload button animation stop */
	
	/* options: start */
	selectedRowColor = new Color(0.0f, 0.75f, 1.0f, 0.5f);
	selectedRowTexture = new Texture2D (1, 1, TextureFormat.ARGB32, false);

	selectedRowTexture.SetPixel (1, 1, selectedRowColor);
	selectedRowTexture.Apply ();
	selectedTableCellStyle = new GUIStyle(applicationManagerScript.tableSkin.GetStyle ("Label"));
	// Selected rows get the translucent blue background texture.
	selectedTableCellStyle.normal.background = selectedRowTexture;
	/* options: end */
	
	duringTheBreaksDummyMesh = GameObject.Find("skybox/pCylinder1").GetComponent<MeshFilter>().mesh;
	
	// Empty dates and Int32.MinValue scores mark all eleven slots as unused.
	for (int i = 0; i < highScoreTableLength + 1; i++)
	{
		dateTimes[i] = string.Empty;
		scores[i] = Int32.MinValue;

	}

	/*game related times*/
	gameSessionStartTime = Time.realtimeSinceStartup;
	// The first phase is a break lasting 0 to 10 seconds.
	gameRandomStartTime = Time.realtimeSinceStartup;
	gameRandomTime = UnityEngine.Random.Range(0f, 10f);	// during breaks, the favourite colly mesh is shown for the randomly generated timespan
	remainingSessionTime = gameSessionTime;
	
	// All halos start switched off.
	DontDisplayHaloCandidates();
	
	/*visible prompted variables start*/
	attentionPrompted = 0;
	joyPrompted = 0;
	meditationPrompted = 0;
	/*visible prompted variables end*/
}

void Update()
{
	/* move colly across the pool start */
	for(buoyIndex = 0; buoyIndex < numberOfModels*numberOfModelSets; buoyIndex++)
	{
		// Unity reports a destroyed GameObject as null here, so any object destroyed since the
		// last frame is respawned in its slot with the slot's model and colour.
		if(buoys[buoyIndex] == null) 
		{
			buoys[buoyIndex] = Instantiate(buoysModels[buoyIndex % numberOfModels], UnityEngine.Random.insideUnitSphere * poolRadius + poolCenter, UnityEngine.Random.rotation) as GameObject;
			buoys[buoyIndex].transform.renderer.material.color = FrequencyAssociatedColors[buoyIndex % numberOfModels];
			buoys[buoyIndex].transform.parent = buoysModels[0].transform.parent;
			
			// The model mesh for this slot, that is the kind of object just destroyed, is scored
			// before the replacement is set up.
			ComputeScore(buoysModels[buoyIndex % numberOfModels].GetComponent<MeshFilter>().mesh);	
			
			// Targets are rebuilt because the slot now holds a new object.
			ComputeCurrentTargets();
			
			targetScript3O1Script = buoys[buoyIndex].GetComponent<targetscript3O1>();
			// The new object gets the current game mode and the prompted mesh, which is still null
			// before the first prompt.
			targetScript3O1Script.InitialiseBuoy(gameMode, currentGameBuoyModel);
					
			dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);
		}
	}
	/* move colly across the pool end */


	if(buoyPushed != null)
	{
		// Models are told apart by vertex count, so the three models need distinct counts; the
		// loop does not stop on a match, so the highest matching index would win.
		for (int i = 0; i < numberOfModels; i++)
		{
			Mesh buoyModelMesh = buoysModels[i].GetComponent<MeshFilter>().mesh;
		
			if (buoyModelMesh.vertexCount == buoyPushed.vertexCount)
			{
				algorithmScored = i;
				forcePRMessageHC = true;
				// A zero phase length ends the current phase at the next phase check: a prompt
				// turns into a break, and a break may start a new prompt.
				gameRandomTime = 0f;
			}
		}
		
		dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);
		
		// Clearing it makes each pushed mesh handled once.
		buoyPushed = null;
	}
	
	/* neurofeedback label game content start */
	
	/* super neurofeedback game represented by show halo start */
	if (realTime - gameRandomStartTime > gameRandomTime && remainingSessionTime > 1f)
	{
		// A prompt starts only from a break with more than 27 seconds left; with 20 seconds left
		// the else branch runs instead, and the game stays in breaks of 0 to 10 seconds until the
		// clock ends.
		if (!superscore && remainingSessionTime >  gameMeshTime + 1f)
		{
			superscore = true;
						
			gameRandomStartTime = realTime;
			// The new phase lasts gameMeshTime seconds from now.
			gameRandomTime = gameMeshTime;
			
			/* select buoy model: start*/
			currentBuoyModelIndex = (UnityEngine.Random.Range(0, 100)) % numberOfModels;
			// Random.Range(0, 100) returns 0 to 99, so % 3 gives index 0 in 34 of 100 cases and 1
			// or 2 in 33 each.
			currentGameBuoyModel = buoysModels[currentBuoyModelIndex].GetComponent<MeshFilter>().mesh;
			/* select buoy model: end*/
			
			buoysModels[0].transform.parent.BroadcastMessage("UpdateCurrentGameBuoyModel", currentGameBuoyModel);
			
			/* super score start */
				
			if(currentBuoyModelIndex == ATTENTION_SCORE )
			{
				// Each prompt counts one chance for that model; ComputeScore can raise these
				// counters further.
				attentionPrompted++;
			}
			
			if(currentBuoyModelIndex == JOY_SCORE)
			{
				joyPrompted++;
			}

			if(currentBuoyModelIndex == MEDITATION_SCORE )
			{
				meditationPrompted++;
			}
			
			totalPrompted = attentionPrompted + joyPrompted + meditationPrompted;
			
			/* super score end */

			DisplayGUIBuoy();
		}
		else 
		{		
			// A break starts both when a prompt ends and when too little time is left for a new
			// prompt.
			superscore = false;
						
			gameRandomStartTime = realTime;
			gameRandomTime = UnityEngine.Random.Range(0f, 10f);
			
			// The children get the dummy mesh while no model is prompted.
			buoysModels[0].transform.parent.BroadcastMessage("UpdateCurrentGameBuoyModel", duringTheBreaksDummyMesh);
					
			DontDisplayGUIBuoy();
			DontDisplayHaloCandidates();
		}
			
	}
	/* neurofeedback label game content stop */
	/* super neurofeedback game represented by show halo end */
	
	/*time of the game timer start*/
	if (remainingSessionTime < 0.3f) {
		// Between 0.3 and -10 seconds the end menu opens; the -11 stop value lies outside this
		// range, so a saved session does not reopen it.
		if (remainingSessionTime > -10f) {
			continuePlayOrSaveOption = true;
		}
	} else {
		// The clock runs only while the poor-signal value is below its threshold and no exit is
		// pending; otherwise remainingSessionTime is left as it was, so the countdown pauses.
		if(mainDScript.mindsetConnection.Data.GetDataPoorSignal() < mainDScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD && !requestExit){ 
			// realTime accumulates frame time instead of reading the clock, so paused frames never
			// count against the session.
			realTime = realTime + Time.deltaTime;
			// Until a difficulty is chosen every start time follows the real clock each frame,
			// which holds the countdown at 180 seconds and makes the first phase a break of 21 to
			// 30 seconds.
			if (!dificultyLevelChosed) {
				realTime = Time.realtimeSinceStartup;
				gameSessionStartTime = Time.realtimeSinceStartup;
				gameRandomStartTime = Time.realtimeSinceStartup;
				gameRandomTime = UnityEngine.Random.Range(1f, 10f) + 20f;
			}
			// With gameSessionStartTime 100 and realTime 250, 100 + 180 - 250 leaves 30 seconds.
			remainingSessionTime = gameSessionStartTime + gameSessionTime - realTime;
		}
	}
	/*time of the game timer end*/
	
	/*display objects by their new position, calculated for new aspect ratio start*/
	ShowObjectsNearAlgorithm(updateResFlag);
	// UpdateResolution sets the flag to 10, and counting it down makes ShowObjectsNearAlgorithm
	// run on ten successive frames.
	if (updateResFlag > 0) {
		updateResFlag--;
	}
	/*display objects by their new position, calculated for new aspect ratio end*/

}

void OnGUI()
{
	// highScoreTableLength doubles as the GUI depth, so the value is 10.
	GUI.depth = highScoreTableLength;
	
	// labels start
	GUI.skin = buoyScriptSkin;
	
	//intro message start
	if(!(extendedSession) && realTime - gameSessionStartTime < infoMessageTotalDisplayTime + 1 && realTime - gameSessionStartTime >= 1)
	{
		// The second test overrides the first, so widths up to 1024 get 22, widths up to 3000 get
		// 30, and wider screens keep the previous size.
		if(Camera.main.pixelWidth <= 3000 )
		{
			GUI.skin.GetStyle("Label").fontSize = 30;
		}	
		
		if(Camera.main.pixelWidth <= 1024 )
		{
			GUI.skin.GetStyle("Label").fontSize = 22;
		}
		
		// The intro text is drawn only while guiDisplayD allows text messages.
		if (guiDisplayD.displayTextMessages) {

			GUI.skin.GetStyle("Label").font = applicationManagerScript.hipperFont;
			
			//compute intro text width
			infoLabelRect.x = Camera.main.pixelWidth - guiDisplayD.joyGUIObjectPoint.x;
			infoLabelRect.width = Camera.main.pixelWidth - 2*infoLabelRect.x;
			
			infoLabelRect.y = 0.03f*Camera.main.pixelHeight; 
			// Height comes from the text wrapped at that width.
			infoLabelRect.height = GUI.skin.GetStyle("Label").CalcHeight(infoLabelContent, infoLabelRect.width);
			
			// The previous GUI tint is saved here and restored after the label so the fade does
			// not leak into later controls.
			tempGUIElementColor = GUI.color;
			
			// During the first 18 seconds the alpha climbs by 0.01 per OnGUI call, not per second.
			if(realTime - gameSessionStartTime < infoMessageNoFadeDisplayTime && infoMessageAlphaValue < 1.0f)
			{
				infoMessageAlphaValue += 0.01f;
				GUI.color = new Color(0.95f, 0.95f, 0.95f, infoMessageAlphaValue);
			}
			
			// Caps the alpha at exactly 1 once it has reached or passed it.
			if(realTime - gameSessionStartTime < infoMessageNoFadeDisplayTime &&  infoMessageAlphaValue >= 1.0f)
			{
				infoMessageAlphaValue = 1.0f;
				GUI.color = new Color(0.95f, 0.95f, 0.95f, infoMessageAlphaValue);
			}
			
			// After 18 seconds the text fades out by 0.01 per call.
			if(realTime - gameSessionStartTime >= infoMessageNoFadeDisplayTime &&  infoMessageAlphaValue > 0.0f)
			{
				infoMessageAlphaValue -= 0.01f;
				if(infoMessageAlphaValue <= 0.01){
					// Zeroing the total time makes the window test above false for the rest of the
					// session, so the intro stops drawing; from full opacity this takes about 99
					// calls.
					infoMessageTotalDisplayTime = 0.0f;
					emulator_embeddedPlayerDScript.maskingBackground = false;
				}
				GUI.color = new Color(0.95f, 0.95f, 0.95f, infoMessageAlphaValue);
			}
			
			GUI.Label(infoLabelRect, infoLabelContent);
			
			GUI.color = tempGUIElementColor;
			GUI.skin.GetStyle("Label").font = applicationManagerScript.normalFont;

			// The background stays masked only while the intro window is still open.
			emulator_embeddedPlayerDScript.maskingBackground = infoMessageTotalDisplayTime > 0.0f;
		}
	}
	//intro message end
	
	/*super score instructions start */
	
	GUI.skin.GetStyle("TextField").fontSize = 20;
	GUI.skin.GetStyle("TextArea").fontSize = 20;
	GUI.skin.GetStyle("TextArea").alignment = TextAnchor.MiddleCenter;
	
	// Same override order as above: 22 up to 3000 pixels wide, 18 up to 1024.
	if(Camera.main.pixelWidth <= 3000 )
	{
		GUI.skin.GetStyle("Label").fontSize = 22;
		GUI.skin.GetStyle("TextArea").fontSize = 22;
		promptMessageStyle.fontSize = 22;
	}	

	if(Camera.main.pixelWidth <= 1024 )
	{
		GUI.skin.GetStyle("Label").fontSize = 18;
		GUI.skin.GetStyle("TextArea").fontSize = 18;
		promptMessageStyle.fontSize = 18;
	}
	
	
	if(superscore)
	{	
		GUI.color = FrequencyAssociatedColors[currentBuoyModelIndex];

		// The prompt uses the same margins and top offset as the intro text.
		promptMessageRect.x = Camera.main.pixelWidth - guiDisplayD.joyGUIObjectPoint.x;
		promptMessageRect.width = Camera.main.pixelWidth - 2*promptMessageRect.x;
		promptMessageRect.y = 0.03f*Camera.main.pixelHeight;
		promptMessageRect.height = promptMessageStyle.CalcHeight(new GUIContent(promptMessages[currentBuoyModelIndex]), promptMessageRect.width);

		GUI.Label(promptMessageRect,promptMessages[currentBuoyModelIndex], promptMessageStyle);
	}
	/*super score instructions end */

	GUI.color=Color.white;
	
	/* current Game Counter start */
	LabelCurrentScoringPointsContent = new GUIContent("+" + currentScoringPoints.ToString());
	tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(LabelCurrentScoringPointsContent);
	LabelCurrentScoringPointsRect.width = tempTextFieldSize.x;
	LabelCurrentScoringPointsRect.height = tempTextFieldSize.y;
	
	LabelCurrentScoringPointsRect.x = GUIBuoyCamera.pixelWidth - LabelCountDownTimerRect.x - LabelCurrentScoringPointsRect.width;
	LabelCurrentScoringPointsRect.y = LabelCountDownTimerRect.y;
	/* current Game Counter end */
	
	/* total score data start */
	LabelTotalScoreContent = new GUIContent( totalScore.ToString() + "/" + (attentionPrompted + meditationPrompted + joyPrompted).ToString());
	// The box is sized for "00000" rather than the actual text, so its width does not change as
	// the score grows.
	tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent( "00000" ));
	LabelTotalScoreRect.width = tempTextFieldSize.x;
	LabelTotalScoreRect.height = tempTextFieldSize.y;
	
	// LabelCountDownTimerRect is only set further down, so this uses its value from the previous
	// OnGUI call (all zero on the very first one); the box ends as far from the right edge as the
	// timer starts from the left.
	LabelTotalScoreRect.x = GUIBuoyCamera.pixelWidth - LabelCountDownTimerRect.x - LabelTotalScoreRect.width;
	LabelTotalScoreRect.y = LabelCountDownTimerRect.y;
	
	GUI.Label(LabelTotalScoreRect, LabelTotalScoreContent.text, GUI.skin.GetStyle("TextField"));
	tempTextFieldSize = GUI.skin.GetStyle("Label").CalcSize(new GUIContent( Translation.getTr("highscore.total_points") ));
	// The caption is centred over the box: x is the box centre minus half the caption width, y is
	// the box top minus the caption height.
	GUI.Label(new Rect(LabelTotalScoreRect.x + LabelTotalScoreRect.width/2 - tempTextFieldSize.x*0.5f, LabelTotalScoreRect.y-tempTextFieldSize.y, tempTextFieldSize.x, tempTextFieldSize.y), Translation.getTr("highscore.total_points"));

	/* total score data end */

	/* tIME left counter start */
	if (superscore) {
		// During a prompt the countdown takes the prompted model's colour.
		GUI.color = FrequencyAssociatedColors[currentBuoyModelIndex];
	} else {
		GUI.color = Color.white;
	}

	if (showGameHighScore) {
		LabelCountDownTimerContent = new GUIContent("00:00");
	}else{
		// With 125.7 seconds left, Floor(125.7 / 60) = 2 and Floor(125.7 % 60) = 5 give "02:05".
		LabelCountDownTimerContent = new GUIContent(Mathf.Floor(remainingSessionTime / 60).ToString("00") + ":" + Mathf.Floor(remainingSessionTime % 60).ToString("00"));
	}
	tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(LabelCountDownTimerContent);
	LabelCountDownTimerRect.width = tempTextFieldSize.x;
	LabelCountDownTimerRect.height = tempTextFieldSize.y;

	// The timer sits left of the GUI buoy with a gap of GUIBuoyGUIScale and is centred vertically
	// on it.
	LabelCountDownTimerRect.x = GUIBuoyGUIPosition.x - LabelCountDownTimerRect.width -  GUIBuoyGUIScale;
	LabelCountDownTimerRect.y = GUIBuoyGUIPosition.y - LabelCountDownTimerRect.height/2f;
	
	GUI.Label(LabelCountDownTimerRect, LabelCountDownTimerContent.text, GUI.skin.GetStyle("TextField"));
	GUI.Label(new Rect(LabelCountDownTimerRect.x + LabelCountDownTimerRect.width/2 - 100, LabelCountDownTimerRect.y - 30, 200, 30), Translation.getTr("dolphin_game.time"));
	/* tIME left counter end */
	
	/*dispay freq. specific var. start */

		//joyScore
		GUI.color = FrequencyAssociatedColors[JOY_SCORE];
		LabelJoyScoreContent = new GUIContent(joyScore.ToString() + "/" + joyPrompted.ToString() );
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent( "00000"));
		LabelJoyScoreRect.width = tempTextFieldSize.x;
		LabelJoyScoreRect.height = tempTextFieldSize.y;
		// The score boxes chain leftward: joy 60 pixels left of the total, inner calm 50 left of
		// joy, attention 50 left of inner calm.
		LabelJoyScoreRect.x = LabelTotalScoreRect.x - LabelJoyScoreRect.width - 60f;
		LabelJoyScoreRect.y = LabelCountDownTimerRect.y;

		GUI.Label(LabelJoyScoreRect, LabelJoyScoreContent.text, GUI.skin.GetStyle("TextField"));
		tempTextFieldSize = GUI.skin.GetStyle("Label").CalcSize(new GUIContent( Translation.getTr("algorithm_name.joy") ));
		GUI.Label(new Rect(LabelJoyScoreRect.x + LabelJoyScoreRect.width/2 - tempTextFieldSize.x*0.5f, LabelJoyScoreRect.y-tempTextFieldSize.y, tempTextFieldSize.x, tempTextFieldSize.y), Translation.getTr("algorithm_name.joy"));

		//meditationScore
		GUI.color = FrequencyAssociatedColors[MEDITATION_SCORE];
		LabelMeditationScoreContent = new GUIContent(meditationScore.ToString() + "/" + meditationPrompted.ToString() );
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent( "00000"));
		LabelMeditationScoreRect.width = tempTextFieldSize.x;
		LabelMeditationScoreRect.height = tempTextFieldSize.y;
		LabelMeditationScoreRect.x = LabelJoyScoreRect.x - LabelMeditationScoreRect.width - 50f;
		LabelMeditationScoreRect.y = LabelCountDownTimerRect.y;

		GUI.Label(LabelMeditationScoreRect, LabelMeditationScoreContent.text, GUI.skin.GetStyle("TextField"));
		tempTextFieldSize = GUI.skin.GetStyle("Label").CalcSize(new GUIContent( Translation.getTr("algorithm_name.inner_calm") ));
		GUI.Label(new Rect(LabelMeditationScoreRect.x + LabelMeditationScoreRect.width/2 - tempTextFieldSize.x*0.5f, LabelMeditationScoreRect.y-tempTextFieldSize.y, tempTextFieldSize.x, tempTextFieldSize.y), Translation.getTr("algorithm_name.inner_calm"));

		//attention score
		GUI.color = FrequencyAssociatedColors[ATTENTION_SCORE];
		LabelAttentionScoreContent = new GUIContent(attentionScore.ToString() + "/" + attentionPrompted.ToString() );
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent( "00000"));
		LabelAttentionScoreRect.width = tempTextFieldSize.x;
		LabelAttentionScoreRect.height = tempTextFieldSize.y;
		LabelAttentionScoreRect.x = LabelMeditationScoreRect.x - LabelAttentionScoreRect.width - 50f;
		LabelAttentionScoreRect.y = LabelCountDownTimerRect.y;

		GUI.Label(LabelAttentionScoreRect, LabelAttentionScoreContent.text, GUI.skin.GetStyle("TextField"));
		tempTextFieldSize = GUI.skin.GetStyle("Label").CalcSize(new GUIContent( Translation.getTr("algorithm_name.attention") ));
		GUI.Label(new Rect(LabelAttentionScoreRect.x + LabelAttentionScoreRect.width/2 - tempTextFieldSize.x*0.5f, LabelAttentionScoreRect.y-tempTextFieldSize.y, tempTextFieldSize.x, tempTextFieldSize.y), Translation.getTr("algorithm_name.attention"));
		
	/*dispay freq. specific var. end */	
	/*score report, shown while the mouse is over a score or its title*/
	if(LabelJoyScoreRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) || (new Rect(LabelJoyScoreRect.x + LabelJoyScoreRect.width/2 - 100, LabelJoyScoreRect.y-30, 200, 30)).Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) )
	{
		// Each hover test flips Input.mousePosition with Screen.height - y into GUI coordinates
		// and checks the box plus a 200×30 strip above it; the report appears in a 280×100 box 20
		// pixels from the right and bottom edges.
		GUI.color = FrequencyAssociatedColors[JOY_SCORE];
		GUI.Label(new Rect(UnityEngine.Screen.width - 300, UnityEngine.Screen.height - 120, 280, 100), Translation.getTr("dolphin_game.score_report_joy", new string[] {joyScore.ToString(), joyPrompted.ToString()}), GUI.skin.GetStyle("TextArea"));
	}
	if(LabelMeditationScoreRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) || (new Rect(LabelMeditationScoreRect.x + LabelMeditationScoreRect.width/2 - 100, LabelMeditationScoreRect.y-30, 200, 30)).Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) )
	{
		GUI.color = FrequencyAssociatedColors[MEDITATION_SCORE];
		GUI.Label(new Rect(UnityEngine.Screen.width - 300, UnityEngine.Screen.height - 120, 280, 100), Translation.getTr("dolphin_game.score_report_inner_calm", new string[] {meditationScore.ToString(), meditationPrompted.ToString()}), GUI.skin.GetStyle("TextArea"));
	}
	if(LabelAttentionScoreRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) || (new Rect(LabelAttentionScoreRect.x + LabelAttentionScoreRect.width/2 - 100, LabelAttentionScoreRect.y-30, 200, 30)).Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) )
	{
		GUI.Label(new Rect(UnityEngine.Screen.width - 300, UnityEngine.Screen.height - 120, 280, 100), Translation.getTr("dolphin_game.score_report_attention", new string[] {attentionScore.ToString(), attentionPrompted.ToString()}), GUI.skin.GetStyle("TextArea"));
	}
	if(LabelTotalScoreRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) || (new Rect(LabelTotalScoreRect.x + LabelTotalScoreRect.width/2 - 100, LabelTotalScoreRect.y-30, 200, 30)).Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) )
	{
		GUI.color = Color.white;
		GUI.Label(new Rect(UnityEngine.Screen.width - 300, UnityEngine.Screen.height - 120, 280, 100), Translation.getTr("dolphin_game.score_report_total", new string[] {totalScore.ToString(), totalPrompted.ToString()}), GUI.skin.GetStyle("TextArea"));
	}

	/* start upload resource data block */
	SendButtonRect = new Rect(0.09f*Camera.main.pixelWidth - 32, Camera.main.pixelHeight*0.875f-70f, 64, 64);
	// Input.mousePosition has its origin at the bottom-left, so this copy is flipped with
	// Screen.height - yMax for the hover test below.
	SendButtonRectAdapted = new Rect(SendButtonRect.x, UnityEngine.Screen.height - SendButtonRect.yMax, SendButtonRect.width, SendButtonRect.height);
	
	SendButtonContent = new GUIContent( Translation.getTr("dolphin_game.stop_and_save_game") );
	// The text is measured for the tooltip size and then cleared, so the button draws only its
	// style while the tooltip text remains.
	SendButtonContent.tooltip = Translation.getTr("dolphin_game.stop_and_save_game"); 
	
	tempTextFieldSize = uploadButtonSkin.GetStyle("TextField").CalcSize(SendButtonContent);
	SendButtonTooltipRect.width = tempTextFieldSize.x;
	SendButtonTooltipRect.height = tempTextFieldSize.y;	
	SendButtonTooltipRect.x = Input.mousePosition.x - 0.5f*(tempTextFieldSize.x);
	// The tooltip is centred horizontally on the cursor and drawn 15 pixels below it.
	SendButtonTooltipRect.y = Camera.main.pixelHeight - Input.mousePosition.y + 15;
	
	SendButtonContent.text = string.Empty;	
	
	GUI.color = Color.white;
	
	// The button is hidden once the session is saved (-11), while the end menu is open, and before
	// a difficulty is chosen.
	if(remainingSessionTime != -11f && !continuePlayOrSaveOption && dificultyLevelChosed)
	{
			// With isVisible false the button still appears while the mouse is over it.
			if (isVisible || SendButtonRectAdapted.Contains(Input.mousePosition ))
			{
				if (GUI.Button(SendButtonRect, SendButtonContent, SendButtonStyle))
				{
					emulator_embeddedPlayerDScript.maskingBackground = false;

					// At -11 Update takes the expiry branch but -11 is not above -10, so the end
					// menu stays closed and the clock does not run again.
					remainingSessionTime = -11;
					
					// The coroutine does all its work before its only yield, so the file is
					// written and showGameHighScore is set during this call.
					StartCoroutine(SaveHighScore());
					
					requestExit = false;
				}
			}
			
			// GUI.tooltip holds the tooltip of the control under the mouse, so this label shows
			// only while hovering the button.
			if(GUI.tooltip == SendButtonContent.tooltip)
			{
				GUI.Label(SendButtonTooltipRect, SendButtonContent.tooltip, SendButtonTooltipStyle);
			}
	}

	// if end game 
	if(continuePlayOrSaveOption){
		
		// The background stays masked for as long as the end menu is shown.
		emulator_embeddedPlayerDScript.maskingBackground = true;

		// Clearing this each call hides the stop button and, in Update, keeps the pre-start reset
		// from running; Continue sets it back.
		dificultyLevelChosed = false;
		
		GUI.color = Color.white;
		GUI.skin = startRecButtonSkin;
		
		// Two 150-pixel square buttons sit 20 pixels either side of the screen centre, with a
		// 30-pixel caption above them.
		float _rectSize = 150.0f;
		float _spaceBetween = 20.0f;
	
		GUI.skin.GetStyle("Label").fontSize = 18;
		GUI.Label(new Rect(Camera.main.pixelWidth/2f - 200, Camera.main.pixelHeight/2f - 0.5f*_rectSize - _spaceBetween - 30, 400, 30), Translation.getTr("dolphin_game.choose_option"));
		
		GUI.skin.GetStyle("Button").fontSize = 18;
		
		if(GUI.Button(new Rect(Camera.main.pixelWidth/2f - _rectSize - _spaceBetween, Camera.main.pixelHeight/2f - 0.5f*_rectSize, _rectSize, _rectSize), new GUIContent(Translation.getTr("dolphin_game.stop_and_save")))){
		 	
			continuePlayOrSaveOption = false;

			emulator_embeddedPlayerDScript.maskingBackground = false;
		
			// Saving here takes the same path as the stop button.
			remainingSessionTime = -11;
						
			StartCoroutine(SaveHighScore());
			
			requestExit = false;
		}
		
		if(GUI.Button(new Rect(Camera.main.pixelWidth/2f + _spaceBetween, Camera.main.pixelHeight/2f - 0.5f*_rectSize, _rectSize, _rectSize), new GUIContent(Translation.getTr("dolphin_game.continue_play")))){
			
			// Only an expired session is extended; a menu opened by RequestExit with time left
			// just resumes below.
			if (remainingSessionTime < 0.3f) {
				gameSessionStartTime = Time.realtimeSinceStartup;
				gameRandomStartTime = Time.realtimeSinceStartup;
				gameRandomTime = UnityEngine.Random.Range(0f, 10f);
				realTime = Time.realtimeSinceStartup;
				// A value of 1 keeps Update out of the expiry branch until its next computation,
				// which restarts the countdown at 180 seconds.
				remainingSessionTime = 1;
				gameSessionNumber++;
				// Marks the session as extended so the intro is not shown again.
				extendedSession = true;
			}

			continuePlayOrSaveOption = false;

			emulator_embeddedPlayerDScript.maskingBackground = false;
		
			// Resuming re-enables the clock and the stop button; clearing requestExit unfreezes
			// the clock.
			dificultyLevelChosed = true;
					
			requestExit = false;
		}
	}

	// Any tooltip under the mouse requests a cursor change from guiDisplayD.
	if( GUI.tooltip.Length > 0){
		guiDisplayD.requestedCursorChange = true;
	}
	
	if (showLoadingTooltip) {
		SendButtonTooltipStyle.fontSize = 15;
		
		tempTextFieldSize = SendButtonTooltipStyle.CalcSize(new GUIContent( Translation.getTr("general.loading") ));
		// The loading text follows the cursor with the same offset as the stop-button tooltip.
		SendButtonTooltipRect = new Rect(Input.mousePosition.x - 0.5f*(tempTextFieldSize.x), Camera.main.pixelHeight - Input.mousePosition.y + 15, tempTextFieldSize.x, tempTextFieldSize.y);	
		
		GUI.Label(SendButtonTooltipRect, Translation.getTr("general.loading"), SendButtonTooltipStyle);
	}
}
/*display gui buoy start*/
void DisplayGUIBuoy()
{
	// Meshes are compared here by object identity, not by vertex count; only the GUI buoy of the
	// prompted model is shown, in its model colour.
	for (int i = 0; i < numberOfModels; i++)
	{
		Mesh buoyModelMesh = buoysModels[i].GetComponent<MeshFilter>().mesh;
		
		if (buoyModelMesh == currentGameBuoyModel)
		{
			GUIBuoys[i].renderer.enabled = true;
			GUIBuoys[i].transform.renderer.material.color = FrequencyAssociatedColors[i % numberOfModels];
		}
		else
		{
			GUIBuoys[i].renderer.enabled = false;
		}
	}
}

void DontDisplayGUIBuoy()
{
	// Hides all three GUI buoys, as happens at the start of each break.
	for (int i = 0; i < numberOfModels; i++)
	{
			GUIBuoys[i].renderer.enabled = false;
	}
}
/*display gui buoy end*/

/*d start*/
public void ComputeCurrentTargets()
{
	// With numberOfModelSets 1, Random % 1 is always 0 and target i is buoys[i]; with more sets
	// each model's target would come from a randomly chosen set.
	for(int i = 0; i < numberOfModels; i++)
	{
		dolphinCurrentTargets[i] = buoys[i + ((UnityEngine.Random.Range(0, 100))%numberOfModelSets) * numberOfModels].transform;
	}
}
/*d end*/

/*d start*/
public void PushedBuoy(Mesh passedMesh, int pShouldBePushedBuoy)
{
	// Only stored here; Update matches the mesh on its next run.
	algorithmShouldBeScored = pShouldBePushedBuoy;
	buoyPushed = passedMesh;	
}
/*d end*/

/*d start */
public void ComputeScore(Mesh passedMesh)
{	
	// Nothing is scored before a difficulty is chosen.
	if(dificultyLevelChosed)
	{
		if(superscore)
		{
			// The prompted model is recognised by vertex count.
			if(passedMesh.vertexCount == currentGameBuoyModel.vertexCount)
			{
			/*for each scored algorithm current counter has to increase*/
				
				if(currentBuoyModelIndex == ATTENTION_SCORE )
				{
					attentionScore = attentionScore + 1;
					// Keeps the score from passing its prompt count: at 3/3 a hit gives 4 > 3, so
					// the display reads 4/4.
					if(attentionScore > attentionPrompted)
					{
						attentionPrompted += 1;
					}
				}
				
				if(currentBuoyModelIndex == JOY_SCORE)
				{
					joyScore = joyScore + 1;
					if(joyScore > joyPrompted)
					{
						joyPrompted += 1;
					}
				}

				if(currentBuoyModelIndex == MEDITATION_SCORE )
				{
					meditationScore = meditationScore + 1;
					if(meditationScore > meditationPrompted)
					{
						meditationPrompted += 1;
					}
				}
					
				// Totals are rebuilt from the three per-model scores, so points added outside
				// prompts are replaced by this sum at the next prompt hit.
				totalScore = attentionScore + joyScore + meditationScore;
				totalPrompted = attentionPrompted + joyPrompted + meditationPrompted;
			}
			else
			{
				totalScore = totalScore;
				// A wrong object during a prompt resets the streak.
				currentScoringPoints = 1.0f;
			}
		}
		/* compute increment start */
		else if(currentGameBuoyModel != null && passedMesh.vertexCount == currentGameBuoyModel.vertexCount)
		{
			// Three matching hits in a row add 1, 2 and 3, raising the total by 6 and leaving the
			// next hit worth 4.
			totalScore = totalScore + currentScoringPoints ;
			currentScoringPoints = currentScoringPoints + 1;
		}
		/* compute increment stop */
		/* compute decriment start */
		else
		{
			// A miss, or any object before the first prompt, resets the streak to 1.
			currentScoringPoints = 1.0f;
		}
		/* compute decriment stop */
	}
}
/*d end */

/*d start */
public void UpdateScore(float[] frequenciesScores)
{	
	// Each call adds the change in the cumulative values since the last call, counted five times
	// for the prompted model during a prompt; from 10 to 12 while attention is prompted adds 5 × 2
	// = 10.
	if(frequenciesScores.Length >= 1)
	{	if(superscore && currentBuoyModelIndex == 0){
			// The literal indices 0, 1 and 2 line up with the score constants only while those
			// keep their default values.
			attentionScore = 5*(frequenciesScores[0] - previousFrequencyScores[0]) + attentionScore;
		}else{
			attentionScore = (frequenciesScores[0] - previousFrequencyScores[0]) + attentionScore;
	}}
		
	if(frequenciesScores.Length >= 2)
	{	if(superscore && currentBuoyModelIndex == 1){
			meditationScore = 5*(frequenciesScores[1] - previousFrequencyScores[1]) + meditationScore;
		}else{
			meditationScore = (frequenciesScores[1] - previousFrequencyScores[1]) + meditationScore;
	}}
	
	if(frequenciesScores.Length >= 3)
	{	if(superscore && currentBuoyModelIndex == 2){
			joyScore = 5*(frequenciesScores[2] - previousFrequencyScores[2]) + joyScore;
		}else{
			joyScore = (frequenciesScores[2] - previousFrequencyScores[2]) + joyScore;
	}}

	// Stored so the next call measures its change from these values.
	previousFrequencyScores[0] = frequenciesScores[0];
	previousFrequencyScores[1] = frequenciesScores[1];
	previousFrequencyScores[2] = frequenciesScores[2];
}
/*d end */

/*d start */
public void UpdateGameMode(int passedMode)
{
	// Stored only; each respawned object receives it through InitialiseBuoy.
	gameMode = passedMode;
}
/*d end */

/*save high score*/
IEnumerator SaveHighScore()
{
		// The file name is the 32-character MD5 hex of the user name plus a fixed suffix, so each
		// user always maps to the same file and the raw name never appears in the path.
		string 	fileName = EncodePassword(applicationManagerScript.GetUserName() + "h1ghSc0r3");
		
		// loading the new HighScore object (associated highscore file)
		HighScore hsc = new HighScore(highscoreTableHead, highscoreColumnsWidth, highScoreTableLength, applicationManagerScript.GetLocalCacheFolder() + fileName + string.Empty, highscoreVersionMark);
		// Existing rows are loaded first so the new row joins them.
		hsc.Read ();

		// Row fields follow highscoreTableHead: date and time, session count with difficulty,
		// attention, inner calm and joy as score/prompted, then the total.
		hsc.Add( new string[] {DateTime.Now.ToString("dd/MM-H:mm"), 
								gameSessionNumber.ToString() + "-" + currentDifficultyLevel,  
								attentionScore.ToString() + "/" + attentionPrompted.ToString(), 
								meditationScore.ToString() + "/" + meditationPrompted.ToString(), 
								joyScore.ToString() + "/" + joyPrompted.ToString(),
								totalScore.ToString() + "/" + totalPrompted.ToString() }, 5);
		
		/*instantiate highscore diplay script*/
		GameObject tempScriptMount = Instantiate (new GameObject (), Vector3.zero, Quaternion.identity) as GameObject;
		// The display component lives on a new object and gets this script so it can report back.
		displayHighScoreScript = tempScriptMount.AddComponent<DisplayHighScore>();
		
		// pass the handle of the calling object (it is needed to return the progress)
		displayHighScoreScript.Init( hsc, highscoreWidth, highscoreHeight, false, this);
		
		// The file is saved after the display component has been given the table.
		hsc.Save ();

		// Switches the countdown to 00:00 and makes RequestExit go to the main menu.
		showGameHighScore = true;

	yield return null;
}

/*Exit game*/
public void RequestExit()
{
	// Once the high-score table is shown an exit returns to the main menu; otherwise it freezes
	// the clock and opens the end menu.
	if(showGameHighScore){
		HighScoreMenuReturn ();
	}else {
		
		requestExit = true;
		
		continuePlayOrSaveOption = true;
	}
}
/*Exit game end*/


/* Visual adaptation for window resolution changes */
/* Desplay objects near their associated algoritm*/
private void ShowObjectsNearAlgorithm(int pCount){
	// Runs only while the flag passed from Update is positive.
	if(pCount > 0){
		//get native gui positions

		Vector3[] positionsOrigin = new Vector3[3];
		// These points are in GUI coordinates; a fresh array on every call keeps the shifts below
		// from accumulating.
		positionsOrigin[0] = guiDisplayD.attentionGUIObjectPoint;
		positionsOrigin[1] = guiDisplayD.meditationGUIObjectPoint;
		positionsOrigin[2] = guiDisplayD.joyGUIObjectPoint;
		
		int i = 0;
		// Objects are paired with points and colours by position, so only indices 0 to 2 are
		// valid.
		foreach(GameObject gObject in algorithmsAssociatedObjects){
			//set object's visibility
			gObject.renderer.enabled = true;
			gObject.transform.renderer.material.color = FrequencyAssociatedColors[i];
				// Shifts left by 6% of the screen height, 60 pixels at a height of 1000.
				positionsOrigin[i].x -= 0.06f * Camera.main.pixelHeight;
			//set object's position
			positionsOrigin [i].y = Camera.main.pixelHeight - positionsOrigin [i].y;
			// After flipping y to screen coordinates, the point is placed 72 units in front of the
			// main camera before converting to world space.
			positionsOrigin [i].z = 72f; //distance/depth from mainCamera
			gObject.transform.position = Camera.main.ScreenToWorldPoint (positionsOrigin [i]);
			i++;
		}
	}

}
/* Desplay objects near their associated algoritm - end */

/*display halo candidates start*/
public void DisplayHaloCandidates( bool pAttentionCand, bool pMeditationCand, bool pJoyCand){
	/*hide algorithms cands start*/
	if (superscore)
	{
		// Acts only during a prompt: only the prompted model's halo can light, and only when its
		// flag is true; outside prompts nothing changes.
		Behaviour tempScript = algorithmsAssociatedObjects[ATTENTION_SCORE].GetComponent("Halo") as Behaviour;
		if(tempScript != null){
			if (pAttentionCand && currentBuoyModelIndex == ATTENTION_SCORE) {
				tempScript.enabled = true;
			}else{
				tempScript.enabled = false;
			}
		}
		
		tempScript = algorithmsAssociatedObjects[MEDITATION_SCORE].GetComponent("Halo") as Behaviour;
		if(tempScript != null){
			if (pMeditationCand && currentBuoyModelIndex == MEDITATION_SCORE) {
				tempScript.enabled = true;
			}else{
				tempScript.enabled = false;
			}
		}

		tempScript = algorithmsAssociatedObjects[JOY_SCORE].GetComponent("Halo") as Behaviour;
		if(tempScript != null){
			if (pJoyCand && currentBuoyModelIndex == JOY_SCORE) {
				tempScript.enabled = true;
			}else{
				tempScript.enabled = false;
			}
		}
	}
	/*hide algorithms cands end*/
}

/*Dont display halo candidates start*/
public void DontDisplayHaloCandidates () {
	for (int i = 0; i < 3; i++) 
	{
		// Halos are found by type name and toggled through Behaviour.enabled; objects without one
		// are skipped.
		Behaviour tempScript = algorithmsAssociatedObjects[i].GetComponent("Halo") as Behaviour;
		if(tempScript != null){
			tempScript.enabled = false;
	   }	
	}
}
/*Don't display halo candidates end*/

/*new content height dimensions start*/
public void UpdateResolution(){
	
	GUIBuoyGUIScale = 0.050f * GUIBuoyCamera.pixelHeight;
	/*descrisi pozitia di ecran a obiectului si translateaza din functie pe orizontala*/
	float aspectRatio = (float)GUIBuoyCamera.pixelWidth/GUIBuoyCamera.pixelHeight;
	
	for (int i = 0; i < GUIBuoys.Length; i++)
	{
		// Only x changes, by aspect band: up to 1.3 gives -32, up to 1.35 gives -33, up to 1.65
		// gives -40, up to 1.7 gives -42, up to 1.8 gives -47, wider gives -50; 1920×1080 (1.78)
		// gives -47.
		Vector3 GUIBuoyDefPosition = GUIBuoys[i].transform.localPosition;
		if(aspectRatio <= 1.3f)
		{
			GUIBuoyDefPosition = new Vector3 (-32f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
		
		if(aspectRatio > 1.3f && aspectRatio <= 1.33f)
		{
			GUIBuoyDefPosition = new Vector3 (-33f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
		
		if(aspectRatio > 1.33f && aspectRatio <= 1.35f)
		{
			GUIBuoyDefPosition = new Vector3 (-33f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
		
		// 800×600 (1.333) falls in the -33 band, but this test comes after it and sets -30
		// instead.
		if(GUIBuoyCamera.pixelWidth == 800 && GUIBuoyCamera.pixelHeight == 600)
		{
			GUIBuoyDefPosition = new Vector3 (-30f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
		
		if(aspectRatio > 1.35f && aspectRatio <= 1.59f )
		{				
			GUIBuoyDefPosition = new Vector3 (-40f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
		
		if(aspectRatio > 1.59f && aspectRatio <= 1.65f)
		{				
			GUIBuoyDefPosition = new Vector3 (-40f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
		
		if(aspectRatio > 1.65f && aspectRatio <= 1.7f)
		{				
			GUIBuoyDefPosition = new Vector3 (-42f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
		
		if(aspectRatio > 1.7f && aspectRatio <= 1.8f)
		{				
			GUIBuoyDefPosition = new Vector3 (-47f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
		
		if(aspectRatio > 1.8f)
		{
			GUIBuoyDefPosition = new Vector3 (-50f, GUIBuoyDefPosition.y, GUIBuoyDefPosition.z);
		}
			
		GUIBuoys[i].transform.localPosition = GUIBuoyDefPosition;
	}
	
	// The countdown anchor is recomputed from the moved GUI buoy, flipped to GUI coordinates as in
	// Start.
	GUIBuoyGUIPosition = GUIBuoyCamera.WorldToScreenPoint(GUIBuoys[0].transform.position);	
	GUIBuoyGUIPosition.y = GUIBuoyCamera.pixelHeight-GUIBuoyGUIPosition.y;

	/* highscore content resolution start */
	applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
 	tableCellStyle = new GUIStyle (applicationManagerScript.tableSkin.GetStyle ("TextField"));

	tableCellStyle.alignment = TextAnchor.MiddleCenter;

	tableCellStyle.fontSize = 22;
		
	cellRowHeight = 35f;
	rankCellColumnWidth = 70f;
	dateTimesCellColumnWidth = 240f; 
	nrSessionsCellColumnWidth = 140f; 
	scoresCellColumnWidth = 100f;
		
	verticalOffset = 15;
	horizontalOffset = 15;

	// The 720 test follows this one, so heights under 720 end with the smallest layout.
	if (Camera.main.pixelHeight < 800)
	{
		tableCellStyle.fontSize = 20;
		
		cellRowHeight = 30f;
		rankCellColumnWidth = 70f;
		dateTimesCellColumnWidth = 220f; 
		nrSessionsCellColumnWidth = 130f; 
		scoresCellColumnWidth = 90f;
		
		verticalOffset = 15;
		horizontalOffset = 15;
	}
	
	if (Camera.main.pixelHeight < 720)
	{
		tableCellStyle.fontSize = 18;
		
		cellRowHeight = 30f;
		rankCellColumnWidth = 50f;
		dateTimesCellColumnWidth = 180f; 
		nrSessionsCellColumnWidth = 115f; 
		scoresCellColumnWidth = 80f;
		
		verticalOffset = 15;
		horizontalOffset = 15;
	}

	// don't allow word wrapping
	tableCellStyle.wordWrap = false;
	
	// identify the table top coordinates 
	highScoreTitleRect.x = 0;
	highScoreTitleRect.y = 0; 
	
	// With the default sizes the width is 70 + 240 + 140 + 100 + 2 × 15 = 580.
	highScoreTitleRect.width = rankCellColumnWidth + dateTimesCellColumnWidth + nrSessionsCellColumnWidth + scoresCellColumnWidth + 2*horizontalOffset;
	highScoreTitleRect.height = 1.5f*cellRowHeight;
	
	highScoreTitleRect.x = 0.5f * (Camera.main.pixelWidth - highScoreTitleRect.width);
	
	// rectangle dimmensions of Ok button 
	okButtonRect.x = 0;
	okButtonRect.y = 0;
	
	okButtonRect.width = 200;
	okButtonRect.height = cellRowHeight;
	
	okButtonRect.x = 0.5f * (Camera.main.pixelWidth - okButtonRect.width);

	// rectangle dimmensions of black graphic container which contains table elemens
	highScoreBackgroundRect.x = 0;
	highScoreBackgroundRect.y = 0;
	
	highScoreBackgroundRect.width = rankCellColumnWidth + dateTimesCellColumnWidth + nrSessionsCellColumnWidth + scoresCellColumnWidth + 2*horizontalOffset ;
	// Room for the title, 13 rows, a 10-pixel allowance, the OK button and both margins; with
	// defaults 52.5 + 455 + 10 + 35 + 30 = 582.5, centred on screen.
	highScoreBackgroundRect.height = highScoreTitleRect.height + cellRowHeight*13f + 10f /* offset to bink line pixels */ + okButtonRect.height + 2*verticalOffset;
	
	highScoreBackgroundRect.x = 0.5f*(Camera.main.pixelWidth - highScoreBackgroundRect.width);
	highScoreBackgroundRect.y = 0.5f*(Camera.main.pixelHeight - highScoreBackgroundRect.height);
	
	// At a screen height of 1080 this gives 918 high and 1009 wide, since the int cast drops the
	// .8 of 1009.8.
	highscoreHeight = (int)(0.85f*Screen.height);
	highscoreWidth = (int)(highscoreHeight*1.1f);
	/* highscore content resolution end */
	
	/*update objects to align with buoy start*/
	updateResFlag = highScoreTableLength;
	/*update objects to align with buoy end*/
	
	/*update high score content start*/
	if (displayHighScoreScript != null) {
		// An open high-score display is resized as well; height is passed before width.
		displayHighScoreScript.UpdateResolutionCall (highscoreHeight, highscoreWidth);
	}
	/*update high score content end*/
}
/* new content height dimensions end */	

//22_01_2013 membru noi in clasa pentru a face update la variabilich care spun ce colly s-a impuscat start
public void ResetAlgorithmScored(){
	
	// -1 is the no-object-scored value that Update overwrites with a model index.
	algorithmScored = -1;
	
}
//22_01_2013 membru noi in clasa pentru a face update la variabilich care spun ce colly s-a impuscat end

/*return to main menu start*/
public void HighScoreMenuReturn()
{
	/*select scene from applicationManagerScript*/

	ApplicationManager temporaryApplicationManager = GameObject.Find( "ApplicationManager" ).GetComponent<ApplicationManager>();
	// Shows the loading text; the application manager handles the actual return to the main menu.
	showLoadingTooltip = true;
	temporaryApplicationManager.requestedMainMenu = true;
}
/*return to main menu end*/

public string EncodePassword(string originalPassword)
{
	//Declarations
	
	byte[] original_bytes;
	
	// MD5 of the UTF-8 bytes yields 16 bytes, written as 32 lowercase hex digits.
	System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
	
	original_bytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes( originalPassword ));
	
	System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

	foreach(byte bit in original_bytes)
	{
		stringBuilder.Append(bit.ToString("x2")); //bit.ToString("x2") returneaza hexazecimal pe 2 cifre
	}	

	//Return the encoded bytes
	return stringBuilder.ToString();
	
}

public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
{
    // Any exception during opening or writing is printed and the method returns false; success
    // returns true.
    try
    {
        using System.IO.FileStream _FileStream = 
           new System.IO.FileStream(_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
        // FileMode.Create creates the file or truncates an existing one before all bytes are
        // written.
        _FileStream.Write(_ByteArray, 0, _ByteArray.Length);
        
        _FileStream.Close();
        
        return true;
    }
    catch (System.Exception _Exception)
    {
        print("Exception caught in process: {0}" + _Exception.ToString());
    }

    // error occured, return false
    return false;
}
}
