/*
 * Spawns fifteen buoys, three sets of five models, at random points and rotations around the ocean
 * centre, each tinted with its model's colour. It also runs the scoring game built on them. Each
 * frame, any buoy that has been destroyed is respawned in its slot and scored against the current
 * target model. The dolphin's targets are then recomputed and pushed to it again. Every 180
 * seconds a new target model is drawn and broadcast to the buoys, and the on-screen indicator buoy
 * is switched. OnGUI draws the countdown beside that indicator, with the streak points and total
 * score to its right.
 */
using UnityEngine;

public class BuoyScript3 : MonoBehaviour {
	
	/*
	 * 
	 *	Buoy Generation 
	 * 
	 */
			private const int numberOfModels = 5;
			private const int numberOfModelSets = 3;
			/// <summary>
			/// Slot i holds model i % 5 from set i / 5; for example, slot 7 is model 2 of set 1.
			/// </summary>
			private GameObject[] buoys = new GameObject[numberOfModels * numberOfModelSets];
			private GameObject buoy;
			public GameObject[] buoysModels = new GameObject[numberOfModels];
			/// <summary>
			/// Used with Random.insideUnitSphere, so every spawn lies within 30 units of the ocean
			/// centre in any direction.
			/// </summary>
			private float poolRadius = 30.0f;
			private Vector3 poolCenter = new Vector3(0.0f, 0.0f, 0.0f);
			private int buoyIndex;
	/*
	 * 
	 *	External Resources 
	 * 
	 */
			public Transform dolphin;
			private DolphinAnimatingGame2 dolphinScript;
			public Transform dolphinHead;
			/// <summary>
			/// One entry per model index: slot i always holds a buoy of model i, picked from one of
			/// the three sets.
			/// </summary>
			private Transform[] dolphinCurrentTargets = new Transform[numberOfModels];

			public Transform oceanCenter;
	
	/*
	 * 
	 *	Game Logics
	 * 
	 */
			private float realTime;
			/// <summary>
			/// Length of one target-model round; OnGUI counts it down as mm:ss.
			/// </summary>
			private float gameMeshTime = 180.0f; //seconds
			private float gameMeshStartTime;
			private float remainingMeshTime;
			private Color currentGameColor;
			private Mesh currentGameBuoyModel;
			private int currentBuoyModelIndex;

			private int gameMode = 1;
			
			
			/// <summary>
			/// Points the next correct buoy earns; it grows by one with each hit in a row and drops
			/// back to 1 on a miss.
			/// </summary>
			private float currentScoringPoints = 1.0f;
			private float totalScore;
			private float deltaScore;
			private float thetaScore;
			private float alphaScore;
			private float betaScore;
			private float gammaScore;
	
			/// <summary>
			/// Colour per model index, shared by the spawned buoys, the indicator buoys and the
			/// countdown text.
			/// </summary>
			private Color[] FrequencyAssociatedColors = new Color[numberOfModels];
			
			private targetscript2 targetScript2;
	/*
	 * 
	 * GUI Declaration
	 * 
	 */
			public GUISkin buoyScriptSkin;
			
			private GUIContent LabelCountDownTimerContent;
			private GUIContent LabelTotalScoreContent;
			private GUIContent LabelCurrentScoringPointsContent;
	
			private Rect LabelCountDownTimerRect;
			private Rect currentColorSignRect;
			private Rect LabelCurrentScoringPointsRect;
			private Rect LabelTotalScoreRect;
			
			private GUIContent LabelDeltaScoreContent;
			private GUIContent LabelThetaScoreContent;
			private GUIContent LabelAlphaScoreContent;
			private GUIContent LabelBetaScoreContent;
			private GUIContent LabelGammaScoreContent;
			
			private Rect LabelDeltaScoreRect;
			private Rect LabelThetaScoreRect;
			private Rect LabelAlphaScoreRect;
			private Rect LabelBetaScoreRect;
			private Rect LabelGammaScoreRect;
			
			private Vector2 tempTextFieldSize;


/*
 * 
 * Camera GUI Buoys declaration
 * 
 */
			public Camera GUIBuoyCamera;
			private Vector3 GUIBuoyGUIPosition;
			private float GUIBuoyGUIScale;
			public GameObject[] GUIBuoys = new GameObject[numberOfModels];
			
			public GUITexture currentColorSignTexture;
/*
 * *****************************************************************************
 * Methods
 * ********************************************************************************
 * */
	void Start () {
			FrequencyAssociatedColors[0] = new Color(0.1f, 0.1f, 0.99f, 1.0f);
			FrequencyAssociatedColors[1] = new Color(0.99f, 0.99f, 0.99f, 1.0f);
			FrequencyAssociatedColors[2] = new Color(0.99f, 0.99f, 0.0f, 1.0f);
			FrequencyAssociatedColors[3] = new Color(0.0f, 0.99f, 0.0f, 1.0f);
			FrequencyAssociatedColors[4] = new Color(0.99f, 0.0f, 0.0f, 1.0f);
			
			poolCenter = oceanCenter.position;
			for(int i=0; i < numberOfModels*numberOfModelSets; i++){
				// The modulo cycles through models 0 to 4 three times, giving three buoys of each
				// model.
				buoys[i] = Instantiate(buoysModels[i%numberOfModels], Random.insideUnitSphere * poolRadius + poolCenter, Random.rotation) as GameObject;
				buoys[i].transform.renderer.material.color = FrequencyAssociatedColors[i%numberOfModels];
				// Parenting under the models' parent lets the BroadcastMessage calls on that
				// parent reach every spawned buoy.
				buoys[i].transform.parent = buoysModels[0].transform.parent;
				
			}
			// Targets must exist before the dolphin script receives them on the next lines.
			ComputeCurrentTargets();
			dolphinScript = dolphin.GetComponent<DolphinAnimatingGame2>();
			dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);
			
			currentBuoyModelIndex = Random.Range(0, numberOfModels);
			currentGameBuoyModel = buoysModels[currentBuoyModelIndex].GetComponent<MeshFilter>().mesh;
			// BroadcastMessage calls the method on that parent and all its children, so templates
			// and spawned buoys learn the target mesh.
			buoysModels[0].transform.parent.BroadcastMessage("UpdateCurrentGameBuoyModel", currentGameBuoyModel);
			
			gameMeshStartTime = realTime;
			
			// The indicator anchor is scaled to 5% of the camera height, and y is flipped from
			// screen space (origin bottom-left) to GUI space (origin top-left). For example, with
			// a 600 px high camera, a point at screen y 500 becomes GUI y 100 with a scale of 30.
			GUIBuoyGUIScale = 0.05f * GUIBuoyCamera.pixelHeight;
			GUIBuoyGUIPosition = GUIBuoyCamera.WorldToScreenPoint(GUIBuoys[0].transform.position);
			GUIBuoyGUIPosition.y = GUIBuoyCamera.pixelHeight - GUIBuoyGUIPosition.y;
			DisplayGUIBuoy();
		
			// The round timer is started from real time at the end of setup.
			gameMeshStartTime = Time.realtimeSinceStartup;
		}	
	
	
	
	void Update () {
	
		// Unscaled real time, so the round length is not affected by Time.timeScale.
		realTime = Time.realtimeSinceStartup;
	
		for(buoyIndex = 0; buoyIndex < numberOfModels*numberOfModelSets; buoyIndex++){
			
			// Unity destroyed objects compare equal to null, so a buoy removed elsewhere is
			// refilled here with the same model in the same slot.
			if(buoys[buoyIndex] == null){
				buoys[buoyIndex] = Instantiate(buoysModels[buoyIndex%numberOfModels], Random.insideUnitSphere * poolRadius + poolCenter, Random.rotation) as GameObject;
				buoys[buoyIndex].transform.renderer.material.color = FrequencyAssociatedColors[buoyIndex%numberOfModels];
				buoys[buoyIndex].transform.parent = buoysModels[0].transform.parent;
				
				// The removed buoy's model is known from the slot index through its template mesh
				// and is compared against the current target model.
				ComputeScore(buoysModels[buoyIndex%numberOfModels].GetComponent<MeshFilter>().mesh);
				ComputeCurrentTargets();
				
				targetScript2 = buoys[buoyIndex].GetComponent<targetscript2>();
				// Each respawned buoy is told the current game mode and target mesh, because it
				// missed the earlier broadcasts.
				targetScript2.InitialiseBuoy(gameMode, currentGameBuoyModel);
				
				dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);
			}
		}
		
		if(realTime - gameMeshStartTime > gameMeshTime){
			// The integer Range excludes the upper bound, giving 0 to 4; the same model can be
			// drawn again.
			currentBuoyModelIndex = Random.Range(0, numberOfModels); 
			currentGameBuoyModel = buoysModels[currentBuoyModelIndex].GetComponent<MeshFilter>().mesh;
			
			gameMeshStartTime = realTime;
			
			buoysModels[0].transform.parent.BroadcastMessage("UpdateCurrentGameBuoyModel", currentGameBuoyModel);
			DisplayGUIBuoy();
		}
	}
	
	
	void OnGUI(){
		
		GUI.skin = buoyScriptSkin;
	
		buoyScriptSkin.GetStyle("TextField").fontSize = 20;
		buoyScriptSkin.GetStyle("Label").fontSize = 18;
		
		LabelCurrentScoringPointsContent = new GUIContent("+" + currentScoringPoints.ToString());
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(LabelCurrentScoringPointsContent);
		LabelCurrentScoringPointsRect.width = tempTextFieldSize.x;
		LabelCurrentScoringPointsRect.height = tempTextFieldSize.y;
		// Mirrors the timer: the right edge sits as far from the screen's right side as the
		// timer's left edge is from the left side. The timer rect used here is the one laid out on
		// the previous OnGUI pass, which is all zeros on the first pass.
		LabelCurrentScoringPointsRect.x = GUIBuoyCamera.pixelWidth - LabelCountDownTimerRect.x - LabelCurrentScoringPointsRect.width;
		LabelCurrentScoringPointsRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelCurrentScoringPointsRect, LabelCurrentScoringPointsContent.text);
		// A 200 px wide label centred over the field and 30 px above it; the other two captions
		// follow the same pattern.
		GUI.Label(new Rect(LabelCurrentScoringPointsRect.x + LabelCurrentScoringPointsRect.width/2 - 100, LabelCurrentScoringPointsRect.y - 30, 200, 30), "Points");
		
		LabelTotalScoreContent = new GUIContent(totalScore.ToString());
		// Sized for five digits rather than the actual score, so the box does not change width as
		// the score grows.
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent("00000"));
		LabelTotalScoreRect.width = tempTextFieldSize.x;
		LabelTotalScoreRect.height = tempTextFieldSize.y;
		// Placed 50 px to the left of the points field.
		LabelTotalScoreRect.x = LabelCurrentScoringPointsRect.x - LabelTotalScoreRect.width - 50;
		LabelTotalScoreRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelTotalScoreRect, LabelTotalScoreContent.text);
		GUI.Label(new Rect(LabelTotalScoreRect.x + LabelTotalScoreRect.width/2 - 100, LabelTotalScoreRect.y - 30, 200, 30), "Total score");
		
		// GUI.color tints every control drawn after it, which here means the timer, in the current
		// model's colour.
		GUI.color = FrequencyAssociatedColors[currentBuoyModelIndex]; 
		remainingMeshTime = gameMeshStartTime + gameMeshTime -realTime;
		// Formats minutes and seconds; for example, 125.4 s remaining shows as "02:05".
		LabelCountDownTimerContent = new GUIContent(Mathf.Floor(remainingMeshTime/60).ToString("00") + ":" + Mathf.Floor(remainingMeshTime%60).ToString("00"));
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(LabelCountDownTimerContent);
		LabelCountDownTimerRect.width = tempTextFieldSize.x; 	
		LabelCountDownTimerRect.height = tempTextFieldSize.y;	
		// The timer's right edge ends GUIBuoyGUIScale pixels left of the indicator buoy, and the
		// timer is vertically centred on it.
		LabelCountDownTimerRect.x = GUIBuoyGUIPosition.x - LabelCountDownTimerRect.width - GUIBuoyGUIScale;
		LabelCountDownTimerRect.y = GUIBuoyGUIPosition.y - LabelCountDownTimerRect.height/2;
		GUI.TextField(LabelCountDownTimerRect, LabelCountDownTimerContent.text);
		GUI.Label(new Rect(LabelCountDownTimerRect.x + LabelCountDownTimerRect.width/2 - 100, LabelCountDownTimerRect.y - 30, 200, 30), "Time");
	}
	
	public void ComputeCurrentTargets(){
		for(int i = 0; i < numberOfModels; i++){
			// % and * bind left to right, so the index is i + (random % 3) * 5. For example, i = 2
			// with a random 47 gives 2 + 2 * 5 = 12, which is model 2 of set 2.
			GameObject target = buoys[i  + Random.Range(0, 100)%numberOfModelSets * numberOfModels];
			if(target != null) dolphinCurrentTargets[i] = target.transform;	// one destroyed in the same frame: computed again once it is replaced
		}
	}
	
	public void ComputeScore(Mesh passedMesh){
		// Compares meshes by reference against the target chosen from the same templates.
		if(passedMesh == currentGameBuoyModel){
			// With points at 1, three hits in a row add 1, 2 and 3 for a total of +6. A miss then
			// subtracts 1 and resets points to 1.
			totalScore = totalScore + currentScoringPoints;
			currentScoringPoints ++;
		}
		else{
			totalScore --;
			currentScoringPoints = 1.0f;
		}
	}
	
	/// <summary>
	/// Reads the first five entries. The total becomes their sum, replacing whatever ComputeScore
	/// has accumulated.
	/// </summary>
	public void UpdateScore(float[] frequenciesScores){
		deltaScore = frequenciesScores[0];
		thetaScore = frequenciesScores[1];
		alphaScore = frequenciesScores[2];
		betaScore = frequenciesScores[3];
		gammaScore = frequenciesScores[4];
		totalScore = deltaScore + thetaScore + alphaScore + betaScore + gammaScore;
	}
	
	
	public void UpdateGameMode(int passedMode){
		gameMode = passedMode;	
	}
	
	
	/// <summary>
	/// Repeats the anchor computation from Start. OnGUI keeps using the old anchor until this is
	/// called after the camera's pixel size changes.
	/// </summary>
	public void UpdateResolution(){
		GUIBuoyGUIScale = 0.05f * GUIBuoyCamera.pixelHeight;
		GUIBuoyGUIPosition = GUIBuoyCamera.WorldToScreenPoint(GUIBuoys[0].transform.position);
		GUIBuoyGUIPosition.y = GUIBuoyCamera.pixelHeight - GUIBuoyGUIPosition.y;
	}
	
	
	
	
	/// <summary>
	/// Shows only the indicator whose template mesh is the current target, which relies on
	/// GUIBuoys[i] pairing with buoysModels[i].
	/// </summary>
	void DisplayGUIBuoy(){
		for(int i = 0; i < numberOfModels; i++){
			if(buoysModels[i].GetComponent<MeshFilter>().mesh == currentGameBuoyModel){
				GUIBuoys[i].renderer.enabled = true;
				GUIBuoys[i].transform.renderer.material.color = FrequencyAssociatedColors[i%numberOfModels];
			}
			else{
				GUIBuoys[i].renderer.enabled = false;
			}
		}	
	}
}
