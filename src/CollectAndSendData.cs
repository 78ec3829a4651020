/*
 * Buffers incoming band and algorithm sample vectors in a shared ring buffer, condenses each
 * stretch of about one second of same-media samples into a log row, and uploads the log as
 * semicolon-separated text once the user has logged in. UpdateLog fills the ring while
 * collectingStatus is 1. Each frame, Update drains one period from the ring into the Log arrays,
 * storing per channel the first, minimum and maximum value, plus the means of three algorithm
 * channels. OnGUI draws one modal window per state flag and DoMyWindow switches on the window ID;
 * the buttons in those windows flip the flags that drive login, save-as and sending. Sending runs
 * SendCollectedData, which waits for the save-as window and starts a SendSessionRecords thread;
 * CallContinueSendCollectedData then sets a flag so that the next Update starts the upload
 * coroutine, whose reply can trigger fetching an XML response message.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

/// <summary>
/// Several fields are static, so every instance shares the ring buffer indices, collectingStatus
/// and the current media name, ID and time.
/// </summary>
public class CollectAndSendData : MonoBehaviour {

	/// <summary>
	/// Sibling components are looked up by GameObject name in Start; a missing object makes the
	/// chained GetComponent call throw there.
	/// </summary>
	private ApplicationManager applicationManagerScript;
	private Emulator_embeddedPlayer emulator_embeddedPlayerScript;
	private EmbeddedPlayer embeddedPlayerScript;
	private AssetLibrary assetLibraryScript;
	private FrameManagerScript frameManagerScript;
	private GUIDisplay guiDisplayScript;
	private ContinuousPerformanceTest cptScript;

	/// <summary>
	/// The Log arrays hold nrFreqs + nrAlgs = 15 rows: band channels at rows 0-4, then algorithm
	/// channels at rows 5-14.
	/// </summary>
	private const int nrFreqs = 5;
	private const int nrAlgs = 10;

	/// <summary>
	/// Ring buffer columns are indexed modulo maxBufferLength (100); topIndex is the next slot to
	/// write and bottomIndex the oldest sample not yet condensed.
	/// </summary>
	private float[,] buffer = new float[nrFreqs, maxBufferLength];
	private float[,] bufferAlgorithms = new float[nrAlgs, maxBufferLength];
	/// <summary>
	/// These arrays run parallel to the buffer columns and stamp each sample with its media.
	/// bufferMediaTime drives BufferLengthSeconds and AdaptAnalysisPeriod.
	/// </summary>
	private string[] bufferMediaNames = new string[maxBufferLength];
	private string[] bufferMediaIDs = new string[maxBufferLength];
	private float[] bufferMediaTime = new float[maxBufferLength];

	/// <summary>
	/// Compared against ApplicationManager.GetAccountType in Start and against paidExpired after
	/// login, to decide whether the expired or limited window (ID 5) opens and which text it shows.
	/// </summary>
	public const string ACCOUNT_PREMIUM = "premium";
	public const string ACCOUNT_PREMIUM_EXPIRED = "expired";
	public const string ACCOUNT_LIMITED = "limited";
	public string paidExpired = ACCOUNT_PREMIUM;
	
	/// <summary>
	/// UpdateLog stores samples only while this is 1; SetCollectingOn and SetCollectingOff switch
	/// it.
	/// </summary>
	private static int collectingStatus = 0;
	
	/// <summary>
	/// UpdateLog copies these onto every sample it stores, so they must be set through the SetMedia
	/// methods before samples arrive.
	/// </summary>
	private static float currentMediaTime = 0.0f;
	/// <summary>
	/// Login sets this to -100 and waits until it changes. -2 and -1 are login errors, and any
	/// other value becomes the user ID.
	/// </summary>
	public int loginStatus = 0;	
	private static string currentMediaName = string.Empty;
	private static string currentMediaID = string.Empty;
	
	/// <summary>
	/// Start sets topIndex to 4 and bottomIndex to 0, so the ring begins with four default slots
	/// counted as buffered.
	/// </summary>
	private const int maxBufferLength = 100;
	private static int topIndex = -1;
	private static int bottomIndex = 0;

	/// <summary>
	/// At 3600 rows topIndexLog reaches maxLogLength, logFull turns true, and both UpdateLog and
	/// the condensing step in Update stop.
	/// </summary>
	private const int maxLogLength = 3600;
	private int topIndexLog = 0;
	private bool logFull = false;
	/// <summary>
	/// When true, a finished upload clears sendingStarted, and the main-menu and retry buttons in
	/// the report window clear it too.
	/// </summary>
	private bool multipleLogSending = false;

	private const float dataTimeResolution = 0.125f;
	/// <summary>
	/// Update condenses only once the newest buffered sample is at least this many media seconds
	/// after the oldest.
	/// </summary>
	private const float analysisPeriodTime = 1.00f;//segundos
	/// <summary>
	/// This sets the length of vectorGAS and analysisPeriodSamples, so a single analysis period can
	/// copy at most 23 samples.
	/// </summary>
	private const int MaxAnalysisPeriodLength = 23;
	/// <summary>
	/// Recomputed by AdaptAnalysisPeriod before each condensing step and read by
	/// GetAnalysisSamples, SameMediaName and TrimmAnalysisPeriod.
	/// </summary>
	private int analysisPeriodLength = 4;
	
	private byte[] bytes;
	
	/// <summary>
	/// One entry per condensed period, filled at topIndexLog. LogMediaTime truncates the media time
	/// to whole seconds, and LogMediaID[0] set to "-2" switches several dialogs and the upload's
	/// video_id.
	/// </summary>
	private string[] LogMedia = new string[maxLogLength];
	private string[] LogMediaID = new string[maxLogLength];
	private int[] LogMediaTime = new int[maxLogLength];
	private float[,] LogStart = new float[nrFreqs+nrAlgs, maxLogLength];
	private float[,] LogMin = new float[nrFreqs+nrAlgs, maxLogLength];
	private float[,] LogMax = new float[nrFreqs+nrAlgs, maxLogLength];
	private float[] localStatisticsLogAttention = new float[maxLogLength];
	private float[] localStatisticsLogMeditation = new float[maxLogLength];
	private float[] localStatisticsLogJoy = new float[maxLogLength];//added +++++
	/// <summary>
	/// Update reassigns this to the array returned by GetAnalysisSamples, so after the first call
	/// it is the same array as vectorGAS.
	/// </summary>
	private float[] analysisPeriodSamples = new float[MaxAnalysisPeriodLength];
	
	/// <summary>
	/// Holds the CSV text that ParseFinalLog builds and ContinueSendCollectedData encodes for
	/// upload.
	/// </summary>
	System.Text.StringBuilder sBuilder = new System.Text.StringBuilder(993600);

	/// <summary>
	/// These URLs stay empty until GetConnexionURL reads the host file. Login checks LoginURL for
	/// emptiness before it posts.
	/// </summary>
	private string uploadURL = string.Empty;
	private string LoginURL = string.Empty;
	private string sessionResponseURL = string.Empty;
	private string registerAccountURL = string.Empty;
	private string forgotSomethingURL = string.Empty;
	private string renewAccountURL = string.Empty;
	public string autoLoginURL = string.Empty;

	/// <summary>
	/// ASCIIEncoding replaces characters outside ASCII with '?', so non-ASCII text in the CSV
	/// reaches the server altered.
	/// </summary>
	System.Text.ASCIIEncoding   myEncoding = new System.Text.ASCIIEncoding();
	string finalLog = string.Empty;
	
	/// <summary>
	/// While false, OnGUI draws nothing at all, including every dialog window.
	/// </summary>
	private bool showGUI = true;
	
	/// <summary>
	/// Number of rows visible at once in the recent-usernames drop-down before it scrolls.
	/// </summary>
	private int recentUsernameDisplayedLines = 5;

	/// <summary>
	/// After a successful non-auto login, password holds the salted hash rather than the typed
	/// text, and ReLogin sends it unchanged.
	/// </summary>
	private string password = string.Empty;
	private string username = string.Empty;
	private string userID = string.Empty;
	private string userIDKey = string.Empty;

	private string mediaName = string.Empty;	
	/// <summary>
	/// Typed in the save-as window (ID 2) and posted with the upload. Age starts as "18".
	/// </summary>
	private string Age = "18";
	private string Gender = string.Empty;
	private string Mobile = string.Empty;
	private string Email = string.Empty;

	/// <summary>
	/// ParseFinalLog copies LogMediaID[0] here. "-2" turns into video_id 0 on upload and skips
	/// fetching the response message.
	/// </summary>
	private string mediaIDSessionHeader = string.Empty;

	/// <summary>
	/// True while GetConnexionURL runs; Login polls it instead of starting a second fetch.
	/// </summary>
	private bool getConnectionURLStarted = false;

	// User Interface #####
	private Rect UsernameRect, PasswordRect;
	private Rect OKButtonRect;
	private Rect CancelButtonRect;
	private Rect NoButtonRect;
	private string sendingReportMessage = string.Empty;
	private Event currentEvent;

	//Skins
	private GUISkin defaultSkin;
	private GUISkin builtInSkin;
	public GUISkin uploadButtonSkin;
	public GUISkin labelAspectButton;
	public GUISkin PRresponseSkin;
	private GUISkin tempSkin;

	Rect playerScreenRect;
	Rect windowRect;
	
	/// <summary>
	/// Status text drawn at the top of the login window and of the save-as window.
	/// </summary>
	private string loginResult = string.Empty;

	/// <summary>
	/// Each of these flags opens one window in OnGUI. getUsername is login (0), sendingReport is
	/// the report (1), partialPlaySave is partial play (3), askBeforeSending is ask (4),
	/// paidPeriodExpired is expired (5) and mindMediaFirstTime is first-time (7).
	/// </summary>
	public bool getUsername = false;
	/// <summary>
	/// Set by the report window or by Retry, and consumed by Update, which starts SendCollectedData
	/// once and clears it.
	/// </summary>
	private bool sendLog = false;
	public bool sendingReport = false;
	/// <summary>
	/// Set when the report window finds no userID; a successful Login then reopens the report
	/// window.
	/// </summary>
	private bool sendingReportWaiting = false;
	/// <summary>
	/// Keeps the report window from requesting a second send while one is in progress.
	/// </summary>
	private bool sendingStarted = false;
	
	/// <summary>
	/// Blocks a second Login coroutine. A plain successful login leaves it true until
	/// ResetCredentials clears it.
	/// </summary>
	private bool loginStarted = false;
	
	public bool partialPlaySave = false;
	public bool askBeforeSending = false;
	public bool paidPeriodExpired = false;
	private bool saveAs = false;
	/// <summary>
	/// The save-as window resets this to 0 on every draw and sets it to 1 when OK is pressed with a
	/// non-empty session name.
	/// </summary>
	private int saveAsResult;
	public bool mindMediaFirstTime = false;

	private string sessionID = string.Empty;

	//GUI Styles
	private GUIStyle EndButtonTooltipStyle;
	private GUIStyle EndButtonStyle;
	private GUIContent EndButtonContent;
	private Rect EndButtonRect, EndButtonTooltipRect;
	private GUIContent UsernameContent, OKButtonContent, SendButtonContent; 
	public Texture2D endButtonTexture;
	public int selGridInt = new int();
	private Rect SendButtonRect;
	private Rect SendButtonRectAdapted;
	private Rect SendTextFieldRect;
	private Rect MediaNameRect, AgeRect, GenderRect, MobileRect, EmailRect;
	Vector2 tempTextFieldSize;
	
	private Vector2 scrollPosition;
	private Vector2 sendingReportMessageScrollPosition;

	/// <summary>
	/// Loop counters kept as fields. TrimmAnalysisPeriod relies on the final indexGAS value of its
	/// own loop, and GetAnalysisSamples, SameMediaName and TrimmAnalysisPeriod all share indexGAS.
	/// </summary>
	int indexUL = 0;
	int indexU = 0;
	int indexGAS = 0;

	/// <summary>
	/// A shared scratch array returned by GetAnalysisSamples. Each call overwrites it, so a caller
	/// must finish with one channel's samples before it requests the next.
	/// </summary>
	private float[] vectorGAS = new float[MaxAnalysisPeriodLength];
	
	public bool showWindow = true;

	/// <summary>
	/// The upload request in flight; the report window reads its progress for the bar.
	/// </summary>
	private WWW currentWWW;
	public bool isVisible = true;
	public Thread sendSessRecThread;

	/// <summary>
	/// Set by CallContinueSendCollectedData and consumed in Update, so the upload coroutine is
	/// started from the main loop, where StartCoroutine is allowed.
	/// </summary>
	private bool flagForContinueSendLog = false;
	
	private bool showRecentUsersNames = false;
	private Rect recentUsersNamesRect;
	private string[] recentUsersNames;

	/// <summary>
	/// Set by ReturnToMainMenu; OnGUI then keeps drawing a loading label under the cursor.
	/// </summary>
	private bool showLoadingTooltip = false;

	/// <summary>
	/// Wires up sibling components, chooses between the login window and stored credentials, starts
	/// the URL and recent-names coroutines, and prepares the skins and the end button.
	/// </summary>
	void Start () {
		frameManagerScript = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
		applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
		applicationManagerScript.loadedLevel = Application.loadedLevelName;
		guiDisplayScript = GameObject.Find("MainObject").GetComponent<GUIDisplay>();
		cptScript = GameObject.Find("MainObject").GetComponent<ContinuousPerformanceTest>();

		// The login window opens only in MainScene with no stored user ID. Otherwise the stored
		// credentials are copied and the account type is mapped onto paidExpired.
		if(applicationManagerScript.loadedLevel == "MainScene" && applicationManagerScript.GetUserID() == string.Empty)
		{
			getUsername = true;
		}
		else
		{
			userID = applicationManagerScript.GetUserID();
			userIDKey = applicationManagerScript.GetUserIDKey();
			username = applicationManagerScript.GetUserName();
			password = applicationManagerScript.GetUserPassword();

			// A type matching none of the three constants leaves paidExpired at its default,
			// premium, with paidPeriodExpired false.
			if(applicationManagerScript.GetAccountType() == ACCOUNT_LIMITED)
			{
				paidExpired = ACCOUNT_LIMITED;
				paidPeriodExpired = true;
			}

			if(applicationManagerScript.GetAccountType() == ACCOUNT_PREMIUM_EXPIRED)
			{
				paidExpired = ACCOUNT_PREMIUM_EXPIRED;
				paidPeriodExpired = false;
			}
			
			if(applicationManagerScript.GetAccountType() == ACCOUNT_PREMIUM)
			{
				paidExpired = ACCOUNT_PREMIUM;
				paidPeriodExpired = false;
			}
		}
		
		if(!getConnectionURLStarted)
		{			
			StartCoroutine(GetConnexionURL());
		}
		
		StartCoroutine(GetUserRecentNames());
		
		emulator_embeddedPlayerScript = GameObject.Find("PlayerScreen").GetComponent<Emulator_embeddedPlayer>();
		embeddedPlayerScript = GameObject.Find("PlayerScreen").GetComponent<EmbeddedPlayer>();
		assetLibraryScript = GameObject.Find("ApplicationManager").GetComponent<AssetLibrary>();

		// BufferLength now reports 4 before any UpdateLog. Those slots hold zero values, null
		// names and time 0.
		topIndex = 4;
		bottomIndex = 0;

//Skin1
		builtInSkin = applicationManagerScript.builtinSkin;
		builtInSkin.font = applicationManagerScript.normalFont;
		uploadButtonSkin.font = applicationManagerScript.normalFont;
		labelAspectButton.font = applicationManagerScript.normalFont;
		PRresponseSkin.font = applicationManagerScript.normalFont;
		builtInSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		uploadButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		labelAspectButton.GetStyle("Label").font = applicationManagerScript.normalFont;
		PRresponseSkin.GetStyle("Label").font = applicationManagerScript.normalFont;

		//Skin2
		defaultSkin = applicationManagerScript.builtinSkin;

		//EndButton params
		EndButtonContent = new GUIContent(string.Empty, Translation.getTr("general.quit"));
		// The same texture is assigned to all six states, so the quit button looks the same
		// whether normal, hovered, active or toggled.
		EndButtonStyle = new GUIStyle(defaultSkin.GetStyle("Button"));
		EndButtonStyle.onNormal.background = endButtonTexture;
		EndButtonStyle.onHover.background = endButtonTexture;
		EndButtonStyle.onActive.background = endButtonTexture;
		EndButtonStyle.active.background = endButtonTexture;
		EndButtonStyle.normal.background = endButtonTexture;
		EndButtonStyle.hover.background = endButtonTexture;
		
		LoadingAnimation = new GIFPlayer(loadingGIFFrames, 10);
	}
	
	public Texture2D[] loadingGIFFrames;
	private GIFPlayer LoadingAnimation;
	private Rect LoadingAnimationRect;
	
	/// <summary>
	/// Runs three steps each frame: it starts the deferred upload, condenses at most one analysis
	/// period from the ring into a log row, and starts SendCollectedData when it is requested.
	/// </summary>
	void Update ()
	{		
		if(flagForContinueSendLog)
		{			
			StartCoroutine(ContinueSendCollectedData());
			flagForContinueSendLog = false;
		}

		// At most one period is consumed per frame, so a ring that holds several seconds drains
		// over several frames.
		if(BufferLengthSeconds() >= analysisPeriodTime && !logFull)
		{
			// Example: if the media times from bottomIndex are 3.0, 3.25, 3.5, 3.75 and 4.0, the
			// truncated times are 3, 3, 3, 3 and 4 against a threshold of 3 + 1, so the period is
			// 4 samples.
			analysisPeriodLength = AdaptAnalysisPeriod(analysisPeriodTime);
			
			// A row is logged only when the period's samples share one media name; otherwise
			// TrimmAnalysisPeriod realigns bottomIndex and nothing is logged this frame.
			if(SameMediaName())
			{
				// The row is stamped with the last sample of the period. With bottomIndex 98 and a
				// length of 4, that is slot (98 + 3) % 100 = 1.
				LogMedia[topIndexLog] = bufferMediaNames[(bottomIndex+analysisPeriodLength-1)%maxBufferLength];
				LogMediaID[topIndexLog] = bufferMediaIDs[(bottomIndex+analysisPeriodLength-1)%maxBufferLength];
				LogMediaTime[topIndexLog] = (int)bufferMediaTime[(bottomIndex+analysisPeriodLength-1)%maxBufferLength];
				
				for(indexU = 0; indexU < nrFreqs; indexU++)//bands
				{	
					analysisPeriodSamples = GetAnalysisSamples(indexU);
					// LogStart keeps the first sample of the period, while Min and Max scan the
					// analysisPeriodLength samples copied into the shared vector.
					LogStart[indexU,topIndexLog] = buffer[indexU,bottomIndex];
					LogMin[indexU,topIndexLog] = Min(analysisPeriodSamples,0,analysisPeriodLength);
					LogMax[indexU,topIndexLog] = Max(analysisPeriodSamples,0,analysisPeriodLength);
				}
				for(indexU = 0; indexU < nrAlgs; indexU++)//algorithms
				{	
					analysisPeriodSamples = GetAnalysisSamples(indexU+nrFreqs);
					LogStart[indexU+nrFreqs,topIndexLog] = bufferAlgorithms[indexU,bottomIndex];
					LogMin[indexU+nrFreqs,topIndexLog] = Min(analysisPeriodSamples,0,analysisPeriodLength);
					LogMax[indexU+nrFreqs,topIndexLog] = Max(analysisPeriodSamples,0,analysisPeriodLength);
				}

				// These means read algorithm columns 0, 1 and 2, which are rows nrFreqs to
				// nrFreqs+2 of the combined channel index.
				indexU = nrFreqs;
				analysisPeriodSamples = GetAnalysisSamples(indexU);//attention algorithm
				localStatisticsLogAttention[topIndexLog] = Mean(analysisPeriodSamples,0,analysisPeriodLength);

				analysisPeriodSamples = GetAnalysisSamples(indexU+1);//meditation algorithm
				localStatisticsLogMeditation[topIndexLog] = Mean(analysisPeriodSamples,0,analysisPeriodLength);

				analysisPeriodSamples = GetAnalysisSamples(indexU+2);//joy algorithm added +++++
				localStatisticsLogJoy[topIndexLog] = Mean(analysisPeriodSamples,0,analysisPeriodLength);
				
				// Moving bottomIndex past the period marks those samples as consumed, and
				// UpdateLog may then overwrite them.
				bottomIndex = (bottomIndex+analysisPeriodLength)%maxBufferLength;
				
				topIndexLog = topIndexLog+1;
				if(topIndexLog == maxLogLength)
				{
					logFull = true;
				}
			}//The same media
			else
			{
				TrimmAnalysisPeriod();
			}			
		}
		
		// Cleared straight after starting, so each request starts a single SendCollectedData.
		if(sendLog)
		{
			print("sending...");
			StartCoroutine("SendCollectedData");
			sendLog = false;
		}
	}
	
	/// <summary>
	/// Each raised flag draws its own window; all of them use playerScreenRect, and DoMyWindow
	/// picks the content by window ID. Windows other than login are focused every frame, and the
	/// Send button and loading label are drawn last.
	/// </summary>
	void OnGUI() 
	{
		if (showGUI) 
		{
			currentEvent = Event.current;

			if (getUsername) 
			{
				GUI.skin = builtInSkin;
				windowRect = playerScreenRect;
				GUI.SetNextControlName("UsernameWindow");
				windowRect = GUI.Window (0, windowRect, DoMyWindow, string.Empty);

				if (GUI.Button(EndButtonRect, EndButtonContent, EndButtonStyle))
				{
					Application.Quit();
				}
				
				// Input.mousePosition counts y from the bottom and GUI counts from the top, so
				// pixelHeight - y flips the cursor into GUI space before placing the tooltip
				// beside it.
				if(GUI.tooltip == EndButtonContent.tooltip)
				{
					EndButtonTooltipStyle.fontSize = 15;
					
					EndButtonTooltipRect.width = EndButtonTooltipStyle.CalcSize(new GUIContent(EndButtonContent.tooltip)).x;
					EndButtonTooltipRect.height = EndButtonTooltipStyle.CalcSize(new GUIContent(EndButtonContent.tooltip)).y;
					EndButtonTooltipRect.x = Input.mousePosition.x + 5;
					EndButtonTooltipRect.y = Camera.main.pixelHeight - Input.mousePosition.y - 5;

					GUI.Label(EndButtonTooltipRect, EndButtonContent.tooltip, EndButtonTooltipStyle);
				}

				if(GUI.tooltip.Length > 0)
				{
					guiDisplayScript.requestedCursorChange = true;
				}
			}
			
			if(saveAs)
			{
				GUI.skin = builtInSkin;
				windowRect = playerScreenRect;
				windowRect = GUI.Window(2, windowRect, DoMyWindow, Translation.getTr("collect_and_send_data.save_as"));
				GUI.FocusWindow(2);
			}
			
			// Opening the partial-play window clears every other window flag except
			// askBeforeSending, so at most those two can draw together.
			if(partialPlaySave)
			{
				getUsername = false;
				saveAs = false;
				sendingReport = false;
				paidPeriodExpired = false;
				mindMediaFirstTime = false;
								
				GUI.skin = builtInSkin;
				windowRect = playerScreenRect;
				windowRect = GUI.Window(3, windowRect, DoMyWindow, Translation.getTr("collect_and_send_data.partial_play"));
				GUI.FocusWindow(3);
			}
			
			// The expired or limited window also needs IntroWizard.allowPeriodExpired; without it
			// paidPeriodExpired stays set but nothing is shown.
			if(paidPeriodExpired && IntroWizard.allowPeriodExpired)
			{
				GUI.skin = builtInSkin;
				windowRect = playerScreenRect;
				windowRect = GUI.Window(5, windowRect, DoMyWindow, Translation.getTr("collect_and_send_data.account_expired"));
				GUI.FocusWindow(5);
			}
			
			if(askBeforeSending)
			{
				GUI.skin = builtInSkin;
				windowRect = playerScreenRect;
				windowRect = GUI.Window(4, windowRect, DoMyWindow, string.Empty);
				GUI.FocusWindow(4);
			}
			
			if(sendingReport)
			{
				GUI.skin = builtInSkin;
				windowRect = playerScreenRect;
				
				// A leading space marks a message built from the server response or the CPT log.
				// It is drawn with PRresponseSkin and no title.
				if(sendingReportMessage.Length >= 1 && sendingReportMessage.Substring(0, 1) == " ")
				{
					GUI.skin = PRresponseSkin;
					windowRect = GUI.Window(1, windowRect, DoMyWindow, string.Empty);
				}
				else
				{
					windowRect = GUI.Window(1, windowRect, DoMyWindow, Translation.getTr("collect_and_send_data.sending_report"));
				}
				GUI.FocusWindow(1);
			}
			
			if(mindMediaFirstTime)
			{
				GUI.skin = builtInSkin;
				windowRect = playerScreenRect;
				windowRect = GUI.Window(7, windowRect, DoMyWindow, string.Empty);
				GUI.FocusWindow(7);
			}

			// DoMyWindow sets showWindow back to true whenever any window draws; askBeforeSending
			// is not among the flags checked here.
			if(!getUsername && !saveAs && !partialPlaySave && !sendingReport && !paidPeriodExpired && !mindMediaFirstTime)
			{
				showWindow = false;
			}
	
			// The stop-and-save button appears once at least two log rows exist and neither the
			// report nor the save-as window is open.
			if((topIndexLog > 1 || (topIndexLog > 1 && LogMediaID[0] == "-2")) && !sendingReport && !saveAs)
			{
				GUI.skin = uploadButtonSkin;

				// Example: with a screen height of 600, y = 525 - 70 = 455 and yMax = 519, so the
				// bottom-up rect starts at 600 - 519 = 81. Input.mousePosition can then be tested
				// against it.
				SendButtonRect = new Rect(0.09f*Camera.main.pixelWidth - 32, Camera.main.pixelHeight*0.875f - 70, 64, 64);
				SendButtonRectAdapted = new Rect(SendButtonRect.x, Screen.height-SendButtonRect.yMax, SendButtonRect.width, SendButtonRect.height);

				// The caption is only used to measure the tooltip box. The text is then cleared so
				// the button shows just its skin, while the tooltip keeps the caption.
				SendButtonContent = new GUIContent(Translation.getTr("collect_and_send_data.stop_recording")+"\n"+Translation.getTr("collect_and_send_data.save_session"));		
				SendButtonContent.tooltip = Translation.getTr("collect_and_send_data.stop_recording")+"\n"+Translation.getTr("collect_and_send_data.save_session");

				tempTextFieldSize = uploadButtonSkin.GetStyle("TextField").CalcSize(SendButtonContent);
				
				SendTextFieldRect.width = tempTextFieldSize.x;
				SendTextFieldRect.height = tempTextFieldSize.y;
				SendTextFieldRect.x = Input.mousePosition.x - 0.5f*tempTextFieldSize.x;
				SendTextFieldRect.y = Camera.main.pixelHeight - Input.mousePosition.y + 15;

				SendButtonContent.text = string.Empty;

				// When isVisible is false, the button is drawn only while the cursor is over its
				// area.
				if(isVisible || SendButtonRectAdapted.Contains(Input.mousePosition))
				{
					if (GUI.Button (SendButtonRect,SendButtonContent)) 
					{
						// A log whose first media ID is "-2" goes straight to the report window;
						// other logs ask the embedded player to request the upload.
						if(LogMediaID[0] == "-2")
						{
							sendingReport = true;
						}
						else
						{
							embeddedPlayerScript.requestUpload = true;
						}
					}
				}
				
				if(GUI.tooltip == SendButtonContent.tooltip)
				{
					GUI.skin.GetStyle("TextField").fontSize = 15;
					GUI.TextField(SendTextFieldRect, GUI.tooltip);
					
					guiDisplayScript.requestedCursorChange = true;
				}
			}

			if(showLoadingTooltip)
			{
				EndButtonTooltipStyle.fontSize = 15;
				
				Vector2 tempSize = EndButtonTooltipStyle.CalcSize(new GUIContent(Translation.getTr("general.loading")));
				EndButtonTooltipRect = new Rect(Input.mousePosition.x - 0.5f*tempSize.x, Camera.main.pixelHeight - Input.mousePosition.y + 15, tempSize.x, tempSize.y);

				GUI.Label(EndButtonTooltipRect, Translation.getTr("general.loading"), EndButtonTooltipStyle);
			}
		}
	}
	
	/// <summary>
	/// Called by GUI.Window for every open window, on every GUI event. It resets font sizes and
	/// alignment each time, because cases 2-7 switch GUI.skin and change styles that the other
	/// windows share.
	/// </summary>
	void DoMyWindow(int windowID) 
	{
		GUI.skin.GetStyle("TextField").fontSize = 20;
		GUI.skin.GetStyle("TextField").alignment = TextAnchor.MiddleLeft;
		GUI.skin.GetStyle("Label").fontSize = 20;
		GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleLeft;
		uploadButtonSkin.GetStyle("Label").fontSize = 18;
		uploadButtonSkin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
		
		showWindow = true;
		
		// While any window is shown in RecordManually, recording is paused. The partial-play
		// Cancel and a declined save-as resume it.
		if(Application.loadedLevelName == "RecordManually")
		{
			emulator_embeddedPlayerScript.startRec = false;
			emulator_embeddedPlayerScript.showInfoPoorSignalLabel = false;
		}
		
		switch(windowID)
		{
			case 0:
			
				// The invisible button over the focused username field toggles the drop-down. The
				// else branch draws a zero-size button, so one button is drawn in both branches
				// and the later controls keep the same position in IMGUI's control order.
				if(GUI.GetNameOfFocusedControl() == "UsernameField" && !showRecentUsersNames)
				{
					if(GUI.Button(UsernameRect, string.Empty))
					{
						showRecentUsersNames = !showRecentUsersNames;
						GUI.FocusControl("UsernameField");
					}
				}
				else
				{
					GUI.Button(new Rect(-10, -10, 0, 0), string.Empty);
				}

				if(GUI.GetNameOfFocusedControl() == "PasswordField")
				{
					showRecentUsersNames = false;
				}

				OKButtonRect = new Rect(windowRect.width/2 + 10, 0.675f*windowRect.height, 115, 50);

				if(showRecentUsersNames)
				{
					GUI.enabled = false;
				}

				// Return submits as well as OK, but the button is disabled while the drop-down is
				// open.
				if(GUI.Button(OKButtonRect, Translation.getTr("collect_and_send_data.log_in")) || (Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Return) )
				{
					// Both fields need at least four characters before a login starts. A login
					// already running swallows further presses silently.
					if(username.Length > 3 && password.Length > 3)
					{
						if(!loginStarted)
						{
							StartCoroutine(Login(username,password,false));
						}
					}
					else
					{
						loginResult = Translation.getTr("collect_and_send_data.incorrect_user_or_pass");
					}
				}
				
				GUI.enabled = true;
				
				uploadButtonSkin.GetStyle("Label").fontSize = 20;

				if(loginResult != null)
				{
					// UsernameRect is assigned further down, so this label and the toggle button
					// above use the rect from the previous call; the first call uses an all-zero
					// rect.
					GUI.Label(new Rect(0, 15 + (UsernameRect.y-30)/2-15, windowRect.width, 30), loginResult, uploadButtonSkin.GetStyle("Label"));
				}

				UsernameRect = new Rect(windowRect.width/2-125, 0.4f*windowRect.height-30, 250, 30);
				GUI.SetNextControlName("UsernameField");
				username = GUI.TextField (UsernameRect, username);

				if(username.Length == 0 && !showRecentUsersNames)
				{
					GUI.FocusControl("UsernameField");
				}

				GUI.Label(new Rect(UsernameRect.x, UsernameRect.y-30,UsernameRect.width,UsernameRect.height), Translation.getTr("collect_and_send_data.username"), uploadButtonSkin.GetStyle("Label"));

				// The scroll view's content height comes from the list's row count and is
				// recomputed on every call, so BeginScrollView uses the height of the previous
				// call.
				if(showRecentUsersNames)
				{
					tempSkin = GUI.skin;
					GUI.skin = labelAspectButton;
					float scrollbarWidth = GUI.skin.GetStyle("VerticalScrollbar").fixedWidth + 2;
					float rowHeight = GUI.skin.GetStyle("Label").fontSize + 2;
					scrollPosition = GUI.BeginScrollView(new Rect(UsernameRect.x, UsernameRect.yMax, UsernameRect.width+scrollbarWidth, recentUsernameDisplayedLines * rowHeight), scrollPosition, recentUsersNamesRect);
					
					recentUsersNamesRect.height = 0;
					int cnt = 0;
					foreach (string recentUsername in recentUsersNames)
					{
						if(GUI.Button(new Rect(0,cnt*rowHeight, UsernameRect.width, rowHeight), recentUsername))
						{
							showRecentUsersNames = false;
							username = recentUsername;
							break;
						}

						cnt++;
					}

					recentUsersNamesRect.height = cnt * rowHeight;				

					GUI.EndScrollView();

					// The hit area is converted to bottom-up screen coordinates and covers the
					// list plus two extra rows. Moving the cursor outside it closes the drop-down.
					if(!new Rect(windowRect.x + UsernameRect.x, (Camera.main.pixelHeight - windowRect.yMax) + (windowRect.height - UsernameRect.yMax - recentUsernameDisplayedLines*rowHeight), UsernameRect.width + scrollbarWidth, (recentUsernameDisplayedLines+2)*rowHeight).Contains(Input.mousePosition))
					{
						showRecentUsersNames = false;
					}
					
					GUI.skin = tempSkin;
				}

				PasswordRect= new Rect(windowRect.width/2-125, 0.66f*windowRect.height-30, 250, 30);
				GUI.SetNextControlName("PasswordField");
				password = GUI.PasswordField(PasswordRect, password, char.Parse("*"));
				GUI.Label(new Rect(PasswordRect.x, PasswordRect.y-30,PasswordRect.width,PasswordRect.height), Translation.getTr("collect_and_send_data.password"), uploadButtonSkin.GetStyle("Label"));
				
				// The list is drawn again after the password field so it paints over it. These
				// buttons ignore their results; clicks are handled by the first copy.
				if(showRecentUsersNames)
				{
					tempSkin = GUI.skin;
					GUI.skin = labelAspectButton;
					float scrollbarWidth = GUI.skin.GetStyle("VerticalScrollbar").fixedWidth + 2;
					float rowHeight = GUI.skin.GetStyle("Label").fontSize + 2;
					scrollPosition = GUI.BeginScrollView(new Rect(UsernameRect.x, UsernameRect.yMax, UsernameRect.width+scrollbarWidth, recentUsernameDisplayedLines * rowHeight), scrollPosition, recentUsersNamesRect);
					
					recentUsersNamesRect.height = 0;
					int cnt = 0;
					foreach (string recentUsername in recentUsersNames)
					{
						GUI.Button(new Rect(0,cnt*rowHeight, UsernameRect.width, rowHeight), recentUsername);

						cnt++;
					}

					recentUsersNamesRect.height = cnt * rowHeight;

					GUI.EndScrollView();

					GUI.skin = tempSkin;
				}
				
				CancelButtonRect = new Rect(windowRect.width/2 - 35 - 90, 0.675f*windowRect.height, 115, 50);
				
				GUI.skin.GetStyle("Button").fontSize = 17;
				GUI.skin = assetLibraryScript.linkStyleButtonSkin;
				GUI.skin.GetStyle("Button").fontSize = 16;
				tempTextFieldSize = GUI.skin.GetStyle("Button").CalcSize(new GUIContent(Translation.getTr("collect_and_send_data.forgot_password_link"), " "));
				if(GUI.Button(new Rect(20, windowRect.height-30, tempTextFieldSize.x, 30), new GUIContent(Translation.getTr("collect_and_send_data.forgot_password_link"), " ")))
				{
					frameManagerScript.RequestWindowedAndOpenURL(forgotSomethingURL);
				}
				
				tempTextFieldSize = GUI.skin.GetStyle("Button").CalcSize(new GUIContent(Translation.getTr("collect_and_send_data.create_new_account_link"), " "));
				if(GUI.Button(new Rect(windowRect.width - tempTextFieldSize.x - 20, windowRect.height-30, tempTextFieldSize.x, 30), new GUIContent(Translation.getTr("collect_and_send_data.create_new_account_link"), " ")))
				{
					// The register URL is read from the CollectAndSendData on MainObject, and
					// nothing opens if the frame manager or that component is missing.
					CollectAndSendData tempGet = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();

					if(frameManagerScript != null && tempGet != null)
					{
						frameManagerScript.RequestWindowedAndOpenURL(tempGet.GetRegisterAccountURL());
					}
				}
				
				if(GUI.tooltip.Length > 0)
				{					
					guiDisplayScript.requestedCursorChange = true;
				}
				
				break;
		
			case 1:
			
				// An empty log offers only Cancel and also clears the typed username and password.
				if(topIndexLog < 1)
				{
					GUI.Label(new Rect(0, 30, windowRect.width, 150), Translation.getTr("collect_and_send_data.log_empty") + "\n" + Translation.getTr("collect_and_send_data.nothing_send") + "\n" + Translation.getTr("collect_and_send_data.info_1"), uploadButtonSkin.GetStyle("Label"));
					username = string.Empty;
					password = string.Empty;

					CancelButtonRect = new Rect(windowRect.width/2 - 45, 0.75f*windowRect.height, 90, 50);
					if(GUI.Button(CancelButtonRect, Translation.getTr("general.cancel")) || (Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Return))
					{
						sendingReport = false;
					}
				}
				else if(userID != string.Empty)
				{
					if(!sendingStarted)
					{
						sendLog = true;
					}
					
					// Progress and result screens: empty, sending, finished or leading-space
					// messages. Any other text is an upload error and gets the Main menu and Retry
					// screen. The empty check comes first, so [0] is never read on an empty
					// string.
					if(sendingReportMessage == string.Empty || sendingReportMessage == Translation.getTr("collect_and_send_data.finished_upload") || sendingReportMessage == Translation.getTr("collect_and_send_data.sending") || sendingReportMessage[0] == ' ')
					{
						if(sendingReportMessage == Translation.getTr("collect_and_send_data.finished_upload") || (sendingReportMessage.Length>0 && sendingReportMessage[0] == ' '))
						{
							
							PRresponseSkin.GetStyle("Label").clipping = TextClipping.Clip;
							PRresponseSkin.GetStyle("Label").wordWrap = enabled;
							PRresponseSkin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
							
							// The label's wrapped height at the scroll width sets the content
							// height. Response text gets at least 0.8 of the window height.
							float height = PRresponseSkin.GetStyle("Label").CalcHeight(new GUIContent(sendingReportMessage), windowRect.width-50);
							Rect scrollRect = new Rect(0, 0, windowRect.width-50, height);
							
							float scrollbarWidth = PRresponseSkin.GetStyle("VerticalScrollbar").fixedWidth + 2;
							
							sendingReportMessageScrollPosition = GUI.BeginScrollView(new Rect(25, 20, windowRect.width-50+scrollbarWidth, 0.9f*windowRect.height - 20 - 10), sendingReportMessageScrollPosition, scrollRect);
							
							if(sendingReportMessage[0] == ' ')
							{
								if(scrollRect.height<0.8f*windowRect.height)
								{
									scrollRect.height = 0.8f*windowRect.height;
								}
								
								GUI.Label(scrollRect, sendingReportMessage, PRresponseSkin.GetStyle("Label"));
							}
							else
							{
								scrollRect = new Rect(0, 0, windowRect.width-50, 0.8f*windowRect.height);
								GUI.Label(scrollRect, sendingReportMessage, uploadButtonSkin.GetStyle("Label"));
							}
							
							GUI.EndScrollView();
							
							if(sendingReportMessage[0] == ' ')
							{
								CancelButtonRect = new Rect(windowRect.width/2 - 100, 0.9f*windowRect.height, 200, 25);
							}
							else
							{
								CancelButtonRect = new Rect(windowRect.width/2 - 100, 0.8f*windowRect.height, 200, 25);
							}
							
							GUI.skin.GetStyle("Button").fontSize = 16;
							// Leaving through Back to menu resets topIndexLog to 0, so the logged
							// rows are no longer counted for another send.
							if(GUI.Button(CancelButtonRect, Translation.getTr("general.back_to_menu")) || (Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Return))
							{
								sendingReport = false;
								topIndexLog = 0;
								ReturnToMainMenu();
							}
							
							LoadingAnimationRect = new Rect((windowRect.width*0.5f)-16, CancelButtonRect.y - 32 - 20, 32, 32);
							LoadingAnimation.Display(LoadingAnimationRect);
						}
						else
						{
							GUI.Label(new Rect(0, windowRect.height/2 - 30, windowRect.width, 60), 
							Translation.getTr("collect_and_send_data.data_log_length", new string[]{topIndexLog.ToString()}) + "\n" + 
							sendingReportMessage, 
							uploadButtonSkin.GetStyle("Label"));

							// Upload and download count for half each. With uploadProgress 1.0 and
							// progress 0.4 the bar shows 50 + 20 = 70 out of 100.
							if(currentWWW != null && currentWWW.progress < 1.0f)
							{
								GUI.HorizontalScrollbar(new Rect(0.15f*windowRect.width,
								                                 windowRect.height/2 + 30,
								                                 0.7f*windowRect.width,
								                                 30),
								                        0,
								                        currentWWW.uploadProgress * 100 / 2 + currentWWW.progress*100/2,
								                        0,
								                        100);
							}
						}
					}
					else
					{
						GUI.Label(new Rect(10, 30, windowRect.width-20, 60), sendingReportMessage, uploadButtonSkin.GetStyle("Label"));

						GUI.Label(new Rect(10, 80, windowRect.width-20, 60), Translation.getTr("collect_and_send_data.info_2"), uploadButtonSkin.GetStyle("Label"));
												
						CancelButtonRect = new Rect(windowRect.width/2 - 95, 0.75f*windowRect.height, 90, 50);
						if(GUI.Button(CancelButtonRect, Translation.getTr("general.main_menu")))
						{
							sendingReport = false;
							if(multipleLogSending)
							{
								sendingStarted = false;
							}
							ReturnToMainMenu();							
						}
						CancelButtonRect = new Rect(windowRect.width/2 + 5, 0.75f*windowRect.height, 90, 50);
						// Retry sets sendLog, so Update runs the whole SendCollectedData again,
						// save-as window included.
						if(GUI.Button(CancelButtonRect, Translation.getTr("general.retry")))
						{
							sendLog = true;
							if(multipleLogSending)
							{
								sendingStarted = false;
							}
						}
					}
				}
				else
				{
					// Without a user ID the report window is swapped for login;
					// sendingReportWaiting makes a successful Login reopen it.
					sendingReport = false;
					sendingReportWaiting = true;
					getUsername = true;
				}

				break;
			
			case 2:
			
				// Because this resets to 0 on every draw, saveAsResult is 1 only from the frame OK
				// succeeds until SaveAsWindow returns.
				saveAsResult = 0;

				OKButtonRect = new Rect(windowRect.width/2 - 45, 0.76f*windowRect.height, 90, 50);			
				if(GUI.Button(OKButtonRect,Translation.getTr("general.ok")) || (Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Return) )
				{
					if(mediaName.Length > 0)
					{
						saveAs = false;
						saveAsResult = 1;
					}
					else
					{
						loginResult = Translation.getTr("collect_and_send_data.enter_session_name");
					}
				}

				// Escape asks for the main menu but leaves saveAs set.
				if(Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Escape)
				{
					ReturnToMainMenu();
				}

				GUI.skin = uploadButtonSkin;
				GUI.skin.GetStyle("TextField").fontSize = 20;
				GUI.skin.GetStyle("TextField").alignment = TextAnchor.MiddleLeft;
				GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;					
				GUI.skin.GetStyle("Label").fontSize = 18;
				GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
				GUI.skin.GetStyle("Label").fontSize = 18;

				if(loginResult != null)
				{
					// Like the login label, this uses MediaNameRect from the previous call.
					GUI.Label(new Rect(0, 12 + (MediaNameRect.y-30)/2-15, windowRect.width, 30), loginResult, GUI.skin.GetStyle("Label"));
				}
				
				MediaNameRect = new Rect(80, windowRect.height/2 -100, 200, 30);
				AgeRect = new Rect(365, windowRect.height/2 - 100, 40, 30);
				MobileRect = new Rect(80, windowRect.height/2 - 40, 200, 30);
				GenderRect = new Rect(365, windowRect.height/2 - 40, 40, 30);
				EmailRect = new Rect(80, windowRect.height/2 + 20, 200, 30);
				
				GUI.SetNextControlName("MediaNameField");
				mediaName = GUI.TextField (MediaNameRect, mediaName);
				if(mediaName.Length == 0)
				{
					GUI.FocusControl("MediaNameField");
				}

				GUI.SetNextControlName("AgeField");
				Age = GUI.TextField (AgeRect, Age);
				GUI.SetNextControlName("MobileField");
				Mobile = GUI.TextField (MobileRect, Mobile);
				GUI.SetNextControlName("GenderField");
				Gender = GUI.TextField (GenderRect, Gender);
				GUI.SetNextControlName("EmailField");
				Email = GUI.TextField (EmailRect, Email);

				GUI.Label(new Rect(5, windowRect.height/2 -100, 70, MediaNameRect.height), Translation.getTr("collect_and_send_data.session_name"), GUI.skin.GetStyle("Label"));
				GUI.Label(new Rect(290, windowRect.height/2 - 100, 70, MediaNameRect.height), Translation.getTr("collect_and_send_data.Age"), GUI.skin.GetStyle("Label"));
				GUI.Label(new Rect(5, windowRect.height/2 - 40, 70, MediaNameRect.height), Translation.getTr("collect_and_send_data.Mobile"), GUI.skin.GetStyle("Label"));
				GUI.Label(new Rect(290, windowRect.height/2 - 40, 70, MediaNameRect.height), Translation.getTr("collect_and_send_data.Gender"), GUI.skin.GetStyle("Label"));
				GUI.Label(new Rect(5, windowRect.height/2 + 20, 70, MediaNameRect.height), Translation.getTr("collect_and_send_data.Email"), GUI.skin.GetStyle("Label"));
			
				break;
			
			case 3:
			
				// The three buttons are each a quarter of the width with gaps of width/16. For a
				// width of 800 they start at x = 50, 300 and 550, each 200 wide.
				OKButtonRect = new Rect(windowRect.width/16, 0.75f*windowRect.height, 0.25f*windowRect.width, 50);			
				if(GUI.Button(OKButtonRect, Translation.getTr("general.yes")) || (currentEvent.type == EventType.keyDown && currentEvent.keyCode == KeyCode.Return))
				{
					partialPlaySave = false;
					sendingReport = true;
					applicationManagerScript.SetMindMediaDemoFlag();
				}

				NoButtonRect = new Rect(2*windowRect.width/16+1*windowRect.width/4, 0.75f*windowRect.height, 0.25f*windowRect.width, 50);		
				if(GUI.Button(NoButtonRect, Translation.getTr("general.no")))
				{
					partialPlaySave = false;
					applicationManagerScript.SetMindMediaDemoFlag();
					ReturnToMainMenu();
				}

				CancelButtonRect = new Rect(3*windowRect.width/16+2*windowRect.width/4, 0.75f*windowRect.height, 0.25f*windowRect.width, 50);		
				if(GUI.Button(CancelButtonRect, Translation.getTr("general.cancel")))
				{
					partialPlaySave = false;
					if(Application.loadedLevelName == "RecordManually")
					{
						emulator_embeddedPlayerScript.startRec = true;
					}
				}

				GUI.skin = uploadButtonSkin;
				GUI.skin.GetStyle("Label").fontSize = 18;
				GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
				if(LogMediaID[0] == "-2")
				{
					GUI.Label(new Rect(0, 0.375f*windowRect.height-15, windowRect.width, 60), 
					          Translation.getTr("collect_and_send_data.save_this_point"), 
					          GUI.skin.GetStyle("Label"));
				}
				else
				{
					GUI.Label(new Rect(0, 0.375f*windowRect.height-30, windowRect.width, 60), 
   				    	      Translation.getTr("collect_and_send_data.media_not_finished") + "\n" + Translation.getTr("collect_and_send_data.save_this_point"), 
					          GUI.skin.GetStyle("Label"));
				}

				break;
		
			case 4:
			
				OKButtonRect = new Rect(0.15f*windowRect.width, 0.75f*windowRect.height, 0.2f*windowRect.width, 50);			
				// Yes opens the report window, which starts the send; No returns to the main menu
				// without sending.
				if(GUI.Button(OKButtonRect, Translation.getTr("general.yes")) || (currentEvent.type == EventType.keyDown && currentEvent.keyCode == KeyCode.Return))
				{
					askBeforeSending = false;
					sendingReport = true;
				}

				NoButtonRect = new Rect(0.65f*windowRect.width, 0.75f*windowRect.height, 0.2f*windowRect.width, 50);		
				if(GUI.Button(NoButtonRect, Translation.getTr("general.no")))
				{
					askBeforeSending = false;
					ReturnToMainMenu();
				}

				GUI.skin = uploadButtonSkin;
				GUI.skin.GetStyle("Label").fontSize = 18;
				GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
				if(LogMediaID[0] == "-2")
				{
					GUI.Label(new Rect(0, 20, windowRect.width, 60), 
					          Translation.getTr("collect_and_send_data.save_this_point"), 
					          GUI.skin.GetStyle("Label"));
				}
				else
				{
					GUI.Label(new Rect(0, 20, windowRect.width, 60), 
					          Translation.getTr("collect_and_send_data.media_finished") + "\n" + Translation.getTr("collect_and_send_data.save_this_session"), 
					          GUI.skin.GetStyle("Label"));
				}
				
				break;
		
			case 5:
			
				GUI.skin.GetStyle("Button").fontSize = 18;

				String buttonText = string.Empty;
				// Only expired and limited accounts get button text. For a premium account the
				// button and label are empty.
				if(paidExpired == ACCOUNT_PREMIUM_EXPIRED)
				{
					buttonText = Translation.getTr("collect_and_send_data.renew_account");
				}
				if(paidExpired == ACCOUNT_LIMITED)
				{
					buttonText = Translation.getTr("collect_and_send_data.upgrade_account");
				}
				
				tempTextFieldSize = GUI.skin.GetStyle("Button").CalcSize(new GUIContent(buttonText, " "));				
				if(GUI.Button(new Rect((windowRect.width - tempTextFieldSize.x)*0.5f, 0.2f*windowRect.height+90+10, tempTextFieldSize.x, 30), new GUIContent(buttonText, " ")))
				{
					// The account page opens through the auto-login link, and the login window
					// comes back with the password cleared, so the user has to log in again.
					AutoLogin(renewAccountURL);
					paidPeriodExpired = false;
					password = string.Empty;
					getUsername = true;
				}

				GUI.skin = uploadButtonSkin;
				GUI.skin.GetStyle("Label").fontSize = 18;
				GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
				
				string expiredText = string.Empty;
				string clickText = string.Empty;

				if(paidExpired == ACCOUNT_PREMIUM_EXPIRED)
				{
					expiredText = Translation.getTr("collect_and_send_data.paid_account_expired");
					clickText = Translation.getTr("collect_and_send_data.click_renew_account");
				}
				if(paidExpired == ACCOUNT_LIMITED)
				{
					expiredText = Translation.getTr("collect_and_send_data.limited_account_upgrade");
					clickText = Translation.getTr("collect_and_send_data.click_upgrade_account");
				}
				
				GUI.Label(new Rect(10, 0.2f*windowRect.height, windowRect.width-20, 90), 
				          expiredText + "\n" + 
				          clickText, 
				          GUI.skin.GetStyle("Label"));

				break;

			case 7:
				OKButtonRect = new Rect(0.15f*windowRect.width, 0.75f*windowRect.height, 0.2f*windowRect.width, 50);			
				// Records the first-time choice as DEMO_YES or DEMO_NO on the application manager
				// and closes the window.
				if(GUI.Button(OKButtonRect, Translation.getTr("general.yes")) || (currentEvent.type == EventType.keyDown && currentEvent.keyCode == KeyCode.Return))
				{
					mindMediaFirstTime = false;
					applicationManagerScript.viewDemo = ApplicationManager.DEMO_YES;
				}

				NoButtonRect = new Rect(0.65f*windowRect.width, 0.75f*windowRect.height, 0.2f*windowRect.width, 50);		
				if(GUI.Button(NoButtonRect, Translation.getTr("general.no")))
				{
					mindMediaFirstTime = false;
					applicationManagerScript.viewDemo = ApplicationManager.DEMO_NO;
				}

				GUI.skin = uploadButtonSkin;
				GUI.skin.GetStyle("Label").fontSize = 18;
				GUI.skin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
				GUI.Label(new Rect(0, 60, windowRect.width, 60), 
					          Translation.getTr("collect_and_send_data.mindmedia_firsttime_choose"), 
					          GUI.skin.GetStyle("Label"));
				break;

			default:
			
				break;
		}
	}
	
	/// <summary>
	/// Sets the credentials and starts a plain login, in which the password is hashed before it is
	/// sent. The request is ignored while a login is running.
	/// </summary>
	public void RequestLogin(string _username, string _password)
	{
		print("requestLogin");
		username = _username;
		password = _password;
		
		if(!loginStarted)
		{
			StartCoroutine(Login(username,password,false));
		}
	}
	
	/// <summary>
	/// After a successful login the stored password is already the salted hash, so autoLogin = true
	/// posts it as the key unchanged. This call skips the loginStarted guard.
	/// </summary>
	public void ReLogin()
	{
		StartCoroutine(Login(username,password,true));
	}
	
	/// <summary>
	/// Builds an auto-login query from userID, a hash of userID plus a salt, the current Unix time
	/// in whole seconds and a hash of that time plus the same salt. The redirect target is appended
	/// as given, and the link opens through the frame manager.
	/// </summary>
	public void AutoLogin(string passedURLtoLogin)
	{
		TimeSpan timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));  
		string tempTime = ((int)timeSpan.TotalSeconds).ToString();  
		
		string tempQuery = "?user=" + userID + 
							"&key=" + EncodePassword(userID + "<AUTO_LOGIN_SALT>") +
		                    "&time=" + tempTime +
		                    "&time_key=" + EncodePassword(tempTime + "<AUTO_LOGIN_SALT>") + 
							"&redirect=" + passedURLtoLogin;

		frameManagerScript.RequestWindowedAndOpenURL("https://accounts.example/login-auto.php" + tempQuery); 
	}
	
	/// <summary>
	/// Posts the credentials, waits for ApplicationManager.ReadLoginData to report a status, and
	/// then sets up the session or shows the error. The form's username comes from the username
	/// field, not from the user parameter.
	/// </summary>
	IEnumerator Login(string user, string psswd, bool autoLogin)
	{
		loginStarted = true;
		loginResult = Translation.getTr("collect_and_send_data.authenticating");

		WWWForm formLogin = new WWWForm();  
		formLogin.AddField("username", username);  
		
		if(autoLogin)
		{
			formLogin.AddField("key", psswd);
		}
		else
		{
			formLogin.AddField("key", EncodePassword(password + "<PASSWORD_SALT>"));
		}
		
		formLogin.AddField("version", applicationManagerScript.GetAppVersionNumber());
		formLogin.AddField("os", applicationManagerScript.GetOSName());

		// With no login URL yet, it either polls a fetch already in progress every 0.3 s or runs
		// GetConnexionURL to completion itself, so the WWW below has a URL when the host file can
		// be read.
		if(LoginURL != null && LoginURL.Length == 0)
		{
			print("Getting LoginURL...");
			
			if(getConnectionURLStarted)
			{
				while(getConnectionURLStarted)
				{
					yield return new WaitForSeconds(0.3f);
				}
			}
			else
			{
				yield return StartCoroutine(GetConnexionURL());
			}
		}
		
		WWW wLogin = new WWW(LoginURL, formLogin);
		yield return wLogin;
		if (wLogin.error == null)
		{
			// -100 is a sentinel. The loop polls every 0.3 s until loginStatus leaves it;
			// ReadLoginData receives this instance along with the reply text.
			loginStatus = -100;
			applicationManagerScript.ReadLoginData(wLogin.text, this);
			while(loginStatus == -100)
			{
				yield return new WaitForSeconds(0.3f);
			}
			
			switch(loginStatus)
			{
				case -2://incorrect username
					loginResult = Translation.getTr("collect_and_send_data.incorrect_username");
					print("Incorrect Username");
					loginStarted = false;
					break;
							
				case -1://incorrect password
					loginResult = Translation.getTr("collect_and_send_data.incorrect_password");
					print("Incorrect Password");
					loginStarted = false;
					break;
					
				// On success loginStatus is the user ID, and the key derived from it is posted
				// with every upload. loginStarted stays true here unless the account is expired or
				// limited.
				default://succesfull login...
					userID = loginStatus.ToString();
					userIDKey = EncodePassword(userID + "<USER_KEY_SALT>");
					loginResult = string.Empty;
				
					getUsername = false;
					if(sendingReportWaiting)
					{
						sendingReport = true;
						sendingReportWaiting = false;
					}
				
					if(!autoLogin)
					{
						// The stored password becomes its salted hash before it is handed to
						// LoggedIn and reused by ReLogin.
						password = EncodePassword(password + "<PASSWORD_SALT>");
					}
					applicationManagerScript.LoggedIn(userID, userIDKey,username,password);
				
					StartCoroutine(SaveUserRecentNames());

					// paidExpired is read after ReadLoginData has run, so the values it leaves
					// there decide whether the expired window opens.
					if(paidExpired == ACCOUNT_PREMIUM_EXPIRED)
					{
						print("paid period expired");
						paidPeriodExpired = true;
						loginStarted = false;
					}

					if(paidExpired == ACCOUNT_LIMITED)
					{
						print("limited account");
						paidPeriodExpired = true;
						loginStarted = false;
					}
				
					break;
			}
		} 
		else 
		{
			loginResult = Translation.getTr("collect_and_send_data.try_again");			
			print("Authentication failed: " + wLogin.error + "LoginUrl= " + LoginURL);
			loginStarted = false;
		}
		
		yield return true;
	}
	
	/// <summary>
	/// For a logged media ID it hides the report window, stops recording and waits on the save-as
	/// window. Only an OK there keeps sendingStarted true and starts the SendSessionRecords thread.
	/// An empty first ID skips the save-as step.
	/// </summary>
	IEnumerator SendCollectedData()
	{
		sendingStarted = true;
		embeddedPlayerScript.showInfoPoorSignalLabel = false;
		
		if(LogMediaID[0].Length > 0)
		{
			sendingReport = false;			
			emulator_embeddedPlayerScript.startRec = false;
			
			// For any ID but "-2" the player screen is cleared and the session name is prefilled
			// with the first media name.
			if(LogMediaID[0] != "-2")
			{
				embeddedPlayerScript.ClearEmbeddedPlayerScreen();
				mediaName = LogMedia[0];
			}
			
			yield return StartCoroutine(SaveAsWindow());
			applicationManagerScript.SetMindMediaDemoFlag();
			
			if(saveAsResult == 1)
			{
				sendingReport = true;
			}

			// A save-as window that ends without OK clears sendingStarted, which skips the thread
			// start below, and resumes recording.
			if(saveAsResult != 1)
			{
				sendingStarted = false;
				emulator_embeddedPlayerScript.startRec = true;
			}
		}
		else
		{
			embeddedPlayerScript.ClearEmbeddedPlayerScreen();
			mediaName = LogMedia[0];
		}

		if(sendingStarted)
		{
			sendingReportMessage = Translation.getTr("collect_and_send_data.sending");
			SendSessionRecords sendSessRec = GameObject.Find("ApplicationManager").GetComponent<SendSessionRecords>();
			sendSessRec.Init();
			sendSessRecThread = new Thread(new ThreadStart(sendSessRec.Run));
			sendSessRecThread.Start();
			
			do
			{
			}while(sendSessRecThread.ThreadState == ThreadState.Unstarted); // until started: a short run may be over before IsAlive is read
		}
		
		yield return true;
	}
	
	/// <summary>
	/// Sets the flag that Update uses to start the upload. Then, when the caller is not the sending
	/// thread itself, it blocks until that thread has ended.
	/// </summary>
	public void CallContinueSendCollectedData()
	{
		flagForContinueSendLog = true;

		if(sendSessRecThread != null && sendSessRecThread != Thread.CurrentThread) // Mono: a thread cannot join itself; .NET would wait forever
		{
			sendSessRecThread.Join();
		}
	}
	
	/// <summary>
	/// Uploads the encoded CSV with the session metadata. On success it reopens the report window
	/// and, for media sessions, fetches the response message. It needs topIndexLog to be at least
	/// 1, because duration is read from the last row.
	/// </summary>
	private IEnumerator ContinueSendCollectedData()
	{
		print("Continue sending in");
		sendingReportMessage = Translation.getTr("collect_and_send_data.sending");
				
		// sBuilder must already hold the text from ParseFinalLog; otherwise an empty file is
		// posted.
		bytes = myEncoding.GetBytes(sBuilder.ToString());
		if(bytes == null)
		{
			Debug.Log("bytes empty!!!!!!!!!!!!!!!!!!!!!!!");
		}

		WWWForm form = new WWWForm();  
		form.AddField("user_id", userID);  
		form.AddField("key", userIDKey);  
		if(mediaIDSessionHeader == "-2")
		{
			// "-2" sessions are posted with video_id 0; any other value is sent as it is.
			form.AddField("video_id", 0);
		}
		else
		{
			form.AddField("video_id", mediaIDSessionHeader);  
		}
		
		form.AddField("title", mediaName);
		form.AddField("age", Age);
		form.AddField("mobile", Mobile);
		form.AddField("gender", Gender);
		form.AddField("email", Email);
		form.AddField("duration", LogMediaTime[topIndexLog-1]);

		form.AddBinaryData("file", bytes, "data.csv");
		
		WWW w = new WWW(uploadURL, form);
		currentWWW = w;
		yield return w;

		if(w.error != null)
		{ 
			print(w.error);
			// An error text makes the report window show its Main menu and Retry screen.
			sendingReportMessage = w.error;
		}
		else
		{
			sendingReportMessage = Translation.getTr("collect_and_send_data.finished_upload");

			if(multipleLogSending)
			{
				sendingStarted = false;
			}
			else
			{
				sendingReportMessage = Translation.getTr("collect_and_send_data.finished_upload");
			}
			
			sendingReport = true;

			// The reply body is taken as the new session ID, and the response message is requested
			// with it.
			if(mediaIDSessionHeader != "-2" && w.text.Length > 0)
			{
				sessionID = w.text;
				StartCoroutine(GetPRmessage(sessionID, userID));
			}
		}
		
		yield return true;
	}
	
	/// <summary>
	/// Requests the response message for the session, signed with a hex MD5 of session, user and a
	/// salt. It flattens the XML response items into one message with a leading space and can
	/// append the CPT log, while the loading animation plays.
	/// </summary>
	private IEnumerator GetPRmessage(string psessionID, string puserID)
	{
		LoadingAnimation.Play();

		MD5 md5 = MD5.Create();

		byte[] encodedBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(psessionID + puserID + "<RESPONSE_KEY_SALT>"));

		StringBuilder sBuilder = new StringBuilder();
		for (int i = 0; i < encodedBytes.Length; i++)
		{
			sBuilder.Append(encodedBytes[i].ToString("x2"));
		}
		
		string tempKey = sBuilder.ToString();
		
		// sessionResponseURL already ends with '?', so this string is appended as the query.
		string tempStr = "session=" + psessionID + "&user=" + puserID + "&key=" + tempKey;
		
		WWW w = new WWW(sessionResponseURL+tempStr);
		yield return w;
		
		if (w.error == null)
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.XmlResolver = null;
			
			// Parsing starts at the first '<', so any text before the XML is dropped.
			int startXMLIndex = w.text.IndexOf("<");
			
			doc.LoadXml(w.text.Substring(startXMLIndex));
			System.Xml.XmlNode root = doc.DocumentElement;
			System.Xml.XmlNodeList nodeList = root.SelectNodes("response"); // You can also use XPath here
			
			if(nodeList.Count > 0)
			{
				// The leading space is the marker that OnGUI and DoMyWindow look for to show this
				// as a response.
				sendingReportMessage = " ";
				
				foreach (System.Xml.XmlNode tempResp in nodeList)
				{
					// Each response adds its title, a blank line, its text and a blank line.
					// InnerXml keeps entities escaped, which is why the replacements below decode
					// the common ones and &euro;.
					sendingReportMessage += tempResp["title"].InnerXml;
					sendingReportMessage += "\n\n";
					sendingReportMessage += tempResp["text"].InnerXml + "\n\n";
				}
				
			}

			sendingReportMessage = sendingReportMessage.Replace("&euro;", "€").
				Replace("&amp;", "&").
				Replace("&lt;", "<").
				Replace("&gt;", ">").
				Replace("&quot;", "\"").
				Replace("&apos;", "'");
		}
		else 
		{
			print("error");
			sendingReportMessage = w.error;
		}
				
		
		// With CPT enabled its log is appended to a response message or replaces any other
		// message. The leading space is kept, so it still displays as a response.
		if(cptScript.isEnabled)
		{
			if(sendingReportMessage.StartsWith(" "))
			{
				sendingReportMessage += "\n\n" + cptScript.GetLog();
			}
			else
			{
				sendingReportMessage = " " + cptScript.GetLog();
			}
		}
		
		LoadingAnimation.Stop();
	}
	
	/// <summary>
	/// Writes one CSV line per log row: media time and media ID, then start, minimum and maximum
	/// for each of the 15 channels. Values are scaled by 100 and rounded with the "#" format, so
	/// 0.456 becomes "46" and 0 becomes an empty field. Every line ends with ';' before the
	/// newline.
	/// </summary>
	public void ParseFinalLog()
	{
		int i, j;
		string cvsMarker = ";";
		string lineMarker = "\n";
		
		mediaIDSessionHeader = LogMediaID[0];
		sBuilder.Length = 0; // a retry parses the log again: not twice into the upload
		
		for (i=0;i<topIndexLog;i++)
		{
			sBuilder.Append(LogMediaTime[i]);
			sBuilder.Append(cvsMarker);
			sBuilder.Append(LogMediaID[i]);
			sBuilder.Append(cvsMarker);
		
			for(j=0;j<nrFreqs;j++)//band freqs
			{	
				sBuilder.Append((100*LogStart[j,i]).ToString("#"));
				sBuilder.Append(cvsMarker);
				sBuilder.Append((100*LogMin[j,i]).ToString("#"));
				sBuilder.Append(cvsMarker);
				sBuilder.Append((100*LogMax[j,i]).ToString("#"));
				sBuilder.Append(cvsMarker);
			}
			
			for(j=nrFreqs;j<nrFreqs+nrAlgs;j++)//algorithms
			{	
				sBuilder.Append((100*LogStart[j,i]).ToString("#"));
				sBuilder.Append(cvsMarker);
				sBuilder.Append((100*LogMin[j,i]).ToString("#"));
				sBuilder.Append(cvsMarker);
				sBuilder.Append((100*LogMax[j,i]).ToString("#"));
				sBuilder.Append(cvsMarker);
			}
			
			sBuilder.Append(lineMarker);
		}
	}
	
	/// <summary>
	/// Shows the loading label and asks the application manager for the main menu.
	/// </summary>
	void ReturnToMainMenu() 
	{
		showLoadingTooltip = true;

		applicationManagerScript.requestedMainMenu = true;
	}
	
	/// <summary>
	/// Stores one sample in the ring at topIndex and advances it modulo 100. passedDataVector needs
	/// at least 5 values and passedAlgorithms at least 10. Nothing is stored unless collecting is
	/// on and the log has room.
	/// </summary>
	public void UpdateLog (float[] passedDataVector, float[] passedAlgorithms)
	{
		if(collectingStatus == 1 && !logFull)
		{
			for(indexUL=0;indexUL<nrFreqs;indexUL++)
			{
				buffer[indexUL,topIndex] = passedDataVector[indexUL];
			}
			
			for(indexUL=0;indexUL<nrAlgs;indexUL++)
			{
				bufferAlgorithms[indexUL,topIndex] = passedAlgorithms[indexUL];
			}
			
			bufferMediaNames[topIndex] = currentMediaName;
			bufferMediaIDs[topIndex] = currentMediaID;
			bufferMediaTime[topIndex] = currentMediaTime;
			
			topIndex = (topIndex + 1)%maxBufferLength;
		}
	}
	
	/// <summary>
	/// Opens the save-as window and yields one frame at a time until its OK clears saveAs.
	/// </summary>
	private IEnumerator SaveAsWindow()
	{
		saveAs = true;
		
		while(saveAs)
		{
			yield return null;
		}
	}

	public void SetMediaName(string passedMediaName)
	{
		CollectAndSendData.currentMediaName = passedMediaName;
	}

	public void SetMediaNameID(string passedMediaID)
	{
		CollectAndSendData.currentMediaID = passedMediaID;
	}
	
	public void SetMediaTime(float passedTime)
	{
		CollectAndSendData.currentMediaTime = passedTime;
	}

	public void SetMediaInfo(string passedMediaName, string passedMediaID, float passedMediaTime)
	{
		CollectAndSendData.currentMediaName = passedMediaName;
		CollectAndSendData.currentMediaID = passedMediaID;
		CollectAndSendData.currentMediaTime = passedMediaTime;
	}
	
	public void MovieDone()
	{
		askBeforeSending = true;
	}

	public void SetPlayerScreenRect(Rect passedRect)
	{
		playerScreenRect = passedRect;
	}

	/// <summary>
	/// Counts the samples between the two ring indices. With topIndex 3 and bottomIndex 97, that is
	/// 3 + 100 - 97 = 6.
	/// </summary>
	public int BufferLength()
	{
		if (topIndex >= bottomIndex)
		{
			return topIndex - bottomIndex;
		}
		else
		{
			return topIndex + maxBufferLength - bottomIndex;
		}
	}

	/// <summary>
	/// The newest sample sits at topIndex - 1, wrapped, so with topIndex 0 it is slot 99. The
	/// result is the span of media time from the oldest buffered sample to the newest.
	/// </summary>
	public float BufferLengthSeconds()
	{
		return bufferMediaTime[(topIndex + maxBufferLength - 1)%maxBufferLength]-bufferMediaTime[bottomIndex];
	}

	/// <summary>
	/// Counts samples from bottomIndex while the whole-second part of their time is below the
	/// whole-second start plus adaptingTime. A start at 3.6 therefore collects the samples still in
	/// second 3.
	/// </summary>
	public int AdaptAnalysisPeriod(float adaptingTime)
	{
		int p = 0;//period

		while(Math.Truncate(bufferMediaTime[(bottomIndex+p)%maxBufferLength]) < Math.Truncate(bufferMediaTime[bottomIndex])+adaptingTime)
		{
			p++;
		}
		return p;
	}

	/// <summary>
	/// Channels below nrFreqs come from the band buffer; higher ones come from bufferAlgorithms row
	/// passedFreq - nrFreqs. The shared vectorGAS is filled with analysisPeriodLength samples
	/// starting at bottomIndex.
	/// </summary>
	public float[] GetAnalysisSamples(int passedFreq)
	{
		if(passedFreq < nrFreqs)
		{
			for(indexGAS = 0; indexGAS < analysisPeriodLength; indexGAS++)
			{
				vectorGAS[indexGAS] = buffer[passedFreq,(bottomIndex+indexGAS)%maxBufferLength];
			}
			
			return vectorGAS;
		}
		else
		{
			for(indexGAS = 0; indexGAS < analysisPeriodLength; indexGAS++)
			{
				vectorGAS[indexGAS] = bufferAlgorithms[passedFreq - nrFreqs,(bottomIndex+indexGAS)%maxBufferLength];
			}
			
			return vectorGAS;
		}
	}

	/// <summary>
	/// Compares the name at bottomIndex with those at offsets analysisPeriodLength-1 down to 2.
	/// With a period of 2 or less it returns true without comparing.
	/// </summary>
	public bool SameMediaName()
	{
		for(indexGAS = analysisPeriodLength-1; indexGAS >1 ; indexGAS--){
			if(bufferMediaNames[bottomIndex] != bufferMediaNames[(bottomIndex+indexGAS)%maxBufferLength])
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Moves bottomIndex to the first offset whose media name matches the period's last sample,
	/// relabels the four slots before it with the name at the new bottomIndex + 2, and backs
	/// bottomIndex up over them. Example: bottom 10, length 4 and names A, A, B, B give bottom 12;
	/// slots 11 to 8 take the name at slot 14, and bottom becomes 8.
	/// </summary>
	public void TrimmAnalysisPeriod()
	{
		for(indexGAS = 0; indexGAS < analysisPeriodLength-1; indexGAS++){
			if(bufferMediaNames[(bottomIndex+indexGAS)%maxBufferLength] == bufferMediaNames[(bottomIndex+analysisPeriodLength-1)%maxBufferLength])
			{
				break;
			}
		}
		
		bottomIndex = (bottomIndex+indexGAS)%maxBufferLength;
		
		bufferMediaNames[(bottomIndex+maxBufferLength-1)%maxBufferLength] = bufferMediaNames[(bottomIndex+2)%maxBufferLength];
		bufferMediaNames[(bottomIndex+maxBufferLength-2)%maxBufferLength] = bufferMediaNames[(bottomIndex+2)%maxBufferLength];
		bufferMediaNames[(bottomIndex+maxBufferLength-3)%maxBufferLength] = bufferMediaNames[(bottomIndex+2)%maxBufferLength];
		bufferMediaNames[(bottomIndex+maxBufferLength-4)%maxBufferLength] = bufferMediaNames[(bottomIndex+2)%maxBufferLength];
		bottomIndex = (bottomIndex+maxBufferLength-4)%maxBufferLength;
	}
	
	/// <summary>
	/// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters; the login and upload keys
	/// all use it.
	/// </summary>
	public string EncodePassword(string originalPassword) 
	{
		byte[] encodedBytes;
		
		MD5 md5 = MD5.Create();
		
		encodedBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(originalPassword));
		
		StringBuilder sBuilder = new StringBuilder();
		
		for (int i = 0; i < encodedBytes.Length; i++)
		{
			sBuilder.Append(encodedBytes[i].ToString("x2"));
		}
		
		return sBuilder.ToString();
	}
	
	/// <summary>
	/// Sets up the end button's tooltip style and size for the current screen. The button width is
	/// the smaller of 7% of the screen width and 64, so it is 56 at width 800 and 64 at width 1280.
	/// </summary>
	private void UpdateResolution() 
	{	
		//EndButton params
		EndButtonContent = new GUIContent(string.Empty, Translation.getTr("general.quit"));
		
		//Skin2
		defaultSkin = applicationManagerScript.builtinSkin;
		defaultSkin.font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
		defaultSkin.GetStyle("Label").font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
		defaultSkin.GetStyle("Label").fontSize = 20;
		defaultSkin.GetStyle("Label").alignment = TextAnchor.MiddleLeft;

		EndButtonTooltipStyle = defaultSkin.GetStyle("TextField");
		EndButtonTooltipStyle.fontSize = 15;

		float effectiveCursorW = Screen.width*0.07f>64?64:Screen.width*0.07f;
		EndButtonRect = new Rect(0.09f*Screen.width - effectiveCursorW*0.5f, Screen.height*0.875f, effectiveCursorW, effectiveCursorW);
	}
	
	public void SetCollectingOn()
	{
		collectingStatus = 1;
	}
	
	public void SetCollectingOff()
	{
		collectingStatus = 0;
	}
	
	public void ShowGUIOn()
	{
		showGUI = true;
	}
	
	public void ShowGUIOff()
	{
		showGUI = false;
	}
	
	/// <summary>
	/// Reads the host name from the ExtRsrc/clone file next to the data path and builds every
	/// server URL from it. Clearing getConnectionURLStarted at the end, even on error, releases a
	/// Login waiting on it.
	/// </summary>
	private IEnumerator GetConnexionURL()
	{
		getConnectionURLStarted = true;
		
		WWW wwwFile = new WWW("file://"+Application.dataPath+"/ExtRsrc/clone");
		
		yield return wwwFile;
		
		if (wwwFile.error == null)
		{
			applicationManagerScript.clone = wwwFile.text;
			
			applicationManagerScript.InitItemsToDownloadList(wwwFile.text);
			
			uploadURL = "http://"+wwwFile.text+"/app.php?action=store-session";
			LoginURL = "http://"+wwwFile.text+"/app.php?action=login-check";
			sessionResponseURL = "http://"+wwwFile.text+"/response-xml.php?";
			registerAccountURL = "https://"+wwwFile.text+"/register.php";
			forgotSomethingURL = "https://"+wwwFile.text+"/forgot-password.php";
			// A relative path, used as the redirect target of AutoLogin rather than opened
			// directly.
			renewAccountURL = "dashboard/payments-new.php";
			autoLoginURL = applicationManagerScript.autoLoginURL;
			ApplicationManager.CREATE_LIMITED_ACCOUNT_LINK = "http://"+wwwFile.text+"/app.php?action=appstore-createaccount";
		}
		else
		{
			Debug.Log(wwwFile.error);
		}
		
		getConnectionURLStarted = false;
	}
	
	public string GetRegisterAccountURL()
	{
		return registerAccountURL;
	}
	
	/// <summary>
	/// A one-argument Mean call binds here, because C# prefers the overload that needs no default
	/// arguments. An empty array gives 0.
	/// </summary>
	private float Mean (float[] passedArray)
	{
		if(passedArray.Length > 0)
		{
			float tempSum = 0;
			
			for(int i = 0; i < passedArray.Length; i++)
			{
				tempSum += passedArray[i];
			}
			
			return tempSum/passedArray.Length;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Loads the semicolon-separated recent usernames from the local cache. A missing file leaves
	/// an empty list, and an empty file gives one empty name.
	/// </summary>
	private IEnumerator GetUserRecentNames()
	{
		WWW wwwFile = new WWW("file://"+applicationManagerScript.GetLocalCacheFolder()+"user");
		
		yield return wwwFile;
		
		if (wwwFile.error == null)
		{
			string oneLineString = Encoding.UTF8.GetString(wwwFile.bytes);
			recentUsersNames = oneLineString.Split(new char[]{';'});	
		}
		else
		{
			Debug.Log(wwwFile.error);
			recentUsersNames = new string[0];
		}
	}
	
	/// <summary>
	/// Inserts the logged-in username into the alphabetical list and rewrites the file. Example:
	/// with ann;bob;dan, "carl" gets index 2 and the file becomes ann;bob;carl;dan. A name already
	/// present gets -1, so the list is written back unchanged.
	/// </summary>
	private IEnumerator SaveUserRecentNames()
	{
		int newUserNameIndex = 0;//there is no user name, so it is normal to add a new one
		for(int i = 0; i < recentUsersNames.Length; i++)//for each user...
		{
			int comparisionResult = username.CompareTo(recentUsersNames[i]);
			
			if(comparisionResult == 0)
			{
				newUserNameIndex = -1;
				break;
			}
			
			if(comparisionResult < 0)
			{
				newUserNameIndex = i;
				break;
			}
			else
			{
				newUserNameIndex = i+1;
			}
		}
		
		string oneLineString = string.Empty;
		int cnt = 0;
		foreach (string userName in recentUsersNames)
		{
			if(cnt == newUserNameIndex)
			{
				oneLineString += username + ";";
				cnt++;
			}
			oneLineString += userName + ";";
			cnt++;
		}
		
		// Only a name sorting after every entry, for example "zed" giving index 3 after three
		// names, is appended here. A name inserted inside the list advanced cnt past its index.
		if(newUserNameIndex == cnt)
		{
			oneLineString += username;
		}
		
		if(oneLineString[oneLineString.Length-1] == ';')
		{
		oneLineString = oneLineString.Remove(oneLineString.Length-1,1);
		}

		ByteArrayToFile(applicationManagerScript.GetLocalCacheFolder()+"user", Encoding.UTF8.GetBytes(oneLineString));//saving

		yield return null;
	}

	public string GetUsername()
	{
		return username;
	}

	/// <summary>
	/// Clears the credentials, reloads the recent names and allows a new Login to start.
	/// </summary>
	public void ResetCredentials()
	{
		password = string.Empty;
		username = string.Empty;
		userID = string.Empty;
		userIDKey = string.Empty;
		
		StartCoroutine(GetUserRecentNames());
		
		loginStarted = false;
	}

	/// <summary>
	/// With length 0 it averages the whole array; otherwise it averages length elements from
	/// startIndex, which must lie inside the array.
	/// </summary>
	private float Mean (float[] passedArray, int startIndex = 0, int length = 0)
	{
		if(length == 0)
		{
			if(passedArray.Length > 0)
			{
				float tempSum = 0;
				
				for(int i = 0; i < passedArray.Length; i++)
				{
					tempSum += passedArray[i];
				}
				
				return tempSum/passedArray.Length;
			}
			
			return 0;
		}
		else
		{
			float tempSum = 0;
			
			for(int i = startIndex; i < (startIndex+length); i++)
			{
				tempSum += passedArray[i];
			}
			
			return tempSum/length;
		}
	}
	
	/// <summary>
	/// Length 0 takes the minimum of the whole array. Otherwise it scans the range and starts from
	/// float.MaxValue, so every real sample replaces the seed.
	/// </summary>
	private float Min(float[] passedArray, int startIndex = 0, int length = 0)
	{
		if(length == 0)
		{
			return Mathf.Min(passedArray);
		}
		else
		{
			float minimum = float.MaxValue;
			for(int i = startIndex; i < (startIndex+length); i++)
			{
				if(passedArray[i] < minimum)
				{
					minimum = passedArray[i];
				}
			}
			return minimum;
		}
	}

	/// <summary>
	/// It mirrors Min, starting from float.MinValue, so the first sample in the range always
	/// replaces the seed.
	/// </summary>
	private float Max(float[] passedArray, int startIndex = 0, int length = 0)
	{
		if(length == 0)
		{
			return Mathf.Max(passedArray);
		}
		else
		{
			float maximum = float.MinValue;
			for(int i = startIndex; i < (startIndex+length); i++)
			{
				if(passedArray[i] > maximum)
				{
					maximum = passedArray[i];
				}
			}
			return maximum;
		}
	}
	
	// Converting a byte array to a file
	// Opens a file, writes an array of bytes into the 
	// file, and closes the file.
	public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
	{
		try
		{
			// FileMode.Create truncates an existing file, so the whole recent-names list is
			// rewritten each time.
			System.IO.FileStream _FileStream = new System.IO.FileStream(_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
			// Writes a block of bytes to this stream using data from
			// a byte array.
			_FileStream.Write(_ByteArray, 0, _ByteArray.Length);
			
			// close file stream
			_FileStream.Close();
			
			return true;
		}
		catch (ApplicationException _Exception)
		{
			// Error
			print("Exception caught in process: {0}" + _Exception.ToString());
		}
		
		// error occured, return false
		return false;
	}
	
}//CollectAndSendData
