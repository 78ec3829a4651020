/*
 * Spawns and maintains a pool of fifteen buoys, three copies of each of five models, at random
 * points within 30 units of the ocean center. For each model it picks one copy as the dolphin's
 * current target. Destroyed buoys are recreated in the next Update, which re-picks the targets and
 * pushes them to the dolphin. Every 60 seconds one model is drawn at random as the game mesh,
 * broadcast to the buoys and shown on the matching GUI buoy. OnGUI draws a countdown to the next
 * draw, the total score and the five band scores set through UpdateScore.
 */
using UnityEngine;

public class BuoyScript2 : MonoBehaviour {

	private const int numberOfModels = 5;
	private const int numberOfModelSets = 3;
	private float poolRadius = 30.0f;
	private Vector3 poolCenter = new Vector3(0.0f, 0.0f, 0.0f);
	private GameObject buoy;
	/// <summary>
	/// These are the prototype models; their parent becomes the parent of every spawned buoy and
	/// the root of the broadcasts.
	/// </summary>
	public GameObject[] buoysModels = new GameObject[numberOfModels];
	public Transform dolphin;
	public Transform dolphinHead;
	public Transform oceanCenter;
	/// <summary>
	/// Slot i holds a copy of model i % 5, so slots i, i+5 and i+10 are the three copies of model
	/// i.
	/// </summary>
	private GameObject[] buoys = new GameObject[numberOfModels*numberOfModelSets];
	private int buoyIndex;
	private Transform[] dolphinCurrentTargets = new Transform[numberOfModels];
	private DolphinAnimatingGame2 dolphinScript;
	// Buoys related data
	private float gameMeshTime = 60.0F;
	private Color currentGameColor;
	private Mesh currentGameBuoyModel;
	private int currentBuoyModelIndex;
	/// <summary>
	/// The mode handed to each buoy created in Update; UpdateGameMode changes it for later buoys
	/// only.
	/// </summary>
	private int gameMode = 1;
	private float realTime;
	private float gameMeshStartTime;

	//GUI stuff
	private Color[] FrequencyAssociatedColors = new Color[numberOfModels]; 
	public GameObject[] GUIBuoys = new GameObject[numberOfModels];
	private float remainingMeshTime;
	private float totalScore;
	private float deltaScore;
	private float thetaScore;
	private float alphaScore;
	private float betaScore;
	private float gammaScore;
	private targetscript2 targetScript2;

	// GUI ON PLAYER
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

	// GUI ON BUOYS
	public Camera GUIBuoyCamera;
	private Vector3 GUIBuoyGUIPosition;
	private float GUIBuoyGUIScale;
	

	
	// Images
	public GUITexture currentColorSignTexture;

	
	void Start () {
		FrequencyAssociatedColors[0] = new Color(0.1f,0.1f,0.99f);
		FrequencyAssociatedColors[1] = new Color(0.99f,0.99f,0.99f);
		FrequencyAssociatedColors[2] = new Color(0.99f,0.99f,0);
		FrequencyAssociatedColors[3] = new Color(0,0.99f,0);
		FrequencyAssociatedColors[4] = new Color(0.99f,0,0);


		// This must be set before spawning, since every spawn point is an offset from poolCenter.
		poolCenter = oceanCenter.position;
		
		for(int i=0; i < numberOfModels*numberOfModelSets; i++) {
			// Random.insideUnitSphere scaled by poolRadius places each buoy anywhere inside a
			// 30-unit ball, so buoys can start above or below the center.
			buoys[i] = Instantiate(buoysModels[i%numberOfModels], Random.insideUnitSphere*poolRadius + poolCenter, Quaternion.identity) as GameObject;
			buoys[i].transform.parent = buoysModels[0].transform.parent;
		}
		
		ComputeCurrentTargets();
		
		dolphinScript = dolphin.GetComponent<DolphinAnimatingGame2>();
		// Passes the array itself, so the dolphin sees later slot changes made by
		// ComputeCurrentTargets.
		dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);

		currentBuoyModelIndex = Random.Range(0,numberOfModels);
		currentGameBuoyModel = buoysModels[currentBuoyModelIndex].GetComponent<MeshFilter>().mesh;
		buoysModels[0].transform.parent.BroadcastMessage("UpdateCurrentGameBuoyModel", currentGameBuoyModel);
		gameMeshStartTime = realTime;

		// The scale is 5% of the camera height, for example 54 px at 1080 px, and serves as the
		// gap between the timer and the GUI buoy.
		GUIBuoyGUIScale = 0.05f * GUIBuoyCamera.pixelHeight;
		GUIBuoyGUIPosition = GUIBuoyCamera.WorldToScreenPoint(GUIBuoys[0].transform.position);
		// WorldToScreenPoint counts y from the bottom while GUI rectangles count from the top, so
		// y is flipped.
		GUIBuoyGUIPosition.y = GUIBuoyCamera.pixelHeight - GUIBuoyGUIPosition.y;
		DisplayGUIBuoy();
		
		gameMeshStartTime = Time.realtimeSinceStartup;
	}
	

	
	void Update () {
		realTime = Time.realtimeSinceStartup;
		for(buoyIndex = 0; buoyIndex < numberOfModels*numberOfModelSets; buoyIndex++) {
			// A buoy destroyed by targetscript2 compares equal to null here, so its slot is
			// refilled with a fresh copy of the same model at a new random point.
			if(buoys[buoyIndex] == null) {
				buoys[buoyIndex] = Instantiate(buoysModels[buoyIndex%numberOfModels], Random.insideUnitSphere*poolRadius + poolCenter, Quaternion.identity) as GameObject;
				buoys[buoyIndex].transform.parent = buoysModels[0].transform.parent;
				
				ComputeCurrentTargets();
				
				targetScript2 = buoys[buoyIndex]. GetComponent<targetscript2>();
				// The new buoy gets the current mode and game mesh directly, because earlier
				// broadcasts reached only the buoys alive at that time.
				targetScript2.InitialiseBuoy(gameMode, currentGameBuoyModel);

				dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);
			}			
		}
		// After 60 s the model is redrawn; it can be the same one again, since Random.Range(0,5)
		// draws from all five.
		if(realTime - gameMeshStartTime > gameMeshTime) {
			currentBuoyModelIndex = Random.Range(0,numberOfModels);
			currentGameBuoyModel = buoysModels[currentBuoyModelIndex].GetComponent<MeshFilter>().mesh;
			gameMeshStartTime = realTime;
			buoysModels[0].transform.parent.BroadcastMessage("UpdateCurrentGameBuoyModel", currentGameBuoyModel);

			DisplayGUIBuoy();
		}
	}
	


	void OnGUI () {
		GUI.depth = 1;
		GUI.skin = buoyScriptSkin;
		buoyScriptSkin.GetStyle("TextField").fontSize = 20;
		buoyScriptSkin.GetStyle("Label").fontSize = 18;

		GUI.color = FrequencyAssociatedColors[currentBuoyModelIndex];
		

		// Example: 75.4 s left gives 01:15, with minutes from dividing by 60 and seconds from the
		// remainder.
		remainingMeshTime = gameMeshStartTime + gameMeshTime - realTime;
		LabelCountDownTimerContent = new GUIContent(Mathf.Floor(remainingMeshTime/60).ToString("00") + ":" + Mathf.Floor(remainingMeshTime%60).ToString("00"));
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(LabelCountDownTimerContent);
		LabelCountDownTimerRect.width = tempTextFieldSize.x;
		LabelCountDownTimerRect.height = tempTextFieldSize.y;
		// The timer sits left of the GUI buoy's screen point, separated from it by GUIBuoyGUIScale
		// and vertically centered on it.
		LabelCountDownTimerRect.x = GUIBuoyGUIPosition.x - LabelCountDownTimerRect.width - GUIBuoyGUIScale;
		LabelCountDownTimerRect.y = GUIBuoyGUIPosition.y - LabelCountDownTimerRect.height/2;
		GUI.TextField(LabelCountDownTimerRect, LabelCountDownTimerContent.text);
		// Each caption is a 200 px wide label centered over its field and placed 30 px above it.
		GUI.Label(new Rect (LabelCountDownTimerRect.x + LabelCountDownTimerRect.width/2 - 100, LabelCountDownTimerRect.y - 30, 200,30), "Time");
		GUI.color = Color.white;
		LabelTotalScoreContent = new GUIContent(totalScore.ToString());
		// Score fields are sized for five digits rather than for the current value, so their width
		// stays fixed as scores change.
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent("00000"));
		LabelTotalScoreRect.width = tempTextFieldSize.x;
		LabelTotalScoreRect.height = tempTextFieldSize.y;
		// This mirrors the timer: the total score's right edge is as far from the right border as
		// the timer's left edge is from the left.
		LabelTotalScoreRect.x = GUIBuoyCamera.pixelWidth - LabelCountDownTimerRect.x - LabelTotalScoreRect.width;
		LabelTotalScoreRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelTotalScoreRect, LabelTotalScoreContent.text);
		GUI.Label(new Rect (LabelTotalScoreRect.x + LabelTotalScoreRect.width/2 - 100, LabelTotalScoreRect.y - 30, 200,30), "Total score");
		


		GUI.color = FrequencyAssociatedColors[4];
		LabelGammaScoreContent = new GUIContent(gammaScore.ToString());
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent("00000"));
		LabelGammaScoreRect.width = tempTextFieldSize.x;
		LabelGammaScoreRect.height = tempTextFieldSize.y;
		// Band scores are laid out leftward from the total, gamma first with a 60 px gap, then
		// beta, alpha, theta and delta with 50 px gaps.
		LabelGammaScoreRect.x = LabelTotalScoreRect.x - LabelGammaScoreRect.width - 60;
		LabelGammaScoreRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelGammaScoreRect, LabelGammaScoreContent.text);
		GUI.Label(new Rect (LabelGammaScoreRect.x + LabelGammaScoreRect.width/2 - 100, LabelGammaScoreRect.y - 30, 200,30), "Gamma score");
		

		GUI.color = FrequencyAssociatedColors[3];
		LabelBetaScoreContent = new GUIContent(betaScore.ToString());
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent("00000"));
		LabelBetaScoreRect.width = tempTextFieldSize.x;
		LabelBetaScoreRect.height = tempTextFieldSize.y;
		LabelBetaScoreRect.x = LabelGammaScoreRect.x - LabelBetaScoreRect.width - 50;
		LabelBetaScoreRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelBetaScoreRect, LabelBetaScoreContent.text);
		GUI.Label(new Rect (LabelBetaScoreRect.x + LabelBetaScoreRect.width/2 - 100, LabelBetaScoreRect.y - 30, 200,30), "Beta score");
		

		GUI.color = FrequencyAssociatedColors[2];
		LabelAlphaScoreContent = new GUIContent(alphaScore.ToString());
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent("00000"));
		LabelAlphaScoreRect.width = tempTextFieldSize.x;
		LabelAlphaScoreRect.height = tempTextFieldSize.y;
		LabelAlphaScoreRect.x = LabelBetaScoreRect.x - LabelAlphaScoreRect.width - 50;
		LabelAlphaScoreRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelAlphaScoreRect, LabelAlphaScoreContent.text);
		GUI.Label(new Rect (LabelAlphaScoreRect.x + LabelAlphaScoreRect.width/2 - 100, LabelAlphaScoreRect.y - 30, 200,30), "Alpha score");
		

		GUI.color = FrequencyAssociatedColors[1];
		LabelThetaScoreContent = new GUIContent(thetaScore.ToString());
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent("00000"));
		LabelThetaScoreRect.width = tempTextFieldSize.x;
		LabelThetaScoreRect.height = tempTextFieldSize.y;
		LabelThetaScoreRect.x = LabelAlphaScoreRect.x - LabelThetaScoreRect.width - 50;
		LabelThetaScoreRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelThetaScoreRect, LabelThetaScoreContent.text);
		GUI.Label(new Rect (LabelThetaScoreRect.x + LabelThetaScoreRect.width/2 - 100, LabelThetaScoreRect.y - 30, 200,30), "Theta score");
		

		GUI.color = FrequencyAssociatedColors[0];
		LabelDeltaScoreContent = new GUIContent(deltaScore.ToString());
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent("00000"));
		LabelDeltaScoreRect.width = tempTextFieldSize.x;
		LabelDeltaScoreRect.height = tempTextFieldSize.y;
		LabelDeltaScoreRect.x = LabelThetaScoreRect.x - LabelDeltaScoreRect.width- 50;
		LabelDeltaScoreRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelDeltaScoreRect, LabelDeltaScoreContent.text);
		GUI.Label(new Rect (LabelDeltaScoreRect.x + LabelDeltaScoreRect.width/2 - 100, LabelDeltaScoreRect.y - 30, 200,30), "Delta score");

	}
	
	void DisplayGUIBuoy() {
		for(int i=0; i< numberOfModels; i++) {
			// Matches by mesh reference: the GUI buoy whose model's mesh is the current game mesh
			// is shown, and the others are hidden.
			if(buoysModels[i].GetComponent<MeshFilter>().mesh == currentGameBuoyModel) {
				GUIBuoys[i].renderer.enabled = true;
			} else {
				GUIBuoys[i].renderer.enabled = false;
			}
		}
	}

	public void ComputeCurrentTargets() {
		for(int i=0; i<numberOfModels; i++) {
			// Picks one of model i's three copies. Random.Range(0,100) % 3 gives 0, 1 or 2, which
			// is multiplied by 5 and added to i; for r = 47 and i = 1 that is slot 2*5+1 = 11.
			GameObject target = buoys[Random.Range(0,100) % numberOfModelSets * numberOfModels + i];
			if(target != null) dolphinCurrentTargets[i] = target.transform;	// one destroyed in the same frame: computed again once it is replaced
		}
	}


	
	public void UpdateScore (float[] frequenciesScores) {
		deltaScore = frequenciesScores[0];
		thetaScore = frequenciesScores[1];
		alphaScore = frequenciesScores[2];
		betaScore = frequenciesScores[3];
		gammaScore = frequenciesScores[4];
		// Expects at least five scores; the total is their plain sum.
		totalScore = deltaScore + thetaScore + alphaScore + betaScore + gammaScore;
	}

	public void UpdateGameMode(int passedMode) {
		gameMode = passedMode;
	}

	/// <summary>
	/// Recomputes the same GUI buoy position and scale as Start, for use after the screen size
	/// changes.
	/// </summary>
	public void UpdateResolution() {
		GUIBuoyGUIScale = 0.05f * GUIBuoyCamera.pixelHeight;
		GUIBuoyGUIPosition = GUIBuoyCamera.WorldToScreenPoint(GUIBuoys[0].transform.position);
		GUIBuoyGUIPosition.y = GUIBuoyCamera.pixelHeight - GUIBuoyGUIPosition.y;
	}
}
