/*
 * Drives a manual recording screen: once the headset reports a connection, a centered button
 * starts a session, and while recording is on Update sends an accumulated elapsed time with a
 * fixed media name and ID to CollectAndSendData every half second. After a session has started, a
 * poor signal or a lost connection pauses recording and shows a centered message, unless a
 * CollectAndSendData window is showing; OnGUI clears the message and resumes recording once the
 * signal is good again. OnGUI also draws a timer, an end button that pauses, resumes or leaves the
 * screen, and a list of looping background tones loaded from files under the application data
 * folder. UpdateResolution lays out every rect and assigns mainScript, which Update and OnGUI both
 * use, so it has to run before them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// Keeps all state in fields shared by Update, OnGUI and the tone coroutine; flags such as
/// startRec, sessionStarted and showAudioList are set in one of them and read in another.
/// </summary>
public class Emulator_embeddedPlayer : MonoBehaviour
{
    /// <summary>
    /// Receives the collecting on/off switch and the media info; looked up in Start and again in
    /// UpdateResolution.
    /// </summary>
    private CollectAndSendData collectAndSendData;
    /// <summary>
    /// Assigned only in UpdateResolution; its mindsetConnection supplies the connection status and
    /// poor-signal value read on every frame.
    /// </summary>
    private Main mainScript;
    private ApplicationManager applicationManagerScript;
    private GUIDisplay guiDisplayScript;

    /// <summary>
    /// True while samples are collected; cleared on poor signal or an Escape pause, set again on
    /// resume.
    /// </summary>
    public bool startRec;
    /// <summary>
    /// Seconds of summed frame time between two SetMediaInfo calls.
    /// </summary>
    private float mediaUpdatingPeriod = 0.5f;
    //Real time
    private float realTime;
    //pentru salvarea in baza de date
    private string emulatedMovieName;
    /// <summary>
    /// Fixed ID sent with each media update of a manual recording.
    /// </summary>
    private string emulatedMovieID;
    /// <summary>
    /// Elapsed recording seconds, grown only while startRec is true; also feeds the on-screen
    /// timer.
    /// </summary>
    private float emulatedMovieTime;

    private int playerScreenHeight;
    private int playerScreenWidth;
    /// <summary>
    /// Offset from the screen center, in the form used for GUITexture pixel insets; built in
    /// UpdateResolution.
    /// </summary>
    public Rect playerScreenPixelInsetRect;
    /// <summary>
    /// Player area in GUI coordinates with a top-left origin; copied from ApplicationManager in
    /// Start and replaced by UpdateResolution.
    /// </summary>
    public Rect playerScreenRect;
    private bool playerScaled;

    public GUISkin startRecButtonSkin;
    private GUIContent startRecButtonContent;
    private Rect startRecButtonRect;
    private Rect startRecTextFieldRect;
    private Rect helpYouRect;

    /// <summary>
    /// Set by the start button and never cleared here; it separates pre-start behaviour (Escape
    /// leaves, timer shows 00:00) from in-session behaviour.
    /// </summary>
    private bool sessionStarted;
    private Vector2 tempTextFieldSize;

    private GUITexture playerScreen;
    private GUITexture metallicFrameTexure;
    
    private GUIContent infoPoorSignalLabelContent = new GUIContent();
    private Rect infoPoorSignalLabelRect;
    public bool showInfoPoorSignalLabel;

    private GUISkin mynewskin;
    private GUISkin defaultSkin;

    /// <summary>
    /// Set by the end button and consumed on the next OnGUI call, which handles it like an Escape
    /// key-up.
    /// </summary>
    private bool requestedEscKey = false;
    private Rect EndButtonRect;
    private Rect EndButtonRectAdapted;
    private Rect EndButtonTooltipRect;
    private GUIContent EndButtonContent;
    private GUIStyle EndButtonTooltipStyle;
    private GUIStyle EndButtonStyle;
    public Texture2D endButtonTexture;

    // resolution change
    private bool resolutionChanged = false;
    /// <summary>
    /// Counts OnGUI calls since the last layout change.
    /// </summary>
    private int resolutionChangedContor = 0;

    // audio scripts && buttons controll
    private MonoBehaviour[] dolphinScriptVector;
    public bool[] soundActiveDolphin;
    private Vector2 tempTooltipSize;
    private GUIStyle audioButtonStyle;
    private GUIStyle audioMessageStyle;
    private GUIContent selectAudioButtonContent;
    private GUIStyle selectAudioButtonStyle = new GUIStyle();
    private GUIStyle selectAudioButtonTooltipStyle = new GUIStyle();
    private GUIContent AudioMessageContent;

    /// <summary>
    /// Generic tooltip shown before any tone is chosen and restored when tones are stopped.
    /// </summary>
    private string defaultTooltip = Translation.getTr("audio_tone.select_tone");

    private Rect selectAudioButtonRect;
    private Rect selectAudioButtonRectAdapted;
    private Rect Audio1ButtonRect;
    private Rect Audio2ButtonRect;
    private Rect Audio3ButtonRect;
    private Rect NoAudioButtonRect;
    private Rect AudioMessageRect;
    private Rect selectAudioButtonTooltipRect;
    public Texture2D dolphinSelectAudioOnButtonTexture;
    public Texture2D dolphinSelectAudioOffButtonTexture;
    /// <summary>
    /// Display names for tone indices 0 to 2, in the same order as GetAudioFiles and isAvailable.
    /// </summary>
    private string[] audioNamesText = new String[3];
    private string noAudioText;
    public bool showAudioList = false;

    private float audioButtonWidth;
    private float audioButtonHeight;
    private float audioButtonDistance;

    // darken background when box for selecting sound appears
    public bool maskingBackground;

    //cursor change
    public Texture2D alternativeCursor;
    public bool requestedCursorChange;

    // in the peripheral vision zone
    public bool isVisible = true;

    // timer
    private Rect TimerRect;
    /// <summary>
    /// TimerRect with y flipped so it can be tested against Input.mousePosition, whose origin is
    /// bottom-left.
    /// </summary>
    private Rect TimerRectAdapted;
    private GUIStyle TimerTextStyle;

    // tooltips
    private bool showLoadingTooltip;

    void Start()
    {
        collectAndSendData = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();

        // The start time is fixed here, when the component starts, and embedded in the name, not
        // taken when the start button is pressed.
        emulatedMovieName = "rec-Manually" + System.DateTime.Now.ToString("dd/MM/yyyy - H:mm:ss");
        emulatedMovieID = "-2";
        emulatedMovieTime = 0f;

        playerScreen = GameObject.Find("PlayerScreen").GetComponent<GUITexture>();
        metallicFrameTexure = GameObject.Find("MetallicFrame").GetComponent<GUITexture>();
        
        // The video surfaces are hidden; this screen records without playing media.
        playerScreen.enabled = false;
        metallicFrameTexure.enabled = false;

        applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();        
        playerScreenRect = applicationManagerScript.playerScreenRect;
        guiDisplayScript = GameObject.Find("MainObject").GetComponent<GUIDisplay>();
        
        // The new instance is replaced at once, so mynewskin and startRecButtonSkin name the same
        // skin and style edits made through either apply to both.
        mynewskin = ScriptableObject.CreateInstance<GUISkin>();
        mynewskin = startRecButtonSkin;

        startRecButtonSkin.font = applicationManagerScript.normalFont;
        mynewskin.font = applicationManagerScript.normalFont;
        startRecButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
        mynewskin.GetStyle("Label").font = applicationManagerScript.normalFont;

        defaultSkin = applicationManagerScript.builtinSkin;

        AudioMessageContent = new GUIContent(Translation.getTr("audio_tone.turn_speakers_on"));
        selectAudioButtonContent = new GUIContent();
        selectAudioButtonContent.tooltip = defaultTooltip;
        // The tone button starts with the off texture and the generic tooltip until a tone is
        // chosen.
        selectAudioButtonStyle.normal.background = dolphinSelectAudioOffButtonTexture;

        audioNamesText[0] = Translation.getTr("audio_tone.attention_tone");
        audioNamesText[1] = Translation.getTr("audio_tone.inner_calm_tone");
        audioNamesText[2] = Translation.getTr("audio_tone.joy_tone");
        noAudioText = Translation.getTr("audio_tone.stop_tones");
        
        defaultSkin = applicationManagerScript.builtinSkin;
        defaultSkin.font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
        defaultSkin.GetStyle("Label").font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
        defaultSkin.GetStyle("Label").fontSize=20;
        defaultSkin.GetStyle("Label").alignment = TextAnchor.MiddleLeft;

        // GetStyle returns the skin's own style object, so this fontSize changes the built-in
        // skin's TextField style, which EndButtonTooltipStyle also uses.
        selectAudioButtonTooltipStyle = defaultSkin.GetStyle("TextField");
        selectAudioButtonTooltipStyle.fontSize = 15;
        audioButtonStyle = defaultSkin.GetStyle("Button");
        // Copied, unlike the button style, so the centered alignment set in OnGUI stays out of the
        // skin's Label style.
        audioMessageStyle = new GUIStyle(defaultSkin.GetStyle("Label"));

        // Empty text with a tooltip: the texture is the whole button, and GUI.tooltip is later
        // compared with this string to show the hint.
        EndButtonContent = new GUIContent(string.Empty, Translation.getTr("general.main_menu"));
		
        // Every state uses the same texture, so the button keeps one look on hover and press.
        EndButtonStyle = new GUIStyle(defaultSkin.GetStyle("Button"));
        EndButtonStyle.onNormal.background = endButtonTexture;
        EndButtonStyle.onHover.background = endButtonTexture;
        EndButtonStyle.onActive.background = endButtonTexture;
        EndButtonStyle.active.background = endButtonTexture;
        EndButtonStyle.normal.background = endButtonTexture;
        EndButtonStyle.hover.background = endButtonTexture; 

        TimerTextStyle = new GUIStyle(defaultSkin.GetStyle("TextField"));
        TimerTextStyle.alignment = TextAnchor.MiddleCenter;

        // Recording waits for the start button; masking is on so the tone list gets a backdrop.
        startRec = false;
        maskingBackground = true;
    }

    void Update()
    {
        // Frame times are summed and flushed in chunks: with 0.02 s frames, realTime reaches 0.5
        // after about 25 frames, is added to emulatedMovieTime and reset, and one media update
        // goes out. A chunk can exceed 0.5 by up to one frame.
        if (startRec)
        {
            realTime += Time.deltaTime;

            if (realTime >= mediaUpdatingPeriod)
            {
                emulatedMovieTime += realTime;
                realTime = 0.0f;
                // Collecting is switched on again at each flush, because the else branch turns it
                // off on any frame without recording.
                collectAndSendData.SetCollectingOn();
                collectAndSendData.SetMediaInfo(emulatedMovieName, emulatedMovieID, emulatedMovieTime);
            }
            
            // Only raises the message; the pause itself happens in the check below.
            if (mainScript.mindsetConnection.GetConnectStatus() != mainScript.mindsetConnection.CONNECTED || mainScript.mindsetConnection.Data.GetDataPoorSignal() > mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD)
            {
                showInfoPoorSignalLabel = true;
            }
        }
        else
        {
            // Repeated on every frame while stopped, including before a session starts.
            collectAndSendData.SetCollectingOff();
        }

        // Runs whether recording is on or not. A value exactly equal to the threshold counts as
        // good here, while the start button needs strictly below it.
        if (mainScript.mindsetConnection.GetConnectStatus() != mainScript.mindsetConnection.CONNECTED || mainScript.mindsetConnection.Data.GetDataPoorSignal() > mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD)
        {
            // No pause before a session starts or while CollectAndSendData shows its window; OnGUI
            // resumes recording once the signal recovers.
            if (sessionStarted && !collectAndSendData.showWindow)
            {
                showInfoPoorSignalLabel = true;
                startRec = false;
            }
        }
    }

    /// <summary>
    /// OnGUI runs for each GUI event (layout, repaint, input), so every block below can execute
    /// more than once per frame.
    /// </summary>
    void OnGUI()
    {
        GUI.depth = 10;

        // Font sizes and the tone button rect are reapplied for 8 OnGUI calls after
        // UpdateResolution sets the flag, then flag and counter reset. At pixelHeight 700 both
        // sizes are 20, at 760 both are 22, at 900 the button is 20 and the message 25.
        if(resolutionChanged)
        {
            audioMessageStyle.alignment = TextAnchor.MiddleCenter;

            audioButtonStyle.fontSize  = 20;
            audioMessageStyle.fontSize = 25;
            
            if (Camera.main.pixelHeight < 800)
            {
                audioButtonStyle.fontSize = 22;
                audioMessageStyle.fontSize = 22;
            }
            if (Camera.main.pixelHeight < 720)
            {
                audioButtonStyle.fontSize = 20;
                audioMessageStyle.fontSize = 20;
            }
     
            selectAudioButtonTooltipStyle.fontSize = 15;
            tempTooltipSize = selectAudioButtonTooltipStyle.CalcSize(new GUIContent(selectAudioButtonContent.tooltip));
            selectAudioButtonTooltipRect = new Rect(Input.mousePosition.x - 0.5f * tempTooltipSize.x, Camera.main.pixelHeight - Input.mousePosition.y + 15, tempTooltipSize.x, tempTooltipSize.y);

            Rect helpRec = guiDisplayScript == null ? new Rect(10,10,10,10) : guiDisplayScript.helpButtonRect;
            // Overrides the full-size rect from UpdateResolution: 85% of the help button, shifted
            // down 7.5% so it stays vertically centered. With help at (100,20,50,50) the result is
            // (40,23.75,42.5,42.5).
            selectAudioButtonRect = new Rect(helpRec.x - helpRec.width- 10, helpRec.y + 0.075f*helpRec.height , 0.85f * helpRec.width, 0.85f * helpRec.height);
            // Y flip for mouse tests: Screen.height minus y minus height.
            selectAudioButtonRectAdapted = new Rect(selectAudioButtonRect.x, Screen.height - selectAudioButtonRect.y - selectAudioButtonRect.height, selectAudioButtonRect.width, selectAudioButtonRect.height);

            resolutionChangedContor++;
            if (resolutionChangedContor == 8)
            {
                resolutionChanged = false;
                resolutionChangedContor = 0;
            }
        }

        
        GUI.depth = 10;
        // With isVisible false the timer still appears while the mouse is over its spot.
        if (isVisible || TimerRectAdapted.Contains(Input.mousePosition))
        {
            if (sessionStarted)
            {
				// Minutes and seconds, each floored and zero-padded: 125.7 s shows 02:05. From 100
				// minutes the minute field grows to three digits.
				GUI.Label( TimerRect, new GUIContent(Mathf.Floor(emulatedMovieTime/60).ToString("00") + ":" + Mathf.Floor(emulatedMovieTime%60).ToString("00")), TimerTextStyle );
            }
            else
            {
				GUI.Label( TimerRect, new GUIContent("00:00"), TimerTextStyle );
            }
        }

        
        // && binds tighter than ||, so this is an Escape key-up or a pending end-button request.
        if (Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Escape || requestedEscKey)
        {
            requestedEscKey = false;
            
            // In a session Escape toggles a pause: one press sets partialPlaySave and stops
            // recording, the next clears it and resumes. Ignored while a report is being sent.
            if (sessionStarted)
            {
                if (!collectAndSendData.sendingReport)
                {
                    if (!collectAndSendData.partialPlaySave)
                    {
                        collectAndSendData.partialPlaySave = !collectAndSendData.partialPlaySave;
                        startRec = false;
                    }
                    else
                    {
                        collectAndSendData.partialPlaySave = !collectAndSendData.partialPlaySave;
                        startRec = true;
                    }
                }
            }
            else
            {
                // Before a session starts, Escape leaves: the loading hint is shown and
                // ApplicationManager is asked for the main menu.
                UnityEngine.Debug.Log("Show loading");
                showLoadingTooltip = true;
                applicationManagerScript.requestedMainMenu = true;
            }
        }

        if (isVisible || EndButtonRectAdapted.Contains(Input.mousePosition))
        {
            // Sets a request instead of acting; the Escape check above has already run for this
            // call, so it takes effect on the next OnGUI call.
            if(GUI.Button(EndButtonRect, EndButtonContent, EndButtonStyle)) { requestedEscKey = true;  }
        }
        //  end emulated media button info

        if (GUI.tooltip == EndButtonContent.tooltip)
        {
            // EndButtonTooltipStyle is assigned only in UpdateResolution. The hint sits 5 px right
            // of the cursor, with the cursor y flipped to GUI coordinates.
            EndButtonTooltipStyle.fontSize = 15;
            EndButtonTooltipRect.width = EndButtonTooltipStyle.CalcSize(new GUIContent(EndButtonContent.tooltip)).x;
            EndButtonTooltipRect.height = EndButtonTooltipStyle.CalcSize(new GUIContent(EndButtonContent.tooltip)).y;
            EndButtonTooltipRect.x = Input.mousePosition.x + 5;
            EndButtonTooltipRect.y = Camera.main.pixelHeight - Input.mousePosition.y - 5;
            GUI.Label(EndButtonTooltipRect, EndButtonContent.tooltip, EndButtonTooltipStyle);
        }

        
        // The start button shows only while the headset is connected and before the session has
        // started.
        if(mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED && !sessionStarted)
        {
            GUI.skin = startRecButtonSkin;

            // A 60x60 square centered on the player area.
            startRecButtonRect = new Rect(playerScreenRect.x + playerScreenRect.width / 2f - 30f, playerScreenRect.y + playerScreenRect.height / 2f - 30f, 60f, 60f);
            startRecButtonContent = new GUIContent(Translation.getTr("dolphin_mindmeld.start_recording"));
            startRecButtonContent.tooltip = Translation.getTr("dolphin_mindmeld.start_recording");

            // The text is measured first to size the hint field under the button, then cleared so
            // the button itself shows no text.
            tempTextFieldSize = startRecButtonSkin.GetStyle("TextField").CalcSize(startRecButtonContent);

            startRecTextFieldRect.width = tempTextFieldSize.x;
            startRecTextFieldRect.height = tempTextFieldSize.y;
            startRecTextFieldRect.x = startRecButtonRect.xMax - startRecButtonRect.width/2 - startRecTextFieldRect.width/2;
            startRecTextFieldRect.y = startRecButtonRect.yMax + 5f;

            startRecButtonContent.text = string.Empty;
            startRecButtonSkin.GetStyle("Button").fontSize = 0;
            // Starting needs a signal strictly below the threshold; otherwise only the fit-headset
            // message is raised.
            if (GUI.Button(startRecButtonRect, startRecButtonContent))
            {
                if (mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD)
                {
                    startRec = true;
                    sessionStarted = true;
                }
                else
                {
                    showInfoPoorSignalLabel = true;
                }
            }

            if (GUI.tooltip == startRecButtonContent.tooltip)
            {
                startRecButtonSkin.GetStyle("TextField").fontSize = 15;
                GUI.TextField(startRecTextFieldRect, GUI.tooltip);
            }
        }

        // Drawn only if GUIDisplay allows text messages; while it doesn't, the flag stays set and
        // recording isn't resumed from here.
        if (showInfoPoorSignalLabel && guiDisplayScript.displayTextMessages)
        {
            mynewskin.GetStyle("TextArea").fontSize = 20;
            mynewskin.GetStyle("Label").fontSize = 20;
            mynewskin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
            infoPoorSignalLabelContent.text = Translation.getTr("general.fit_the_headset");            
            infoPoorSignalLabelRect.width = playerScreenRect.width;
            // Height fits the wrapped text with a 20 px allowance; the box is centered
            // horizontally on the screen and vertically on the player area, since yMax minus half
            // the player height is its middle.
            infoPoorSignalLabelRect.height = mynewskin.GetStyle("Label").CalcHeight(infoPoorSignalLabelContent, infoPoorSignalLabelRect.width - 20);
            infoPoorSignalLabelRect.x = Screen.width / 2 - infoPoorSignalLabelRect.width / 2f;
            infoPoorSignalLabelRect.y = playerScreenRect.yMax - playerScreenRect.height / 2f - infoPoorSignalLabelRect.height / 2f;
            // An empty TextArea serves as the backdrop behind the label.
            GUI.TextArea(infoPoorSignalLabelRect, string.Empty);
            GUI.Label(infoPoorSignalLabelRect, infoPoorSignalLabelContent.text, mynewskin.GetStyle("Label"));

            // With a connection and a good signal the message clears and a started session records
            // again; this is how recording resumes after Update paused it for poor signal.
            if (mainScript.mindsetConnection.GetConnectStatus() == mainScript.mindsetConnection.CONNECTED && mainScript.mindsetConnection.Data.GetDataPoorSignal() < mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD)
            {
                showInfoPoorSignalLabel = false;
                if (sessionStarted)
                {
                    startRec = true;
                }
            }

        }

        // detect the hit above the GUI element related to peripheral zone
        if (isVisible || selectAudioButtonRectAdapted.Contains(Input.mousePosition))
        {
            // The tone button exists only during a session; each click toggles the list.
            if (sessionStarted)
            {
                if(GUI.Button(selectAudioButtonRect, selectAudioButtonContent, selectAudioButtonStyle)) { showAudioList = ! showAudioList; }
            }
        }

        if (showAudioList)
        {
            // The lower depth draws the list above controls with a higher depth such as this
            // script's 10.
            GUI.depth = 1;
            if(maskingBackground) {
                // The backdrop spans from the message top to 10 px below the last button.
                GUI.Label(new Rect(AudioMessageRect.x, AudioMessageRect.y, AudioMessageRect.width, NoAudioButtonRect.yMax - AudioMessageRect.y + 10), string.Empty, GUI.skin.GetStyle("TextArea"));
            }
            GUI.Label(AudioMessageRect, AudioMessageContent, audioMessageStyle);

 
            // GUI.enabled is lowered only around a button whose file is missing and restored right
            // after, so the other buttons stay clickable.
            if (!isAvailable(0)) { GUI.enabled = false; }
            if (GUI.Button(Audio1ButtonRect, audioNamesText[0], audioButtonStyle))
            {
                // Loading runs as a coroutine so the file read doesn't hold up OnGUI; the tooltip
                // then names the chosen tone and the on texture marks it active.
                StartCoroutine(GetAudioFiles(0));
                showAudioList = false;
                selectAudioButtonContent.tooltip = audioNamesText[0];
                selectAudioButtonStyle.normal.background = dolphinSelectAudioOnButtonTexture;
            }
            GUI.enabled = true;

            if (!isAvailable(1)) { GUI.enabled = false; }
            if (GUI.Button(Audio2ButtonRect, audioNamesText[1], audioButtonStyle))
            {
                StartCoroutine(GetAudioFiles(1));
                showAudioList = false;
                selectAudioButtonContent.tooltip = audioNamesText[1]; 
                selectAudioButtonStyle.normal.background = dolphinSelectAudioOnButtonTexture;
            }
            GUI.enabled = true;

            if (!isAvailable(2)) { GUI.enabled = false; }
            if (GUI.Button(Audio3ButtonRect, audioNamesText[2], audioButtonStyle))
            {
                StartCoroutine(GetAudioFiles(2));
                showAudioList = false;
                selectAudioButtonContent.tooltip = audioNamesText[2];
                selectAudioButtonStyle.normal.background = dolphinSelectAudioOnButtonTexture;
            }
            GUI.enabled = true;

            if (GUI.Button(NoAudioButtonRect, noAudioText, audioButtonStyle))
            {
                // Index -1 stops playback and clears the clip; the button gets back its generic
                // tooltip and off texture.
                StartCoroutine(GetAudioFiles(-1));
                showAudioList = false;
                selectAudioButtonContent.tooltip = defaultTooltip;
                selectAudioButtonStyle.normal.background = dolphinSelectAudioOffButtonTexture; 
            }

            // After any choice the tooltip rect is resized for the new text, centered on the
            // cursor and 15 px below it.
            if (!showAudioList)
            {
                selectAudioButtonTooltipStyle.fontSize = 15;
                tempTooltipSize = selectAudioButtonTooltipStyle.CalcSize(new GUIContent(selectAudioButtonContent.tooltip));
                selectAudioButtonTooltipRect = new Rect(Input.mousePosition.x - 0.5f * tempTooltipSize.x, Camera.main.pixelHeight - Input.mousePosition.y + 15, tempTooltipSize.x, tempTooltipSize.y);
            }
            
        }

        // detects mouse position and displays a window with descriptive tip
        if (GUI.tooltip == selectAudioButtonContent.tooltip)
        {
            // Position follows the cursor on each call; the size comes from tempTooltipSize, last
            // set by the layout block, a tone choice or the loading hint.
            selectAudioButtonTooltipStyle.fontSize = 15;
            selectAudioButtonTooltipRect.x = Input.mousePosition.x - 0.5f * tempTooltipSize.x;
            selectAudioButtonTooltipRect.y = Camera.main.pixelHeight - Input.mousePosition.y + 15;
            GUI.Label(selectAudioButtonTooltipRect, selectAudioButtonContent.tooltip, selectAudioButtonTooltipStyle);
        }

        // Any active tooltip from any control asks GUIDisplay for the alternative cursor.
        if(GUI.tooltip.Length > 0)
        {
            guiDisplayScript.requestedCursorChange = true;
        }

        // Reuses the tone tooltip style, size and rect, so the loading hint overwrites them.
        if(showLoadingTooltip)
        {
            selectAudioButtonTooltipStyle.fontSize = 15;
            tempTooltipSize = selectAudioButtonTooltipStyle.CalcSize(new GUIContent(Translation.getTr("general.loading")));
            selectAudioButtonTooltipRect = new Rect(Input.mousePosition.x - 0.5f * tempTooltipSize.x, Camera.main.pixelHeight - Input.mousePosition.y + 15, tempTooltipSize.x, tempTooltipSize.y);
            GUI.Label(selectAudioButtonTooltipRect, Translation.getTr("general.loading"), selectAudioButtonTooltipStyle);
        }
    }

    /// <summary>
    /// Reports recording state, so a paused or not-yet-started session counts as not playing.
    /// </summary>
    public bool isMediaPlaying()
    {
        return startRec;
    }
    
    /// <summary>
    /// Acts on this GameObject's AudioSource. Unused assets are released before each change.
    /// Indices outside -1 to 2 do nothing.
    /// </summary>
    IEnumerator GetAudioFiles(int passedIndex)
    {
        Resources.UnloadUnusedAssets();
        
        switch(passedIndex)
        {
            case -1:
                audio.Stop();
                audio.clip = null;
                break;
            case 0:
            	WWW localAudioFile = new WWW("file://" + Application.dataPath + "/ExtRsrc/attention-hemisync-1.ogg");
            	yield return localAudioFile;
                // GetAudioClip(true, true) requests a 3D, streamed clip; looping keeps the tone
                // going until another choice.
                audio.clip = localAudioFile.GetAudioClip(true, true);
                audio.Play();
                audio.loop = true;
                break;
            case 1:
                localAudioFile = new WWW("file://" + Application.dataPath + "/ExtRsrc/inner-calm-med-1.ogg");;
                yield return localAudioFile;
                audio.clip = localAudioFile.GetAudioClip(true, true);
                audio.Play();
                audio.loop = true;
                break;
            case 2:
                localAudioFile = new WWW("file://" + Application.dataPath + "/ExtRsrc/joy-attn-1.ogg");;
                yield return localAudioFile;
                audio.clip = localAudioFile.GetAudioClip(true, true);
                audio.Play();
                audio.loop = true;
                break;
        }
    }
    
    /// <summary>
    /// Checks the same paths GetAudioFiles loads, so both switches must list the same file for each
    /// index. -1 and unknown indices give false.
    /// </summary>
    public bool isAvailable(int passedIndex)
    {
        bool isAvailable = false;
        
        switch(passedIndex)
        {
            case -1:
                break;
            case 0:
                if (UsefulFunctions.FileExist(Application.dataPath + "/ExtRsrc/attention-hemisync-1.ogg"))
                {
                    isAvailable = true;
                }
                break;
            case 1:
                if (UsefulFunctions.FileExist(Application.dataPath + "/ExtRsrc/inner-calm-med-1.ogg"))
                {
                    isAvailable = true;
                }
                break;
            case 2:
                if (UsefulFunctions.FileExist(Application.dataPath + "/ExtRsrc/joy-attn-1.ogg"))
                {
                    isAvailable = true;
                }
                break;
        }
        
        return isAvailable;
    }
    
    
    /// <summary>
    /// Rebuilds the layout for the current screen, only in the RecordManually scene; it also
    /// assigns mainScript and refreshes the component references.
    /// </summary>
    private void UpdateResolution()
    {
        if(Application.loadedLevelName == "RecordManually")
        {
            mainScript = GameObject.Find("MainObject").GetComponent<Main>();
            collectAndSendData = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
            guiDisplayScript = GameObject.Find("MainObject").GetComponent<GUIDisplay>();

            // The player area is 40% of the screen height at 16:9. For 1920x1080: 432 high, 768
            // wide, inset (-384,54), giving the GUI rect (576,54,768,432).
            playerScreenHeight = (int)(mainScript.ScreenHeight * 0.4f);
            playerScreenWidth = (int)(playerScreenHeight * 16f / 9);
            playerScreenPixelInsetRect = new Rect(-playerScreenWidth / 2, 0.05f * mainScript.ScreenHeight, playerScreenWidth, playerScreenHeight); 
            playerScreenRect = new Rect(mainScript.ScreenWidth / 2f + playerScreenPixelInsetRect.x, mainScript.ScreenHeight / 2f - playerScreenPixelInsetRect.y - playerScreenPixelInsetRect.height, playerScreenPixelInsetRect.width, playerScreenPixelInsetRect.height); 
            // CollectAndSendData and ApplicationManager both get the new rect, so they share one
            // player area.
            collectAndSendData.SetPlayerScreenRect(playerScreenRect);
            
            applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
            applicationManagerScript.playerScreenRect = playerScreenRect; 

            defaultSkin = applicationManagerScript.builtinSkin;
            defaultSkin.font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
            defaultSkin.GetStyle("Label").font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
            defaultSkin.GetStyle("Label").fontSize=20;
            defaultSkin.GetStyle("Label").alignment = TextAnchor.MiddleLeft;
            // The same TextField style object as selectAudioButtonTooltipStyle, so both tooltips
            // use size 15.
            EndButtonTooltipStyle = defaultSkin.GetStyle("TextField");
            EndButtonTooltipStyle.fontSize = 15;
            
			// The side is 7% of the screen width, capped at 64: 1920 wide gives 64, 800 wide gives
			// 56. At 1920x1080 the button sits at (140.8,945) and its mouse-test rect has y
			// 1080-1009 = 71.
			float minWidth = ((Screen.width * 0.07f) > 64) ? 64 : (Screen.width * 0.07f);
			EndButtonRect = new Rect((0.09f * Screen.width) - (minWidth * 0.5f), Screen.height * 0.875f, minWidth, minWidth);
            EndButtonRectAdapted = new Rect(EndButtonRect.x, Screen.height - EndButtonRect.yMax, EndButtonRect.width, EndButtonRect.height);

            if (Application.loadedLevelName == "RecordManually")
            {
                selectAudioButtonTooltipStyle = defaultSkin.GetStyle("TextField");
                selectAudioButtonTooltipStyle.fontSize = 15;
                audioButtonStyle = defaultSkin.GetStyle("Button");
                audioMessageStyle = new GUIStyle(defaultSkin.GetStyle("Label"));

                Rect helpRec = guiDisplayScript == null ? new Rect(10,10,10,10) : guiDisplayScript.helpButtonRect;
                selectAudioButtonRect = new Rect(helpRec.x - helpRec.width- 10, helpRec.y , helpRec.width, helpRec.height );
                selectAudioButtonRectAdapted = new Rect(selectAudioButtonRect.x, Screen.height - selectAudioButtonRect.y - selectAudioButtonRect.height, selectAudioButtonRect.width, selectAudioButtonRect.height);

                // The width share rises as the screen narrows: 15% from 1610 px up, 20% below
                // 1610, 25% below 1030. At 1280 wide a button is 256 px.
                audioButtonWidth = 0.15f * Camera.main.pixelWidth;
                if (Camera.main.pixelWidth < 1610)
                {
                    audioButtonWidth = 0.2f * Camera.main.pixelWidth;
                }
                if (Camera.main.pixelWidth < 1030)
                {
                    audioButtonWidth = 0.25f * Camera.main.pixelWidth;
                }
                if (Camera.main.pixelWidth < 810)
                {
                    audioButtonWidth = 0.25f * Camera.main.pixelWidth;
                }
                audioButtonHeight = 0.08f * Camera.main.pixelHeight;
                audioButtonDistance = 10f;
            
                // The message box (2w by 2h) and four buttons stack around the screen middle with
                // gaps of audioButtonDistance. At 720 px high (h 57.6, middle 360) their tops are
                // 104.6, 229.8, 297.4, 365 and 432.6.
                AudioMessageRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth, 0.5f * Camera.main.pixelHeight - 4f * audioButtonHeight - 2.5f * audioButtonDistance, 2f * audioButtonWidth, 2f * audioButtonHeight);
                Audio1ButtonRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth * 0.5f, 0.5f * Camera.main.pixelHeight - 2f * audioButtonHeight - 1.5f * audioButtonDistance, audioButtonWidth, audioButtonHeight);
                Audio2ButtonRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth * 0.5f, 0.5f * Camera.main.pixelHeight - 1f * audioButtonHeight - 0.5f * audioButtonDistance, audioButtonWidth, audioButtonHeight);
                Audio3ButtonRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth * 0.5f, 0.5f * Camera.main.pixelHeight + 0.5f * audioButtonDistance, audioButtonWidth, audioButtonHeight);
                NoAudioButtonRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth * 0.5f, 0.5f * Camera.main.pixelHeight + 1f * audioButtonHeight + 1.5f * audioButtonDistance, audioButtonWidth, audioButtonHeight);
            }

            applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
            defaultSkin = applicationManagerScript.builtinSkin;
            // A copy of the TextField style, so the timer's size 20 and centering leave the shared
            // tooltip style alone.
            TimerTextStyle = new GUIStyle(defaultSkin.GetStyle("TextField"));
            TimerTextStyle.alignment = TextAnchor.MiddleCenter;
            TimerTextStyle.fontSize = 20;

            // Wide enough for a three-digit minute count plus 4 px, placed right of the end button
            // and centered on it vertically: with a 64 px button at y 945 and a height of 24, y is
            // 965.
            TimerRect = new Rect(0, 0, TimerTextStyle.CalcSize(new GUIContent("000:00")).x + 4, TimerTextStyle.fontSize + 4);
            TimerRect.x = EndButtonRect.xMax;
            TimerRect.y = EndButtonRect.y - (TimerRect.height - EndButtonRect.height) * 0.5f;
            TimerRectAdapted = new Rect(TimerRect.x, Screen.height - TimerRect.yMax, TimerRect.width, TimerRect.height);

            // Hands the tone button rect and font sizes to OnGUI for its next 8 calls.
            resolutionChanged = true;
        }
    }
    


}
