/*
 * Emulates a media player for the dolphin scenes. It times a session and, while recording is on,
 * sends CollectAndSendDataD a fixed session name, the ID "-1" and a running clock about every 0.1
 * s. Start caches scene components and builds the GUI content. UpdateResolution assigns
 * mainDScript and computes the layout rects, and it must run after Start and before the connection
 * checks in Update and OnGUI. OnGUI draws the start-recording choice, timer, end button, tone
 * picker, fading intro message and sample-build notice, and it turns Escape or the end button into
 * pause, resume, exit or main-menu requests.
 */
using UnityEngine;
using System.Collections;

public class Emulator_embeddedPlayerD : MonoBehaviour
{
	private CollectAndSendDataD collectAndSendDataD;
	private MainD mainDScript;
	/// <summary>
	/// Seconds the intro message stays fully opaque before it starts fading out.
	/// </summary>
	const float infoMessageNoFadeDisplayTime = 18.0f;
	private GUIDisplayD guiDisplayDScript;
	private ApplicationManager applicationManagerScript;
	private SelectDolphin selectDolphinScript;
	private BuoyScript3O1 buoyScript3O1;
	/// <summary>
	/// While true, Update adds up frame time and pushes media info to CollectAndSendDataD every
	/// mediaUpdatingPeriod. While false, collecting is switched off every frame.
	/// </summary>
	public bool startRec = false;
	/// <summary>
	/// Set by the start or decline button. Once a session has started, it decides whether Escape
	/// pauses and resumes recording or leaves the scene.
	/// </summary>
	private bool recordingOption = false;
	private bool isDolphinGame = false;
	/// <summary>
	/// Example: at 0.04 s per frame, realTime reaches 0.12 after three frames, so emulatedMovieTime
	/// grows by 0.12 and realTime resets. The clock moves in steps and keeps the whole overshoot.
	/// </summary>
	private float mediaUpdatingPeriod = 0.1f;
	private float realTime = 0.0f;
	/// <summary>
	/// The emulated media identity sent with every update. The name comes from translation, the ID
	/// is always "-1" and the time is the accumulated seconds.
	/// </summary>
	private string emulatedMovieName = "";
	private string emulatedMovieID = "";
	private float emulatedMovieTime = 0.0f;
	public GUISkin startRecButtonSkinD;
	GUIContent startRecButtonContent;
	GUIContent declineStartRecButtonContent;
	GUIContent helpYouContent;
	GUIContent infoLabelContent = new GUIContent();
	Rect startRecButtonRect;
	Rect declineStartRecButtonRect;
	Rect helpYouRect;
	Color tempGUIElementColor = new Color();
	/// <summary>
	/// Set when the user starts or declines recording, or when a sample build connects or gives up
	/// connecting. It gates the timer display, the intro message and the Escape behaviour.
	/// </summary>
	public bool sessionStarted = false;
	private float sessionStartedTimeStamp = 0.0f;
	private Vector2 tempTextFieldSize = new Vector2();
	private int playerScreenHeight = 0;
	private int playerScreenWidth = 0;
	public Rect playerScreenPixelInsetRect;
	public Rect playerScreenRect;
	private Rect infoLabelRect;
	private bool showInfoMessage = false;
	private float infoMessageAlphaValue = 0.0f;
	/// <summary>
	/// 18 + 10 = 28 s, so the message gets up to 10 extra seconds for its fade. When the fade
	/// finishes, OnGUI shrinks this to 18 s so the expiry check hides the message at once.
	/// </summary>
	private float infoMessageTotalDisplayTime = (infoMessageNoFadeDisplayTime + 10.0f);
	public bool showSampleVersionRestriction = false;
	/// <summary>
	/// Has two uses. In a sample build it counts OnGUI calls while the headset cannot connect. Once
	/// the session starts, it holds the Time.time that the 60 s limit in Update is measured from.
	/// </summary>
	private float sampleSessionStartedTimeStamp = 0.0f;
	private GUIContent sampleVersionRestrictionContent;
	private GUIContent clickToPurchaseContent;
	private Rect clickToPurchaseRect;
	private GUISkin linkLikeButtonSkin;

	private bool dolphinGame = false;
	private bool dolphinsApp = false;

	private ManageDolphins3O1 manageDolphins3O1Script;

	/// <summary>
	/// Set by UpdateResolution. OnGUI then recomputes font sizes and the select-audio rects for 8
	/// calls and clears it.
	/// </summary>
	private bool resolutionChanged = false;
	private int resolutionChangedContor = 0;
	/// <summary>
	/// Sizes soundActiveDolphin and dolphinScriptVector. The masks passed to SetSoundActiveDolphin
	/// must have at least this many entries.
	/// </summary>
	private int nrDolphins = 5;
	/// <summary>
	/// Holds DolphinAnimatingGame3O1 components in DolphinGame and DolphinAnimating components in
	/// DolphinsApp. In any other scene Start leaves it unset.
	/// </summary>
	MonoBehaviour[] dolphinScriptVector;

	//GUI
	public GUISkin defaultSkin;
	//used by soundActiveDolphins
	public bool[] soundActiveDolphin;
	GUIStyle selectAudioButtonStyle = new GUIStyle();
	GUIStyle selectAudioButtonTooltipStyle = new GUIStyle();
	/// <summary>
	/// Restored as the select-audio tooltip after "stop tones". Both tooltip drawing and the tone
	/// selection compare GUI.tooltip against the current tooltip text.
	/// </summary>
	string defaultTooltip = Translation.getTr("audio_tone.select_tone");
	GUIStyle audioButtonStyle;
	GUIStyle audioMessageStyle;
	GUIContent selectAudioButtonContent;
	GUIContent AudioMessageContent;
	Rect selectAudioButtonRect;
	/// <summary>
	/// The same rect with y flipped to bottom-left origin, so it can be hit-tested against
	/// Input.mousePosition while the button is hidden.
	/// </summary>
	Rect selectAudioButtonRectAdapted;
	Rect Audio1ButtonRect;
	Rect Audio2ButtonRect;
	Rect Audio3ButtonRect;
	Rect NoAudioButtonRect;
	Rect AudioMessageRect;
	Rect selectAudioButtonTooltipRect;
	Vector2 tempTooltipSize = new Vector2();
	public Texture2D dolphinSelectAudioOnButtonTexture;
	public Texture2D dolphinSelectAudioOffButtonTexture;
	string[] audioNamesText = new string[3];
	string noAudioText;
	/// <summary>
	/// Toggled by the select-audio button. Escape and any tone choice close it.
	/// </summary>
	public bool showAudioList = false;
	float audioButtonWidth;
	float audioButtonHeight;
	float audioButtonDistance;
	/// <summary>
	/// Becomes true while the intro message is drawn and false once its display time runs out.
	/// </summary>
	public bool maskingBackground = false;
	/// <summary>
	/// Set by an end-button click so the next OnGUI call runs the same branch as an Escape key
	/// press.
	/// </summary>
	bool requestedEscKey = false;
	//GUI end

	//GUI element, EndButton
	Rect EndButtonRect;
	/// <summary>
	/// The end button rect flipped to bottom-left origin for mouse hit tests when isVisible is
	/// false.
	/// </summary>
	Rect EndButtonRectAdapted;
	Rect EndButtonTooltipRect;
	GUIContent EndButtonContent;
	GUIStyle EndButtonTooltipStyle;
	GUIStyle EndButtonStyle;
	//endGUI element, EndButton

	public Texture2D endButtonTexture;

	//GUI element, TimerText
	Rect TimerRect;
	/// <summary>
	/// Mouse hit-test version of TimerRect, flipped to bottom-left origin.
	/// </summary>
	Rect TimerRectAdapted;
	GUIStyle TimerTextStyle;
	//end GUI element, TimerText

	public bool isVisible = true;

	//used for playerD debug situations, after the Introduction screen
	bool dummyTimer = false;

	/// <summary>
	/// Set together with every main-menu request. It draws a "loading" label at the cursor from
	/// then on.
	/// </summary>
	bool showLoadingTooltip = false;

	/// <summary>
	/// Scene flags come from the loaded level name. Components are found by object name: if
	/// "Dolphins", "MainObject", "ApplicationManager" or "Buoys" is missing, GameObject.Find
	/// returns null and the GetComponent call throws.
	/// </summary>
	void Start()
	{
		if (Application.loadedLevelName == "DolphinGame")
			dolphinGame = true;
		if (Application.loadedLevelName == "DolphinsApp")
			dolphinsApp = true;

		manageDolphins3O1Script = GameObject.Find("Dolphins").GetComponent<ManageDolphins3O1>();

		collectAndSendDataD = GameObject.Find("MainObject").GetComponent<CollectAndSendDataD>();
		guiDisplayDScript = GameObject.Find("MainObject").GetComponent<GUIDisplayD>();

		emulatedMovieName = Translation.getTr("dolphin_mindmeld.session_name");
		emulatedMovieID = "-1";
		emulatedMovieTime = 0.0f;

		selectDolphinScript = GameObject.Find("Dolphins").GetComponent<SelectDolphin>();

		startRecButtonContent = new GUIContent(Translation.getTr("dolphin_mindmeld.start_recording"));
		declineStartRecButtonContent = new GUIContent(Translation.getTr("dolphin_mindmeld.continue_no_recording"));

		helpYouContent = new GUIContent(Translation.getTr("dolphin_mindmeld.can_we_help"));

		infoLabelContent = new GUIContent(Translation.getTr("dolphin_mindmeld.intro_message"));

		applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
		// Starts from the application manager's rect. UpdateResolution later replaces both copies.
		playerScreenRect = applicationManagerScript.playerScreenRect;

		sampleVersionRestrictionContent = new GUIContent(Translation.getTr("dolphin_mindmeld.sample_version_message"));

		linkLikeButtonSkin = applicationManagerScript.linkLikeButtonSkin;
		clickToPurchaseContent = new GUIContent(Translation.getTr("general.click_to_upgrade"));
		clickToPurchaseContent.tooltip = Translation.getTr("general.click_to_upgrade");

		startRec = false;
		if (Application.loadedLevelName == "DolphinGame")
			isDolphinGame = true;

		// DolphinGame in any build other than full shows the sample restriction from the start and
		// swaps in the game-specific message.
		if (Application.loadedLevelName == "DolphinGame" && ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.BUILD_FULL)
		{
			sampleVersionRestrictionContent = new GUIContent(Translation.getTr("dolphin_game.sample_version_message"));
			showSampleVersionRestriction = true;
		}


		buoyScript3O1 = GameObject.Find("Buoys").GetComponent<BuoyScript3O1>();

		// Fonts are set on the shared skins, so every user of those skins sees the change too.
		startRecButtonSkinD.font = applicationManagerScript.normalFont;
		linkLikeButtonSkin.font = applicationManagerScript.normalFont;
		startRecButtonSkinD.GetStyle("Label").font = applicationManagerScript.normalFont;
		linkLikeButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;

		//dolphin sounds
		soundActiveDolphin = new bool[nrDolphins];
		// All dolphins start sound-active, which matches the all-ones "stop tones" mask.
		for (int i = 0; i < nrDolphins; i++)
			soundActiveDolphin[i] = true;

		selectAudioButtonContent = new GUIContent();
		selectAudioButtonContent.tooltip = defaultTooltip;
		selectAudioButtonStyle.normal.background = dolphinSelectAudioOffButtonTexture;

		// Dolphins are looked up as "dolphin@swim1" to "dolphin@swim5". The component type depends
		// on the scene.
		if (Application.loadedLevelName == "DolphinGame")
		{
			dolphinScriptVector = new DolphinAnimatingGame3O1[nrDolphins];
			for (int i = 0; i < nrDolphins; i++)
			{
				Transform swimTransform = GameObject.Find("dolphin@swim" + (i + 1)).transform;
				dolphinScriptVector[i] = swimTransform.GetComponent<DolphinAnimatingGame3O1>();
			}
		}

		if (Application.loadedLevelName == "DolphinsApp")
		{
			dolphinScriptVector = new DolphinAnimating[nrDolphins];
			for (int i = 0; i < nrDolphins; i++)
			{
				Transform swimTransform = GameObject.Find("dolphin@swim" + (i + 1)).transform;
				dolphinScriptVector[i] = swimTransform.GetComponent<DolphinAnimating>();
			}
		}
		//dolphin sounds

		AudioMessageContent = new GUIContent(Translation.getTr("audio_tone.turn_speakers_on"));
		audioNamesText[0] = Translation.getTr("audio_tone.attention_tone");
		audioNamesText[1] = Translation.getTr("audio_tone.inner_calm_tone");
		audioNamesText[2] = Translation.getTr("audio_tone.joy_tone");
		noAudioText = Translation.getTr("audio_tone.stop_tones");




		// The tooltip and audio button styles below are the builtin skin's own style objects, so
		// changing their font size affects that skin everywhere. audioMessageStyle, EndButtonStyle
		// and TimerTextStyle are built with the GUIStyle copy constructor, so edits to them stay
		// local.
		defaultSkin = applicationManagerScript.builtinSkin;
		defaultSkin.font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
		defaultSkin.GetStyle("Label").font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
		defaultSkin.GetStyle("Label").fontSize = 20;
		defaultSkin.GetStyle("Label").alignment = TextAnchor.MiddleLeft;

		selectAudioButtonTooltipStyle = defaultSkin.GetStyle("TextField");
		selectAudioButtonTooltipStyle.fontSize = 15;

		audioButtonStyle = defaultSkin.GetStyle("Button");
		audioMessageStyle = new GUIStyle(defaultSkin.GetStyle("Label"));


		// Empty text with a tooltip. The tooltip string is what OnGUI matches to draw this
		// button's tooltip.
		EndButtonContent = new GUIContent(string.Empty, Translation.getTr("general.main_menu"));
		EndButtonStyle = new GUIStyle(defaultSkin.GetStyle("Button"));
		// The same texture is used in every state, so the button does not change look on hover or
		// press.
		EndButtonStyle.onNormal.background = endButtonTexture;
		EndButtonStyle.onHover.background = endButtonTexture;
		EndButtonStyle.onActive.background = endButtonTexture;
		EndButtonStyle.active.background = endButtonTexture;
		EndButtonStyle.normal.background = endButtonTexture;
		EndButtonStyle.hover.background = endButtonTexture;

		TimerTextStyle = new GUIStyle(defaultSkin.GetStyle("TextField"));
		TimerTextStyle.alignment = TextAnchor.MiddleCenter;
	}

	void Update()
	{
		// Only sends data while recording. Each push also calls SetCollectingOn, so collecting
		// resumes right after an Escape pause ends.
		if (startRec)
		{
			realTime += Time.deltaTime;
			if (realTime >= mediaUpdatingPeriod)
			{
				emulatedMovieTime += realTime;
				realTime = 0.0f;
				collectAndSendDataD.SetCollectingOn();
				collectAndSendDataD.SetMediaInfo(emulatedMovieName, emulatedMovieID, emulatedMovieTime);
			}
		}
		else
		{
			// Runs every frame without recording, including before any session and while paused.
			collectAndSendDataD.SetCollectingOff();
		}

		// Advances the displayed clock the same way for sessions without recording, but sends
		// nothing.
		if (dummyTimer)
		{
			realTime += Time.deltaTime;
			if (realTime >= mediaUpdatingPeriod)
			{
				emulatedMovieTime += realTime;
				realTime = 0.0f;
			}
		}

		// Sample build: 60 s after the session timestamp the restriction is shown, the tone stops
		// and user input is disabled. Setting showSampleVersionRestriction makes this branch run
		// only once.
		if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_SAMPLE && sessionStarted && !showSampleVersionRestriction
			&& Time.time - sampleSessionStartedTimeStamp > 60.0f)
		{
			showInfoMessage = false;

			showSampleVersionRestriction = true;
			audio.Stop();
			selectDolphinScript.DisableUserInput();

			//player connection stop
			mainDScript.mindsetConnection.RequestThreadStop();
			Debug.Log("after request stop " + mainDScript.mindsetThread.ThreadState);
			// Join blocks the main thread until the headset connection thread has stopped.
			mainDScript.mindsetThread.Join();
			Debug.Log("after join " + mainDScript.mindsetThread.ThreadState);
			guiDisplayDScript.approveConnection = false;
		}
	}

	void OnGUI()
	{
		// Runs for 8 OnGUI calls after UpdateResolution. OnGUI runs more than once per frame, so
		// this can finish within a few frames.
		if (resolutionChanged)
		{
			audioMessageStyle.alignment = TextAnchor.MiddleCenter;
			audioButtonStyle.fontSize = 20;
			audioMessageStyle.fontSize = 25;

			// Example: pixel height 1080 gives button 20 and message 25; 768 gives 22 and 22; 600
			// gives 20 and 20.
			if (Camera.main.pixelHeight < (800.0f))
			{
				audioButtonStyle.fontSize = 22;
				audioMessageStyle.fontSize = 22;
			}
			if (Camera.main.pixelHeight < (720.0f))
			{
				audioButtonStyle.fontSize = 20;
				audioMessageStyle.fontSize = 20;
			}
			selectAudioButtonTooltipStyle.fontSize = 15;
			tempTooltipSize = selectAudioButtonTooltipStyle.CalcSize(new GUIContent(selectAudioButtonContent.tooltip));
			selectAudioButtonTooltipRect = new Rect(Input.mousePosition.x - 0.5f * tempTooltipSize.x,
													Camera.main.pixelHeight - Input.mousePosition.y + 15.0f,
													tempTooltipSize.x,
													tempTooltipSize.y);

			// Places the button left of the help button, one help-button width plus 10 px away, at
			// 85% size. The y offset of 7.5% of the height (half of the 15% reduction) centres it
			// vertically. Example: a 60×60 help button at (900, 20) gives a 51×51 rect at (830,
			// 24.5).
			selectAudioButtonRect = new Rect(guiDisplayDScript.helpButtonRect.x - guiDisplayDScript.helpButtonRect.width - 10.0f,
													  guiDisplayDScript.helpButtonRect.y + 0.075f * guiDisplayDScript.helpButtonRect.height,
													  0.85f * guiDisplayDScript.helpButtonRect.width,
													  0.85f * guiDisplayDScript.helpButtonRect.height);
			// Flips y to bottom-left origin; the height is subtracted so the rect covers the same
			// area.
			selectAudioButtonRectAdapted = new Rect(selectAudioButtonRect.x,
													  Screen.height - selectAudioButtonRect.y - selectAudioButtonRect.height,
													  selectAudioButtonRect.width,
													  selectAudioButtonRect.height);

			resolutionChangedContor++;
			// After the 8th pass the flag and counter reset, until UpdateResolution runs again.
			if (resolutionChangedContor == 8)
			{
				resolutionChanged = false;
				resolutionChangedContor = 0;
			}
		}

		//GUI TimerText Label
		if (!isDolphinGame)
			if (isVisible || TimerRectAdapted.Contains(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
			{
				// Shows minutes and seconds, both floored. Example: 125.7 s gives "02:05", and
				// 6000 s gives "100:00".
				if (sessionStarted)
				{
					GUI.Label(TimerRect,
				new GUIContent(Mathf.Floor(emulatedMovieTime / 60.0f).ToString("00") + ":" + Mathf.Floor(emulatedMovieTime % 60.0f).ToString("00")),
						TimerTextStyle);
				}
				else
				{
					GUI.Label(TimerRect,
						new GUIContent("00:00"),
						TimerTextStyle);
				}
			}


		//GUI EndButton
		//if esc is pressed after the introduction mindsetscreen, send command to close session
		//is linked to UI button
		if ((Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Escape) || requestedEscKey)
		{
			// Cleared first so an end-button request is handled only once.
			requestedEscKey = false;

			//check if playing in dolphin app
			if (sessionStarted)
			{
				// Recording session: the first Escape closes an open tone list. Otherwise it
				// toggles a pause, unless a report is being sent, in which case Escape does
				// nothing.
				if (recordingOption)
				{
					if (selectDolphinScript != null && showAudioList)
					{
						showAudioList = false;
					}
					else
					//request partial stop of recording, request to finish by sending the recording data
					if (!collectAndSendDataD.sendingReport)
					{
						// The first Escape sets partialPlaySave and stops recording. The next one
						// clears it and resumes recording, which also restarts collecting in
						// Update.
						if (!collectAndSendDataD.partialPlaySave)
						{
							//request that emu dialog disappear
							collectAndSendDataD.partialPlaySave = !collectAndSendDataD.partialPlaySave;

							//stop recording
							startRec = false;

						}
						else
						{
							//request that emu dialog appear
							collectAndSendDataD.partialPlaySave = !collectAndSendDataD.partialPlaySave;

							startRec = true;
						}
					}
				}
				else
				{
					//exit session with not recording, only the first session (intro and start recording options are available)
					if (showAudioList)
					{
						showAudioList = false;
					}
					else
					{
						showLoadingTooltip = true;
						applicationManagerScript.requestedMainMenu = true;
					}
				}
			}
			else
				//make an exceptions for emu need of esc; esc enabled if in selectAudio state
				if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET)
				{
					// No-headset build before any session: the same close-list-or-leave rule, so
					// Escape still works without a headset.
					if (selectDolphinScript != null && showAudioList)
					{
						showAudioList = false;
					}
					else
					{
						showLoadingTooltip = true;
						applicationManagerScript.requestedMainMenu = true;
					}
				}
				else	//playing in dolphin game
					if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_FULL && Application.loadedLevelName == "DolphinGame")
					{
						// Full-build DolphinGame: once a difficulty is chosen, the exit is left to
						// the buoy script instead of going straight to the menu.
						if (showAudioList)
						{
							showAudioList = false;
						}
						else
						{
							if (buoyScript3O1.dificultyLevelChosed)
							{
								buoyScript3O1.RequestExit();
							}
							else
							{
								showLoadingTooltip = true;
								applicationManagerScript.requestedMainMenu = true;
							}
						}
					}
					else
					{
						// Every other case asks for the main menu.
						showLoadingTooltip = true;
						applicationManagerScript.requestedMainMenu = true;
					}
		}

		// Sets this script's draw order relative to other OnGUI scripts; lower depths are drawn on
		// top.
		GUI.depth = 4;
		//GUI start recording menu
		if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_SAMPLE && !sessionStarted && !showSampleVersionRestriction)
		{
			// Sample build before a session: each OnGUI call in which the status is
			// UNABLE_TO_CONNECT adds 1, and the 25th such call starts the session anyway. Any
			// other status resets the count to 0. The counter steps by whole numbers, so the exact
			// float comparison with 25 is reached.
			if (mainDScript.mindsetConnection.GetConnectStatus() == mainDScript.mindsetConnection.UNABLE_TO_CONNECT)
			{
				if (sampleSessionStartedTimeStamp < 25.0f)
				{
					sampleSessionStartedTimeStamp++;
				}
				if (sampleSessionStartedTimeStamp == 25.0f)
				{
					sampleSessionStartedTimeStamp = Time.time;
					showInfoMessage = true;
					sessionStartedTimeStamp = Time.time;
					sessionStarted = true;
				}
			}
			else
			{
				sampleSessionStartedTimeStamp = 0.0f;
			}

			// A connected headset starts the sample session at once, with no start-recording
			// choice.
			if (mainDScript.mindsetConnection.GetConnectStatus() == mainDScript.mindsetConnection.CONNECTED)
			{
				sampleSessionStartedTimeStamp = Time.time;
				showInfoMessage = true;
				sessionStartedTimeStamp = Time.time;
				sessionStarted = true;
			}
		}
		else
			if (mainDScript.mindsetConnection.GetConnectStatus() == mainDScript.mindsetConnection.CONNECTED &&
				mainDScript.mindsetConnection.Data.GetDataPoorSignal() < mainDScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD &&
				!sessionStarted && !this.isDolphinGame)
			{
				// Non-sample builds: the record choice appears only when connected, with signal
				// quality under the threshold, no session yet and not in DolphinGame. Example: at
				// 1920 px wide, the two 384 px squares sit at x 556.8 and 979.2, centred around a
				// 38.4 px gap.
				GUI.skin = startRecButtonSkinD;
				//start rec button
				startRecButtonRect = new Rect((Screen.width / 2f) - 0.21f * Screen.width, Screen.height / 2f, 0.2f * Screen.width, 0.2f * Screen.width);

				//decline rec button;
				declineStartRecButtonRect = new Rect((Screen.width / 2f) + 0.01f * Screen.width, Screen.height / 2f, 0.2f * Screen.width, 0.2f * Screen.width);

				//helpYou label
				startRecButtonSkinD.GetStyle("Label").fontSize = 25;
				tempTextFieldSize = startRecButtonSkinD.GetStyle("Label").CalcSize(helpYouContent);
				helpYouRect = new Rect((Screen.width / 2f) - (tempTextFieldSize.x / 2), (Screen.height / 2f) - tempTextFieldSize.y, tempTextFieldSize.x, tempTextFieldSize.y);


				// Recording path: the data push in Update takes over the clock.
				if (GUI.Button(startRecButtonRect, startRecButtonContent))
				{
					startRec = true;
					sessionStarted = true;
					dummyTimer = false;
					recordingOption = true;

					sessionStartedTimeStamp = Time.time;
					showInfoMessage = true;

				}
				// Declining still starts a session, and dummyTimer keeps the displayed clock
				// running.
				if (GUI.Button(declineStartRecButtonRect, declineStartRecButtonContent))
				{
					startRec = false;
					sessionStarted = true;
					dummyTimer = true;
					recordingOption = false;

					sessionStartedTimeStamp = Time.time;
					showInfoMessage = true;
				}
				GUI.Label(helpYouRect, helpYouContent);
			}

		//display info message
		if (sessionStarted)
		{
			// Hides the message after the total display time. This is 28 s, or 18 s once the fade
			// has finished.
			if (Time.time - sessionStartedTimeStamp > infoMessageTotalDisplayTime)
			{
				showInfoMessage = false;
				maskingBackground = false;
			}

			if (showInfoMessage)
			{
				GUI.skin = startRecButtonSkinD;

				// Camera width 1024 or less gives 30 then 22; up to 3000 gives 30; wider keeps the
				// previous size.
				if (Camera.main.pixelWidth <= 3000.0f)
				{
					startRecButtonSkinD.GetStyle("Label").fontSize = 30;
				}
				if (Camera.main.pixelWidth <= 1024.0f)
				{
					startRecButtonSkinD.GetStyle("Label").fontSize = 22;
				}

				if (guiDisplayDScript.displayTextMessages)
				{
					startRecButtonSkinD.GetStyle("Label").font = applicationManagerScript.hipperFont;

					// Mirrors joyGUIObjectPoint.x to get a centred band. Example: camera width
					// 1920 and point x 1700 give x 220 and width 1480.
					infoLabelRect.x = Camera.main.pixelWidth - guiDisplayDScript.joyGUIObjectPoint.x;
					infoLabelRect.width = Camera.main.pixelWidth - 2 * infoLabelRect.x;
					infoLabelRect.y = 0.03f * Camera.main.pixelHeight;
					infoLabelRect.height = GUI.skin.GetStyle("Label").CalcHeight(infoLabelContent, infoLabelRect.width);

					// Saved so the tint below can be undone after both labels are drawn.
					tempGUIElementColor = GUI.color;

					// Alpha changes by 0.01 per OnGUI call, not per second, so fading in takes
					// about 100 calls. The message is held at full alpha until 18 s, then fades by
					// 0.01 per call. When alpha reaches 0.01 or less, the total time drops to 18 s
					// and the next expiry check hides the message.
					if (Time.time - sessionStartedTimeStamp < infoMessageNoFadeDisplayTime && infoMessageAlphaValue < 1.0f)
					{
						infoMessageAlphaValue += 0.01f;
						GUI.color = new Color(0.25f, 0.25f, 0.99f, infoMessageAlphaValue);
					}
					if (Time.time - sessionStartedTimeStamp < infoMessageNoFadeDisplayTime && infoMessageAlphaValue >= 1.0f)
					{
						infoMessageAlphaValue = 1.0f;
						GUI.color = new Color(0.25f, 0.25f, 0.99f, infoMessageAlphaValue);
					}
					if (Time.time - sessionStartedTimeStamp >= infoMessageNoFadeDisplayTime && infoMessageAlphaValue > 0.0f)
					{
						infoMessageAlphaValue -= 0.01f;
						if (infoMessageAlphaValue <= 0.01f)
							infoMessageTotalDisplayTime = infoMessageNoFadeDisplayTime;
						GUI.color = new Color(0.25f, 0.25f, 0.99f, infoMessageAlphaValue);
					}

					// Drawn twice: first blue, then light grey offset by 1 px, both at the current
					// alpha.
					GUI.Label(infoLabelRect, infoLabelContent);
					GUI.color = new Color(0.75f, 0.75f, 0.75f, infoMessageAlphaValue);
					GUI.Label(new Rect(infoLabelRect.x + 1.0f, infoLabelRect.y + 1.0f, infoLabelRect.width, infoLabelRect.height), infoLabelContent);
					GUI.color = tempGUIElementColor;

					// Restores the normal font, since the skin is shared with the start-recording
					// dialog.
					startRecButtonSkinD.GetStyle("Label").font = applicationManagerScript.normalFont;

					maskingBackground = true;
				}
			}
		}

		// Sets collectAndSendDataD.showWindow on every call while shown. The message height is
		// measured at the width helpYouRect had before it is rebuilt on the next line.
		if (showSampleVersionRestriction)
		{
			collectAndSendDataD.showWindow = true;
			GUI.skin = startRecButtonSkinD;
			startRecButtonSkinD.GetStyle("Label").fontSize = 25;
			tempTextFieldSize.y = startRecButtonSkinD.GetStyle("Label").CalcHeight(sampleVersionRestrictionContent, helpYouRect.width);
			helpYouRect = new Rect(0.25f * Screen.width, (Screen.height / 2f) - (tempTextFieldSize.y / 2), 0.5f * Screen.width, tempTextFieldSize.y);
			GUI.Label(helpYouRect, sampleVersionRestrictionContent);

			linkLikeButtonSkin.GetStyle("Button").fontSize = 25;
			// The purchase link sits just below the message, centred on the camera width.
			tempTextFieldSize = linkLikeButtonSkin.GetStyle("Button").CalcSize(clickToPurchaseContent);
			clickToPurchaseRect.width = tempTextFieldSize.x;
			clickToPurchaseRect.height = tempTextFieldSize.y;
			clickToPurchaseRect.x = 0.5f * (Camera.main.pixelWidth - clickToPurchaseRect.width);
			clickToPurchaseRect.y = helpYouRect.yMax;
			// Because of && short-circuiting, the link is drawn and clickable only in sample
			// builds. A click opens the payments page through AutoLogin and asks for the main
			// menu.
			if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_SAMPLE && GUI.Button(clickToPurchaseRect, clickToPurchaseContent, linkLikeButtonSkin.GetStyle("Button")))
			{
				collectAndSendDataD.AutoLogin("dashboard/payments-new.php");
				showLoadingTooltip = true;
				applicationManagerScript.requestedMainMenu = true;
			}
		}



		//GUI OnSelectAudio
		if (dolphinsApp && sessionStarted && !showSampleVersionRestriction || ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET && dolphinsApp)
		{
			// Shown in DolphinsApp either after a session starts without the restriction, or from
			// the start in no-headset builds (&& binds before ||).
			if (isVisible || selectAudioButtonRectAdapted.Contains(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
			{
				if (GUI.Button(selectAudioButtonRect, selectAudioButtonContent, selectAudioButtonStyle))
				{
					showAudioList = !showAudioList;
				}
			}
		}

		// Shown in DolphinGame after a difficulty is chosen, and in any non-full build. Clicking
		// toggles the list only in a full build.
		if (dolphinGame && manageDolphins3O1Script.dificultyLevelChosed && !showSampleVersionRestriction || (ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.BUILD_FULL))
		{
			if (isVisible || selectAudioButtonRectAdapted.Contains(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
			{
				if (GUI.Button(selectAudioButtonRect, selectAudioButtonContent, selectAudioButtonStyle))
					if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_FULL)
					{
						showAudioList = !showAudioList;
					}
			}
		}

		// The empty TextArea label masks the background from the message top down to 10 px below
		// the stop-tones button.
		if (showAudioList)
		{
			//masking background
			GUI.Label(new Rect(AudioMessageRect.x, AudioMessageRect.y, AudioMessageRect.width, (NoAudioButtonRect.yMax - AudioMessageRect.y + 10.0f)), string.Empty, GUI.skin.GetStyle("TextArea"));

			GUI.Label(AudioMessageRect, AudioMessageContent, audioMessageStyle);

			// Each tone button is disabled when its file is missing, and GUI.enabled is reset
			// after each one so later controls stay active.
			if (!isAvailable(0)) GUI.enabled = false;
			if (GUI.Button(Audio1ButtonRect, audioNamesText[0], audioButtonStyle))
			{
				// The coroutine loads the clip in the background while the list, tooltip and
				// button texture change at once. The mask keeps only dolphin 1 sound-active for
				// tone 0, dolphin 0 for tone 1 and dolphin 4 for tone 2.
				StartCoroutine(GetAudioFiles(0));
				showAudioList = false;
				selectAudioButtonContent.tooltip = audioNamesText[0];
				SetSoundActiveDolphin(new int[] { 0, 1, 0, 0, 0 });
				selectAudioButtonStyle.normal.background = dolphinSelectAudioOnButtonTexture;
			}
			GUI.enabled = true;
			if (!isAvailable(1)) GUI.enabled = false;
			if (GUI.Button(Audio2ButtonRect, audioNamesText[1], audioButtonStyle))
			{
				StartCoroutine(GetAudioFiles(1));
				showAudioList = false;
				selectAudioButtonContent.tooltip = audioNamesText[1];
				SetSoundActiveDolphin(new int[] { 1, 0, 0, 0, 0 });
				selectAudioButtonStyle.normal.background = dolphinSelectAudioOnButtonTexture;
			}
			GUI.enabled = true;
			if (!isAvailable(2)) GUI.enabled = false;
			if (GUI.Button(Audio3ButtonRect, audioNamesText[2], audioButtonStyle))
			{
				StartCoroutine(GetAudioFiles(2));
				showAudioList = false;
				selectAudioButtonContent.tooltip = audioNamesText[2];
				SetSoundActiveDolphin(new int[] { 0, 0, 0, 0, 1 });
				selectAudioButtonStyle.normal.background = dolphinSelectAudioOnButtonTexture;
			}
			GUI.enabled = true;
			if (GUI.Button(NoAudioButtonRect, noAudioText, audioButtonStyle))
			{
				// Index -1 stops the tone and restores full dolphin volume; every dolphin becomes
				// sound-active again.
				StartCoroutine(GetAudioFiles(-1));
				showAudioList = false;
				selectAudioButtonContent.tooltip = defaultTooltip;
				SetSoundActiveDolphin(new int[] { 1, 1, 1, 1, 1 });
				selectAudioButtonStyle.normal.background = dolphinSelectAudioOffButtonTexture;
			}

			// The tooltip text has just changed, so its size is measured again before it is drawn.
			if (!showAudioList)
			{
				selectAudioButtonTooltipStyle.fontSize = 15;
				tempTooltipSize = selectAudioButtonTooltipStyle.CalcSize(new GUIContent(selectAudioButtonContent.tooltip));
				selectAudioButtonTooltipRect = new Rect(Input.mousePosition.x - 0.5f * tempTooltipSize.x,
														Camera.main.pixelHeight - Input.mousePosition.y + 15.0f,
														tempTooltipSize.x,
														tempTooltipSize.y);
			}
		}


		// The click sets requestedEscKey. The Escape branch sits earlier in OnGUI, so the request
		// is handled on the next call.
		if (isVisible || EndButtonRectAdapted.Contains(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
		{
			if (GUI.Button(EndButtonRect, EndButtonContent, EndButtonStyle))
			{
				requestedEscKey = true;
			}
		}

		//draw tooltips
		if (GUI.tooltip == selectAudioButtonContent.tooltip)
		{
			// Centred under the cursor, 15 px below it, using the size measured when the tooltip
			// text last changed.
			selectAudioButtonTooltipStyle.fontSize = 15;
			selectAudioButtonTooltipRect.x = Input.mousePosition.x - 0.5f * tempTooltipSize.x;
			selectAudioButtonTooltipRect.y = Camera.main.pixelHeight - Input.mousePosition.y + 15.0f;
			GUI.Label(selectAudioButtonTooltipRect, selectAudioButtonContent.tooltip, selectAudioButtonTooltipStyle);
		}

		if (GUI.tooltip == EndButtonContent.tooltip)
		{
			// EndButtonTooltipStyle is the same object as the select-audio tooltip style once
			// UpdateResolution has run. Its label is placed just right of and above the cursor.
			EndButtonTooltipStyle.fontSize = 15;
			EndButtonTooltipRect.width = EndButtonTooltipStyle.CalcSize(new GUIContent(EndButtonContent.tooltip)).x;
			EndButtonTooltipRect.height = EndButtonTooltipStyle.CalcSize(new GUIContent(EndButtonContent.tooltip)).y;
			EndButtonTooltipRect.x = Input.mousePosition.x + 5.0f;
			EndButtonTooltipRect.y = Camera.main.pixelHeight - Input.mousePosition.y - 5.0f;
			GUI.Label(EndButtonTooltipRect, EndButtonContent.tooltip, EndButtonTooltipStyle);
		}


		//custom cursor
		if (GUI.tooltip.Length > 0)
		{
			// Any hovered control with a tooltip asks GUIDisplayD for the custom cursor.
			guiDisplayDScript.requestedCursorChange = true;
		}

		if (GUI.tooltip.Length > 0)
		{
			guiDisplayDScript.requestedCursorChange = true;
		}

		// Stays on screen at the cursor while the main menu loads.
		if (showLoadingTooltip)
		{
			selectAudioButtonTooltipStyle.fontSize = 15;
			tempTooltipSize = selectAudioButtonTooltipStyle.CalcSize(new GUIContent(Translation.getTr("general.loading")));
			selectAudioButtonTooltipRect = new Rect(Input.mousePosition.x - 0.5f * tempTooltipSize.x,
													Camera.main.pixelHeight - Input.mousePosition.y + 15.0f,
													tempTooltipSize.x,
													tempTooltipSize.y);
			GUI.Label(selectAudioButtonTooltipRect, Translation.getTr("general.loading"), selectAudioButtonTooltipStyle);
		}
	}

	IEnumerator GetAudioFiles(int passedIndex)
	{
		Resources.UnloadUnusedAssets();
		switch (passedIndex)
		{
			case -1:
				audio.Stop();
				SetDolphinsVolume(1.0f);
				this.audio.clip = null;
				break;

			// The file paths here must match those checked in isAvailable, which disables the
			// button when a file is missing.
			case 0:
				WWW localAudioFile = new WWW("file://" + Application.dataPath + "/ExtRsrc/attention-hemisync-1.ogg");

				// Wait for download to complete
				yield return localAudioFile;
				this.audio.clip = localAudioFile.GetAudioClip(true, true);
				SetDolphinsVolume(0.3f);
				this.audio.Play();
				this.audio.loop = true;
				break;
			case 1:
				WWW localAudioFile1 = new WWW("file://" + Application.dataPath + "/ExtRsrc/inner-calm-med-1.ogg");

				// Wait for download to complete
				yield return localAudioFile1;
				this.audio.clip = localAudioFile1.GetAudioClip(true, true);
				SetDolphinsVolume(0.3f);
				this.audio.Play();
				this.audio.loop = true;
				break;
			case 2:
				WWW localAudioFile2 = new WWW("file://" + Application.dataPath + "/ExtRsrc/joy-attn-1.ogg");

				// Wait for download to complete
				yield return localAudioFile2;
				this.audio.clip = localAudioFile2.GetAudioClip(true, true);
				SetDolphinsVolume(0.3f);
				this.audio.Play();
				this.audio.loop = true;
				break;
		}
	}

	/// <summary>
	/// Returns true only for indexes 0 to 2 whose ogg file exists under ExtRsrc. Index -1 and any
	/// other value give false.
	/// </summary>
	public bool isAvailable(int passedIndex)
	{
		bool isAvailableValue = false;
		switch (passedIndex)
		{
			case -1:
				break;
			case 0:
				if (UsefulFunctions.FileExist(Application.dataPath + "/ExtRsrc/attention-hemisync-1.ogg"))
				{
					isAvailableValue = true;
				}
				break;
			case 1:
				if (UsefulFunctions.FileExist(Application.dataPath + "/ExtRsrc/inner-calm-med-1.ogg"))
				{
					isAvailableValue = true;
				}
				break;
			case 2:
				if (UsefulFunctions.FileExist(Application.dataPath + "/ExtRsrc/joy-attn-1.ogg"))
				{
					isAvailableValue = true;
				}
				break;
		}
		return isAvailableValue;
	}

	//update volume of sound attached to every dolphin
	void SetDolphinsVolume(float passedVolume)
	{
		// Needs the dolphinScriptVector filled in Start, which happens only in DolphinGame and
		// DolphinsApp.
		for (int i = 0; i < this.nrDolphins; i++)
			this.dolphinScriptVector[i].audio.volume = passedVolume;
	}

	/// <summary>
	/// Any nonzero entry marks that dolphin sound-active. The mask is read by index up to
	/// nrDolphins, so it needs at least 5 entries.
	/// </summary>
	void SetSoundActiveDolphin(int[] passedDolphinIndexes)
	{
		for (int i = 0; i < this.nrDolphins; i++)
		{
			if (passedDolphinIndexes[i] == 0)
				soundActiveDolphin[i] = false;
			else
				soundActiveDolphin[i] = true;
		}
	}

	/// <summary>
	/// Recomputes the layout for the current screen size and sets resolutionChanged so OnGUI
	/// refines the select-audio rects. It is also where mainDScript is assigned. Example:
	/// ScreenHeight 1080 and ScreenWidth 1920 give a 768×432 player rect at (576, 54). That rect is
	/// passed to CollectAndSendDataD and the application manager.
	/// </summary>
	void UpdateResolution()
	{
		mainDScript = GameObject.Find("MainObject").GetComponent<MainD>();
		collectAndSendDataD = GameObject.Find("MainObject").GetComponent<CollectAndSendDataD>();
		// The int casts truncate, and -playerScreenWidth / 2 uses integer division. Example: a
		// width of 767 gives -383.
		playerScreenHeight = (int)(mainDScript.ScreenHeight * 0.40f);
		playerScreenWidth = (int)(playerScreenHeight * 16.0f / 9.0f);
		playerScreenPixelInsetRect = new Rect(-playerScreenWidth / 2, 0.05f * mainDScript.ScreenHeight,
												playerScreenWidth, playerScreenHeight);
		playerScreenRect = new Rect(mainDScript.ScreenWidth / 2f + playerScreenPixelInsetRect.x,
										mainDScript.ScreenHeight / 2f - playerScreenPixelInsetRect.y - playerScreenPixelInsetRect.height,
										playerScreenPixelInsetRect.width, playerScreenPixelInsetRect.height);
		collectAndSendDataD.SetPlayerScreenRect(playerScreenRect);
		applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
		applicationManagerScript.playerScreenRect = playerScreenRect;

		defaultSkin = applicationManagerScript.builtinSkin;
		defaultSkin.font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
		defaultSkin.GetStyle("Label").font = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().normalFont;
		defaultSkin.GetStyle("Label").fontSize = 20;
		defaultSkin.GetStyle("Label").alignment = TextAnchor.MiddleLeft;

		selectAudioButtonTooltipStyle = defaultSkin.GetStyle("TextField");
		selectAudioButtonTooltipStyle.fontSize = 15;

		audioButtonStyle = defaultSkin.GetStyle("Button");
		audioMessageStyle = new GUIStyle(defaultSkin.GetStyle("Label"));



		// Full help-button size here. OnGUI's resolution pass replaces it with the 85% version.
		selectAudioButtonRect = new Rect(guiDisplayDScript.helpButtonRect.x - guiDisplayDScript.helpButtonRect.width - 10.0f,
												  guiDisplayDScript.helpButtonRect.y,
												  guiDisplayDScript.helpButtonRect.width,
												  guiDisplayDScript.helpButtonRect.height);

		// This flip leaves out the height. OnGUI's resolution pass rebuilds the rect with the
		// height subtracted.
		selectAudioButtonRectAdapted = new Rect(selectAudioButtonRect.x,
												  Camera.main.pixelHeight - selectAudioButtonRect.y,
												  selectAudioButtonRect.width,
												  selectAudioButtonRect.height);

		//AudioSelect rects
		audioButtonWidth = 0.15f * Camera.main.pixelWidth;
		// Example: 1920 px wide gives 15% (288 px), 1280 gives 20% (256 px) and 1000 gives 25%
		// (250 px).
		if (Camera.main.pixelWidth < 1610.0f) audioButtonWidth = 0.20f * Camera.main.pixelWidth;
		if (Camera.main.pixelWidth < 1030.0f) audioButtonWidth = 0.25f * Camera.main.pixelWidth;
		if (Camera.main.pixelWidth < 810.0f) audioButtonWidth = 0.25f * Camera.main.pixelWidth;

		audioButtonHeight = 0.08f * Camera.main.pixelHeight;
		audioButtonDistance = 10.0f;
		// A message two buttons tall sits above four buttons with 10 px gaps, placed around the
		// screen centre. Example: height 720 gives h = 57.6; the message spans y 104.6 to 219.8,
		// and the buttons start at y 229.8, 297.4, 365 and 432.6.
		AudioMessageRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth,
									0.5f * Camera.main.pixelHeight - 4.0f * audioButtonHeight - 2.5f * audioButtonDistance,
									audioButtonWidth * 2.0f,
									audioButtonHeight * 2.0f);

		Audio1ButtonRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth * 0.5f,
									0.5f * Camera.main.pixelHeight - 2.0f * audioButtonHeight - 1.5f * audioButtonDistance,
									audioButtonWidth,
									audioButtonHeight);

		Audio2ButtonRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth * 0.5f,
									0.5f * Camera.main.pixelHeight - 1.0f * audioButtonHeight - 0.5f * audioButtonDistance,
									audioButtonWidth,
									audioButtonHeight);

		Audio3ButtonRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth * 0.5f,
									0.5f * Camera.main.pixelHeight + 0.5f * audioButtonDistance,
									audioButtonWidth,
									audioButtonHeight);

		NoAudioButtonRect = new Rect(0.5f * Camera.main.pixelWidth - audioButtonWidth * 0.5f,
										0.5f * Camera.main.pixelHeight + 1.0f * audioButtonHeight + 1.5f * audioButtonDistance,
										audioButtonWidth,
										audioButtonHeight);

		//EndButtonRect
		float minWidth = (Screen.width * 0.07f > 64.0f) ? 64.0f : Screen.width * 0.07f;
		// The button side is 7% of the screen width, capped at 64 px; 800 px gives 56 px. It is
		// centred at 9% of the width and 87.5% of the height.
		EndButtonRect = new Rect(0.09f * Screen.width - minWidth * 0.5f,
									Screen.height * 0.875f,
									minWidth,
									minWidth);

		// Flipped to bottom-left origin by subtracting yMax, for the isVisible hover test.
		EndButtonRectAdapted = new Rect(EndButtonRect.x,
											Screen.height - EndButtonRect.yMax,
											EndButtonRect.width,
											EndButtonRect.height);

		// Shares the select-audio tooltip style, so font changes to either one apply to both.
		EndButtonTooltipStyle = selectAudioButtonTooltipStyle;

		//TimerRect
		TimerTextStyle.fontSize = 20;
		// Sized for "000:00" plus 4 px padding, so three-digit minutes still fit. Its height is
		// the font size plus 4. TimerTextStyle is created in Start, so this call must come after
		// Start.
		TimerRect = new Rect(0,
								0,
								TimerTextStyle.CalcSize(new GUIContent("000:00")).x + 4.0f,
								TimerTextStyle.fontSize + 4.0f);

		// The timer sits just right of the end button and is centred vertically on it.
		TimerRect.x = EndButtonRect.xMax;
		TimerRect.y = EndButtonRect.y - (TimerRect.height - EndButtonRect.height) * 0.5f;

		TimerRectAdapted = new Rect(TimerRect.x,
									Screen.height - TimerRect.yMax,
									TimerRect.width,
									TimerRect.height);

		// Starts the 8-call refinement in OnGUI.
		resolutionChanged = true;
	}
}
