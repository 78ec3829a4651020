using UnityEngine;

public class ContinuousPerformanceTest : MonoBehaviour {
    //to be easily changed in the future
    private const float redXDisplayTime = 0.99f;
    private const int maxLogLength = 60 * 60;	//one minute precision
	
	//calulated reactive time for each stimuli (0 means no responce)
	private float[] spaceTimeStamps = new float[maxLogLength];
	
	private EmbeddedPlayer embdeddedPlayerScript;
    private Rect redXRect;
    private GUIStyle redXLabelStyle;
    public Texture2D redXTexture;

	private float[] redXFlagTimes = null; //flag times
    private int redXFlagIndex;
    private float currentRedXFlagTime;

    private bool displayRedX; //should the red X be displayed
    private bool startDisplayRedX;

    private int timeStampCount;
    //use lame names for the coming vars so we don't get confused with real time...
    private float currentTime = -1.0f;
    private float redXDisplayStartTime = -1.0f;

    public bool isEnabled = true; //is this feature enabled(set from other scripts)

    private void Start() {
        embdeddedPlayerScript = GameObject.Find("PlayerScreen").GetComponent<EmbeddedPlayer>();

        redXLabelStyle = new GUIStyle();
        redXLabelStyle.normal.background = redXTexture; // Needs to be full white texture, or tint will not show up.
        redXLabelStyle.onNormal.background = redXTexture; // Needs to be full white texture, or tint will not show up.
        redXLabelStyle.hover.background = redXTexture; // Needs to be full white texture, or tint will not show up.
        redXLabelStyle.onHover.background = redXTexture; // Needs to be full white texture, or tint will not show up.
        redXLabelStyle.active.background = redXTexture; // Needs to be full white texture, or tint will not show up.
        redXLabelStyle.onActive.background = redXTexture; // Needs to be full white texture, or tint will not show up.

        currentRedXFlagTime = float.MaxValue;
    }

    private void Update() {
        if (isEnabled) {
            if (currentTime >= currentRedXFlagTime) {
                displayRedX = true;
                if (currentTime >= currentRedXFlagTime + redXDisplayTime) {
                    //since the display function is called again after OnGUI without having updated its time, 
                    //this if can happen again, just let the OnGUI ignore it this time...
                    displayRedX = false;

                    currentRedXFlagTime = ++redXFlagIndex >= redXFlagTimes.Length ? float.MaxValue : redXFlagTimes[redXFlagIndex]; //if there are no more flags set the time to impossible to trigger
                    startDisplayRedX = true;
                }
            }

            if (Input.GetKeyDown(KeyCode.Space)) {
                if (displayRedX) {
                    //IF space is pressed while the red X is displayed record the reaction time
                    if (redXDisplayStartTime >= 0.0f) {
                        spaceTimeStamps[redXFlagIndex] = Time.realtimeSinceStartup - redXDisplayStartTime;
                        redXDisplayStartTime = -1.0f; //just make sure the flag time test will not use this...
                    }
                }
                else {
                    if (redXDisplayStartTime >= 0.0f) {
                        //IF space is pressed after the red X was hidden but a response is still awaited, record it for the previous flag
                        spaceTimeStamps[redXFlagIndex - 1] = Time.realtimeSinceStartup - redXDisplayStartTime;
                        redXDisplayStartTime = -1.0f;
                    }
                }
            }
        }
    }

    //impartant note on onGui: (from:http://docs.unity3d.com/ScriptReference/MonoBehaviour.OnGUI.html)
    /*
    GUI functions must be called from within this function only.
	OnGUI can be called multiple times per frame to repond to events. 
	OnGUI is also called for GameObjects that are disabled in the hierarchy but have enabled GUI Elements. 
    */
    private void OnGUI() {
        if (displayRedX && isEnabled) {
            if (startDisplayRedX) {
                //a start time only on a display event
                redXDisplayStartTime = Time.realtimeSinceStartup;
                startDisplayRedX = false;
            }
            GUI.Label(redXRect, "", redXLabelStyle); //too costly, but it makes our lives easier I think..
        }
    }

    //methods for other scripts to use
    public void SetTime(float _time) {
        currentTime = _time;
    }

    public void SetFlags(float[] _falgTimes) {
        redXFlagTimes = _falgTimes;
        currentRedXFlagTime = redXFlagTimes[0];
        startDisplayRedX = true; //make sure the next flag draw will be calculated
    }

	public string GetLog() {
        string log = isEnabled ? "----------------\nCPT results\nNr: FlagTime [s] + ResponseTime [s]\n" : string.Empty;

		for (int i = 0; i < redXFlagIndex; ++i) { //redX index gets always ahead by one (so we ignore the last one...)
			//write the time of the Nth flag and response if any
            log += (i+1).ToString() + ": " + UsefulFunctions.SanitizeTime(new string[] {redXFlagTimes[i].ToString()})[0] + " + " + spaceTimeStamps[i].ToString("#0.00000") + ";\n";
			
		}
        return log;
	}

    public void UpdateResolution() {
        float topMargin = 0.8f;
        redXRect = new Rect(embdeddedPlayerScript.playerScreenRect.x + (embdeddedPlayerScript.playerScreenRect.width - embdeddedPlayerScript.playerScreenRect.height * topMargin) * 0.5f,
                            embdeddedPlayerScript.playerScreenRect.y + (embdeddedPlayerScript.playerScreenRect.height - embdeddedPlayerScript.playerScreenRect.height * topMargin) * 0.5f,
                            embdeddedPlayerScript.playerScreenRect.height * topMargin, embdeddedPlayerScript.playerScreenRect.height * topMargin);
    }
}
