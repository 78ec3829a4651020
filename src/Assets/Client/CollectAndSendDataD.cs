/*
 * Collects readings for five frequency channels and ten algorithm channels, tags each with the
 * current media name, ID and playback time, reduces them to a log with one row per whole second of
 * media time, and uploads that log as CSV. UpdateLog writes samples into a 100-slot ring buffer.
 * Update folds the oldest second in the buffer into one log row holding the start, minimum and
 * maximum of every channel, plus the means of three algorithm channels. The send button leads
 * through OnGUI and DoMyWindow, which asks for a login when no user ID is known, to
 * SendCollectedData; that method bins the means for the results table and runs SendSessionRecords
 * on a worker thread. CallContinueSendCollectedData hands control back, so that the next Update
 * starts ContinueSendCollectedData, which posts the text ParseFinalLog built in sBuilder.
 * Components talk through flags read each frame, and the ring indices and current media info are
 * static.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using System.Collections;

using UnityEngine;

public class CollectAndSendDataD : MonoBehaviour
{
	/// <summary>
	/// Channel counts. In the log arrays, rows 0 to 4 hold the frequency channels and rows 5 to 14
	/// hold the algorithm channels.
	/// </summary>
	private const int nrFreqs = 5;
	private const int nrAlgs = 10;
    /// <summary>
    /// Number of slots in the sample ring buffer. Every ring index is taken modulo this value.
    /// </summary>
    private const int maxBufferLength = 100;
	/// <summary>
	/// Number of log rows. Once topIndexLog reaches it, logFull stops both Update's analysis and
	/// UpdateLog's buffering.
	/// </summary>
	private const int maxLogLength = 3600;
	private const float dataTimeResolution = 0.125f;
	private const float analysisPeriodTime = 1;
	/// <summary>
	/// Size of vectorGAS, so one analysis period can copy at most this many samples.
	/// </summary>
	private const int MaxAnalysisPeriodLength = 23;
	
	/// <summary>
	/// Ring buffer of raw samples, one column per slot. Slots from bottomIndex up to but not
	/// including topIndex are still waiting for analysis.
	/// </summary>
	private float[,] buffer = new float[nrFreqs, maxBufferLength];
	private float[,] bufferAlgorithms = new float[nrAlgs, maxBufferLength];
	private string[] bufferMediaNames = new string[maxBufferLength];
	private string[] bufferMediaIDs = new string[maxBufferLength];
	private float[] bufferMediaTime = new float[maxBufferLength];
	/// <summary>
	/// CSV text that ParseFinalLog rebuilds and ContinueSendCollectedData encodes and uploads.
	/// </summary>
	private StringBuilder sBuilder = new StringBuilder(993600);
	
	/// <summary>
	/// Log columns indexed by row number, from 0 up to topIndexLog - 1. Each row summarises one
	/// analysis period.
	/// </summary>
	private string[] LogMedia = new string[maxLogLength];
	private string[] LogMediaID = new string[maxLogLength];
	/// <summary>
	/// 3 * nrFreqs gives 15 rows, which equals nrFreqs + nrAlgs, one row per channel.
	/// </summary>
	private float[,] LogStart = new float[3 * nrFreqs, maxLogLength];
	private float[,] LogMin = new float[3 * nrFreqs, maxLogLength];
	private float[,] LogMax = new float[3 * nrFreqs, maxLogLength];
	private int[] LogMediaTime = new int[maxLogLength];
    /// <summary>
    /// Per-row means of algorithm channels 0, 1 and 2 (log channels 5, 6, 7).
    /// ComputeSessionStatistics bins these.
    /// </summary>
    private float[] localStatisticsLogAttention = new float[maxLogLength];
    private float[] localStatisticsLogMeditation = new float[maxLogLength];
    private float[] localStatisticsLogJoy = new float[maxLogLength];
    
    private ApplicationManager applicationManagerScript;
    private Emulator_embeddedPlayerD emulator_embeddedPlayerDScript;
    private FrameManagerScript frameManagerScript;
    private GUIDisplayD guiDisplayD;
	
	private string uploadURL = string.Empty;
	private string LoginURL = string.Empty;
	private System.Text.ASCIIEncoding myEncoding = new System.Text.ASCIIEncoding ();
	private string finalLog = string.Empty;
	/// <summary>
	/// Static gate for UpdateLog. Samples are buffered only while this is 1.
	/// </summary>
	private static int collectingStatus = 0;
    private bool showGUI = true;
	private string password = string.Empty;
	private string username = string.Empty;
	private string userID = string.Empty;
	private string userIDKey = string.Empty;
	/// <summary>
	/// While true, OnGUI shows the login window (window 0).
	/// </summary>
	private bool getUsername = false;
	private string mediaIDSessionHeader = string.Empty;
	private bool sendLog = false;
	private string sendingReportMessage = string.Empty;
	/// <summary>
	/// While true, OnGUI shows the session results window (window 1) and hides the send button.
	/// </summary>
	public bool sendingReport = false;
	/// <summary>
	/// Set when the results window needed a login first, so that a successful Login reopens the
	/// results window.
	/// </summary>
	private bool sendingReportWaiting = false;
	/// <summary>
	/// Keeps DoMyWindow from raising sendLog again on every GUI pass once an upload has been
	/// started.
	/// </summary>
	private bool sendingStarted = false;
	private bool loginStarted = false;
	private string loginResult = string.Empty;
	public bool partialPlaySave = false;
    private string prMessageText = string.Empty;

	/// <summary>
	/// Static, so the current media info and the ring indices are shared by every instance of this
	/// component.
	/// </summary>
	private static string currentMediaName = string.Empty;
	private static string currentMediaID = string.Empty;
	private static float currentMediaTime;
	/// <summary>
	/// topIndex is the next slot UpdateLog writes to. bottomIndex is the oldest slot not yet folded
	/// into the log.
	/// </summary>
	private static int topIndex;
	private static int bottomIndex = 0;
	/// <summary>
	/// Number of log rows written so far, which is also the next row to write.
	/// </summary>
	private int topIndexLog = 0;
	private bool logFull = false;

    private bool multipleLogSending = false;

    private int analysisPeriodLength = 0;
	/// <summary>
	/// After the first GetAnalysisSamples call this refers to vectorGAS itself, so each call
	/// overwrites the previous result.
	/// </summary>
	private float[] analysisPeriodSamples = new float[MaxAnalysisPeriodLength];

    private byte[] bytes;
    
    // custom GUI-related
	public GUISkin uploadButtonSkin;
	private GUISkin builtInSkin;
	
	private GUIContent UsernameContent;
	private GUIContent OKButtonContent;
	private GUIContent SendButtonContent;
	
	private Rect UsernameRect;
	private Rect PasswordRect;
	private Rect OKButtonRect;
	private Rect NoButtonRect;
	private Rect CancelButtonRect;
	private Rect windowRect;
	private Rect SendButtonRect;
	private Rect SendButtonRectAdapted;
    private Rect SendTextFieldRect;

    private Vector2 tempTextFieldSize;

	private GUIStyle SendButtonTooltipStyle;
	private GUIStyle SendButtonStyle;
	
	private bool resolutionChanged = false;
	/// <summary>
	/// Counts OnGUI passes after a resolution change. Layout is recomputed for 8 passes and then
	/// stops.
	/// </summary>
	private int resolutionChangedContor = 0;
	private Event currentEvent;

    public GUISkin tableSkin;
	private GUIStyle tableCellStyle;
	/// <summary>
	/// Counts of log rows whose mean falls in each quarter of the 0 to 1 range. The results table
	/// shows them as seconds.
	/// </summary>
	private float joySubAmplitude1;
	private float joySubAmplitude2;
	private float joySubAmplitude3;
	private float joySubAmplitude4;
	private float attentionSubAmplitude1;
    private float attentionSubAmplitude2;
	private float attentionSubAmplitude3;
	private float attentionSubAmplitude4;
	private float meditationSubAmplitude1;
    private float meditationSubAmplitude2;
	private float meditationSubAmplitude3;
	private float meditationSubAmplitude4;
	private float initialColumnOffset;
	private float rowHeight;
	private float columnWidth;

    // network-related
    private WWW currentWWW;
	public Thread sendSessRecThread;
    /// <summary>
    /// Raised by CallContinueSendCollectedData, which may run on the worker thread. Update consumes
    /// it on the main thread, where coroutines can be started.
    /// </summary>
    private bool flagForContinueSendLog = false;

    // temporary tests
    private float[] vectorGAS = new float[MaxAnalysisPeriodLength];
    private float[] testTimeVector = new float[4000];
    /// <summary>
    /// Starts at 4, matching the four pre-counted slots that Start gives the ring buffer.
    /// </summary>
    private int testTimeIndex = 4;
    private System.Text.StringBuilder testSBuilder = new System.Text.StringBuilder(40000);
	public bool showWindow = false;
	private bool showLoadingTooltip = false;
	public bool isVisible = true;
    /// <summary>
    /// Loop counters kept as fields. indexGAS is shared by GetAnalysisSamples, SameMediaName and
    /// TrimmAnalysisPeriod.
    /// </summary>
    private int indexUL;
    private int indexU;
    private int indexGAS;
	
	/// <summary>
	/// Looks up the sibling components by object name, decides whether a login is needed, starts
	/// loading the server URLs and sets fonts on the three skins.
	/// </summary>
	void Start ()
	{
        frameManagerScript = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
        applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
        applicationManagerScript.loadedLevel = Application.loadedLevelName;
            guiDisplayD = GameObject.Find("MainObject").GetComponent<GUIDisplayD>();
			// The login prompt opens right away only in MainScene, and only when the application
			// manager has no user ID. Otherwise the stored ID and key are reused.
			if (applicationManagerScript.loadedLevel == "MainScene" && applicationManagerScript.GetUserID() == string.Empty) {
				getUsername = true;
			} else {
				userID = applicationManagerScript.GetUserID();
				userIDKey = applicationManagerScript.GetUserIDKey();
			}
			// Runs asynchronously. uploadURL and LoginURL stay empty until the host file has been
			// read.
			StartCoroutine (GetConnexionURL());

			emulator_embeddedPlayerDScript = GameObject.Find("MainObject").GetComponent<Emulator_embeddedPlayerD>();

			// With bottomIndex 0 this counts slots 0 to 3 as already filled. Their media times
			// start at 0 until UpdateLog overwrites them.
			topIndex = 4;
			bottomIndex = 0;
			builtInSkin = applicationManagerScript.builtinSkin;
			builtInSkin.font = applicationManagerScript.normalFont;
			tableSkin.font = applicationManagerScript.normalFont;
			uploadButtonSkin.font = applicationManagerScript.normalFont;
			builtInSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
			tableSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
			uploadButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
			tableCellStyle = tableSkin.GetStyle ("TextField");
			tableCellStyle.font = applicationManagerScript.normalFont;
            tableCellStyle.fontSize = 13;
            SendButtonTooltipStyle = uploadButtonSkin.GetStyle("TextField");
            SendButtonStyle = uploadButtonSkin.GetStyle("Button");
	}
	
	/// <summary>
	/// Runs three steps in order: the pending upload continuation, then at most one analysis period
	/// per frame, then a requested send.
	/// </summary>
	void Update ()
	{
        // Starting the coroutine here keeps the StartCoroutine call on Unity's main thread, even
        // though the flag is set from the worker.
        if (flagForContinueSendLog)
        {
            StartCoroutine(ContinueSendCollectedData());
            flagForContinueSendLog = false;
        }

        // Waits until the buffered samples span at least analysisPeriodTime seconds of media time,
        // so AdaptAnalysisPeriod always finds a later second to stop at.
        if (BufferLengthSeconds() >= analysisPeriodTime && !logFull)
        {
            analysisPeriodLength = AdaptAnalysisPeriod(analysisPeriodTime);
            // A period that crosses a media change is never logged. It is trimmed, and a later
            // frame analyses it again.
            if (SameMediaName())
            {
                // The row takes the name, ID and truncated time of the last sample in the period.
                // For example, a last time of 12.9 is stored as 12.
                LogMedia[topIndexLog] = bufferMediaNames[(bottomIndex + analysisPeriodLength - 1) % maxBufferLength];
                LogMediaID[topIndexLog] = bufferMediaIDs[(bottomIndex + analysisPeriodLength - 1) % maxBufferLength];
                LogMediaTime[topIndexLog] = (int)bufferMediaTime[(bottomIndex + analysisPeriodLength - 1) % maxBufferLength];

                for (indexU = 0; indexU < nrFreqs; indexU++)
                {
                    // Each call overwrites vectorGAS, so Min and Max must read it before the next
                    // call.
                    analysisPeriodSamples = GetAnalysisSamples(indexU);
                    LogStart[indexU, topIndexLog] = buffer[indexU, bottomIndex];
                    LogMin[indexU, topIndexLog] = Min(analysisPeriodSamples, 0, analysisPeriodLength);
                    LogMax[indexU, topIndexLog] = Max(analysisPeriodSamples, 0, analysisPeriodLength);
                }

                for (indexU = 0; indexU < nrAlgs; indexU++)
                {
                    // Algorithm channel indexU is asked for as indexU + nrFreqs, which
                    // GetAnalysisSamples maps back to bufferAlgorithms row indexU.
                    analysisPeriodSamples = GetAnalysisSamples(indexU+nrFreqs);
                    LogStart[indexU + nrFreqs, topIndexLog] = bufferAlgorithms[indexU, bottomIndex];
                    LogMin[indexU + nrFreqs, topIndexLog] = Min(analysisPeriodSamples, 0, analysisPeriodLength);
                    LogMax[indexU + nrFreqs, topIndexLog] = Max(analysisPeriodSamples, 0, analysisPeriodLength);
                }

                // Channels 5, 6 and 7, which are algorithm rows 0, 1 and 2, feed the attention,
                // meditation and joy means in that order.
                indexU = nrFreqs;

                analysisPeriodSamples = GetAnalysisSamples(indexU);
                localStatisticsLogAttention[topIndexLog] = Mean(analysisPeriodSamples, 0, analysisPeriodLength);

                analysisPeriodSamples = GetAnalysisSamples(indexU + 1);
                localStatisticsLogMeditation[topIndexLog] = Mean(analysisPeriodSamples, 0, analysisPeriodLength);

                analysisPeriodSamples = GetAnalysisSamples(indexU + 2);
                localStatisticsLogJoy[topIndexLog] = Mean(analysisPeriodSamples, 0, analysisPeriodLength);

                // Consumes the period. The next frame starts from the first sample of the next
                // second.
                bottomIndex = (bottomIndex + analysisPeriodLength) % maxBufferLength;
                topIndexLog++;
                if (topIndexLog == maxLogLength)
                    logFull = true;
            }
            else
            {
                TrimmAnalysisPeriod();
            }
        }

		// sendLog is raised from the GUI. The send starts here, once per request, and the flag is
		// cleared.
		if (sendLog) {
            print("sending...");
            StartCoroutine("SendCollectedData");
			sendLog = false;
		}
	}
	
	/// <summary>
	/// Draws the active dialog windows, the send button with its hover tooltip, and the loading
	/// label. Unity may call it several times per frame.
	/// </summary>
	void OnGUI () {
        if (resolutionChanged)
        {
            // 64-pixel square button placed from the camera size. For example, on 1000x800 it sits
            // at x 58, y 630.
            SendButtonRect = new Rect(Camera.main.pixelWidth * 0.09f - 32, Camera.main.pixelHeight * 0.875f - 70, 64, 64);
            // Same rectangle flipped into mouse coordinates, which start at the bottom of the
            // screen. On an 800-pixel-high screen, y becomes 800 - 694 = 106.
            SendButtonRectAdapted = new Rect(SendButtonRect.x, Screen.height - SendButtonRect.yMax, SendButtonRect.width, SendButtonRect.height);

            SendButtonContent = new GUIContent(Translation.getTr("collect_and_send_data.stop_recording") + "\n" + Translation.getTr("collect_and_send_data.save_session"));
            SendButtonContent.tooltip = Translation.getTr("collect_and_send_data.stop_recording") + "\n" + Translation.getTr("collect_and_send_data.save_session");
            // The tooltip box is sized to the full text before the button text is blanked, so the
            // button draws with no text and the words show only as the tooltip.
            tempTextFieldSize = uploadButtonSkin.GetStyle("TextField").CalcSize(SendButtonContent);
            SendTextFieldRect.width = tempTextFieldSize.x;
            SendTextFieldRect.height = tempTextFieldSize.y;
            SendTextFieldRect.x = Input.mousePosition.x - 0.5f * tempTextFieldSize.x;
            SendTextFieldRect.y = Camera.main.pixelHeight - Input.mousePosition.y + 15;
            SendButtonContent.text = string.Empty;
            SendButtonTooltipStyle.fontSize = 15;

            resolutionChangedContor++;
            if (resolutionChangedContor == 8)
            {
                resolutionChanged = false;
                resolutionChangedContor = 0;
            }
        }
        
        if (showGUI)
        {
            currentEvent = Event.current;
			GUI.depth = 3;
			if (getUsername) {
				GUI.skin = builtInSkin;
				windowRect = new Rect((0.25f * Screen.width), (0.25f * Screen.height), (0.5f * Screen.width), (0.5f * Screen.height));
				windowRect = GUI.Window(0, windowRect, DoMyWindow, Translation.getTr("collect_and_send_data.enter_account"));
			}
			
			// The results window is pushed back, while the partial-play prompt below takes focus,
			// so the prompt stays on top when both are open.
			if (sendingReport) {
				windowRect = new Rect((Screen.width / 2f) - 280, (Screen.height / 2f) - 150, 560, 300);
				windowRect = GUI.Window(1, windowRect, DoMyWindow, Translation.getTr("collect_and_send_data.session_results"));
				GUI.BringWindowToBack(1);
			}

            if (partialPlaySave)
            {
                GUI.skin = builtInSkin;
                windowRect = new Rect((Screen.width / 2f) - 280, (Screen.height / 2f) - 150, 560, 300);
                windowRect = GUI.Window(3, windowRect, DoMyWindow, Translation.getTr("collect_and_send_data.partial_play"));
                GUI.FocusWindow(3);
            }

			if (!getUsername && !sendingReport && !partialPlaySave)
				showWindow = false;

			// The button appears only once at least one log row exists. While it is hidden by
			// isVisible, hovering over it still draws it.
			if ((topIndexLog >= 1) && (!sendingReport))
            {
                if (isVisible || SendButtonRectAdapted.Contains(Input.mousePosition))
                {
				    if(GUI.Button (SendButtonRect, SendButtonContent, SendButtonStyle))
                    {
					    sendingReport = true; // on GUI
                    }
                }
                // GUI.tooltip holds the hovered control's tooltip. The label follows the mouse,
                // centred on it horizontally and 15 pixels below it.
                if (GUI.tooltip == SendButtonContent.tooltip)
                {
                    SendTextFieldRect.x = Input.mousePosition.x - 0.5f * tempTextFieldSize.x;
                    SendTextFieldRect.y = Camera.main.pixelHeight - Input.mousePosition.y + 15;
                    GUI.Label(SendTextFieldRect, SendButtonContent.tooltip, SendButtonTooltipStyle);
                    guiDisplayD.requestedCursorChange = true;
                }
            }

            if (showLoadingTooltip)
            {
                SendButtonTooltipStyle.fontSize = 15;
                Vector2 labelSize = SendButtonTooltipStyle.CalcSize(new GUIContent(Translation.getTr("general.loading")));
                SendTextFieldRect = new Rect(Input.mousePosition.x - 0.5f * labelSize.x, Camera.main.pixelHeight - Input.mousePosition.y + 15, labelSize.x, labelSize.y);
                GUI.Label(SendTextFieldRect, Translation.getTr("general.loading"), SendButtonTooltipStyle);
            }
        }
	}
	
	/// <summary>
	/// Shared callback for the three windows, chosen by windowID: 0 is the login form, 1 is the
	/// session results and upload progress, 3 is the save prompt after a partial play.
	/// </summary>
	void DoMyWindow (int windowID) {
        GUI.skin.GetStyle("TextField").fontSize = 20;
        GUI.skin.GetStyle("TextField").alignment = TextAnchor.MiddleLeft;
        uploadButtonSkin.GetStyle("Label").fontSize = 18;
        uploadButtonSkin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
        showWindow = true;

		switch (windowID) {
			case 0:
				if (loginResult != null) {
					GUI.Label(new Rect(0, 30, windowRect.width, 60), loginResult, uploadButtonSkin.GetStyle("Label"));
				}
			
				UsernameRect = new Rect((windowRect.width / 2) - 100, (windowRect.height / 2) - 55, 200, 30);
				username = GUI.TextField (UsernameRect, username);
				GUI.Label (new Rect (UsernameRect.x, UsernameRect.y - 30, UsernameRect.width, UsernameRect.height), Translation.getTr("collect_and_send_data.username"), uploadButtonSkin.GetStyle("Label"));
				
				PasswordRect = new Rect((windowRect.width / 2) - 100, (windowRect.height / 2) + 30, 200, 30);
				password = GUI.PasswordField (PasswordRect, password,"*"[0]);
				GUI.Label (new Rect (PasswordRect.x, PasswordRect.y - 30, PasswordRect.width, PasswordRect.height), Translation.getTr("collect_and_send_data.password"), uploadButtonSkin.GetStyle("Label"));
				
				OKButtonRect = new Rect ((0.5f*windowRect.width) + 10, 0.75f*windowRect.height, 90, 50);
                // OK starts Login only when both fields are longer than 3 characters and no login
                // is running.
                if (GUI.Button(OKButtonRect, Translation.getTr("general.ok")) && username.Length > 3 && password.Length > 3 && !loginStarted)
					StartCoroutine (Login(username, password));
				
				CancelButtonRect = new Rect ((0.5f*windowRect.width) - 10 - 90, 0.75f*windowRect.height, 90, 50);
				if(GUI.Button(CancelButtonRect, Translation.getTr("general.cancel")))
					getUsername = false;
			break;
			case 1:
				GUI.skin = tableSkin;
				
				// With an empty log it clears the typed credentials. Cancel closes the window and
				// sets startRec back to true on the player.
				if (topIndexLog < 1) {
                    GUI.Label (new Rect (0, 30, windowRect.width, 150), Translation.getTr("collect_and_send_data.log_empty") + "\n" + Translation.getTr("collect_and_send_data.nothing_send") + "\n" + Translation.getTr("collect_and_send_data.info_1"), uploadButtonSkin.GetStyle("Label"));
					
					username = string.Empty;
					password = string.Empty;
				
					CancelButtonRect = new Rect ((0.5f*windowRect.width) - (0.5f*90), 0.75f*windowRect.height, 90, 50);
					if(GUI.Button(CancelButtonRect, "Cancel")) {
						sendingReport = false;
                        emulator_embeddedPlayerDScript.startRec = true;
					}
					break;
				} else {

					// With no user ID, the results window hands over to the login window and
					// remembers, through sendingReportWaiting, to come back after a successful
					// login.
					if (userID == string.Empty) {
						sendingReport = false;
						sendingReportWaiting = true;
						getUsername = true;
						break;
					}

					// This runs on every GUI pass, so sendingStarted, which SendCollectedData
					// sets, is what stops the send from being requested again.
					if (!sendingStarted) {
						sendLog = true;
					}
					
					// The table is shown while idle, sending or finished. Any other message is the
					// error text from the upload, which leads to the else branch with Main Menu
					// and Retry.
					if (sendingReportMessage.Length == 0 || sendingReportMessage == Translation.getTr("collect_and_send_data.finished_upload") || sendingReportMessage == Translation.getTr("collect_and_send_data.sending")) {

                        // Each row is a label followed by four bin and count pairs. With the
                        // offset 10 and column 60 from UpdateResolution, the table runs from x 10
                        // to 550 inside the 560-wide window.
                        GUI.Label (new Rect (initialColumnOffset, rowHeight, columnWidth, rowHeight), Translation.getTr("algorithm_name.joy"), tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 1 * columnWidth, rowHeight, columnWidth, rowHeight), "0-25% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 2 * columnWidth, rowHeight, columnWidth, rowHeight), joySubAmplitude1 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 3 * columnWidth, rowHeight, columnWidth, rowHeight), "26-50% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 4 * columnWidth, rowHeight, columnWidth, rowHeight), joySubAmplitude2 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 5 * columnWidth, rowHeight, columnWidth, rowHeight), "51-75% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 6 * columnWidth, rowHeight, columnWidth, rowHeight), joySubAmplitude3 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 7 * columnWidth, rowHeight, columnWidth, rowHeight), "76-100% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 8 * columnWidth, rowHeight, columnWidth, rowHeight), joySubAmplitude4 + " s", tableCellStyle);

                        GUI.Label (new Rect (initialColumnOffset, 2 * rowHeight, columnWidth, rowHeight), Translation.getTr("algorithm_name.inner_calm"), tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 1 * columnWidth, 2 * rowHeight, columnWidth, rowHeight), "0-25% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 2 * columnWidth, 2 * rowHeight, columnWidth, rowHeight), meditationSubAmplitude1 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 3 * columnWidth, 2 * rowHeight, columnWidth, rowHeight), "26-50% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 4 * columnWidth, 2 * rowHeight, columnWidth, rowHeight), meditationSubAmplitude2 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 5 * columnWidth, 2 * rowHeight, columnWidth, rowHeight), "51-75% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 6 * columnWidth, 2 * rowHeight, columnWidth, rowHeight), meditationSubAmplitude3 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 7 * columnWidth, 2 * rowHeight, columnWidth, rowHeight), "76-100% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 8 * columnWidth, 2 * rowHeight, columnWidth, rowHeight), meditationSubAmplitude4 + " s", tableCellStyle);

                        GUI.Label (new Rect (initialColumnOffset, 3 * rowHeight, columnWidth, rowHeight), Translation.getTr("algorithm_name.attention"), tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 1 * columnWidth, 3 * rowHeight, columnWidth, rowHeight), "0-25% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 2 * columnWidth, 3 * rowHeight, columnWidth, rowHeight), attentionSubAmplitude1 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 3 * columnWidth, 3 * rowHeight, columnWidth, rowHeight), "26-50% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 4 * columnWidth, 3 * rowHeight, columnWidth, rowHeight), attentionSubAmplitude2 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 5 * columnWidth, 3 * rowHeight, columnWidth, rowHeight), "51-75% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 6 * columnWidth, 3 * rowHeight, columnWidth, rowHeight), attentionSubAmplitude3 + " s", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 7 * columnWidth, 3 * rowHeight, columnWidth, rowHeight), "76-100% ", tableCellStyle);
                        GUI.Label (new Rect (initialColumnOffset + 8 * columnWidth, 3 * rowHeight, columnWidth, rowHeight), attentionSubAmplitude4 + " s", tableCellStyle);

                        GUI.skin = uploadButtonSkin;
                        // A finished request shows prMessageText and an OK button. OK or Return
                        // clears the log count and requests the main menu.
                        if (currentWWW != null && currentWWW.progress == 1)
                        {
							GUI.Label (new Rect (initialColumnOffset, 5 * rowHeight, windowRect.width - (2 * initialColumnOffset), 2 * rowHeight), prMessageText);
                            GUI.skin = tableSkin;
							CancelButtonRect = new Rect ((0.5f*windowRect.width) - 75, 0.75f*windowRect.height, 150, 60);
                            GUI.skin.GetStyle("Button").fontSize = 12;
							if (GUI.Button(CancelButtonRect, Translation.getTr("general.ok")+"\n"+Translation.getTr("general.back_to_menu")) || ((Event.current.type == EventType.keyDown) && (Event.current.keyCode == KeyCode.Return))) {
								sendingReport = false;
								topIndexLog = 0;
								ReturnToMainMenu();
							}
						}
						
						// The bar averages upload and download progress. For example, an upload at
						// 1.0 and a download at 0.2 give 50 + 10 = 60.
						if (currentWWW != null && currentWWW.progress < 1)
						{
							GUI.HorizontalScrollbar(new Rect(6 * initialColumnOffset, 6 * rowHeight, windowRect.width - (12 * initialColumnOffset), GUI.skin.GetStyle("HorizontalScrollbar").fixedHeight),
													0.0f, ((currentWWW.uploadProgress * 100) / 2) + ((currentWWW.progress * 100) / 2), 0.0f, 100.0f);
						}
						
						if (currentWWW != null && currentWWW.progress < 1)
						{
							GUI.Label(new Rect(initialColumnOffset, 4 * rowHeight, windowRect.width - (2 * initialColumnOffset), 2 * rowHeight), sendingReportMessage);
						}
						
					} else {

						GUI.Label (new Rect (10, 30, windowRect.width-20, 60), sendingReportMessage, uploadButtonSkin.GetStyle("Label"));
						GUI.Label (new Rect (10, 80, windowRect.width-20, 60), Translation.getTr("collect_and_send_data.info_2"),
						uploadButtonSkin.GetStyle("Label"));
						
						CancelButtonRect = new Rect ((0.5f*windowRect.width) - (0.5f*180) - 5, 0.75f*windowRect.height, 90, 50);
						if(GUI.Button(CancelButtonRect, Translation.getTr("general.main_menu"))) {
							sendingReport = false;
							if (multipleLogSending)
								sendingStarted = false;
							ReturnToMainMenu();
						}
						CancelButtonRect = new Rect ((0.5f*windowRect.width) - (0.5f*180) + 95, 0.75f*windowRect.height, 90, 50);
						// Retry only raises sendLog. Update then reruns SendCollectedData, which
						// recomputes the statistics and starts a new worker thread.
						if(GUI.Button(CancelButtonRect, Translation.getTr("general.retry"))) {
							sendLog = true;
                            if (multipleLogSending)
								sendingStarted = false;
						}
						break;
					}
				}
			break;
			case 3:
                // Three buttons a quarter of the width wide, at 0.0625, 0.375 and 0.6875 of the
                // width, which leaves equal 0.0625 gaps.
                OKButtonRect = new Rect(0.0625f * windowRect.width, 0.75f * windowRect.height, 0.25f * windowRect.width, 50);
				// Yes, or Return, closes the prompt and opens the results window, which starts the
				// upload.
				if((GUI.Button(OKButtonRect, Translation.getTr("general.yes"))) || (currentEvent.type == EventType.keyDown && currentEvent.keyCode == KeyCode.Return)) {
					partialPlaySave = false;
					sendingReport = true;
				}
                NoButtonRect = new Rect(0.125f * windowRect.width + 0.25f * windowRect.width, 0.75f * windowRect.height, 0.25f * windowRect.width, 50);
				if(GUI.Button(NoButtonRect, Translation.getTr("general.no"))) {
					partialPlaySave = false;
					ReturnToMainMenu();
				}
                CancelButtonRect = new Rect(0.1875f * windowRect.width + 0.5f * windowRect.width, 0.75f * windowRect.height, 0.25f * windowRect.width, 50);
				if(GUI.Button(CancelButtonRect, Translation.getTr("general.cancel"))) {
					partialPlaySave = false;
					emulator_embeddedPlayerDScript.startRec = true;
				}

				GUI.skin = uploadButtonSkin;
				GUI.skin.GetStyle("Label").fontSize = 18;
				GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
				if (LogMediaID[0] == "-2")
					GUI.Label (new Rect (0, 20, windowRect.width, 60), Translation.getTr("collect_and_send_data.save_this_point"), GUI.skin.GetStyle("Label"));
				else
					GUI.Label (new Rect (0, 20, windowRect.width, 60), Translation.getTr("collect_and_send_data.save_this_point"), GUI.skin.GetStyle("Label"));
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Builds a query holding the user ID, the Unix time in seconds, an MD5 hex key for each of
	/// them with a fixed suffix appended, and the redirect target. It then opens the auto-login
	/// page with that query.
	/// </summary>
	public void AutoLogin (string passedURLtoLogin)
	{
		string autoLoginRequest = string.Empty;

		string time = ((int)(System.DateTime.UtcNow - new System.DateTime (1970, 1, 1, 0, 0, 0)).TotalSeconds).ToString();
		autoLoginRequest = "?user=" + userID + "&key=" + EncodePassword (userID + "#AUTO_LOGIN_SALT#") + "&time=" + time
			+ "&time_key=" + EncodePassword (time + "#AUTO_LOGIN_SALT#") + "&redirect=" + passedURLtoLogin;
		frameManagerScript.RequestWindowedAndOpenURL ("https://portal.example/login-auto.php" + autoLoginRequest);
	}
	
	/// <summary>
	/// Coroutine that posts the typed username and the MD5 hex of the password plus a suffix to
	/// LoginURL, then reads the reply as an integer status.
	/// </summary>
	IEnumerator Login (string user, string psswd)
	{
		loginStarted = true;
		print ("Login in");
		
		WWWForm formLogin = new WWWForm ();
		formLogin.AddField ("username", username);
		formLogin.AddField ("key", EncodePassword (password + "LOGIN_SALT"));
		WWW wLogin = new WWW (LoginURL, formLogin);
		yield return wLogin;
		print ("loginStatus: " + wLogin.text);
	
		int loginStatus;
		// A reply that is not an integer, such as an error page or empty text, is reported as a
		// retry message.
		if (!int.TryParse (wLogin.text, out loginStatus)) {
			loginResult = Translation.getTr("collect_and_send_data.try_again");
			loginStarted = false;
			yield break;
		}
		// -2 and -1 are rejections. Any other integer is taken as the user ID, and the upload key
		// is derived from it with MD5.
		switch (loginStatus) {
		case -2:
				loginResult = Translation.getTr("collect_and_send_data.incorrect_username");
				print ("Incorrect Username");
				loginStarted = false;
				break;
		case -1:
				loginResult = Translation.getTr("collect_and_send_data.incorrect_password");
				print ("Incorrect Password");
				loginStarted = false;
				break;
		default:
				userID = wLogin.text;
				userIDKey = EncodePassword (userID + "UPLOAD_KEY_SALT");
				loginResult = string.Empty;
				print ("You are succesfully logged");
				getUsername = false;
			if (sendingReportWaiting) {
				sendingReport = true;
				sendingReportWaiting = false;
			}
				break;
		}
		
		print ("Login out");
	}
	
	/// <summary>
	/// Has no yield, so its whole body runs as soon as StartCoroutine invokes it, and it returns
	/// null. It recomputes the table statistics, stops recording unless multipleLogSending is set,
	/// and starts SendSessionRecords.Run on a new thread.
	/// </summary>
	IEnumerator SendCollectedData () 
	{
		sendingStarted = true;

        ComputeSessionStatistics();

		sendingReportMessage = Translation.getTr("collect_and_send_data.sending");
        if (!multipleLogSending)
			emulator_embeddedPlayerDScript.startRec = false;

        SendSessionRecords sessionRecors = GameObject.Find( "ApplicationManager" ).GetComponent<SendSessionRecords>();
        sessionRecors.Init();
        sendSessRecThread = new Thread( sessionRecors.Run );
        sendSessRecThread.Start();
        while (sendSessRecThread.ThreadState == ThreadState.Unstarted) ; // until started: a short run may be over before IsAlive is read

        return null;
	}

    /// <summary>
    /// Raises the flag that makes the next Update start the upload. When called from any thread
    /// other than the send thread it also blocks until that thread ends. From the send thread
    /// itself it only raises the flag.
    /// </summary>
    public void CallContinueSendCollectedData ()
    {
        flagForContinueSendLog = true;
        if (sendSessRecThread != Thread.CurrentThread) sendSessRecThread.Join();
    }

    /// <summary>
    /// Coroutine that posts sBuilder's text as a file named data.csv, along with the user ID, key,
    /// session media ID, title and duration, then sets the result message that DoMyWindow branches
    /// on.
    /// </summary>
    IEnumerator ContinueSendCollectedData()
    {
        // ASCII encoding turns any non-ASCII character in the log into '?'.
        bytes = myEncoding.GetBytes(sBuilder.ToString());
        if (bytes == null)
            Debug.Log("bytes empty!!!!!!!!!!!!!!!!!!!!!!!");
		WWWForm form = new WWWForm ();
		form.AddField("user_id", userID);
		form.AddField("key", userIDKey);
		form.AddField("video_id", mediaIDSessionHeader);
		// The title comes from row 1, and the duration from the last row's truncated media time,
		// so at least one log row must exist.
		form.AddField("title", LogMedia[1]);
		form.AddField ("duration", LogMediaTime[topIndexLog-1]);
		form.AddBinaryData ("file", bytes, "data.csv");
		WWW w = new WWW (uploadURL, form);
        currentWWW = w;
		yield return w;
		
        // An error string becomes sendingReportMessage, which switches the results window to its
        // Retry branch. On success, sendingReport keeps the window open to show the OK button.
        if (w.error != null)
		{
			print (w.error);
			sendingReportMessage = w.error;
		} else {
			sendingReportMessage = Translation.getTr("collect_and_send_data.finished_upload");
            if (multipleLogSending)
                sendingStarted = false;
            else
				sendingReportMessage = Translation.getTr("collect_and_send_data.finished_upload");
			sendingReport = true;
		} 
    }
	
	/// <summary>
	/// Rebuilds sBuilder as CSV with one line per log row: media time, media ID, then start, min
	/// and max for all 15 channels. Every field ends in ';', including the last.
	/// </summary>
	public void ParseFinalLog ()
	{
		string coma = ";";
		string newline = "\n";
		
		// The session's media ID for the upload header is taken from row 1, not row 0.
		mediaIDSessionHeader = LogMediaID[1];
		sBuilder.Length = 0; // a retry parses the log again: not twice into the upload

        for (int i = 0; i < topIndexLog; i++)
		{
			sBuilder.Append (LogMediaTime[i]);
			sBuilder.Append (coma);

			sBuilder.Append (LogMediaID[i]);
			sBuilder.Append (coma);

			for (int j = 0; j < nrFreqs; j++)
			{
				// Values are scaled by 100 and written as whole numbers. For example, 0.456 is
				// written as "46". The "#" format writes an empty field when the rounded value is
				// 0.
				sBuilder.Append ((100 * LogStart[j, i]).ToString ("#"));
				sBuilder.Append (coma);
				
				sBuilder.Append ((100 * LogMin[j, i]).ToString ("#"));
				sBuilder.Append (coma);
				
				sBuilder.Append ((100 * LogMax[j, i]).ToString ("#"));
				sBuilder.Append (coma);
			}

			for (int j = nrFreqs; j < nrFreqs + nrAlgs; j++)
			{
				sBuilder.Append ((100 * LogStart[j, i]).ToString ("#"));
				sBuilder.Append (coma);
				
				sBuilder.Append ((100 * LogMin[j, i]).ToString ("#"));
				sBuilder.Append (coma);
				
				sBuilder.Append ((100 * LogMax[j, i]).ToString ("#"));
				sBuilder.Append (coma);
			}
			
			sBuilder.Append (newline);
		}

        /* debug */
        for (int i = 0; i < testTimeIndex - 1; i++)
        {
            if (i % 8 != 0) continue;
            testSBuilder.Append(testTimeVector[i].ToString("#.00000"));
        }
	}
	
	/// <summary>
	/// Returns the MD5 hash of the string's UTF-8 bytes as 32 lowercase hex characters. Login,
	/// AutoLogin and the upload key all use it.
	/// </summary>
	public string EncodePassword (string originalPassword)
	{
		MD5 md5 = MD5.Create ();
		byte[] encodedBytes = md5.ComputeHash (UTF8Encoding.UTF8.GetBytes (originalPassword));

		StringBuilder hexMd5 = new System.Text.StringBuilder ();
		for (int i = 0; i < encodedBytes.Length; i++) {
			hexMd5.Append (encodedBytes [i].ToString ("x2"));
		}
		return hexMd5.ToString ();
	}

	/// <summary>
	/// Shows the "loading" label under the mouse and asks the application manager to switch to the
	/// main menu.
	/// </summary>
	void ReturnToMainMenu ()
	{
        Debug.Log("Show loading tooltip");
        showLoadingTooltip = true;
        applicationManagerScript.requestedMainMenu = true;
	}

    /// <summary>
    /// Counts the log rows whose joy, attention and meditation means fall in each quarter: [0,
    /// 0.25], (0.25, 0.5], (0.5, 0.75] and (0.75, 1]. For example, 0.25 counts in the first bin and
    /// 0.26 in the second. Values outside 0 to 1 count in no bin.
    /// </summary>
    void ComputeSessionStatistics()
    {
        var joySessionvalues = new float[topIndexLog];
        var attentionSessionvalues = new float[topIndexLog];
        var meditationSessionvalues = new float[topIndexLog];
        joySubAmplitude1 = joySubAmplitude2 = joySubAmplitude3 = joySubAmplitude4 = 0;  // a retry counts the log again
        attentionSubAmplitude1 = attentionSubAmplitude2 = attentionSubAmplitude3 = attentionSubAmplitude4 = 0;
        meditationSubAmplitude1 = meditationSubAmplitude2 = meditationSubAmplitude3 = meditationSubAmplitude4 = 0;

        for (int i = 0; i < topIndexLog; i++)
        {
            joySessionvalues[i] = localStatisticsLogJoy[i];
            attentionSessionvalues[i] = localStatisticsLogAttention[i];
            meditationSessionvalues[i] = localStatisticsLogMeditation[i];
        }
        
            for (int i = 0; i <topIndexLog; i++)
            {
            if (joySessionvalues[i] >= 0 && joySessionvalues[i] <= 0.25)
                {
                    joySubAmplitude1++;
                }
            if (joySessionvalues[i] > 0.25 && joySessionvalues[i] <= 0.5)
                {
                    joySubAmplitude2++;
                }
            if (joySessionvalues[i] > 0.5 && joySessionvalues[i] <= 0.75)
                {
                    joySubAmplitude3++;
                }
            if (joySessionvalues[i] > 0.75 && joySessionvalues[i] <= 1)
                {
                    joySubAmplitude4++;
                }
            if (attentionSessionvalues[i] >= 0 && attentionSessionvalues[i] <= 0.25)
                {
                    attentionSubAmplitude1 = attentionSubAmplitude1 + 1;
                }
            if (attentionSessionvalues[i] > 0.25 && attentionSessionvalues[i] <= 0.5)
                {
                    attentionSubAmplitude2 = attentionSubAmplitude2 + 1;
                }
            if (attentionSessionvalues[i] > 0.5 && attentionSessionvalues[i] <= 0.75)
                {
                    attentionSubAmplitude3 = attentionSubAmplitude3 + 1;
                }
            if (attentionSessionvalues[i] > 0.75 && attentionSessionvalues[i] <= 1)
                {
                    attentionSubAmplitude4 = attentionSubAmplitude4 + 1;
                }
            if (meditationSessionvalues[i] >= 0 && meditationSessionvalues[i] <= 0.25)
                {
                    meditationSubAmplitude1 = meditationSubAmplitude1 + 1;
                }
            if (meditationSessionvalues[i] > 0.25 && meditationSessionvalues[i] <= 0.5)
                {
                    meditationSubAmplitude2 = meditationSubAmplitude2 + 1;
                }
            if (meditationSessionvalues[i] > 0.5 && meditationSessionvalues[i] <= 0.75)
                {
                    meditationSubAmplitude3 = meditationSubAmplitude3 + 1;
                }
            if (meditationSessionvalues[i] > 0.75 && meditationSessionvalues[i] <= 1)
                {
                    meditationSubAmplitude4 = meditationSubAmplitude4 + 1;
                } 
        }
        // Two spaces, so the message line under the finished table shows blank.
        prMessageText = "  ";
    }

    /// <summary>
    /// Stores one sample, 5 frequency values and 10 algorithm values plus the current media info,
    /// at topIndex and then advances it. Nothing is stored while collecting is off or the log is
    /// full.
    /// </summary>
    public void UpdateLog (float[] passedDataVector, float[] passedAlgorithms)
    {
        if (collectingStatus == 1 && (!logFull))
        {
            for (indexUL = 0; indexUL < nrFreqs; indexUL++)
            {
                buffer[indexUL, topIndex] = passedDataVector[indexUL];
            }

            for (indexUL = 0; indexUL < nrAlgs; indexUL++)
            {
                bufferAlgorithms[indexUL, topIndex] = passedAlgorithms[indexUL];
            }

            bufferMediaNames[topIndex] = currentMediaName;
            bufferMediaIDs[topIndex] = currentMediaID;
            bufferMediaTime[topIndex] = currentMediaTime;

            /* debug: the first samples only */
            if (testTimeIndex < testTimeVector.Length) {
                testTimeVector[testTimeIndex] = bufferMediaTime[topIndex];
                testTimeIndex++;
            }

            // A full ring wraps onto bottomIndex without checking it, so samples not yet analysed
            // can be overwritten.
            topIndex = (topIndex + 1) % maxBufferLength;
        }
    }
	
	public void SetMediaName (string passedMediaName)
	{
		currentMediaName = passedMediaName;
	}
	
	public void SetMediaNameID (string passedMediaID)
	{
		currentMediaID = passedMediaID;
	}

	public void SetMediaTime (float passedTime)
	{
		currentMediaTime = passedTime;
	}

	/// <summary>
	/// Sets all three values that UpdateLog stamps on each following sample.
	/// </summary>
	public void SetMediaInfo (string passedMediaName, string passedMediaID, float passedMediaTime)
	{
		currentMediaName = passedMediaName;
		currentMediaID = passedMediaID;
		currentMediaTime = passedMediaTime;
	}
	
	public void SetPlayerScreenRect (Rect passedRect)
	{
		/* unused */		
    }

	/// <summary>
	/// Fixes the table layout sizes and makes OnGUI recompute the send button layout for its next 8
	/// passes.
	/// </summary>
	private void UpdateResolution ()
	{
		tableCellStyle.fontSize = 13;
		tableCellStyle.wordWrap = true;
		initialColumnOffset = 10f;
		rowHeight = 30f;
		columnWidth = 60f;
        resolutionChanged = true;
	}
	
	/// <summary>
	/// Number of buffered slots, with wrap-around handled. For example, top 3 and bottom 97 give 3
	/// + 100 - 97 = 6.
	/// </summary>
	public int BufferLength ()
	{
		if (topIndex >= bottomIndex) {
			return (topIndex - bottomIndex);
		} else {
			return (topIndex+maxBufferLength-bottomIndex);
		}
	}

	/// <summary>
	/// Media time of the newest sample, in slot topIndex - 1 (slot 99 when topIndex is 0), minus
	/// that of the oldest unprocessed sample.
	/// </summary>
	public float BufferLengthSeconds ()
	{
		return (bufferMediaTime[(topIndex + maxBufferLength - 1) % maxBufferLength] - bufferMediaTime[bottomIndex]);
	}

	/// <summary>
	/// Counts the samples from bottomIndex onward whose media time stays in the same whole second
	/// as the first sample. For example, times 12.5, 12.625, 12.75, 12.875 and 13.0 give 4. The
	/// result is always at least 1, and the loop ends at the first later sample whose whole second
	/// is reached.
	/// </summary>
	public int AdaptAnalysisPeriod (float adaptingTime)
	{
		int i = 0;
		while (Math.Truncate(bufferMediaTime[(bottomIndex + i) % maxBufferLength])
		     	< Math.Truncate(bufferMediaTime[bottomIndex]) + adaptingTime) {
			i++;
		}
		return i;
	}

	/// <summary>
	/// Copies analysisPeriodLength samples of one channel, starting at bottomIndex, into the shared
	/// vectorGAS. Channels below nrFreqs come from buffer, and the rest from bufferAlgorithms. For
	/// example, channel 7 reads algorithm row 2.
	/// </summary>
	public float[] GetAnalysisSamples (int passedFreq)
	{
        if (passedFreq < nrFreqs)
        {
            for (indexGAS = 0; indexGAS < analysisPeriodLength; indexGAS++)
            {
                vectorGAS[indexGAS] = buffer[passedFreq, (bottomIndex + indexGAS) % maxBufferLength];
            }
            return vectorGAS;
        }
		for (indexGAS = 0; indexGAS < analysisPeriodLength; indexGAS++)
        {
            vectorGAS[indexGAS] = bufferAlgorithms[passedFreq - nrFreqs, (bottomIndex+indexGAS)%maxBufferLength];
        }
		return vectorGAS;
	}

	/// <summary>
	/// Compares the names at offsets analysisPeriodLength - 1 down to 2 with the first sample's
	/// name. Periods of 1 or 2 samples always pass.
	/// </summary>
	public bool SameMediaName ()
	{
        for (indexGAS = analysisPeriodLength - 1; indexGAS > 1; indexGAS--)
        {
            if (bufferMediaNames[bottomIndex] != bufferMediaNames[(bottomIndex + indexGAS) % maxBufferLength]) return false;
        }
        return true;
	}

	/// <summary>
	/// Handles a period that spans a media change. For example, with names A, A, A, B, B, B, B, B,
	/// the first B is at offset 3, so bottomIndex moves there. The four slots just before it are
	/// then renamed with the name at offset 2 past the new bottom (B), and bottomIndex steps back
	/// onto those four slots, so the next period starts with four slots that match the new name.
	/// </summary>
	public void TrimmAnalysisPeriod ()
	{
        indexGAS = 0;
        while (indexGAS < analysisPeriodLength - 1)
        {
            if (bufferMediaNames[(bottomIndex + indexGAS) % maxBufferLength] == bufferMediaNames[(bottomIndex + analysisPeriodLength - 1) % maxBufferLength]) break;
            indexGAS++;
        }
        bottomIndex = (bottomIndex + indexGAS) % maxBufferLength;
        bufferMediaNames[(bottomIndex + maxBufferLength - 1) % maxBufferLength] = bufferMediaNames[(bottomIndex + 2) % maxBufferLength];
        bufferMediaNames[(bottomIndex + maxBufferLength - 2) % maxBufferLength] = bufferMediaNames[(bottomIndex + 2) % maxBufferLength];
        bufferMediaNames[(bottomIndex + maxBufferLength - 3) % maxBufferLength] = bufferMediaNames[(bottomIndex + 2) % maxBufferLength];
        bufferMediaNames[(bottomIndex + maxBufferLength - 4) % maxBufferLength] = bufferMediaNames[(bottomIndex + 2) % maxBufferLength];
        bottomIndex = (bottomIndex + maxBufferLength - 4) % maxBufferLength;
	}

	/// <summary>
	/// Writes the bytes to the named file, creating or replacing it. Only ApplicationException is
	/// caught and reported as false. Other exceptions, such as IOException, reach the caller.
	/// </summary>
	public bool ByteArrayToFile (string _FileName, byte[] _ByteArray)
	{
		try
		{
			FileStream _FileStream = new FileStream (_FileName, FileMode.Create, FileAccess.Write);
			_FileStream.Write (_ByteArray, 0, _ByteArray.Length);
			_FileStream.Close();
			
			return true;
		}
		catch (ApplicationException _Exception)
		{
			print ("Exception caught in process: {0}" + _Exception.ToString ());
		}
		return false;
	}

	/// <summary>
	/// Sets the static gate that UpdateLog checks.
	/// </summary>
	public void SetCollectingOn ()
	{
		collectingStatus = 1;
	}

	public void SetCollectingOff ()
	{
		collectingStatus = 0;
    }

	public void ShowGUIOn ()
	{
		showGUI = true;
		}

	public void ShowGUIOff ()
	{
		showGUI = false;
		}

	/// <summary>
	/// Reads a host name from the ExtRsrc/clone file under the data path and builds the upload and
	/// login endpoints from it. On a read error it logs the error and leaves both URLs empty.
	/// </summary>
	IEnumerator GetConnexionURL () {

        WWW wwwFile = new WWW("file://" + Application.dataPath + "/ExtRsrc/clone");
		yield return wwwFile;
        if (wwwFile.error == null)
        {
            uploadURL = "http://" + wwwFile.text + "/app.php?action=store-session";
            LoginURL = "http://" + wwwFile.text + "/app.php?action=login-check";
        }
        else
        {
            Debug.Log(wwwFile.error);
        }
	}

	/// <summary>
	/// A length of 0 means the whole array, and an empty array returns 0. Otherwise it averages the
	/// length values starting at startIndex. Update always passes a length of at least 1.
	/// </summary>
	float Mean (float[] passedArray, int startIndex = 0, int length = 0)
	{
		if (length == 0)
        {
			if (passedArray.Length > 0) {
				float result = 0;
				for (int i = 0; i < passedArray.Length; i++)
					result += passedArray[i];
				return result / passedArray.Length;
			} else {
				return 0;
			}
		} else {
			float result = 0;
			for (int i = startIndex; i < startIndex + length; i++)
				result += passedArray[i];
			return result / length;
		}
	}

	/// <summary>
	/// With a nonzero length it scans from startIndex, starting from float.MaxValue. A length of 0
	/// falls back to Mathf.Min over the whole array.
	/// </summary>
	float Min (float[] passedArray, int startIndex = 0, int length = 0)
	{
		if (length == 0)
        {
			return Mathf.Min (passedArray);
		} else {
			float result = float.MaxValue;
			for (int i = startIndex; i < startIndex + length; i++)
				if (passedArray[i] < result)
					result = passedArray[i];
			return result;
		}
	}
	
	/// <summary>
	/// Mirrors Min: with a nonzero length it scans from float.MinValue, and a length of 0 falls
	/// back to Mathf.Max over the whole array.
	/// </summary>
	float Max (float[] passedArray, int startIndex = 0, int length = 0)
	{
		if (length == 0)
        {
			return Mathf.Max (passedArray);
		} else {
			float result = float.MinValue;
			for (int i = startIndex; i < startIndex + length; i++)
				if (passedArray[i] > result)
					result = passedArray[i];
			return result;
		}
	}
}
