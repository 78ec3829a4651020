/*
 * Draws up to three immediate-mode GUI overlays each frame: a "connecting" label while Main's
 * connection reports CONNECTING, a minimum-requirements notice with an OK button, and a
 * no-internet notice with retry and quit buttons. Start must run before OnGUI, since it finds
 * MainObject and ApplicationManager by name, loads the translated texts and builds the font-styled
 * GUIStyles that OnGUI draws with. The notices follow the public showMinReqMess and
 * showNoNetConnection flags, which the buttons clear. The no-internet notice waits until the
 * requirements notice is dismissed and the application manager reports its logo effect done.
 */
using UnityEngine;

public class WaitingConnecting : MonoBehaviour {

    private GUIContent connectingTextContent = new GUIContent();
    private Rect connectingTextRect;
    public GUISkin waitSkin;

    private Transform mainObject;
    private Main mainScript;
    private Emulator_embeddedPlayer emulator_embeddedPlayerScript;
    private ApplicationManager applicationManagerScript;

    private GUIStyle builtinStyle;
    private GUIStyle buttonBuiltinStyle;

    public bool showMinReqMess = false;
    private string minimumReqMessage;

    public bool showNoNetConnection = false;
    private string noNetMessage;

    private Rect OKRect;
    private Rect QuitRect;

    private void Start()
    {
        mainObject = GameObject.Find("MainObject").transform;
        mainScript = mainObject.GetComponent<Main>();

        connectingTextContent.text = "" + Translation.getTr("gui.wait_connecting");

        applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();

        waitSkin.font = applicationManagerScript.normalFont;
        waitSkin.GetStyle("Label").font = applicationManagerScript.normalFont;

        // New GUIStyle instances are built from the skin's styles, so the font, size and alignment
        // set here go on these instances and not on the skin's own styles.
        builtinStyle = new GUIStyle(applicationManagerScript.builtinSkin.GetStyle("TextArea"));
        builtinStyle.font = applicationManagerScript.normalFont;
        builtinStyle.fontSize = 30;
        builtinStyle.alignment = TextAnchor.MiddleCenter;

        buttonBuiltinStyle = new GUIStyle(applicationManagerScript.builtinSkin.GetStyle("Button"));
        buttonBuiltinStyle.font = applicationManagerScript.normalFont;
        buttonBuiltinStyle.fontSize = 25;
        buttonBuiltinStyle.alignment = TextAnchor.MiddleCenter;

        minimumReqMessage = Translation.getTr("general.minimum_requirements");

        noNetMessage = Translation.getTr("general.internet_no") + "\n" + Translation.getTr("general.internet_connection");
    }

    private void Update()
    {
 
    }

    private void OnGUI()
    {
        GUI.depth = 0;

        if (mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTING)
        {
            GUI.skin = waitSkin;
            // The font size is set before measuring so the rect fits 30-point text; the label is
            // then centred horizontally at three quarters of the screen height.
            waitSkin.GetStyle("TextField").fontSize = 30;
            connectingTextRect = GUILayoutUtility.GetRect(connectingTextContent, waitSkin.GetStyle("TextField"));
            connectingTextRect.x = Screen.width / 2 - connectingTextRect.width / 2;
            connectingTextRect.y = 3*Screen.height / 4;
            GUI.Label(connectingTextRect, "" + connectingTextContent.text,waitSkin.GetStyle("TextField"));
        }

        //draw minReq message/text/label
        if (showMinReqMess)
        {
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), minimumReqMessage, builtinStyle);

            OKRect = new Rect(Screen.width * 0.5f - 50, 0.75f * Screen.height, 100, 40);

            if (GUI.Button(OKRect, "" + Translation.getTr("general.ok"), buttonBuiltinStyle))
            {
                // Clearing the flag hides this notice on the next frame and lets a pending
                // no-internet notice appear.
                showMinReqMess = false;
            }

        }//end draw minReq message
    
        if ((showNoNetConnection == true) && (showMinReqMess == false) && (applicationManagerScript.logoEffectDone == true))
        {
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), noNetMessage, builtinStyle);

            // OK sits 20 pixels right of centre and Quit 20 pixels left, each 250 by 70; on a
            // 1280-wide screen OK starts at x 660 and Quit at x 370.
            OKRect = new Rect(Screen.width * 0.5f + 20, 0.75f * Screen.height, 250, 70);
            QuitRect = new Rect(Screen.width * 0.5f - 20 - 250, 0.75f * Screen.height, 250, 70);

            if (GUI.Button(OKRect, "" + Translation.getTr("general.ok") + "\n" + Translation.getTr("general.internet_now"), buttonBuiltinStyle))
            {
                showNoNetConnection = false;
                applicationManagerScript.CheckInternetConnection();
            }

            if (GUI.Button(QuitRect, Translation.getTr("general.internet_quit") + "\n" + Translation.getTr("general.internet_later"), buttonBuiltinStyle))
            {
                Application.Quit();
            }
        }
    }
}
