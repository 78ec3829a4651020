/*
 * Keeps ten colored buoys floating around the ocean center and respawns each one a dolphin
 * destroys, scoring the lost buoy's color against the current game color. Five buoys are picked as
 * targets and handed to the dolphin script whenever the set changes. Every sixty seconds of real
 * time a new game color is drawn and broadcast down the buoys' parent hierarchy. OnGUI draws the
 * countdown, the points for the next hit and the total score, placed around a screen anchor taken
 * from GUIBuoy, which Start and UpdateResolution compute.
 */
using UnityEngine;
using Dolphins;

public class BuoyScript : MonoBehaviour {
	
	public GameObject buoyModel;
	private GameObject buoy;
	
	public Transform dolphin;
	public Transform dolphinHead;
	
	public Transform oceanCenter;
	
	private float poolRadius = 10.0f;
	private Vector3 poolCenter = new Vector3(0.0f,0.0f,0.0f);
	/// <summary>
	/// Ten slots share five colors, so slot i and slot i+5 always carry the same color, i%5.
	/// </summary>
	private GameObject[] buoys = new GameObject[10];
	private Color[] buoysColors = {Color.yellow,Color.red,Color.green,Color.blue,Color.magenta};
	private int buoyIndex = 0;
	private Transform[] dolphinCurrentTargets = new Transform[5];
	
	private DolphinAnimatingGame dolphinScript;
	
	private Color currentGameColor;
	private float gameColorTime = 60.0f;
	private float realTime;
	private float gameColorStartTime;
	private float remainingColorTime;
	private int gameMode = 1;
	private float totalScore = 0.0f;
	/// <summary>
	/// Points the next matching buoy earns. The value grows by one with each match and drops back
	/// to 1 on a miss.
	/// </summary>
	private float currentScoringPoints = 1.0f;
	
	private targetscript targetScript;
	
	public GUISkin buoyScriptSkin;
	private GUIContent LabelCountDownTimerContent;
	private GUIContent LabelTotalScoreContent;
	private GUIContent LabelCurrentScoringPointsContent;
	private Rect LabelCountDownTimerRect;
	private Rect currentColorSignRect;
	private Rect LabelCurrentScoringPointsRect;
	private Rect LabelTotalScoreRect;
	private Vector2 tempTextFieldSize;
	public Camera GUIBuoyCamera;
	public GameObject GUIBuoy;
	private Vector3 GUIBuoyGUIPosition;
	private float GUIBuoyGUIScale;
	public GUITexture currentColorSignTexture;
	
	// Use this for initialization
	void Start () {
		
		poolCenter = oceanCenter.position;
		print ("instantiate *************************************"+transform.name);
		for (int i = 0; i<10; i++) {
			// Each spawn point is random inside a sphere of radius poolRadius around the ocean
			// center, so a buoy can start above or below the center.
			buoys[i] =  Instantiate(buoyModel,Random.insideUnitSphere*poolRadius+poolCenter,Quaternion.identity) as GameObject;
			buoys[i].transform.renderer.material.color = buoysColors[i%5];
			// Buoys are parented before the color broadcast below, because BroadcastMessage only
			// reaches objects already in that hierarchy.
			buoys[i].transform.parent = buoyModel.transform.parent;
		}
		
		dolphinScript = dolphin.GetComponent<DolphinAnimatingGame>();
		ComputeCurrentTargets();
		dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);
		
		currentGameColor = buoysColors[Random.Range(0,5)];
		gameColorStartTime = Time.realtimeSinceStartup;
		buoyModel.transform.parent.BroadcastMessage("UpdateCurrentGameColor",currentGameColor);
		
		GUIBuoyGUIScale = 0.05f*GUIBuoyCamera.pixelHeight;
		GUIBuoyGUIPosition = GUIBuoyCamera.WorldToScreenPoint(GUIBuoy.transform.position);
		// WorldToScreenPoint counts y from the bottom of the screen, while GUI rectangles count it
		// from the top, so y is flipped.
		GUIBuoyGUIPosition.y = GUIBuoyCamera.pixelHeight-GUIBuoyGUIPosition.y;
	}
	
	// Update is called once per frame
	void Update () {
		// Real time since startup keeps the color timer independent of Time.timeScale.
		realTime = Time.realtimeSinceStartup;
		for (buoyIndex=0;buoyIndex<10;buoyIndex++) {
			// A buoy destroyed by a dolphin reads as null here. Its slot gets a fresh buoy of the
			// same color, and the lost buoy's color is scored.
			if (buoys[buoyIndex]==null) {
				buoys[buoyIndex] =  Instantiate(buoyModel,Random.insideUnitSphere*poolRadius+poolCenter,Quaternion.identity) as GameObject;
				buoys[buoyIndex].transform.renderer.material.color = buoysColors[buoyIndex%5];
				buoys[buoyIndex].transform.parent = buoyModel.transform.parent;
				ComputeScore(buoysColors[buoyIndex%5]);
				// Targets are recomputed once the new buoy exists, so the list can point at it.
				ComputeCurrentTargets();
				targetScript = buoys[buoyIndex].GetComponent<targetscript>();
				// A respawned buoy missed the earlier broadcasts, so it gets the current mode and
				// color directly.
				targetScript.InitialiseBuoy(gameMode,currentGameColor);
				dolphinScript.UpdateDolphinTarget(dolphinCurrentTargets);
			} 
		}
		
		// Once more than gameColorTime seconds have passed, a color is drawn again, possibly the
		// same one, and the timer restarts.
		if (realTime-gameColorStartTime>gameColorTime) {
			currentGameColor = buoysColors[Random.Range(0,5)];
			gameColorStartTime = realTime;
			buoyModel.transform.parent.BroadcastMessage("UpdateCurrentGameColor",currentGameColor);
		}
	}
	
	void OnGUI() {
		GUI.skin = buoyScriptSkin;
		buoyScriptSkin.GetStyle("TextField").fontSize = 20;
		buoyScriptSkin.GetStyle("Label").fontSize = 20;
		GUIBuoy.renderer.material.color = currentGameColor;
		remainingColorTime = gameColorStartTime+gameColorTime-realTime;
		// Shows the remaining seconds as mm:ss, e.g. 75.4 gives "01:15". With a 60 s period it
		// never reads more than "01:00".
		LabelCountDownTimerContent = new GUIContent(Mathf.Floor(remainingColorTime/60.0f).ToString("00")+":"+Mathf.Floor(remainingColorTime%60.0f).ToString("00"));
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(LabelCountDownTimerContent);
		LabelCountDownTimerRect.width = tempTextFieldSize.x;
		LabelCountDownTimerRect.height = tempTextFieldSize.y;
		// The timer field sits left of the GUI buoy's screen point with a gap of 5% of the camera
		// height, centered vertically on that point.
		LabelCountDownTimerRect.x = GUIBuoyGUIPosition.x-LabelCountDownTimerRect.width-GUIBuoyGUIScale;
		LabelCountDownTimerRect.y = GUIBuoyGUIPosition.y-LabelCountDownTimerRect.height/2;
		GUI.TextField(LabelCountDownTimerRect,LabelCountDownTimerContent.text);
		GUI.Label(new Rect(LabelCountDownTimerRect.x+LabelCountDownTimerRect.width/2-100,LabelCountDownTimerRect.y-30,200,30),"Time");
		
		LabelCurrentScoringPointsContent = new GUIContent("+"+currentScoringPoints.ToString());
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(LabelCurrentScoringPointsContent);
		LabelCurrentScoringPointsRect.width = tempTextFieldSize.x;
		LabelCurrentScoringPointsRect.height = tempTextFieldSize.y;
		// Mirrors the timer: the right edge of the points field is as far from the right screen
		// edge as the timer's left edge is from the left edge.
		LabelCurrentScoringPointsRect.x = GUIBuoyCamera.pixelWidth-LabelCountDownTimerRect.x-LabelCurrentScoringPointsRect.width;
		LabelCurrentScoringPointsRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelCurrentScoringPointsRect,LabelCurrentScoringPointsContent.text);
		GUI.Label(new Rect(LabelCurrentScoringPointsRect.x+LabelCurrentScoringPointsRect.width/2-100,LabelCurrentScoringPointsRect.y-30,200,30),"Points");
		
		LabelTotalScoreContent = new GUIContent(totalScore.ToString());
		// The width is measured for "00000" rather than for the score text, so the box does not
		// resize as the score changes.
		tempTextFieldSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent("00000"));
		LabelTotalScoreRect.width = tempTextFieldSize.x;
		LabelTotalScoreRect.height = tempTextFieldSize.y;
		LabelTotalScoreRect.x = LabelCurrentScoringPointsRect.x-LabelTotalScoreRect.width-50;
		LabelTotalScoreRect.y = LabelCountDownTimerRect.y;
		GUI.TextField(LabelTotalScoreRect,LabelTotalScoreContent.text);
		GUI.Label(new Rect(LabelTotalScoreRect.x+LabelTotalScoreRect.width/2-100,LabelTotalScoreRect.y-30,200,30),"Total score");
		
		
	}
	
	public void ComputeCurrentTargets () {
		for (int i = 0; i<5; i++) {
			// Random.Range(0,100)%2*5 is either 0 or 5, so target i is slot i or slot i+5. Both
			// carry color i%5, so the list always holds one buoy per color, in color order.
			GameObject target = buoys[i+Random.Range(0,100)%2*5];
			if (target!=null) dolphinCurrentTargets[i] = target.transform;	// one destroyed in the same frame: computed again once it is replaced
		}
	}
	
	/// <summary>
	/// Called with a lost buoy's color. With matching colors: points 1, total 0 becomes total 1,
	/// points 2; another match gives total 3, points 3; then a mismatch gives total 2, points 1.
	/// </summary>
	public void ComputeScore (Color passedColor) {
		if (passedColor==currentGameColor) {
			totalScore = totalScore+currentScoringPoints;
			currentScoringPoints++;
		} else {
			totalScore--;
			currentScoringPoints = 1.0f;
		}
	}
	
	public void UpdateGameMode (int passedMode) {
		gameMode = passedMode;
	}
	
	/// <summary>
	/// Repeats the anchor computation from Start, which is needed after the screen size changes
	/// because OnGUI places everything from these values.
	/// </summary>
	public void UpdateResolution () {
		GUIBuoyGUIScale = 0.05f*GUIBuoyCamera.pixelHeight;
		GUIBuoyGUIPosition = GUIBuoyCamera.WorldToScreenPoint(GUIBuoy.transform.position);
		GUIBuoyGUIPosition.y = GUIBuoyCamera.pixelHeight-GUIBuoyGUIPosition.y;
	}
}
