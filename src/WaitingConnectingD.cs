#region StandardUnity Header
//
// Script description: The loading screen GUI at the start of the dolphin scene.
//
//////////////////////////
#endregion

using UnityEngine;

/// <summary>
/// Draws the headset status texts over the dolphin scene. While the connection reports CONNECTING,
/// it shows a centered connecting label. Once the poor-signal value has stayed above its threshold
/// for messageDelayTime seconds, it shows a fit-the-headset message. It can also show a full-screen
/// minimum-requirements message. Start gathers scene references and styles, and disables the
/// component in the no-headset build, so OnGUI does not draw there.
/// </summary>
public class WaitingConnectingD : MonoBehaviour 
{
    private GUIDisplayD guiDisplayDScript;
    private CollectAndSendDataD collectAndSendDataDScript;
    private ApplicationManager applicationManagerScript;

	private Vector2 tempTextFieldSize;

    private GUIContent connectingTextContent;
	private Rect connectingTextRect;

    public GUISkin waitSkin;
	
	private GUIContent messageTextContent;
	private Rect messageTextRect;
	
    /// <summary>
    /// Seconds the signal must stay poor before the fit-the-headset message appears.
    /// </summary>
    private float messageDelayTime = 8.0f;
    private float messageShowTime;

    private Transform mainObject;
    private MainD mainDScript;

    Emulator_embeddedPlayerD emulator_embeddedPlayerScriptD;

    BuoyScript3O1 buoyScript3O1;

    GUIStyle builtinStyle;

    public bool showMinReqMess = false;
    string minimumReqMessage;


	void Start () 
	{
        mainObject = GameObject.Find("MainObject").transform;
		mainDScript = mainObject.GetComponent<MainD>();
        guiDisplayDScript = GameObject.Find("MainObject").GetComponent<GUIDisplayD>();
        collectAndSendDataDScript = GameObject.Find("MainObject").GetComponent<CollectAndSendDataD>();
        emulator_embeddedPlayerScriptD = GameObject.Find("MainObject").GetComponent<Emulator_embeddedPlayerD>();
        buoyScript3O1 = GameObject.Find("Buoys").GetComponent<BuoyScript3O1>();
		
		
		connectingTextContent = new GUIContent(Translation.getTr("gui.wait_connecting"));
		
		messageTextContent = new GUIContent();
		messageTextContent.text = Translation.getTr("general.fit_the_headset");

        // The first deadline is 8 seconds after Start; OnGUI pushes it forward whenever the signal
        // is good.
        messageShowTime = Time.time + messageDelayTime;

        // Disabling does not end Start: the skin and style setup below still runs.
        if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET)
            this.enabled = false;

        applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();

        waitSkin.font = applicationManagerScript.normalFont;
        waitSkin.GetStyle("Label").font = waitSkin.font;

        builtinStyle = new GUIStyle(applicationManagerScript.builtinSkin.GetStyle("TextArea"));
        builtinStyle.font = applicationManagerScript.normalFont;
        builtinStyle.fontSize = 30;
        builtinStyle.alignment = TextAnchor.MiddleCenter;

        minimumReqMessage = Translation.getTr("general.minimum_requirements");
	}
	
	void Update () 
	{
		

	}
	
	void OnGUI()
	{
        GUI.depth = 0;

		if (mainDScript.mindsetConnection.GetConnectStatus() == mainDScript.mindsetConnection.CONNECTING)
        {
			// Placed at three quarters of the screen height and centered horizontally using the
			// measured text width.
			connectingTextRect.y = 3*Screen.height/4;
			

            GUI.skin = waitSkin;

            // The font size is set on the shared TextField style before CalcSize, so the measured
            // size matches the drawn text. The message below uses size 25 on the same style.
            waitSkin.GetStyle("TextField").fontSize = 30;

            tempTextFieldSize = waitSkin.GetStyle("TextField").CalcSize(connectingTextContent);
            connectingTextRect.width = tempTextFieldSize.x;
            connectingTextRect.height = tempTextFieldSize.y;
            connectingTextRect.x = Screen.width / 2 - connectingTextRect.width / 2;

            GUI.Label(connectingTextRect, connectingTextContent.text, waitSkin.GetStyle("TextField"));

        }
        
        // A value equal to the threshold neither shows the message nor resets the timer, so the
        // deadline keeps running.
        if (Time.time >= messageShowTime && mainDScript.mindsetConnection.Data.GetDataPoorSignal() > mainDScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD)
        {
            GUI.skin = waitSkin;

            waitSkin.GetStyle("TextField").fontSize = 25;

            tempTextFieldSize = waitSkin.GetStyle("TextField").CalcSize(messageTextContent);
            messageTextRect.width = tempTextFieldSize.x;
            messageTextRect.height = tempTextFieldSize.y;
            messageTextRect.x = Screen.width / 2 - messageTextRect.width / 2;
            messageTextRect.y = (Screen.height - messageTextRect.height) / 2;

            // A security check: in some instances displaying this message while "continue to play or new player" GUI active is not wanted:
            if (guiDisplayDScript.displayTextMessages && !collectAndSendDataDScript.showWindow && !emulator_embeddedPlayerScriptD.showSampleVersionRestriction)
            {
                // Scenes without the buoy script skip the buoy checks and rely on the first three
                // conditions only.
                if (buoyScript3O1 != null)
                {
                    if (!buoyScript3O1.continuePlayOrSaveOption && !buoyScript3O1.showGameHighScore)
                        GUI.Label(messageTextRect, messageTextContent.text, waitSkin.GetStyle("TextField"));
                }
                else
                    GUI.Label(messageTextRect, messageTextContent.text, waitSkin.GetStyle("TextField"));

            }
        }
        else if (mainDScript.mindsetConnection.Data.GetDataPoorSignal() < mainDScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD)
            messageShowTime = Time.time + messageDelayTime; // we have good signal then the timer resets 

        // Covers the whole screen and is drawn last in this method, so it sits over the labels
        // above.
        if (showMinReqMess)
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), minimumReqMessage, builtinStyle);


	}
}
