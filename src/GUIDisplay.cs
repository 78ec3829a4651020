/*
 * Draws and lays out the on-screen interface of a Unity scene: mental-state meters, signal and
 * connection status buttons, per-frequency percentage and sustained-time labels, a tabbed help
 * menu with settings, and a fading splash logo. Update samples the connection object every frame,
 * turns its readings into meter values and sustained-time totals, and raises dirty flags when the
 * connection status or signal quality changes. OnGUI consumes those flags to recompute rectangles
 * and styles once, then draws on every GUI event. The layout pass waits for UpdateResolution,
 * reached through ForceUpdateResolution, to set resolutionChanged. A worker thread only advances a
 * volatile frame index for the animated status icon, which the main thread copies into a shared
 * style.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A MonoBehaviour: Unity calls Start once, Update once per frame and OnGUI once per GUI event,
/// which means several OnGUI calls per frame for layout and repaint passes, so counters and flags
/// changed inside OnGUI count those calls rather than frames.
/// </summary>
public class GUIDisplay : MonoBehaviour {

	/// <summary>
	/// Appended after the translated version label in Start to form versionString, which the About
	/// tab shows at its bottom.
	/// </summary>
	private const string appVersionNumber = "1.2.8";

	/// <summary>
	/// Ids handed to settingsMenu.AddElement and GetElementState in OnGUI and dispatched by
	/// settingsChangedEvent; states are looked up by these ids, so each one must stay unique.
	/// </summary>
	private const int SETTINGS_DOLPHIN_EFFECTS_ID   = 1;
	private const int SETTINGS_HELIX_EFFECTS_ID     = 2;
	private const int SETTINGS_GUI_VISIBILITY_ID    = 3;
	private const int SETTINGS_CURRENT_LANGUAGE_ID  = 4;
	private const int SETTINGS_CPT_TEST_ID          = 5;
	private const int SETTINGS_PLAYBACK_CONTROL_ID  = 6;
	private const int SETTINGS_ALIASING_ID          = 7;

	private Transform mainObject;
	private Main mainScript;
	private EmbeddedPlayer embeddedPlayerScript;
	private ApplicationManager applicationManagerScript;
	private FrameManagerScript frameManagerScript;

	public GameObject IntroWizardPrefab;
	
	public Texture splashScreenTexture;
	public Texture whiteTexture;
	public Texture2D menuLogoTexture;
	public Texture2D alternativeCursor;
	private int alternativeCursorcount = 0; // hide the cursor with a certain delay in order for the switch between cursor and alternativeCursor to be smooth
	public bool requestedCursorChange = false;
	/// <summary>
	/// Computed in the resolution block of OnGUI from the player screen rect and drawn only while
	/// MainScene is loaded.
	/// </summary>
	private Rect menuLogoRect = new Rect();
	public float menuLogoWidth = 0;
	/// <summary>
	/// False in MainScene or in the no-headset build, true otherwise; it gates the status icon
	/// button, its label and the text-display on/off button, and changes how the Info tab content
	/// height is computed.
	/// </summary>
	private bool approveConnection;
	
	private float screenWidth;
	
	/// <summary>
	/// Per-frequency vertical offsets in pixels, set in UpdateResolution as a share of screen
	/// height; OnGUI drops each percentage label by half of its entry and lifts each time label by
	/// the whole entry. Indices 0 to 4 are read directly.
	/// </summary>
	private float[] TOY_HEIGHT;
	
	/// <summary>
	/// resolutionChanged is set only by UpdateResolution and cleared by OnGUI after one layout
	/// pass; the counter goes back to zero on that same pass, so each resolution change recomputes
	/// the layout exactly once.
	/// </summary>
	private bool resolutionChanged;
	private int resolutionChangedContor;

	//other Settings
	public GUISkin meditationScrollbarSkin;
	public GUISkin attentionScrollbarSkin;
	public GUISkin joyScrollbarSkin;
	public GUISkin helpButtonSkin;
	public GUISkin defaultSkin;
	public GUISkin disconnectButtonSkin;
	public GUISkin poorSignalButtonSkin;
	public GUISkin wujitechLogoSkin;
	//Labels content
	public GUIContent helpButtonContent;
	public GUIContent disconnectButtonContent;
	public GUIContent poorSignalButtonContent;
	public GUIContent meditationLabelContent;
	public GUIContent attentionLabelContent;
	public GUIContent joyLabelContent;	
	public GUIContent WujitechLogoContent;
	//Labels style
	private GUIStyle helpButtonStyle;
	private GUIStyle disconnectButtonStyle;
	private GUIStyle poorSignalButtonStyle;
	//Labels position
	public Rect helpButtonRect;
	public Rect disconnectButtonRect;
	public Rect helpTextFieldRect;
	public Rect meditationScrollbarRect;
	public Rect attentionScrollbarRect;
	public Rect joyScrollbarRect;
	private Rect meditationLabelRect;
	private Rect attentionLabelRect;
	private Rect joyLabelRect;
	private Rect poorSignalButtonRect;
	private Rect poorSignalTextFieldRect;
	private Rect disconnectTextFieldRect;
	private Rect helpLabelRect;
	private Rect poorSignalLabelRect;
	private Rect disconnectLabelRect;
	private Rect WujitechLogoRect;
	private Rect WujitechLogoTextFieldRect;
	//labels content
	public GUIContent helpLabelContent;
	public GUIContent disconnectLabelContent;
	public GUIContent poorSignalLabelContent;
	//rects
	private Rect studyfocusScrollbarRect;
	private Rect stressreductionScrollbarRect;
	private Rect schumannresonanceScrollbarRect;
	private Rect creativerelaxationScrollbarRect;
	private Rect deepmeditationScrollbarRect;
	private Rect innerpeaceScrollbarRect;
	private Rect empathyScrollbarRect;
	private Rect studyfocusLabelRect;
	private Rect stressreductionLabelRect;
	private Rect schumannresonanceLabelRect;
	private Rect creativerelaxationLabelRect;
	private Rect deepmeditationLabelRect;
	private Rect innerpeaceLabelRect;
	private Rect empathyLabelRect;
	//labels content
	public GUIContent studyfocusLabelContent;
	public GUIContent stressreductionLabelContent;
	public GUIContent schumannresonanceLabelContent;
	public GUIContent creativerelaxationLabelContent;
	public GUIContent deepmeditationLabelContent;
	public GUIContent innerpeaceLabelContent;
	public GUIContent empathyLabelContent;
	//show additional algorithms
	bool showAdditionalAlgorithms = false;
	//GUIStyles
	private GUIStyle ObleroTechLogoButtonStyle;
	private GUIStyle ObleroTechCopyrightStyle;
	private GUIStyle LabelPercentageStyle;
	private GUIStyle HelpLabelStyle;
	private GUIStyle MenuWithTabsTextStyle;
	private GUIStyle MainMenuLogoStyle;
	private GUIStyle DisconnectLabelStyle;
	private GUIStyle DisconnectTooltipStyle;
	private GUIStyle AlgorithmsLabelStyle;
	private GUIStyle PoorSignalLabelStyle;
	private GUIStyle PoorSignalTooltipStyle;
	private GUIStyle WujitechLogoTooltipStyle;
	private GUIStyle defaultButtonStyle;
	//NeuroSky Headset
	private Rect NeuroSkyHeadsetRect;
	private Rect NeuroSkyHeadsetLabelRect;
	private Rect NeuroSkyHeadsetTooltipRect;
	private GUIStyle NeuroSkyHeadsetStyle;
	private GUIStyle NeuroSkyHeadsetLabelStyle;
	private GUIStyle NeuroSkyHeadsetTooltipStyle;
	private GUIContent NeuroSkyHeadsetContent;
	private GUIContent NeuroSkyHeadsetLabelContent;
	//GIF StartQuality
	public Texture2D NeuroSkyConnectedTexture;
	public Texture2D NeuroSkyNotConnectedTexture;
	public Texture2D NeuroSkyFittingTexture;
	private bool updateNeuroSkyHeadset;
	private GUIStyle gifGUIStyle;
	/// <summary>
	/// Frames of the status icon animation; the worker thread cycles gifFrame from 0 to Length - 1
	/// and OnGUI copies the chosen texture into the button style.
	/// </summary>
	public Texture2D[] gifFrames; // Frames array
	/// <summary>
	/// FrameRate sleeps 1 / gifFrameRate seconds per frame, so 3 gives (int)(0.333 * 1000) = 333 ms
	/// between frames.
	/// </summary>
	private float gifFrameRate = 3f; // as seconds
	/// <summary>
	/// Read by the worker thread to keep looping and by OnGUI to decide whether to copy a frame
	/// into the style; Stop, OnDestroy and OnApplicationQuit clear it.
	/// </summary>
	private bool gifPlaying;
	private volatile int gifFrame; // frame to show, picked by the thread
	/// <summary>
	/// Identity check for the worker: FrameRate keeps looping only while this field still refers to
	/// the thread running it, so Stop setting it to null ends the old loop, and a later Play starts
	/// a fresh thread.
	/// </summary>
	private Thread gifThread;
	//more algorithms
	private Texture2D triangleTexture;
	private Rect moreAlgorithmsButtonRect;
	private Rect moreAlgorithmsTriangleButtonRect;
	private GUIContent moreAlgorithmsButtonContent;
	/// <summary>
	/// While true, all seven extra meters are laid out and drawn, each with a selection toggle
	/// beside it, whatever their own toggles say.
	/// </summary>
	private bool showMoreAlgorithmsWindow = false;
	private GUIStyle moreAlgorithmsToggleStyle;
	private GUIStyle algHelpLabelStyle;
	private GUIStyle showMoreAlgorithmsButtonStyle;
	//labels rects for more algorithms
	private Rect studyAlgHelpLabelRect;
	private Rect studyAlgHelpToggleRect;
	private Rect stressAlgHelpLabelRect;
	private Rect stressAlgHelpToggleRect;
	private Rect schumannAlgHelpLabelRect;
	private Rect schumannAlgHelpToggleRect;
	private Rect creativerelaxAlgHelpLabelRect;
	private Rect creativerelaxAlgHelpToggleRect;
	private Rect deepmeditationAlgHelpLabelRect;
	private Rect deepmeditationAlgHelpToggleRect;
	private Rect innerpeaceAlgHelpLabelRect;
	private Rect innerpeaceAlgHelpToggleRect;
	private Rect empathyAlgHelpLabelRect;
	private Rect empathyAlgHelpToggleRect;
	//selected additional algorithms var
	private bool toggleStudy;
	private bool toggleStress;
	private bool toggleSchumann;
	private bool toggleCreative;
	private bool toggleDeepMeditation;
	private bool toggleInnerPeace;
	private bool toggleEmpathy;
	/// <summary>
	/// Set at the end of LoadSelectedAdditionalAlgorithms; SaveSelectedAdditionalAlgorithms writes
	/// nothing before then, so default all-false toggles can't overwrite a stored selection.
	/// </summary>
	private bool selectedAlg;

	private Rect turnOnOffRect;	
	/// <summary>
	/// The initializer runs when the component is created; it holds the turn-off text because
	/// displayTextMessages starts true, and the Info tab button swaps the two texts on each click.
	/// </summary>
	private string turnOnOffText = Translation.getTr("gui.text_display_off");
	public bool displayTextMessages = true;
	public GUISkin toysInfoLabelSkin;
	/// <summary>
	/// Meter layout numbers: the algorithm-bar block of OnGUI overwrites labelMeterOffset,
	/// meterToMeterOffset, meterHeightCoeff and meterHorizOffset, while meterWidthCoeff stays 16,
	/// read as a percentage of screen width.
	/// </summary>
	private float labelMeterOffset = -20f;
	private float meterToMeterOffset = 8f;
	private float meterWidthCoeff = 16f;
	private float meterHeightCoeff = 0.05f;
	private float meterHorizOffset = 20f;

	private GUIContent LabelPercentageContent1;
	private GUIContent LabelPercentageContent2;
	private GUIContent LabelPercentageContent3;
	private GUIContent LabelPercentageContent4;
	private GUIContent LabelPercentageContent5;
	private Rect LabelPercentageRect1;
	private Rect LabelPercentageRect2;
	private Rect LabelPercentageRect3;
	private Rect LabelPercentageRect4;
	private Rect LabelPercentageRect5;
	
	private GUIContent LabelTimeContent1;
	private GUIContent LabelTimeContent2;
	private GUIContent LabelTimeContent3;
	private GUIContent LabelTimeContent4;
	private GUIContent LabelTimeContent5;
	private Rect LabelTimeRect1;
	private Rect LabelTimeRect2;
	private Rect LabelTimeRect3;
	private Rect LabelTimeRect4;
	private Rect LabelTimeRect5;
	
	private float tempHeight;
	private Vector2 tempTextFieldSize;
	
	public Texture2D poorSignalRedTexture;
	public Texture2D poorSignalGreenTexture;
	public Texture2D poorSignalWhiteTexture;
	
	public Texture2D connectedTexture;
	public Texture2D connectingTexture;
	public Texture2D unconnectedTexture;
	
	private GUISkin mynewskin; //need it for testing

	private float dataMeditation;
	private float dataAttention;
	private float dataJoy;
	
	private float dataInnerPeace;
	private float dataEmpathy;

	/// <summary>
	/// Five extra readings in 0..1, read in OnGUI by index as study focus, stress reduction,
	/// Schumann resonance, creative relaxation and deep meditation.
	/// </summary>
	private float[] dataAdditional = new float[5];

	private int connectionStatus;
	private int prevConnectionStatus;
	/// <summary>
	/// Copies of the connection object's status constants, taken in Start; the disconnect block
	/// also relies on their numeric order through its &gt;= connected test.
	/// </summary>
	private int connected;
	private int disconnected;
	private int unableToConnect;
	private int connecting;
	
	private bool goodSignal;
	/// <summary>
	/// Values from the previous Update; any difference from the current ones raises the OnGUI dirty
	/// flags.
	/// </summary>
	private bool prevGoodSignal;		
	
	private int poorSignalThreshold;

	/// <summary>
	/// Dirty flags set by Update on a status or signal change and by the resolution block; each
	/// OnGUI section rebuilds its rects and styles once and clears its own flag.
	/// </summary>
	private bool updateHelpState;
	private bool updateDisconnectState;
	private bool updatePoorSignalState;
	private bool updateAlgorithmBars;
	
	private Vector2[] toysGUIPosition;
	
	/// <summary>
	/// Made to refer to the sphereHeights array in each Update, so it holds the heights written
	/// through UpdateSphereHeight as fractions, where 1.0 is shown as 100%.
	/// </summary>
	private float[] percentageData;
	private string[] percentageDataString;
	/// <summary>
	/// Seconds per frequency during which its percentage was at or above SUSTAIN_THRESHOLD, summed
	/// from Time.realtimeSinceStartup, which keeps running regardless of Time.timeScale.
	/// </summary>
	private float[] timeSustained;
	private float timeStamp;
	private float lastTimeStamp;
	public float SUSTAIN_THRESHOLD = 50; // As percentage
	private float[] sphereHeights;
	
	/// <summary>
	/// While false, F2 alone no longer toggles the helix layers; only forceHideHelixes does.
	/// SetVisible ties this to GUI visibility.
	/// </summary>
	private bool userCanHideHelixes = true;
	public bool forceHideHelixes = false;

	private Camera CameraHelixes;
	private Camera CameraMain;
	
	/// <summary>
	/// Tracks whether the helix layers are in both camera masks; it also gates the drawing of the
	/// percentage and time labels.
	/// </summary>
	private bool toysAreDisplayed = true;
	
	//Start Intro
    private bool fadeIn = false;
	/// <summary>
	/// Splash state driven by SplashScreenPlay and GoNext: fadeIn raises alpha along a cubed sine
	/// over fadeInTime, fadeOut lowers it at a growing rate, and soundFadeOut stops the logo sound
	/// on the next Update.
	/// </summary>
	private bool fadeOut = false;
	private float fadeInTime = 4f;
	private float standStillTime = 2f;
	private float alpha = 0;
	private float pi = Mathf.PI;
	/// <summary>
	/// Starts below zero so the fade-in begins 0.75 seconds after SplashScreenPlay; Update only
	/// fades once localTime reaches 0.
	/// </summary>
	private float localTime = -0.75f;
	private float factor = 0f;
	private bool soundFadeOut = false;
	private float soundExtraPlayTime = 7f;
	
	/// <summary>
	/// Stays empty after Start, so the Info text built in OnGUI is either empty or the connection
	/// help alone.
	/// </summary>
	private string helpInfoTextFieldString = "";
	private string helpInfoTextFieldUnconnectedString = "";
	private string helpControlsString = "";
	private string helpAboutString = "";
	/// <summary>
	/// Exactly one of these is true after Start and after any tab click; DisplayHelpMenu draws the
	/// content of the one that is true.
	/// </summary>
	private bool tabInfoSelected = false;
	private bool tabControlsSelected = false;
	private bool tabAboutSelected = false;
	private bool tabSettingsSelected = false;
	
	private Rect tabInfoRect;
	private Rect tabControlsRect;
	private Rect tabSettingsRect;
	private Rect tabAboutRect;
	private Rect menuWindowRect;
	private Rect menuWindowInnerRect;
	private Rect tabInfoAssociatedContentRect;
	private Rect tabInfoAssociatedLabelRect;
	private Rect infoAssociatedContentRect2;
	private Rect tabControlsAssociatedContentRect;
	private Rect tabAboutAssociatedContentRect;
	private Rect aboutAssociatedContentRect2;

	private GUIContent tabInfoContent;
	private GUIContent tabControlsContent;
	private GUIContent tabSettingsContent;
	private GUIContent tabAboutContent;
	
	private GUISkin mainMenuSubmenuTabsSkin;
	private GUISkin mainMenuSubmenuSkin;
	
	private GUIStyle tabSelectedStyle;
	private GUIStyle tabUnselectedStyle;
	private GUIStyle menuWindowStyle;
	
	/// <summary>
	/// Set in the resolution block: menuTabHeight is 5% of screen height, while border and spacing
	/// are pixel amounts used to split the menu width into four tabs.
	/// </summary>
	private float menuTabHeight;
	private float menuTabSpacing;
	private float menuTabBorder;
	private float menuWindowScrollbarWidth;
	
	private string tabInfoAssociatedString = "";
	private string tabControlsAssociatedString = "";
	private string tabAboutAssociatedString = "";
	private string tabAboutAssociatedString2 = "";
	private string versionString = "";
	
	public bool displayIntroWizard = true;
	
	private string tabInfoAssociatedStringName0;
	private string tabInfoAssociatedStringChap0;
	
	private string tabInfoAssociatedStringName1;
	private string tabInfoAssociatedStringChap1;
	
	private string tabInfoAssociatedStringName2;
	private string tabInfoAssociatedStringChap2;
	
	private string tabInfoAssociatedStringName3;
	private string tabInfoAssociatedStringChap3;
	
	private string tabInfoAssociatedStringName4;
	private string tabInfoAssociatedStringChap4;
	
	private string tabInfoAssociatedStringName5;
	private string tabInfoAssociatedStringChap5;
	
	//MenuDefines
	private Vector2 scrollPosition;
	/// <summary>
	/// Keeps the help menu open while the mouse stays inside helpLockedTooltipRect, because
	/// GUI.tooltip equals the help key only while the help button itself is hovered.
	/// </summary>
	private bool helpTooltipLocked;
	private Rect helpLockedTooltipRect;
	private Rect wigfyLinkRect;
	private Rect startWizardButtonRect;
	private Rect versionLabelRect;
	/// <summary>
	/// Index in the About text where the translated version label begins; clickHereStringLength
	/// characters from there are the span measured for placing the purchase button.
	/// </summary>
	private int clickHereStringIndex;
	private int clickHereStringLength = 10;
	private GUIContent transparentButtonContent = new GUIContent(Translation.getTr("general.click_here"), "transparentButtonTooltip");
	private GUIContent startWizardButtonContent = new GUIContent();
	private GUIStyle transparentButtonStyle;
	private Vector2 wigfyLinkStartPoint;
	private Vector2 wigfyLinkEndPoint;
	private Rect switchNoHeadsetRect;
	private string switchNoHeadsetText;
	
	private Rect chooseLanguageButtonRect;
	private Rect chooseLanguageWindowRect;
	private int languageButtonHeight;
	private string[] languageList;
	private GUIContent chooseLanguageButtonContent; 
	/// <summary>
	/// When true, the Info tab lists one button per language and moves the tabbed chapter viewer
	/// below that list.
	/// </summary>
	private bool chooseLanguageWindow = false;
	
	public Texture2D selectedSignTexture;
	
	// The depth of the entire GUI display
	private int guiDepth = 0;
	// Make the GUI display visible or not
	private bool isGUIVisible = true;
	
	/// <summary>
	/// Left-tabbed text viewer in the Info tab holding six translated chapters; its rects and
	/// chapters are reloaded on each help-state update.
	/// </summary>
	private MenuWithTabs infoAssociatedMenuWithTab2;
	private HTMLText tabAboutHtmlText;
	private HTMLText tabAboutHtmlText2;
	private LinkOnClick linkOnClickCallBack;
	private MenuForSettings settingsMenu;
	/// <summary>
	/// Delegates passed to HTMLText, MenuWithTabs and MenuForSettings so that link clicks and
	/// setting changes come back into linkOnClickEvent and settingsChangedEvent.
	/// </summary>
	private MenuForSettingsChangeEvent changeEventCallback;
	
	/// <summary>
	/// Runs once before the first Update. Scene objects are found by name, so MainObject,
	/// PlayerScreen, FrameManager, CameraHelixes, Main Camera and ApplicationManager must exist, or
	/// the first member access on the null result throws.
	/// </summary>
	private void Start () {
		// The delegates are created before the HTMLText and menu objects that receive them.
		linkOnClickCallBack = new LinkOnClick(linkOnClickEvent);
		changeEventCallback = new MenuForSettingsChangeEvent(settingsChangedEvent);
		
		tabAboutHtmlText = new HTMLText(defaultSkin, linkOnClickCallBack);
		tabAboutHtmlText2 = new HTMLText(defaultSkin, linkOnClickCallBack);
		
		mainObject = GameObject.Find("MainObject").transform;
		mainScript = mainObject.GetComponent<Main>();
		// Toy screen positions must be computed before the array is read; UpdateResolution repeats
		// both steps after a resolution change.
		mainScript.ComputeToysGUICoordinates();
		toysGUIPosition = mainScript.toysPosition;
		
		embeddedPlayerScript = GameObject.Find("PlayerScreen").GetComponent<EmbeddedPlayer>();
		
		frameManagerScript = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
		
		// The Controls text is built once here from translated lines; resolution changes
		// re-measure it but never rebuild it.
		helpControlsString = Translation.getTr("help.controls.dolphin.esc") + "\n";
		helpInfoTextFieldString += "";
		helpControlsString += "\n" + Translation.getTr("help.controls.helices.select_helix") + "\n" + Translation.getTr("help.controls.helices.raise_sphere"); 
		helpControlsString += "\n" + Translation.getTr("help.controls.helices.show_hide_player");
		helpControlsString += "\n" + Translation.getTr("help.controls.helices.F2");  
		// The OSVersion text on Windows has a prefix before "Windows", so an index above zero
		// picks the Windows shortcut lines; any other result, including -1, picks the Mac lines.
		if (System.Environment.OSVersion.ToString().IndexOf("Windows") > 0){
			helpControlsString += "\n\n" + Translation.getTr("help.controls.fullscreen_win");
			helpControlsString += "\n" + Translation.getTr("help.controls.quit_win");
		}else{
			helpControlsString += "\n\n" + Translation.getTr("help.controls.fullscreen_mac");
			helpControlsString += "\n" + Translation.getTr("help.controls.quit_mac");	
		}

		helpAboutString = Translation.getTr("help.about.message_1");
		helpAboutString += Translation.getTr("help.about.message_mwm");

		versionString += Translation.getTr("help.about.version") + " " + appVersionNumber; 				
		helpInfoTextFieldUnconnectedString = Translation.getTr("help.info.connection_help");

		// Six chapter name and content pairs for the Info tab viewer; OnGUI loads chapter 5 first,
		// then 0 to 4.
		tabInfoAssociatedStringName0 = Translation.getTr("help.info.text0_name");
		tabInfoAssociatedStringChap0 = Translation.getTr("help.info.text0_content");
		tabInfoAssociatedStringName1 = Translation.getTr("help.info.text1_name");
		tabInfoAssociatedStringChap1 = Translation.getTr("help.info.text1_content");
		tabInfoAssociatedStringName2 = Translation.getTr("help.info.text2_name");
		tabInfoAssociatedStringChap2 = Translation.getTr("help.info.text2_content");
		tabInfoAssociatedStringName3 = Translation.getTr("help.info.text3_name");
		tabInfoAssociatedStringChap3 = Translation.getTr("help.info.text3_content");
		tabInfoAssociatedStringName4 = Translation.getTr("help.info.text4_name");
		tabInfoAssociatedStringChap4 = Translation.getTr("help.info.text4_content");
		tabInfoAssociatedStringName5 = Translation.getTr("help.info.text5_name");
		tabInfoAssociatedStringChap5 = Translation.getTr("help.info.text5_content");

		infoAssociatedMenuWithTab2 = new MenuWithTabs(MenuWithTabs.TabsPosition.LEFT, defaultSkin, 10, linkOnClickCallBack,null, null);		

		// This tooltip string is the key that opens the help menu: DisplayHelpMenu and several
		// depth rules in OnGUI compare GUI.tooltip with it.
		helpButtonContent.tooltip = "helpTooltip";
        
        disconnectButtonContent.text = Translation.getTr("gui.connecting");
        attentionLabelContent.text = Translation.getTr("algorithm_name.attention");
        meditationLabelContent.text = Translation.getTr("algorithm_name.inner_calm");
        joyLabelContent.text = Translation.getTr("algorithm_name.joy");
        
        studyfocusLabelContent.text = Translation.getTr("algorithm_name.study_focus");
        stressreductionLabelContent.text = Translation.getTr("algorithm_name.stress_reduction");
        schumannresonanceLabelContent.text = Translation.getTr("algorithm_name.schumann_resonance");
        creativerelaxationLabelContent.text = Translation.getTr("algorithm_name.creative_relaxation");
        deepmeditationLabelContent.text = Translation.getTr("algorithm_name.deep_meditation");
        innerpeaceLabelContent.text = Translation.getTr("algorithm_name.inner_peace");
        empathyLabelContent.text = Translation.getTr("algorithm_name.empathy");
        
        // Text and tooltip are the same string; the resolution block measures the text, then
        // clears it so the button shows only its texture, and the tooltip becomes a caption while
        // the logo is hovered.
        WujitechLogoContent = new GUIContent(Translation.getTr("gui.oblero_link"), Translation.getTr("gui.oblero_link"));   
        
        LabelPercentageContent1 = new GUIContent();
		LabelPercentageContent2 = new GUIContent();
		LabelPercentageContent3 = new GUIContent();
		LabelPercentageContent4 = new GUIContent();
		LabelPercentageContent5 = new GUIContent();
        
        helpLabelContent.text = Translation.getTr("gui.help");
        
		tabInfoContent = new GUIContent(Translation.getTr("help.info"));
		tabControlsContent = new GUIContent(Translation.getTr("help.controls"));
		tabAboutContent = new GUIContent(Translation.getTr("help.about"));
		tabSettingsContent = new GUIContent(Translation.getTr("help.settings"));
        
		// Status codes are read from the connection object rather than hard-coded, so comparisons
		// in Update and OnGUI follow whatever values it defines.
		connecting = mainScript.mindsetConnection.CONNECTING;
		connected = mainScript.mindsetConnection.CONNECTED;
		disconnected = mainScript.mindsetConnection.DISCONNECTED;
		unableToConnect = mainScript.mindsetConnection.UNABLE_TO_CONNECT;
		
		// Readings count as good only while the poor-signal value is strictly below this
		// threshold.
		poorSignalThreshold = mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD;
		
		// Sized by NUMBER_OF_FREQUENCIES; OnGUI and UpdateResolution index 0 to 4 directly, so
		// that count must be at least 5.
		percentageData = new float[mainScript.NUMBER_OF_FREQUENCIES];
		percentageDataString = new string[mainScript.NUMBER_OF_FREQUENCIES];
		timeSustained = new float[mainScript.NUMBER_OF_FREQUENCIES];
		TOY_HEIGHT = new float[mainScript.NUMBER_OF_FREQUENCIES];
		sphereHeights = new float[mainScript.NUMBER_OF_FREQUENCIES];
		
		// The status icon and its reconnect path are offered only outside MainScene and outside
		// the no-headset build.
		if (Application.loadedLevelName == "MainScene" || ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET){
			approveConnection = false;
		}else{
			approveConnection = true;
		}
		
		CameraHelixes = GameObject.Find("CameraHelixes").GetComponent<Camera>();
		CameraMain = GameObject.Find("Main Camera").GetComponent<Camera>();	
		
		applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();

		mynewskin= ScriptableObject.CreateInstance<GUISkin>(); //testing
		mynewskin = helpButtonSkin; //testing
		
		mainMenuSubmenuSkin = applicationManagerScript.mainMenuSubmenuSkin;
		mainMenuSubmenuTabsSkin = applicationManagerScript.mainMenuSubmenuTabsSkin;

		//Initialize the menu for settings
		settingsMenu = new MenuForSettings(new GUIStyle(defaultSkin.GetStyle("Label")), new GUIStyle(defaultSkin.GetStyle("Button")),changeEventCallback ,applicationManagerScript.GetLocalCacheFolder() + "settings");
		
		// SET THE FONT FOR EACH GUI SKIN
		helpButtonSkin.font = applicationManagerScript.normalFont;
		meditationScrollbarSkin.font = applicationManagerScript.normalFont;
		attentionScrollbarSkin.font = applicationManagerScript.normalFont;
		joyScrollbarSkin.font = applicationManagerScript.normalFont;
		defaultSkin.font = applicationManagerScript.normalFont;
		disconnectButtonSkin.font = applicationManagerScript.normalFont;
		wujitechLogoSkin.font = applicationManagerScript.normalFont;
		poorSignalButtonSkin.font = applicationManagerScript.normalFont;
		toysInfoLabelSkin.font = applicationManagerScript.normalFont;
		mynewskin.font = applicationManagerScript.normalFont;
		
		// AND FOR ALL STYLES FOR EACH GUI SKIN
		helpButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		meditationScrollbarSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		attentionScrollbarSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		joyScrollbarSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		defaultSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		disconnectButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		wujitechLogoSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		poorSignalButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		toysInfoLabelSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		mynewskin.GetStyle("Label").font = applicationManagerScript.normalFont;

		// AND FINALLY SET ALL THE STYLES WE WILL USE IN THE GUI
		ObleroTechLogoButtonStyle = wujitechLogoSkin.GetStyle("Button");
		ObleroTechCopyrightStyle = wujitechLogoSkin.GetStyle("Label");
		LabelPercentageStyle = toysInfoLabelSkin.GetStyle("TextField");
		helpButtonStyle = new GUIStyle(helpButtonSkin.GetStyle("Button"));
		disconnectButtonStyle = disconnectButtonSkin.GetStyle("Button");
		poorSignalButtonStyle = poorSignalButtonSkin.GetStyle("Button"); 
		HelpLabelStyle = helpButtonSkin.GetStyle("Label");
		
		MenuWithTabsTextStyle = new GUIStyle(helpButtonSkin.GetStyle("Label"));
		MenuWithTabsTextStyle.fontSize = 20;
		MenuWithTabsTextStyle.alignment = TextAnchor.UpperLeft;
		MenuWithTabsTextStyle.wordWrap = true;
		
		MainMenuLogoStyle = new GUIStyle();
		MainMenuLogoStyle.normal.background = menuLogoTexture;
		MainMenuLogoStyle.active.background = menuLogoTexture;
		MainMenuLogoStyle.hover.background = menuLogoTexture;
		
		DisconnectLabelStyle = disconnectButtonSkin.GetStyle("Label");
		DisconnectTooltipStyle = disconnectButtonSkin.GetStyle("TextField");
		AlgorithmsLabelStyle = attentionScrollbarSkin.GetStyle("Label");
		AlgorithmsLabelStyle.alignment = TextAnchor.MiddleRight;
		PoorSignalLabelStyle = poorSignalButtonSkin.GetStyle("Label");
		PoorSignalLabelStyle.fontSize = 20;
		PoorSignalTooltipStyle = poorSignalButtonSkin.GetStyle("TextField");
		WujitechLogoTooltipStyle = wujitechLogoSkin.GetStyle("TextField");
		
		// A copy of the built-in button style at the help button's font size; the help-state block
		// later resizes it to the menu text size.
		defaultButtonStyle = new GUIStyle(applicationManagerScript.builtinSkin.GetStyle("Button"));
		defaultButtonStyle.fontSize = helpButtonStyle.fontSize;
		
		NeuroSkyHeadsetLabelStyle = PoorSignalLabelStyle;
		// A copy of the disconnect button style, so changing its backgrounds leaves the disconnect
		// button unchanged.
		NeuroSkyHeadsetStyle = new GUIStyle(disconnectButtonStyle);
		NeuroSkyHeadsetTooltipStyle = PoorSignalTooltipStyle;
		NeuroSkyHeadsetContent = new GUIContent("", "");
		NeuroSkyHeadsetLabelContent = new GUIContent("");		
		
		// Selected tabs use the submenu skin at 18 points and the rest use the tab skin at 17, so
		// the active tab stands out.
		tabSelectedStyle = new GUIStyle(mainMenuSubmenuSkin.GetStyle("Button"));
		tabSelectedStyle.fontSize = 18;
		
		tabUnselectedStyle = new GUIStyle(mainMenuSubmenuTabsSkin.GetStyle("Button"));
		tabUnselectedStyle.fontSize = 17;
		
		menuWindowStyle = new GUIStyle(helpButtonSkin.GetStyle("TextField"));
		
		tabControlsAssociatedString = helpControlsString;
		tabAboutAssociatedString = helpAboutString;
		tabAboutAssociatedString2 = Translation.getTr("help.about.help_getting_started");
		
		// The Info tab is the one open when the help menu is first shown.
		tabInfoSelected = true;
		tabControlsSelected = false;
		tabAboutSelected = false;
		tabSettingsSelected = false;
		
		// buttons behave like links
		transparentButtonStyle = new GUIStyle(applicationManagerScript.linkLikeButtonSkin.GetStyle("Button"));
		transparentButtonStyle.normal.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.hover.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.active.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.onNormal.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.onHover.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.onActive.background = applicationManagerScript.transparentTexture;
		
		// gifGUIStyle refers to the same object as the status icon style, so frames written into
		// it in OnGUI change the status button's look.
		gifGUIStyle = NeuroSkyHeadsetStyle;
		
		//more algorithms
		moreAlgorithmsButtonContent = new GUIContent(Translation.getTr("gui.more_choices"));
		triangleTexture = applicationManagerScript.triangleButtonTextureDown;
	
		//more algorithms lables
		moreAlgorithmsToggleStyle = new GUIStyle(helpButtonSkin.GetStyle("Toggle"));
		
		algHelpLabelStyle = new GUIStyle(helpButtonSkin.GetStyle("Label"));
		algHelpLabelStyle.fontSize = 20;
		algHelpLabelStyle.alignment = TextAnchor.MiddleLeft;
		algHelpLabelStyle.wordWrap = true;
		algHelpLabelStyle.fontStyle = FontStyle.Bold;
		
		// Transparent normal backgrounds make the "more choices" button look like plain
		// left-aligned text.
		showMoreAlgorithmsButtonStyle = new GUIStyle(defaultSkin.GetStyle("Button"));
		showMoreAlgorithmsButtonStyle.normal.background = applicationManagerScript.transparentTexture;
		showMoreAlgorithmsButtonStyle.onNormal.background = applicationManagerScript.transparentTexture;
		showMoreAlgorithmsButtonStyle.alignment = TextAnchor.MiddleLeft;
		
		//load additional algorithms		
		if(applicationManagerScript.userID.Length > 0 || LoadNextLevel.forceNoSplashScreenGUIDisplay){
			LoadSelectedAdditionalAlgorithms();
		}else{
			SplashScreenPlay();
		}

		// Cached for the language buttons and for sizing chooseLanguageWindowRect, one row per
		// entry.
		languageList = Translation.getSupportedLanguages();
	}
	
	/// <summary>
	/// Each frame: advances the splash fade, toggles helix layers on F2, samples the connection,
	/// zeroes the readings on poor signal, flags changes for OnGUI and adds up sustained time.
	/// </summary>
	void Update() {
		localTime += Time.deltaTime;

		// Fade-in: alpha = sin(localTime * pi / 4) cubed. At localTime 1 the sine is 0.707 and
		// alpha 0.354; near localTime 2 the sine reaches 1 and alpha passes 0.999, which ends the
		// updates.
		if (fadeIn && alpha < 0.999f && localTime >= 0f) {
			// Alpha is exactly zero only before the first fade step, so the logo sound starts once
			// per splash, and only in a session with no user id.
			if (alpha == 0 && applicationManagerScript.userID.Length == 0){
				embeddedPlayerScript.PlayLogoSound();
			}
			
			alpha = Mathf.Sin(localTime * pi / fadeInTime);
			alpha *= alpha * alpha;
		}
		
		// Fade-out: factor grows by the frame time, so after t seconds alpha has dropped by about
		// t squared over 2; starting from 1 it passes -0.1 after about 1.48 s, and the next frame
		// hands input back and ends the fade.
		if (fadeOut){
			if (alpha < -0.1f){
				print("DONE");
				applicationManagerScript.logoEffectDone = true;
				applicationManagerScript.EnableInput(true);
				fadeOut = false;
			}
			alpha -= factor * Time.deltaTime;
			
			factor += Time.deltaTime;
		}
		
		// One-shot request raised by GoNext; the flag is cleared right after stopping the sound.
		if (soundFadeOut){
			embeddedPlayerScript.StopLogoSound();
			soundFadeOut = false;
		}

		// Runs on an F2 press or on a forced request; with userCanHideHelixes false, only the
		// forced request gets through. The force flag is cleared either way, so one request
		// toggles exactly once.
		if (Input.GetKeyDown(KeyCode.F2) || forceHideHelixes){
			if(userCanHideHelixes || ( !userCanHideHelixes && forceHideHelixes)){
				if (toysAreDisplayed){
					// Have player screen not display the helix spheres anymore
					CameraHelixes.cullingMask &= ~256;
					CameraMain.cullingMask &= ~512;
					toysAreDisplayed = !toysAreDisplayed;
				}else{
					// Have player screen display the helix spheres
	                CameraMain.cullingMask = CameraMain.cullingMask | 512;
	                CameraHelixes.cullingMask = CameraHelixes.cullingMask | 256;
					toysAreDisplayed = !toysAreDisplayed;
				}
			}
			forceHideHelixes = false;
		}


		
		// Status and signal are read every frame; OnGUI uses only these cached values.
		connectionStatus = mainScript.mindsetConnection.GetConnectStatus();
		goodSignal = (mainScript.mindsetConnection.Data.GetDataPoorSignal() < poorSignalThreshold) ? true : false;
		
		// Main readings are scaled by 100 to match the 0..100 range of their meters; the extra
		// readings are kept as returned, in 0..1.
		if(goodSignal) {
			dataAttention = mainScript.mindsetConnection.Data.GetDataAttention() * 100;
			dataMeditation = mainScript.mindsetConnection.Data.GetDataMeditation() * 100;
			dataJoy = mainScript.mindsetConnection.Data.GetDataJoy() * 100;
			dataInnerPeace = mainScript.mindsetConnection.Data.GetDataInnerPeace() * 100;
			dataEmpathy = mainScript.mindsetConnection.Data.GetDataEmpathy() * 100;
			
			dataAdditional = mainScript.mindsetConnection.Data.GetDataValuesAdditional();
		}else {
			dataAttention = 0f;
			dataMeditation = 0f;
			dataJoy = 0f;
			dataInnerPeace = 0f;
			dataEmpathy = 0f;
			for (int i = 0; i< 5; i++){
				dataAdditional[i] = 0f;
			}
		}
        
		// Any change in status or signal quality marks the help, disconnect, signal and status
		// icon sections for one rebuild.
		if((connectionStatus != prevConnectionStatus) || (goodSignal != prevGoodSignal)) {
			updateHelpState = true;
			updateDisconnectState = true;
			updatePoorSignalState = true;
			updateNeuroSkyHeadset = true;
		}

		// Array assignment copies the reference, so percentageData and sphereHeights are the same
		// array from here on.
		percentageData = sphereHeights;
        
		// Sustained time grows by the real time between Updates for each frequency at or above the
		// threshold. With threshold 50, a height of 0.537 gives "53%" and adds the frame time,
		// while 0.499 gives "49%" and adds nothing.
		timeStamp = Time.realtimeSinceStartup;
		for(int i = 0; i < percentageData.Length; i++)
		{
			// format the percentages that appear and sum up the time sustained
			percentageDataString[i] = ((int) (percentageData[i] * 100f)).ToString() + "%";
			if(percentageData[i] * 100f >= SUSTAIN_THRESHOLD)
			{
				timeSustained[i] += timeStamp - lastTimeStamp;
			}
		}
		// Stored after the loop so the next frame measures its own interval.
		lastTimeStamp = timeStamp;

		prevGoodSignal = goodSignal;
		prevConnectionStatus = connectionStatus;
	    
	}

	
	/// <summary>
	/// Sets the draw depth, runs whichever layout blocks are flagged, then draws the controls. Some
	/// blocks read rects that a later block sets, such as the signal button rect used for the
	/// disconnect button, so those reads see values from an earlier call.
	/// </summary>
	void OnGUI() {
		// Controls drawn without an explicit style, including the meters and the scrollbar width
		// read in the help block, use this skin.
		GUI.skin = attentionScrollbarSkin;
		// A lower GUI.depth draws in front of other scripts' GUI. guiDepth -1 maps to 3, pushing
		// this GUI back, and forced no-splash mode pins it to 1.
		if (guiDepth == -1){
			GUI.depth = 3;
		}else{
			if(LoadNextLevel.forceNoSplashScreenGUIDisplay){
				GUI.depth = 1;
			}else{
				GUI.depth = guiDepth;
			}
		}
		
		// Layout that depends on screen size, run once after each UpdateResolution call.
		if (resolutionChanged){
			MenuWithTabsTextStyle.fontSize = 20;
			// Menu text is 20 points, or 16 on screens up to 1280 wide, where the extra-meter help
			// labels also drop to 16.
			if (screenWidth <= 1280){
				MenuWithTabsTextStyle.fontSize = 16;
           		algHelpLabelStyle.fontSize = 16;
			}
            
			// Rebuilt with its text so the caption can be measured; the text is cleared again
			// right after.
			WujitechLogoContent = new GUIContent(Translation.getTr("gui.oblero_link"), Translation.getTr("gui.oblero_link"));   
			tempTextFieldSize = wujitechLogoSkin.GetStyle("TextField").CalcSize(WujitechLogoContent);
           	WujitechLogoContent.text = "";
			
			// At 1920x1080 the logo is a 134.4-pixel square at x 105.6, y 27: 7% of screen width
			// per side, with its top 2.5% of screen height down.
			WujitechLogoRect = new Rect((0.055f) * Screen.width, (2.5f) * Screen.height / 100, Screen.width * (0.07f), Screen.width * (0.07f)); 
			// The caption sits 5 pixels below the logo, shifted left from the logo center by the
			// text width divided by 2.25; for a 180-pixel caption that is 80 pixels left of
			// center.
			WujitechLogoTextFieldRect = new Rect((WujitechLogoRect.xMax) - WujitechLogoRect.width / 2 - tempTextFieldSize.x / 2.25f, (WujitechLogoRect.yMax) + 5, tempTextFieldSize.x, tempTextFieldSize.y);
			
			ObleroTechCopyrightStyle.alignment = TextAnchor.MiddleCenter;
			ObleroTechCopyrightStyle.fontSize = 14;
			
			LabelPercentageStyle.fontSize = 20;		
			LabelPercentageStyle.alignment = TextAnchor.MiddleCenter;
			// All five percentage labels share one size, measured on a two-line sample of "100%"
			// plus one translated band name.
			if(Translation.getCurrentLanguageID() == (int)Translation.language.JP)
			{
				tempTextFieldSize = LabelPercentageStyle.CalcSize(new GUIContent("100%" + "\n" + Translation.getTr("algorithm_name.alpha")));
			}
			else
			{
				tempTextFieldSize = LabelPercentageStyle.CalcSize(new GUIContent("100%" + "\n" + Translation.getTr("algorithm_name.gamma")));
			}
			LabelPercentageRect1.width = tempTextFieldSize.x;
			LabelPercentageRect1.height = tempTextFieldSize.y;
			// Each label is centered on its toy's x; the y subtraction from Screen.height treats
			// the toy position as measured from the bottom. For height 1080, toy y 500 and
			// TOY_HEIGHT 398.52, y = 1080 - 500 + 199.26 - 5 = 774.26.
			LabelPercentageRect1.x = toysGUIPosition[0].x - LabelPercentageRect1.width / 2;
			LabelPercentageRect1.y = Screen.height - toysGUIPosition[0].y + TOY_HEIGHT[0] / 2 - 5;
			
			LabelPercentageRect2.width = tempTextFieldSize.x;
			LabelPercentageRect2.height = tempTextFieldSize.y;
			LabelPercentageRect2.x = toysGUIPosition[1].x - LabelPercentageRect2.width / 2;
			LabelPercentageRect2.y = Screen.height - toysGUIPosition[1].y + TOY_HEIGHT[1] / 2 - 5;
			
			LabelPercentageRect3.width = tempTextFieldSize.x;
			LabelPercentageRect3.height = tempTextFieldSize.y;
			LabelPercentageRect3.x = toysGUIPosition[2].x - LabelPercentageRect3.width / 2;
			LabelPercentageRect3.y = Screen.height - toysGUIPosition[2].y + TOY_HEIGHT[2] / 2 - 5;
			
			LabelPercentageRect4.width = tempTextFieldSize.x;
			LabelPercentageRect4.height = tempTextFieldSize.y;
			LabelPercentageRect4.x = toysGUIPosition[3].x - LabelPercentageRect4.width / 2;
			LabelPercentageRect4.y = Screen.height - toysGUIPosition[3].y + TOY_HEIGHT[3] / 2 - 5;
			
			LabelPercentageRect5.width = tempTextFieldSize.x;
			LabelPercentageRect5.height = tempTextFieldSize.y;
			LabelPercentageRect5.x = toysGUIPosition[4].x - LabelPercentageRect5.width / 2;
			LabelPercentageRect5.y = Screen.height - toysGUIPosition[4].y + TOY_HEIGHT[4] / 2 - 5;
			
			// Time labels are sized for the sample "9999.9", centered on their percentage label,
			// and lifted by the full toy height plus their own height.
			tempTextFieldSize = LabelPercentageStyle.CalcSize(new GUIContent("9999.9"));
			LabelTimeRect1.width = tempTextFieldSize.x;
			LabelTimeRect1.height = tempTextFieldSize.y;
			LabelTimeRect1.x = LabelPercentageRect1.x + LabelPercentageRect1.width / 2 - LabelTimeRect1.width / 2;
			LabelTimeRect1.y = LabelPercentageRect1.y - TOY_HEIGHT[0] - LabelTimeRect1.height;
			
			LabelTimeRect2.width = tempTextFieldSize.x;
			LabelTimeRect2.height = tempTextFieldSize.y;
			LabelTimeRect2.x = LabelPercentageRect2.x + LabelPercentageRect2.width / 2 - LabelTimeRect2.width / 2;
			LabelTimeRect2.y = LabelPercentageRect2.y - TOY_HEIGHT[1] - LabelTimeRect2.height;
			
			LabelTimeRect3.width = tempTextFieldSize.x;
			LabelTimeRect3.height = tempTextFieldSize.y;
			LabelTimeRect3.x = LabelPercentageRect3.x + LabelPercentageRect3.width / 2 - LabelTimeRect3.width / 2;
			LabelTimeRect3.y = LabelPercentageRect3.y - TOY_HEIGHT[2] - LabelTimeRect3.height;
			
			LabelTimeRect4.width = tempTextFieldSize.x;
			LabelTimeRect4.height = tempTextFieldSize.y;
			LabelTimeRect4.x = LabelPercentageRect4.x + LabelPercentageRect4.width / 2 - LabelTimeRect4.width / 2;
			LabelTimeRect4.y = LabelPercentageRect4.y - TOY_HEIGHT[3] - LabelTimeRect4.height;
			
			LabelTimeRect5.width = tempTextFieldSize.x;
			LabelTimeRect5.height = tempTextFieldSize.y;
			LabelTimeRect5.x = LabelPercentageRect5.x + LabelPercentageRect5.width / 2 - LabelTimeRect5.width / 2;
			LabelTimeRect5.y = LabelPercentageRect5.y - TOY_HEIGHT[4] - LabelTimeRect5.height;
			
           	// A square 7% of screen width per side, starting 87.5% across and 2.5% down: at
           	// 1920x1080 it spans x 1680 to 1814.4. Its label is centered 10 pixels above the top
           	// edge.
           	helpButtonRect = new Rect( (87.50f) * Screen.width / 100, 2.5f * Screen.height / 100, (7.00f) * Screen.width / 100, (7.00f) * Screen.width / 100);
			tempTextFieldSize = HelpLabelStyle.CalcSize(helpLabelContent);
			helpLabelRect.width = tempTextFieldSize.x;
			helpLabelRect.height = tempTextFieldSize.y;
			helpLabelRect.x = helpButtonRect.x + helpButtonRect.width / 2 - helpLabelRect.width / 2;
			helpLabelRect.y = helpButtonRect.yMin - 10;
			
           	// Placed below the signal button and its label, whose rects are set in the signal
           	// block later in this call, so this reads their values from an earlier call.
           	disconnectButtonRect = new Rect((5.5f) * Screen.width / 100, (poorSignalButtonRect.yMax + disconnectLabelRect.height), (7.00f) * Screen.width / 100, (7.00f) * Screen.width / 100);
			
           studyfocusLabelContent.text = Translation.getTr("algorithm_name.study_focus");
           stressreductionLabelContent.text = Translation.getTr("algorithm_name.stress_reduction");
           schumannresonanceLabelContent.text = Translation.getTr("algorithm_name.schumann_resonance");
           creativerelaxationLabelContent.text = Translation.getTr("algorithm_name.creative_relaxation");
           deepmeditationLabelContent.text = Translation.getTr("algorithm_name.deep_meditation");
           innerpeaceLabelContent.text = Translation.getTr("algorithm_name.inner_peace");
           empathyLabelContent.text = Translation.getTr("algorithm_name.empathy");			
           // Below 1024 pixels wide, shortened translated names replace the full ones set just
           // above.
           if(Screen.width < 1024){
			   studyfocusLabelContent.text = Translation.getTr("algorithm_name.study_focus_abrev");
			   stressreductionLabelContent.text = Translation.getTr("algorithm_name.stress_reduction_abrev");
			   schumannresonanceLabelContent.text = Translation.getTr("algorithm_name.schumann_resonance_abrev");
			   creativerelaxationLabelContent.text = Translation.getTr("algorithm_name.creative_relaxation_abrev");
			   deepmeditationLabelContent.text = Translation.getTr("algorithm_name.deep_meditation_abrev");
			   innerpeaceLabelContent.text = Translation.getTr("algorithm_name.inner_peace_abrev");
           	   empathyLabelContent.text = Translation.getTr("algorithm_name.empathy_abrev");
           }
           
           // The logo spans the middle 60% of the player rect and is raised by half its height:
           // for a player rect 1000 wide it is 600 wide, 147.4 high, starts 200 in and sits 73.7
           // above the top.
           menuLogoRect.x = applicationManagerScript.playerScreenRect.x + 0.2f * applicationManagerScript.playerScreenRect.width;
           menuLogoRect.width = 0.6f * applicationManagerScript.playerScreenRect.width;
           menuLogoRect.height = 0.24565217f * menuLogoRect.width;
           menuLogoRect.y = applicationManagerScript.playerScreenRect.y - 0.5f * menuLogoRect.height;
           
           menuTabHeight = 0.05f * Screen.height;
			menuTabBorder = 10f;
			menuTabSpacing = 5f;
			
			// Menu width as a share of the screen: 0.55 from 1366 up, 0.65 from 1024 to 1365, 0.8
			// below 1024.
			float scaleWidth = 0.55f;
			if (screenWidth < 1366){
				scaleWidth = 0.65f;
			}
			if (screenWidth < 1024){
				scaleWidth = 0.8f;
			}
			// The menu's right edge lines up with the help button's right edge, and its top is one
			// tab height below the button. At 1920x1080 that gives width 1056, x 758.4, y 215.4,
			// height 810.
			menuWindowRect = new Rect(helpButtonRect.xMax - (Screen.width * scaleWidth), helpButtonRect.yMax + menuTabHeight, Screen.width * scaleWidth, 0.75f * Screen.height);
			menuWindowInnerRect = new Rect(menuWindowRect.x + 15, menuWindowRect.y + 10, menuWindowRect.width - 10, menuWindowRect.height - 20);
			// Four equal tabs fill the width between two borders and three gaps: (1056 - 20 - 15)
			// / 4 = 255.25 pixels each, sitting one tab height above the menu.
			tabInfoRect = new Rect(menuWindowRect.x + menuTabBorder, menuWindowRect.y - menuTabHeight, (menuWindowRect.width - (2*menuTabBorder) - (3*menuTabSpacing)) / 4, menuTabHeight);
			tabControlsRect = new Rect(tabInfoRect.xMax + menuTabSpacing, menuWindowRect.y - menuTabHeight, (menuWindowRect.width - (2*menuTabBorder) - (3*menuTabSpacing)) / 4, menuTabHeight);
			tabSettingsRect = new Rect(tabControlsRect.xMax + menuTabSpacing, menuWindowRect.y - menuTabHeight, (menuWindowRect.width - (2*menuTabBorder) - (3*menuTabSpacing)) / 4, menuTabHeight);
			tabAboutRect = new Rect(tabSettingsRect.xMax + menuTabSpacing, menuWindowRect.y - menuTabHeight, (menuWindowRect.width - (2*menuTabBorder) - (3*menuTabSpacing)) / 4, menuTabHeight);
			tabInfoAssociatedContentRect = new Rect(menuWindowRect.x, menuWindowRect.y, menuWindowInnerRect.width - 20, menuWindowRect.height);
			tabControlsAssociatedContentRect = new Rect(menuWindowRect.x, menuWindowRect.y, menuWindowInnerRect.width - 20, menuWindowRect.height);
			tabAboutAssociatedContentRect = new Rect(menuWindowRect.x, menuWindowRect.y, menuWindowInnerRect.width - 20, menuWindowRect.height);
			
			// Scroll content heights come from the wrapped text height at the content width, so
			// the scroll views know how far to scroll.
			tabControlsAssociatedContentRect.height = MenuWithTabsTextStyle.CalcHeight(new GUIContent(tabControlsAssociatedString), tabControlsAssociatedContentRect.width);
			tabAboutAssociatedContentRect.height = MenuWithTabsTextStyle.CalcHeight(new GUIContent(tabAboutAssociatedString), tabAboutAssociatedContentRect.width);
						
			// Re-applies the selected tab's extra height, because the tab rects were just rebuilt
			// at the base height.
			resizeTabsHeights(tabInfoSelected, tabControlsSelected, tabSettingsSelected, tabAboutSelected);
			
			// Every dependent section is flagged so it re-lays itself out at the new size in this
			// same call.
			updateHelpState = true;
			updatePoorSignalState = true;
			updateDisconnectState = true;
			updateNeuroSkyHeadset = true;
			updateAlgorithmBars = true;
            
			// The first pass clears the flag and resets the counter, then saves the extra-meter
			// selection; the save writes nothing until the selection has been loaded.
			resolutionChangedContor++;
			if (resolutionChangedContor == 1){
				resolutionChanged = false;
				resolutionChangedContor = 0; 
				SaveSelectedAdditionalAlgorithms();
			}
		}

		// Stacks the three main meters, then any enabled extra meters, in the space right of the
		// player rect, and places the "more choices" button and the selection toggles.
		if (updateAlgorithmBars){
			// On screens up to 768 high the labels shrink to 18 points while the bars grow to 5%
			// of screen height; taller screens use 20 points and 3%.
			AlgorithmsLabelStyle.fontSize = 20;
			meterHeightCoeff = 0.03f;
			if (Screen.height <= 768){
				AlgorithmsLabelStyle.fontSize = 18;
				meterHeightCoeff = 0.05f;
			}
			meterHorizOffset = 5;
			tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(attentionLabelContent);
			// Moves each label up by half the bar and label heights, which centers it on its bar:
			// with a 32.4-pixel bar and a 24-pixel label the offset is -28.2, putting the label's
			// center 16.2 above the bar bottom, the bar's center.
			labelMeterOffset = -(meterHeightCoeff*Screen.height + tempTextFieldSize.y) * 0.5f;
			meterToMeterOffset = 0.015f*Screen.height;
			
			// The bars are centered between the player rect's right edge and the screen's right
			// edge, then nudged 5 pixels: at width 1920 with xMax 1400, x = 960 + 700 - 153.6 + 5
			// = 1511.4.
			attentionScrollbarRect.x = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
			// The first bar starts 1.5 times lower when no extra meters are shown: at 1920x1080,
			// (27 + 134.4) * 1.5 = 242.1, against 161.4 with extras.
			if (showAdditionalAlgorithms){
				attentionScrollbarRect.yMin = ((0.025f * Screen.height) + (0.07f * Screen.width)) * 1f;
			}else{
				attentionScrollbarRect.yMin = ((0.025f * Screen.height) + (0.07f * Screen.width)) * 1.5f;
			}
			attentionScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
			attentionScrollbarRect.height = meterHeightCoeff * Screen.height;
			
			tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(attentionLabelContent);
			attentionLabelRect.width = tempTextFieldSize.x;
			attentionLabelRect.height = tempTextFieldSize.y;
			// Labels are right-aligned inside their bar with a 10-pixel margin.
			attentionLabelRect.x = attentionScrollbarRect.xMax - (10f) - attentionLabelRect.width;
			attentionLabelRect.y = attentionScrollbarRect.yMax + labelMeterOffset;
			
			joyScrollbarRect.xMin = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
			// Each following bar starts one gap, 1.5% of screen height (16.2 at 1080), below the
			// previous label's bottom.
			joyScrollbarRect.yMin = attentionLabelRect.yMax + meterToMeterOffset;
			joyScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
			joyScrollbarRect.height = meterHeightCoeff * Screen.height;
			
			tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(joyLabelContent);
			joyLabelRect.width = tempTextFieldSize.x;
			joyLabelRect.height = tempTextFieldSize.y;
			joyLabelRect.x = joyScrollbarRect.xMax - (10f) - joyLabelRect.width;
			joyLabelRect.y = joyScrollbarRect.yMax + labelMeterOffset;
			
			meditationScrollbarRect.xMin = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
			meditationScrollbarRect.y = joyLabelRect.yMax + meterToMeterOffset;
			meditationScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
			meditationScrollbarRect.height = meterHeightCoeff * Screen.height;
			
			tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(meditationLabelContent);
			meditationLabelRect.width = tempTextFieldSize.x;
			meditationLabelRect.height = tempTextFieldSize.y;
			meditationLabelRect.x = meditationScrollbarRect.xMax - (10f) - meditationLabelRect.width;
			meditationLabelRect.y = meditationScrollbarRect.yMax + labelMeterOffset;
			
			//additional algorithms
			float heightOrigin = meditationLabelRect.yMax; //height origin
           
			// Extra meters are laid out when selected or while the selection window is open, where
			// all seven show.
			if (toggleStudy || showMoreAlgorithmsWindow){
				studyfocusScrollbarRect.x = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
				studyfocusScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				studyfocusScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
				studyfocusScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(studyfocusLabelContent);
				studyfocusLabelRect.width = tempTextFieldSize.x;
				studyfocusLabelRect.height = tempTextFieldSize.y;
				studyfocusLabelRect.x = studyfocusScrollbarRect.xMax - (10f) - studyfocusLabelRect.width;
				studyfocusLabelRect.y = studyfocusScrollbarRect.yMax + labelMeterOffset;
				
				heightOrigin = studyfocusLabelRect.yMax; 
			}
			if (toggleStress || showMoreAlgorithmsWindow){
				stressreductionScrollbarRect.x = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
				stressreductionScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				stressreductionScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
				stressreductionScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(stressreductionLabelContent);
				stressreductionLabelRect.width = tempTextFieldSize.x;
				stressreductionLabelRect.height = tempTextFieldSize.y;
				stressreductionLabelRect.x = stressreductionScrollbarRect.xMax - (10f) - stressreductionLabelRect.width;
				stressreductionLabelRect.y = stressreductionScrollbarRect.yMax + labelMeterOffset;
				
				heightOrigin = stressreductionLabelRect.yMax; 
			}
			if (toggleSchumann || showMoreAlgorithmsWindow){
				schumannresonanceScrollbarRect.x = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
				schumannresonanceScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				schumannresonanceScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
				schumannresonanceScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(schumannresonanceLabelContent);
				schumannresonanceLabelRect.width = tempTextFieldSize.x;
				schumannresonanceLabelRect.height = tempTextFieldSize.y;
				schumannresonanceLabelRect.x = schumannresonanceScrollbarRect.xMax - (10f) - schumannresonanceLabelRect.width;
				schumannresonanceLabelRect.y = schumannresonanceScrollbarRect.yMax + labelMeterOffset;
				
				heightOrigin = schumannresonanceLabelRect.yMax; 
			}
			if (toggleCreative || showMoreAlgorithmsWindow){
				creativerelaxationScrollbarRect.x = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
				creativerelaxationScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				creativerelaxationScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
				creativerelaxationScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(creativerelaxationLabelContent);
				creativerelaxationLabelRect.width = tempTextFieldSize.x;
				creativerelaxationLabelRect.height = tempTextFieldSize.y;
				creativerelaxationLabelRect.x = creativerelaxationScrollbarRect.xMax - (10f) - creativerelaxationLabelRect.width;
				creativerelaxationLabelRect.y = creativerelaxationScrollbarRect.yMax + labelMeterOffset;
				
				heightOrigin = creativerelaxationLabelRect.yMax; 
			}
			if (toggleDeepMeditation || showMoreAlgorithmsWindow){
				deepmeditationScrollbarRect.x = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
				deepmeditationScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				deepmeditationScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
				deepmeditationScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(deepmeditationLabelContent);
				deepmeditationLabelRect.width = tempTextFieldSize.x;
				deepmeditationLabelRect.height = tempTextFieldSize.y;
				deepmeditationLabelRect.x = deepmeditationScrollbarRect.xMax - (10f) - deepmeditationLabelRect.width;
				deepmeditationLabelRect.y = deepmeditationScrollbarRect.yMax + labelMeterOffset;
				
				heightOrigin = deepmeditationLabelRect.yMax; 
			}
			if (toggleInnerPeace || showMoreAlgorithmsWindow){
				innerpeaceScrollbarRect.x = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
				innerpeaceScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				innerpeaceScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
				innerpeaceScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(innerpeaceLabelContent);
				innerpeaceLabelRect.width = tempTextFieldSize.x;
				innerpeaceLabelRect.height = tempTextFieldSize.y;
				innerpeaceLabelRect.x = innerpeaceScrollbarRect.xMax - (10f) - innerpeaceLabelRect.width;
				innerpeaceLabelRect.y = innerpeaceScrollbarRect.yMax + labelMeterOffset;
				
				heightOrigin = innerpeaceLabelRect.yMax; 
			}
			if (toggleEmpathy || showMoreAlgorithmsWindow){
				empathyScrollbarRect.x = Screen.width/2f + applicationManagerScript.playerScreenRect.xMax/2f - meterWidthCoeff * Screen.width / 100f/2f + meterHorizOffset;
				empathyScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				empathyScrollbarRect.width = meterWidthCoeff * Screen.width / 100f;
				empathyScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(empathyLabelContent);
				empathyLabelRect.width = tempTextFieldSize.x;
				empathyLabelRect.height = tempTextFieldSize.y;
				empathyLabelRect.x = empathyScrollbarRect.xMax - (10f) - empathyLabelRect.width;
				empathyLabelRect.y = empathyScrollbarRect.yMax + labelMeterOffset;
				
				heightOrigin = empathyLabelRect.yMax; 
			}
			// The button is as wide as its text plus 20 and right-aligned with the bars, placed
			// below the last meter with 80% of the usual gap.
			showMoreAlgorithmsButtonStyle.fontSize = AlgorithmsLabelStyle.fontSize;
			tempTextFieldSize = showMoreAlgorithmsButtonStyle.CalcSize(moreAlgorithmsButtonContent);
			moreAlgorithmsButtonRect.x = attentionScrollbarRect.xMax - (tempTextFieldSize.x + 20);
			moreAlgorithmsButtonRect.y = heightOrigin + meterToMeterOffset * 0.8f;
			moreAlgorithmsButtonRect.width = tempTextFieldSize.x + 20;
			moreAlgorithmsButtonRect.height = tempTextFieldSize.y;
			
			// A 20-pixel triangle sits 5 pixels inside the button's right edge and 3 pixels below
			// its top.
			moreAlgorithmsTriangleButtonRect.x = moreAlgorithmsButtonRect.xMax - 20f - 5;
			moreAlgorithmsTriangleButtonRect.y = moreAlgorithmsButtonRect.y + 3;
			moreAlgorithmsTriangleButtonRect.width = 20f;
			moreAlgorithmsTriangleButtonRect.height = 20f;		
			
			// Reset labels used in "more algorithms" menu
			float yOffset = (attentionScrollbarRect.height - 20) * 0.5f;
			studyAlgHelpToggleRect = new Rect(studyfocusScrollbarRect.xMax + 2, studyfocusScrollbarRect.y + yOffset, 17, 20);
			stressAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, stressreductionScrollbarRect.y + yOffset, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			schumannAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, schumannresonanceScrollbarRect.y + yOffset, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			creativerelaxAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, creativerelaxationScrollbarRect.y + yOffset, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			deepmeditationAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, deepmeditationScrollbarRect.y + yOffset, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			innerpeaceAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, innerpeaceScrollbarRect.y + yOffset, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			empathyAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, empathyScrollbarRect.y + yOffset, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);

			updateAlgorithmBars = false;
			}
		
		// Rebuilds the Info, About and Settings tab layout and contents.
		if (updateHelpState){
			tabInfoAssociatedString = helpInfoTextFieldString;
            if (connectionStatus == connecting) {
				tabInfoAssociatedString = helpInfoTextFieldString;
            }
			
			// Outside the no-headset build, an unable-to-connect status outside MainScene prepends
			// the connection help text.
			if (connectionStatus == unableToConnect && ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.BUILD_NO_HEADSET ){
				tabInfoAssociatedString = "";
				if (Application.loadedLevelName != "MainScene"){
					tabInfoAssociatedString = helpInfoTextFieldUnconnectedString+helpInfoTextFieldString;
				}else{
					tabInfoAssociatedString = tabInfoAssociatedString + helpInfoTextFieldString;
				}
			}
			
			// When connected, both branches end with only helpInfoTextFieldString in the label.
			if (connectionStatus == connected) {
				tabInfoAssociatedString = "";
				if(mainScript.mindsetConnection.Data.dataPoorsgn > mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD) {
					tabInfoAssociatedString = "";
				}
				tabInfoAssociatedString = tabInfoAssociatedString + helpInfoTextFieldString;
			}
			
			// The label starts at the content rect's top with its wrapped text height.
			tabInfoAssociatedLabelRect = new Rect(tabInfoAssociatedContentRect.x, tabInfoAssociatedContentRect.y , tabInfoAssociatedContentRect.width, 0);
			tempHeight = MenuWithTabsTextStyle.CalcHeight(new GUIContent(tabInfoAssociatedString), tabInfoAssociatedContentRect.width);
			tabInfoAssociatedLabelRect.height = tempHeight;
			
			// Width of the current skin's vertical scrollbar plus 2, added to the locked-hover
			// rect so the mouse stays inside it over the scrollbar.
			float scrollbarWidthOffset = UnityEngine.GUI.skin.GetStyle("VerticalScrollbar").fixedWidth+2;
			turnOnOffRect.width = menuWindowRect.width/2f;
			turnOnOffRect.height = MenuWithTabsTextStyle.fontSize + 12;
			turnOnOffRect.x = menuWindowRect.x + menuWindowRect.width/2f - turnOnOffRect.width/2f;
			turnOnOffRect.y = menuWindowRect.y + 10;
			// With the on/off button present, the Info text moves below the button and the content
			// height includes both.
			if (approveConnection){
				tabInfoAssociatedLabelRect.y = turnOnOffRect.yMax + 5f;
				tabInfoAssociatedContentRect.height = tabInfoAssociatedLabelRect.height + turnOnOffRect.height + 10;
			}else{
				tabInfoAssociatedContentRect.height = turnOnOffRect.x + 10;
			}
			
			defaultButtonStyle.fontSize = MenuWithTabsTextStyle.fontSize;
			// The literal 0 is the enum's zero value. The button text offers a switch to
			// no-headset mode there and in the sample build, and in the no-headset build it offers
			// full or sample mode depending on the access type.
			if (ApplicationManager.thisBuildSelection == 0 || ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_SAMPLE){
					switchNoHeadsetText = Translation.getTr("help.info.switch_no_headset_mode");
				}
			if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET && applicationManagerScript.GetAccesType() == "Premium"){
				switchNoHeadsetText = Translation.getTr("help.info.switch_full_mode");
			}
			if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET && applicationManagerScript.GetAccesType() == "Limited"){
				switchNoHeadsetText = Translation.getTr("help.info.switch_sample_mode");
			}
			// The width is always measured on the "switch to no-headset mode" text, whichever text
			// ends up on the button.
			switchNoHeadsetRect.width = defaultButtonStyle.CalcSize(new GUIContent(Translation.getTr("help.info.switch_no_headset_mode"))).x;
			switchNoHeadsetRect.height = MenuWithTabsTextStyle.fontSize + 12;
			switchNoHeadsetRect.x = menuWindowRect.x + menuWindowRect.width / 2f - switchNoHeadsetRect.width / 2f;
			switchNoHeadsetRect.y = menuWindowRect.y + 10;

			chooseLanguageButtonContent = new GUIContent(Translation.getTr("gui.choose_language"));
			chooseLanguageButtonRect.width = defaultButtonStyle.CalcSize(chooseLanguageButtonContent).x;
			chooseLanguageButtonRect.height = MenuWithTabsTextStyle.fontSize + 12;
			chooseLanguageButtonRect.x = menuWindowRect.x + menuWindowRect.width / 2f - chooseLanguageButtonRect.width / 2f;
        	// In MainScene the language button goes under the mode switch button; elsewhere it
        	// goes under the Info text.
        	if (Application.loadedLevelName == "MainScene"){
        		chooseLanguageButtonRect.y = switchNoHeadsetRect.yMax + 10;
        	}else{
				chooseLanguageButtonRect.y = tabInfoAssociatedLabelRect.yMax + 10;
		   	}

			languageButtonHeight = MenuWithTabsTextStyle.fontSize + 10;
			chooseLanguageWindowRect.x = menuWindowRect.x; 
			chooseLanguageWindowRect.width = menuWindowRect.width; 
			chooseLanguageWindowRect.y = chooseLanguageButtonRect.yMax + 10;
			// One language button row per supported language.
			chooseLanguageWindowRect.height = languageList.Length * languageButtonHeight;
	
			infoAssociatedContentRect2.x = tabInfoAssociatedContentRect.x;
			infoAssociatedContentRect2.width = tabInfoAssociatedContentRect.width;
			// The chapter viewer takes the menu height left below the language button, less 30
			// pixels; in MainScene it moves below the language list while the list is open.
			infoAssociatedContentRect2.height = menuWindowRect.yMax - chooseLanguageButtonRect.yMax - 30;
        	if (Application.loadedLevelName == "MainScene"){
				if (chooseLanguageWindow) {
					infoAssociatedContentRect2.y = chooseLanguageWindowRect.yMax + 10;
				}else{
					infoAssociatedContentRect2.y = chooseLanguageButtonRect.yMax + 10;
				}
        	}else{
				infoAssociatedContentRect2.y = chooseLanguageButtonRect.y + 10;
            }
			// The first 150 pixels hold the chapter tabs and the rest the text. The && chain runs
			// each load only if the previous call returned true, and the empty body means the
			// condition is used only for these calls.
			int TABS_WIDTH = 150;
			if (infoAssociatedMenuWithTab2.SetRectangles(infoAssociatedContentRect2, new Rect(infoAssociatedContentRect2.x + TABS_WIDTH, infoAssociatedContentRect2.y + 2, infoAssociatedContentRect2.width - TABS_WIDTH - 1, infoAssociatedContentRect2.height - 4))
				&& infoAssociatedMenuWithTab2.LoadTabContent(tabInfoAssociatedStringName5,tabInfoAssociatedStringChap5, MenuWithTabsTextStyle, MenuWithTabsTextStyle)
				&& infoAssociatedMenuWithTab2.LoadTabContent(tabInfoAssociatedStringName0,tabInfoAssociatedStringChap0, MenuWithTabsTextStyle, MenuWithTabsTextStyle)
				&& infoAssociatedMenuWithTab2.LoadTabContent(tabInfoAssociatedStringName1,tabInfoAssociatedStringChap1, MenuWithTabsTextStyle, MenuWithTabsTextStyle)
				&& infoAssociatedMenuWithTab2.LoadTabContent(tabInfoAssociatedStringName2,tabInfoAssociatedStringChap2, MenuWithTabsTextStyle, MenuWithTabsTextStyle)
				&& infoAssociatedMenuWithTab2.LoadTabContent(tabInfoAssociatedStringName3,tabInfoAssociatedStringChap3, MenuWithTabsTextStyle, MenuWithTabsTextStyle)
				&& infoAssociatedMenuWithTab2.LoadTabContent(tabInfoAssociatedStringName4,tabInfoAssociatedStringChap4, MenuWithTabsTextStyle, MenuWithTabsTextStyle))
			{
			}

			// Extends the Info scroll content down to the viewer's bottom so all of it can be
			// scrolled into view.
			tabInfoAssociatedContentRect.yMax = infoAssociatedContentRect2.yMax;
			
			// Flipped to bottom-up y because it is tested against Input.mousePosition; it covers
			// the menu from the help button's top to the menu's bottom.
			helpLockedTooltipRect = new Rect(menuWindowRect.x, Screen.height - menuWindowRect.yMax, menuWindowRect.width + scrollbarWidthOffset, menuWindowRect.yMax - helpButtonRect.y);
			
			// About text is loaded into the HTML renderer, and the content height follows the
			// rendered rect.
			tabAboutHtmlText.LoadText(tabAboutAssociatedContentRect, tabAboutAssociatedString, MenuWithTabsTextStyle, MenuWithTabsTextStyle);
			
			tabAboutAssociatedContentRect.height = tabAboutHtmlText.GetRect().height;
			
			transparentButtonContent = new GUIContent(Translation.getTr("help.about.purchase_mwm"), "transparentButtonTooltip");
			clickHereStringIndex = tabAboutAssociatedString.IndexOf(Translation.getTr("help.about.version"));
			// Cursor positions for the start and end of the measured span in the About text, using
			// the same rect and style as the rendered text.
			wigfyLinkStartPoint = MenuWithTabsTextStyle.GetCursorPixelPosition(tabAboutAssociatedContentRect, new GUIContent(tabAboutAssociatedString), clickHereStringIndex);
			wigfyLinkEndPoint = MenuWithTabsTextStyle.GetCursorPixelPosition(tabAboutAssociatedContentRect, new GUIContent(tabAboutAssociatedString), clickHereStringIndex + clickHereStringLength);
			
			wigfyLinkStartPoint = new Vector2(tabAboutAssociatedContentRect.x, tabAboutAssociatedContentRect.yMax);
			
			// The purchase button is centered under the About text, 10 pixels below it and sized
			// to its text plus 15; it is placed only when the measured end lies right of the
			// content's left edge, otherwise the earlier rect stays.
			if (wigfyLinkEndPoint.x > wigfyLinkStartPoint.x){
				wigfyLinkRect = new Rect(tabAboutAssociatedContentRect.x + (tabAboutAssociatedContentRect.width - MenuWithTabsTextStyle.CalcSize(transparentButtonContent).x - 15) * 0.5f, wigfyLinkStartPoint.y + 10, MenuWithTabsTextStyle.CalcSize(transparentButtonContent).x + 15, MenuWithTabsTextStyle.fontSize + 8);
			}
			
			// The getting-started text goes 10 pixels below the purchase button, at its wrapped
			// height.
			aboutAssociatedContentRect2.x = tabAboutAssociatedContentRect.x;
			aboutAssociatedContentRect2.width = tabAboutAssociatedContentRect.width;
			aboutAssociatedContentRect2.height = MenuWithTabsTextStyle.CalcHeight(new GUIContent(tabAboutAssociatedString2), aboutAssociatedContentRect2.width);
			aboutAssociatedContentRect2.y = wigfyLinkRect.yMax + 10;
			tabAboutHtmlText2.LoadText(aboutAssociatedContentRect2, tabAboutAssociatedString2, MenuWithTabsTextStyle, MenuWithTabsTextStyle);
			
			startWizardButtonContent = new GUIContent(Translation.getTr("intro_wizard.start_wizard"), "");
			// The wizard button is centered 10 pixels under the getting-started text, and the
			// version label 10 pixels under the wizard button; DisplayHelpMenu moves the label up
			// when the wizard button is hidden.
			startWizardButtonRect = new Rect(tabAboutAssociatedContentRect.x + (tabAboutAssociatedContentRect.width - MenuWithTabsTextStyle.CalcSize(startWizardButtonContent).x - 15) * 0.5f, tabAboutHtmlText2.GetRect().yMax + 10, MenuWithTabsTextStyle.CalcSize(startWizardButtonContent).x + 15, MenuWithTabsTextStyle.fontSize + 8);
			
			versionLabelRect = new Rect(tabAboutAssociatedContentRect.x, startWizardButtonRect.yMax + 10, tabAboutAssociatedContentRect.width, MenuWithTabsTextStyle.fontSize + 4);
			
			// The settings list is cleared and rebuilt from the saved file on every help-state
			// update, so the new rect, translations and level all take effect.
			settingsMenu.SetRect(new Rect(menuWindowInnerRect.x,menuWindowInnerRect.y, menuWindowInnerRect.width - 20, menuWindowInnerRect.height));
			settingsMenu.ClearElements();
			settingsMenu.LoadSettings(applicationManagerScript.GetLocalCacheFolder() + "settings");
			if(Application.loadedLevelName == "MainScene")
			{
				// Each element falls back to a default when GetElementState returns -1: dolphin
				// effects, offered only in MainScene, and helix effects and GUI visibility default
				// to on (1); the two MainScene-flagged toggles default to off (0).
				settingsMenu.AddElement(Translation.getTr("help.settings.dolphin_effects"),SETTINGS_DOLPHIN_EFFECTS_ID,MenuForSettings.SettingType.TOGGLE_BUTTON,new string[]{Translation.getTr("help.settings.off"),Translation.getTr("help.settings.on")},(settingsMenu.GetElementState(SETTINGS_DOLPHIN_EFFECTS_ID) == -1)?1:settingsMenu.GetElementState(SETTINGS_DOLPHIN_EFFECTS_ID),true,true);
			}
			settingsMenu.AddElement(Translation.getTr("help.settings.helix_effects"),SETTINGS_HELIX_EFFECTS_ID,MenuForSettings.SettingType.TOGGLE_BUTTON,new string[]{Translation.getTr("help.settings.off"),Translation.getTr("help.settings.on")},(settingsMenu.GetElementState(SETTINGS_HELIX_EFFECTS_ID) == -1)?1:settingsMenu.GetElementState(SETTINGS_HELIX_EFFECTS_ID),true,true);
			bool inMainApp = (Application.loadedLevelName == "MainScene")?true:false;
			settingsMenu.AddElement(Translation.getTr("help.settings.cpt_test"),SETTINGS_CPT_TEST_ID,MenuForSettings.SettingType.TOGGLE_BUTTON,new string[]{Translation.getTr("help.settings.off"),Translation.getTr("help.settings.on")},(settingsMenu.GetElementState(SETTINGS_CPT_TEST_ID) == -1)?0:settingsMenu.GetElementState(SETTINGS_CPT_TEST_ID),inMainApp,true);
			settingsMenu.AddElement(Translation.getTr("help.settings.playback_control"),SETTINGS_PLAYBACK_CONTROL_ID,MenuForSettings.SettingType.TOGGLE_BUTTON,new string[]{Translation.getTr("help.settings.off"),Translation.getTr("help.settings.on")},(settingsMenu.GetElementState(SETTINGS_PLAYBACK_CONTROL_ID) == -1)?0:settingsMenu.GetElementState(SETTINGS_PLAYBACK_CONTROL_ID),inMainApp,true);
			settingsMenu.AddElement(Translation.getTr("help.settings.gui_visible"),SETTINGS_GUI_VISIBILITY_ID,MenuForSettings.SettingType.TOGGLE_BUTTON,new string[]{Translation.getTr("help.settings.off"),Translation.getTr("help.settings.on")},(settingsMenu.GetElementState(SETTINGS_GUI_VISIBILITY_ID) == -1)?1:settingsMenu.GetElementState(SETTINGS_GUI_VISIBILITY_ID),true,true);
			bool inPBApp = (Application.loadedLevelName == "MainScene")?true:false;
			settingsMenu.AddElement(Translation.getTr("help.settings.choose_language"),SETTINGS_CURRENT_LANGUAGE_ID,MenuForSettings.SettingType.DROPDOWN_LIST,Translation.getSupportedLanguages(),(settingsMenu.GetElementState(SETTINGS_CURRENT_LANGUAGE_ID) == -1)?Translation.getDefaultLanguageIndex():settingsMenu.GetElementState(SETTINGS_CURRENT_LANGUAGE_ID),inPBApp,true);
			// The anti-aliasing option index is the base-2 log of the current sample count, cast
			// to int: 2 samples give index 1, the "2" entry, and 0 gives "off".
			// settingsChangedEvent maps an index back with 2 to that power, so index 3 gives 8.
			int antiAliasingIndex = (QualitySettings.antiAliasing == 0)?0:(int)Math.Log(QualitySettings.antiAliasing,2);
			settingsMenu.AddElement(Translation.getTr("help.settings.antialiasing"),SETTINGS_ALIASING_ID,MenuForSettings.SettingType.DROPDOWN_LIST,new string[]{Translation.getTr("help.settings.off"),"2","4","8"},(settingsMenu.GetElementState(SETTINGS_ALIASING_ID) == -1)?antiAliasingIndex:settingsMenu.GetElementState(SETTINGS_ALIASING_ID),true,true);
			// Applying pushes each state through settingsChangedEvent; saving then writes the
			// resolved defaults back to the file.
			settingsMenu.ApplySettings();
			settingsMenu.SaveSettings();
				
			updateHelpState = false;
		}
		
		// Picks the disconnect button's texture, label and tooltip from the connection status,
		// then sizes the tooltip and label around the button.
		if (updateDisconnectState){
			// Any status numerically at or above connected counts as connected here.
			if (connectionStatus >= connected){
				disconnectLabelContent.text = "Disconnect";
				disconnectButtonStyle.normal.background = connectedTexture;
				disconnectButtonStyle.hover.background = connectedTexture;
				disconnectButtonStyle.active.background = connectedTexture;
				disconnectButtonContent.text = "Connected\nClick to disconnect";
				disconnectButtonContent.tooltip = "Connected\nClick to disconnect";
			}
			if (connectionStatus == connecting) {
				disconnectLabelContent.text = "Connecting";
				disconnectButtonStyle.normal.background = connectingTexture;
				disconnectButtonStyle.hover.background = connectingTexture;
				disconnectButtonStyle.active.background = connectingTexture;
				disconnectButtonContent.text = "Connecting...";
				disconnectButtonContent.tooltip = "Connecting...";
			}
			if (connectionStatus == disconnected) {
				disconnectLabelContent.text = "Reconnect";
				disconnectButtonStyle.normal.background = unconnectedTexture;
				disconnectButtonStyle.hover.background = unconnectedTexture;
				disconnectButtonStyle.active.background = unconnectedTexture;
				disconnectButtonContent.text = "Disconnected\nClick to reconnect";
				disconnectButtonContent.tooltip = "Disconnected\nClick to reconnect";
			}	
			if (connectionStatus == unableToConnect) {
				disconnectLabelContent.text = "Connect";
				disconnectButtonStyle.normal.background = unconnectedTexture;
				disconnectButtonStyle.hover.background = unconnectedTexture;
				disconnectButtonStyle.active.background = unconnectedTexture;
				disconnectButtonContent.text = "Unable to connect\nClick to try connecting";
				disconnectButtonContent.tooltip = "Unable to connect\nClick to try connecting";
			}

			// The tooltip rect is measured on the message, then the button text is cleared so the
			// button draws only its texture while the tooltip keeps the message.
			tempTextFieldSize = DisconnectTooltipStyle.CalcSize(disconnectButtonContent);
			disconnectTextFieldRect.width = tempTextFieldSize.x;
			disconnectTextFieldRect.height = tempTextFieldSize.y;
			disconnectTextFieldRect.x = disconnectButtonRect.x;
			disconnectTextFieldRect.y = disconnectButtonRect.yMax + 10;
			disconnectButtonContent.text = "";

			tempTextFieldSize = DisconnectLabelStyle.CalcSize(disconnectLabelContent);
			disconnectLabelRect.width = tempTextFieldSize.x;
			disconnectLabelRect.height = tempTextFieldSize.y;
			disconnectLabelRect.x = disconnectButtonRect.x + disconnectButtonRect.width/2 - disconnectLabelRect.width/2;
			disconnectLabelRect.y = disconnectButtonRect.yMin - 10;
			
			updateDisconnectState = false;
		}
		
		// Green or red by signal quality, then white whenever not connected.
		if(updatePoorSignalState) {
			if (goodSignal){
				poorSignalButtonStyle.normal.background = poorSignalGreenTexture;
				poorSignalButtonStyle.hover.background = poorSignalGreenTexture;
				poorSignalButtonStyle.active.background = poorSignalGreenTexture;
				poorSignalButtonContent.text = Translation.getTr("gui.signal_ok");
				poorSignalButtonContent.tooltip = Translation.getTr("gui.signal_ok");
			}
			if (!goodSignal){
				poorSignalButtonStyle.normal.background = poorSignalRedTexture;
				poorSignalButtonStyle.hover.background = poorSignalRedTexture;
				poorSignalButtonStyle.active.background = poorSignalRedTexture;
				poorSignalButtonContent.text = Translation.getTr("gui.signal_poor");
				poorSignalButtonContent.tooltip = Translation.getTr("gui.signal_poor");
			}
			// Checked last so that a missing connection overrides the green or red chosen above.
			if (connectionStatus != connected){
				poorSignalButtonStyle.normal.background = poorSignalWhiteTexture;
				poorSignalButtonStyle.hover.background = poorSignalWhiteTexture;
				poorSignalButtonStyle.active.background = poorSignalWhiteTexture;
				poorSignalButtonContent.text = Translation.getTr("gui.signal_no");
				poorSignalButtonContent.tooltip = Translation.getTr("gui.signal_no");
			}
			
			// The vertical position includes the label height from an earlier call, because the
			// label is measured further down.
			poorSignalButtonRect = new Rect(5.5f  * Screen.width / 100, WujitechLogoTextFieldRect.yMax + poorSignalLabelRect.height, (7.00f) * Screen.width / 100, (7.00f) * Screen.width / 100);
			
			tempTextFieldSize = PoorSignalTooltipStyle.CalcSize(poorSignalButtonContent);
			poorSignalTextFieldRect.width = tempTextFieldSize.x;
			poorSignalTextFieldRect.height = tempTextFieldSize.y;
			poorSignalTextFieldRect.x = poorSignalButtonRect.x;
			poorSignalTextFieldRect.y = poorSignalButtonRect.yMax + 10;
			poorSignalButtonContent.text = "";
			
			poorSignalLabelContent.text = Translation.getTr("gui.signal_strength");
			tempTextFieldSize = PoorSignalLabelStyle.CalcSize(poorSignalLabelContent);
			poorSignalLabelRect.width = tempTextFieldSize.x;
			poorSignalLabelRect.height = tempTextFieldSize.y;
			poorSignalLabelRect.x = poorSignalButtonRect.x + poorSignalButtonRect.width/2 - poorSignalLabelRect.width/2;
			// The label is centered over the button, overlapping its top by 10 pixels.
			poorSignalLabelRect.y = poorSignalButtonRect.yMin - poorSignalLabelRect.height + 10;
			
			updatePoorSignalState = false;
		}

		// Chooses the status icon: the animation runs while the signal is poor or connecting, and
		// fixed textures show for good signal, disconnected and unable to connect.
		if(updateNeuroSkyHeadset) {
			// Good signal stops the animation before setting the connected texture, so a late
			// frame can't overwrite it in OnGUI.
			if (goodSignal){
				Stop();
				NeuroSkyHeadsetStyle.normal.background = NeuroSkyConnectedTexture;
				NeuroSkyHeadsetStyle.hover.background = NeuroSkyConnectedTexture;
				NeuroSkyHeadsetStyle.active.background = NeuroSkyConnectedTexture;
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.signal_ok");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.signal_ok");
			}
			if (!goodSignal){
				Play();	
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.signal_poor");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.signal_poor");
			}
			
			// Connecting comes after the signal checks, so its text replaces the poor-signal text.
			if (connectionStatus == connecting) {
				Play();			
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.connecting");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.connecting");
			}
			// Disconnected and unable-to-connect come last; each stops the animation and sets the
			// not-connected texture.
			if (connectionStatus == disconnected) {
				Stop();
				NeuroSkyHeadsetStyle.normal.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetStyle.hover.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetStyle.active.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.disconnected");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.disconnected");			
			}	
			if (connectionStatus == unableToConnect) {
				Stop();	
				NeuroSkyHeadsetStyle.normal.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetStyle.hover.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetStyle.active.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.unable_to_connect");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.unable_to_connect");			
			}
			
			// The icon uses the same square as the signal button, below the logo caption; its
			// label height comes from an earlier call.
			NeuroSkyHeadsetRect = new Rect(5.5f  * Screen.width / 100, WujitechLogoTextFieldRect.yMax + NeuroSkyHeadsetLabelRect.height, (7.00f) * Screen.width / 100, (7.00f) * Screen.width / 100);
			
			tempTextFieldSize = NeuroSkyHeadsetTooltipStyle.CalcSize(NeuroSkyHeadsetContent);
			NeuroSkyHeadsetTooltipRect.width = tempTextFieldSize.x;
			NeuroSkyHeadsetTooltipRect.height = tempTextFieldSize.y;
			NeuroSkyHeadsetTooltipRect.x = NeuroSkyHeadsetRect.x;
			NeuroSkyHeadsetTooltipRect.y = NeuroSkyHeadsetRect.yMax + 10;
			NeuroSkyHeadsetContent.text = "";
			
			NeuroSkyHeadsetLabelContent.text = Translation.getTr("gui.signal_status");
			// The label text is chosen by comparing the tooltip with the translated strings set
			// above: good signal, then poor or connecting, else the generic status text.
			if (NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.signal_ok")){
				NeuroSkyHeadsetLabelContent.text = Translation.getTr("gui.signal_brain_connected");
			}
			if (NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.signal_poor") || NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.connecting")){
					NeuroSkyHeadsetLabelContent.text = Translation.getTr("gui.signal_waiting_brain");
			}
			tempTextFieldSize = NeuroSkyHeadsetLabelStyle.CalcSize(NeuroSkyHeadsetLabelContent);
			NeuroSkyHeadsetLabelRect.width = tempTextFieldSize.x;
			NeuroSkyHeadsetLabelRect.height = tempTextFieldSize.y;
			NeuroSkyHeadsetLabelRect.x = NeuroSkyHeadsetRect.x + NeuroSkyHeadsetRect.width/2 - NeuroSkyHeadsetLabelRect.width/2;
			NeuroSkyHeadsetLabelRect.y = NeuroSkyHeadsetRect.yMin - NeuroSkyHeadsetLabelRect.height + 10;
			
			updateNeuroSkyHeadset = false;
		}
		
		// In MainScene a hidden GUI pulls depth to the front, and the menu logo is drawn whether
		// or not the GUI is visible.
		if (Application.loadedLevelName == "MainScene"){
			if (!isGUIVisible){
				guiDepth = 0;
			}
			GUI.Label(menuLogoRect, "", MainMenuLogoStyle);
		}

		if (isGUIVisible){
            // A click asks the frame manager to leave fullscreen and open the external page.
            if (GUI.Button(WujitechLogoRect, WujitechLogoContent, ObleroTechLogoButtonStyle)) {
				frameManagerScript.RequestWindowedAndOpenURL("https://vendor-homepage.example");
            }
            			
			GUI.Label(new Rect(mainScript.ScreenWidth/2 - 400, mainScript.ScreenHeight - 30, 800, 30), Translation.getTr("gui.copyright"), ObleroTechCopyrightStyle);
			
			//update toys info here
			if(toysAreDisplayed){ 
				// Each label shows its formatted percentage above a translated band name, for toys
				// 0 to 4.
				LabelPercentageContent1.text = percentageDataString[0] + "\n"+ Translation.getTr("algorithm_name.delta");
				LabelPercentageContent2.text = percentageDataString[1] + "\n"+ Translation.getTr("algorithm_name.theta");
				LabelPercentageContent3.text = percentageDataString[2] + "\n"+ Translation.getTr("algorithm_name.alpha");
				LabelPercentageContent4.text = percentageDataString[3] + "\n"+ Translation.getTr("algorithm_name.beta");
				LabelPercentageContent5.text = percentageDataString[4] + "\n"+ Translation.getTr("algorithm_name.gamma");
				
				GUI.Label(LabelPercentageRect1, LabelPercentageContent1.text, LabelPercentageStyle);
				GUI.Label(LabelPercentageRect2, LabelPercentageContent2.text, LabelPercentageStyle);
				GUI.Label(LabelPercentageRect3, LabelPercentageContent3.text, LabelPercentageStyle);
				GUI.Label(LabelPercentageRect4, LabelPercentageContent4.text, LabelPercentageStyle);
				GUI.Label(LabelPercentageRect5, LabelPercentageContent5.text, LabelPercentageStyle);
		
				// The "#.0" format drops a leading zero: 0 shows ".0", 3.14 shows "3.1".
				GUI.Label(LabelTimeRect1, timeSustained[0].ToString("#.0") , LabelPercentageStyle);
				GUI.Label(LabelTimeRect2, timeSustained[1].ToString("#.0"), LabelPercentageStyle);
				GUI.Label(LabelTimeRect3, timeSustained[2].ToString("#.0"), LabelPercentageStyle);
				GUI.Label(LabelTimeRect4, timeSustained[3].ToString("#.0"), LabelPercentageStyle);
				GUI.Label(LabelTimeRect5, timeSustained[4].ToString("#.0"), LabelPercentageStyle);
			}
		    // Brings this GUI to the front outside RecordManually while no intro wizard is live
		    // and the splash isn't force-skipped.
		    if (Application.loadedLevelName!="RecordManually" && !IntroWizard.live && !LoadNextLevel.forceNoSplashScreenGUIDisplay){
				GUI.depth = 0;
			}
			// The click result is ignored; hovering sets GUI.tooltip to the help key, which opens
			// the menu.
			GUI.Button(helpButtonRect, helpButtonContent, helpButtonStyle);
			GUI.Label(helpLabelRect, helpLabelContent, HelpLabelStyle);
			
			if (approveConnection){
				// The worker thread only picks gifFrame; the texture is assigned here, on the main
				// thread, to the style shared with the status button.
				if (gifPlaying){
					// the style is set here, where it is drawn: the thread only picks the frame
					gifGUIStyle.normal.background = gifFrames[gifFrame];
					gifGUIStyle.hover.background = gifFrames[gifFrame];
					gifGUIStyle.active.background = gifFrames[gifFrame];
				}
				// A click reconnects only when not already connecting and the tooltip reports
				// disconnected or unable to connect.
				if (GUI.Button(NeuroSkyHeadsetRect, NeuroSkyHeadsetContent, NeuroSkyHeadsetStyle)) {
                	if (connectionStatus != connecting && (NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.disconnected") || NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.unable_to_connect")) ) {    
						mainScript.CreateMindsetThread();
                  		Debug.Log("try to create a new thread");
                	}
            	}
				GUI.Label(NeuroSkyHeadsetLabelRect, NeuroSkyHeadsetLabelContent, NeuroSkyHeadsetLabelStyle);
			}


			// Disabled scrollbars act as read-only meters the user can't drag.
			GUI.enabled = false;

			// The value is fixed at the right end and the thumb size is the reading plus 0.7, so
			// the thumb grows leftward from the right with the reading, and the 0.7 keeps a sliver
			// showing at zero.
			GUI.HorizontalScrollbar(attentionScrollbarRect, 100.0f, dataAttention + 0.7f, 0.0f, 100.0f);
			GUI.HorizontalScrollbar(joyScrollbarRect, 100.0f, dataJoy + 0.7f, 0.0f, 100.0f);
			GUI.HorizontalScrollbar(meditationScrollbarRect, 100.0f, dataMeditation + 0.7f, 0.0f, 100.0f);
			//additional alg
			if (toggleStudy || showMoreAlgorithmsWindow){
				// Extra readings use a 0..1 range, so the matching minimum size is 0.007.
				GUI.HorizontalScrollbar(studyfocusScrollbarRect, 1.0f, dataAdditional[0] + 0.007f, 0.0f, 1.0f);//additional algorithms' data is in [0.0f, 1.0f]
			}
			if (toggleStress || showMoreAlgorithmsWindow){
				GUI.HorizontalScrollbar(stressreductionScrollbarRect, 1.0f, dataAdditional[1] + 0.007f, 0.0f, 1.0f);//additional algorithms' data is in [0.0f, 1.0f]
			}
			if (toggleSchumann || showMoreAlgorithmsWindow){
				GUI.HorizontalScrollbar(schumannresonanceScrollbarRect, 1.0f, dataAdditional[2] + 0.007f, 0.0f, 1.0f);//additional algorithms' data is in [0.0f, 1.0f]
			}
			if (toggleCreative || showMoreAlgorithmsWindow){
				GUI.HorizontalScrollbar(creativerelaxationScrollbarRect, 1.0f, dataAdditional[3] + 0.007f, 0.0f, 1.0f);//additional algorithms' data is in [0.0f, 1.0f]
			}
			if (toggleDeepMeditation || showMoreAlgorithmsWindow){
				GUI.HorizontalScrollbar(deepmeditationScrollbarRect, 1.0f, dataAdditional[4] + 0.007f, 0.0f, 1.0f);//additional algorithms' data is in [0.0f, 1.0f]
			}
			if (toggleInnerPeace || showMoreAlgorithmsWindow){
				GUI.HorizontalScrollbar(innerpeaceScrollbarRect, 100.0f, dataInnerPeace + 0.7f, 0.0f, 100.0f);
			}
			if (toggleEmpathy || showMoreAlgorithmsWindow){
				GUI.HorizontalScrollbar(empathyScrollbarRect, 100.0f, dataEmpathy + 0.7f, 0.0f, 100.0f);
			}

			GUI.enabled = true;
			
			// Labels are drawn after re-enabling the GUI so they don't get the disabled look.
			GUI.Label(attentionLabelRect, attentionLabelContent, AlgorithmsLabelStyle);
			GUI.Label(joyLabelRect, joyLabelContent, AlgorithmsLabelStyle);
			GUI.Label(meditationLabelRect, meditationLabelContent, AlgorithmsLabelStyle);
			if (toggleStudy || showMoreAlgorithmsWindow){
				GUI.Label(studyfocusLabelRect, studyfocusLabelContent, AlgorithmsLabelStyle);
			}
			if (toggleStress || showMoreAlgorithmsWindow){
				GUI.Label(stressreductionLabelRect, stressreductionLabelContent, AlgorithmsLabelStyle);
			}
			if (toggleSchumann || showMoreAlgorithmsWindow){	
				GUI.Label(schumannresonanceLabelRect, schumannresonanceLabelContent, AlgorithmsLabelStyle);
			}
			if (toggleCreative || showMoreAlgorithmsWindow){
				GUI.Label(creativerelaxationLabelRect, creativerelaxationLabelContent, AlgorithmsLabelStyle);
			}
			if (toggleDeepMeditation || showMoreAlgorithmsWindow){
				GUI.Label(deepmeditationLabelRect, deepmeditationLabelContent, AlgorithmsLabelStyle);
			}
			if (toggleInnerPeace || showMoreAlgorithmsWindow){
				GUI.Label(innerpeaceLabelRect, innerpeaceLabelContent, AlgorithmsLabelStyle);
			}
			if (toggleEmpathy || showMoreAlgorithmsWindow){
				GUI.Label(empathyLabelRect, empathyLabelContent, AlgorithmsLabelStyle);
			}
			
			// Toggles the selection window; on closing, extra meters count as shown only if at
			// least one is selected, and the bars are flagged for re-layout either way.
			if (GUI.Button(moreAlgorithmsButtonRect, moreAlgorithmsButtonContent, showMoreAlgorithmsButtonStyle)){
				showMoreAlgorithmsWindow = !showMoreAlgorithmsWindow;
				if (showMoreAlgorithmsWindow){
					moreAlgorithmsButtonContent.text = Translation.getTr("general.ok");
					triangleTexture = applicationManagerScript.triangleButtonTextureUp;
				}else{
					moreAlgorithmsButtonContent.text = Translation.getTr("gui.more_choices");
					triangleTexture = applicationManagerScript.triangleButtonTextureDown;
					if (toggleStudy || toggleStress || toggleSchumann || toggleCreative || toggleDeepMeditation || toggleInnerPeace || toggleEmpathy){
						showAdditionalAlgorithms = true;
					}else{
						showAdditionalAlgorithms = false;
					}
				}
				//force updating of algorithm bars
				updateAlgorithmBars = true;
				
			}
			GUI.Label(moreAlgorithmsTriangleButtonRect, triangleTexture);
			
			// Toggle states become the saved selection on the next resolution pass or explicit
			// save; while the window is open, showAdditionalAlgorithms stays true.
			if (showMoreAlgorithmsWindow){
				toggleStudy = GUI.Toggle(studyAlgHelpToggleRect, toggleStudy, "", moreAlgorithmsToggleStyle);
				toggleStress = GUI.Toggle(stressAlgHelpToggleRect, toggleStress, "", moreAlgorithmsToggleStyle);
				toggleSchumann = GUI.Toggle(schumannAlgHelpToggleRect, toggleSchumann, "", moreAlgorithmsToggleStyle);
				toggleCreative = GUI.Toggle(creativerelaxAlgHelpToggleRect, toggleCreative, "", moreAlgorithmsToggleStyle);
				toggleDeepMeditation = GUI.Toggle(deepmeditationAlgHelpToggleRect, toggleDeepMeditation, "", moreAlgorithmsToggleStyle);
				toggleInnerPeace = GUI.Toggle(innerpeaceAlgHelpToggleRect, toggleInnerPeace, "", moreAlgorithmsToggleStyle);
				toggleEmpathy = GUI.Toggle(empathyAlgHelpToggleRect, toggleEmpathy, "", moreAlgorithmsToggleStyle);
				showAdditionalAlgorithms = true;
			}
	
			// The logo caption appears while the logo is hovered, because its tooltip equals its
			// measured text.
			if (GUI.tooltip == WujitechLogoContent.tooltip){
            	GUI.Label(WujitechLogoTextFieldRect, GUI.tooltip, WujitechLogoTooltipStyle);
			}
            
			// The help menu is drawn before the status tooltip, so that tooltip appears over the
			// menu.
			DisplayHelpMenu();
			if (GUI.tooltip == NeuroSkyHeadsetContent.tooltip){
				GUI.Label(NeuroSkyHeadsetTooltipRect, GUI.tooltip, NeuroSkyHeadsetTooltipStyle);
			}
        } else {
        	// With the GUI hidden, the help button appears only while the mouse is over its spot,
        	// with y flipped against the camera's pixel height, or while the menu is locked open.
        	if (new Rect(helpButtonRect.x, Camera.main.pixelHeight - helpButtonRect.yMax, helpButtonRect.width, helpButtonRect.height).Contains(Input.mousePosition) || helpTooltipLocked){
				GUI.Button(helpButtonRect, helpButtonContent, helpButtonStyle);
			}
        	DisplayHelpMenu();
        }


		// Any tooltip, or a cursor-change request, brings the GUI forward and draws the custom
		// cursor centered on the mouse, resetting the counter to 10. Without one, the counter
		// falls by one per call, and at 1 the system cursor and the back depth return.
		if ((GUI.tooltip.Length > 0 || requestedCursorChange) && !IntroWizard.live){
			guiDepth = 0;
			requestedCursorChange = false;
			alternativeCursorcount ++;
			if (alternativeCursorcount >= 1) {
				Screen.showCursor = false;
				GUI.Label(new Rect(Input.mousePosition.x -20, Camera.main.pixelHeight - Input.mousePosition.y - 20, 40, 40), alternativeCursor);
				alternativeCursorcount = 10;
			}
		}else {
			alternativeCursorcount -= 1;
			if (alternativeCursorcount <= 1) {
				guiDepth = -1;
				Screen.showCursor = true;
				alternativeCursorcount = 1;
			}
		}
		// An open help menu keeps this GUI in front unless the intro wizard is live.
		if (GUI.tooltip == helpButtonContent.tooltip || helpTooltipLocked){
			if (!IntroWizard.live){
				guiDepth = 0;
			}
		}
		if (Application.loadedLevelName == "MainScene" && !isGUIVisible){
			guiDepth = 0;
		}
				
		// The splash runs only in MainScene with no user id, until alpha falls to -0.1, and never
		// in forced no-splash mode.
		if (Application.loadedLevelName == "MainScene" && applicationManagerScript.userID.Length == 0 && alpha > -0.1f && !LoadNextLevel.forceNoSplashScreenGUIDisplay){
			// Near the end of the fade-out the depth is pushed back so other GUI can show through.
			if (fadeOut && alpha < 0.1f){
				guiDepth = 3;
			}else{
				GUI.depth = 0;
			}
			float logoWidthReal = 2048f;
			float logoHeightReal = 1200f;
			float forceScaleLower = 1500f;
			bool fullBlack = true;
			// Screens narrower than 1500 scale the logo by width/1500: at 1280 it becomes 1747.6
			// by 1024.
			if (Screen.width < forceScaleLower){
				logoWidthReal = logoWidthReal * Screen.width / forceScaleLower;
				logoHeightReal = logoHeightReal * Screen.width / forceScaleLower;
			}
			// During the fade-out only the white bands above and below the logo fade; before it,
			// the whole screen is covered.
			if (fadeOut){
				GUI.color = new Color(1, 1, 1, alpha);
				if (fullBlack){
					GUI.DrawTexture(new Rect(0, 0, Screen.width, 0.5f * (Screen.height - logoHeightReal)), whiteTexture,ScaleMode.ScaleAndCrop, false, 0.0F);
					GUI.DrawTexture(new Rect(0, 0.5f * (Screen.height + logoHeightReal), Screen.width, 0.5f * (Screen.height - logoHeightReal)), whiteTexture,ScaleMode.ScaleAndCrop, false, 0.0F);
				}
			}else{
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTexture,ScaleMode.ScaleAndCrop, false, 0.0F);
			}

			// The logo is drawn centered at its scaled size with the current alpha.
			GUI.color = new Color(1, 1, 1, alpha);
			if (fullBlack){
				GUI.DrawTexture(new Rect(Screen.width /2 - logoWidthReal /2, Screen.height/2 - logoHeightReal/2, logoWidthReal,logoHeightReal), splashScreenTexture, ScaleMode.ScaleAndCrop, false, 0.0F);
			}else{
				GUI.DrawTexture(new Rect(0, 0.5f * (Screen.height - logoHeightReal), logoWidthReal,logoHeightReal), splashScreenTexture, ScaleMode.ScaleToFit, false, 0.0F);
			}

        }else {
			// Outside the splash, the fade is pinned finished and input is re-enabled on every
			// call.
			alpha = -0.2f;
			fadeIn = false;
			fadeOut = false;
			applicationManagerScript.logoEffectDone = true;
			applicationManagerScript.EnableInput(true);
		}
	}// end - OnGUI
	
	/// <summary>
	/// Window callback that only draws the help menu.
	/// </summary>
	void DoMyWindow_(int id) {
		DisplayHelpMenu();
	}	

	/// <summary>
	/// Draws the help menu while the help button is hovered or the menu is locked: four tabs, the
	/// selected tab's content, and the lock update based on the mouse position.
	/// </summary>
	private void DisplayHelpMenu() {
		if (GUI.tooltip == helpButtonContent.tooltip || helpTooltipLocked) {
			// The background label is drawn twice, so the style's background is layered twice.
			GUI.Label(menuWindowRect, "", menuWindowStyle);
			GUI.Label(menuWindowRect, "", menuWindowStyle);
			// Each tab is a button that handles the click, followed by a label on the same rect
			// that draws the text in the style for the new state; a click selects exactly one tab.
			if(GUI.Button(tabInfoRect, tabInfoContent, getTabStyle(tabInfoSelected))){
				tabInfoSelected = true;
				tabControlsSelected = false;
				tabSettingsSelected = false;
				tabAboutSelected = false;
			}
			GUI.Label(tabInfoRect, tabInfoContent, getTabStyle(tabInfoSelected));
			if(GUI.Button(tabControlsRect, tabControlsContent, getTabStyle(tabControlsSelected))){
				tabInfoSelected = false;
				tabControlsSelected = true;
				tabSettingsSelected = false;
				tabAboutSelected = false;
			}			
			GUI.Label(tabControlsRect, tabControlsContent, getTabStyle(tabControlsSelected));
			if(GUI.Button(tabSettingsRect, tabSettingsContent,getTabStyle(tabSettingsSelected))){
				tabInfoSelected = false;
				tabControlsSelected = false;
				tabSettingsSelected = true;
				tabAboutSelected = false;
			}
			GUI.Label(tabSettingsRect, tabSettingsContent,getTabStyle(tabSettingsSelected));
			if(GUI.Button(tabAboutRect, tabAboutContent, getTabStyle(tabAboutSelected))){
				tabInfoSelected = false;
				tabControlsSelected = false;
				tabSettingsSelected = false;
				tabAboutSelected = true;
			}
			GUI.Label(tabAboutRect, tabAboutContent, getTabStyle(tabAboutSelected));
			
			// Called every draw so a tab clicked in this call gets its extra height straight away.
			resizeTabsHeights(tabInfoSelected, tabControlsSelected, tabSettingsSelected, tabAboutSelected);
					 
			if (tabInfoSelected){
				// The three scrolling tabs share one scroll position, so switching tabs keeps the
				// offset.
				scrollPosition = GUI.BeginScrollView(menuWindowInnerRect, scrollPosition, tabInfoAssociatedContentRect);
				GUI.Label(tabInfoAssociatedLabelRect, tabInfoAssociatedString, MenuWithTabsTextStyle);
				if (approveConnection){
					// The on/off button flips displayTextMessages and shows the text for the next
					// action.
					if (GUI.Button(turnOnOffRect, turnOnOffText, defaultButtonStyle)){
						if (displayTextMessages){
							displayTextMessages = false;
							turnOnOffText = Translation.getTr("gui.text_display_on");
						}else{
							displayTextMessages = true;
							turnOnOffText = Translation.getTr("gui.text_display_off");
						}
					}
				}
				// The && chain draws the mode switch button only in MainScene for a logged-in
				// Premium user; it moves from the zero build to no-headset mode, and from
				// no-headset mode to the full build.
				if(Application.loadedLevelName == "MainScene" && applicationManagerScript.GetUserName().Length > 0 && applicationManagerScript.GetAccesType() == "Premium" &&  GUI.Button(switchNoHeadsetRect, switchNoHeadsetText, defaultButtonStyle)){
						if (ApplicationManager.thisBuildSelection == 0){
							ApplicationManager.thisBuildSelection = ApplicationManager.BuildSelection.BUILD_NO_HEADSET;
							switchNoHeadsetText = Translation.getTr("help.info.switch_full_mode");
							applicationManagerScript.UpdateBuildSelectionHUD();
						}else{
							if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET){
								ApplicationManager.thisBuildSelection = ApplicationManager.BuildSelection.BUILD_FULL;
								switchNoHeadsetText = Translation.getTr("help.info.switch_no_headset_mode");
								applicationManagerScript.UpdateBuildSelectionHUD();
							}
						}
					}
				if(chooseLanguageWindow)
				{
					// Language buttons are stacked one row height apart, inset 10% plus 5 pixels
					// and 80% of the menu width minus 10 wide; a 30-pixel check mark sits 10
					// pixels inside the right end of the current language's button.
					int counter = 0;
					foreach(string language in languageList)
					{
						Vector2 buttonTempSize = GUI.skin.GetStyle("Button").CalcSize(new GUIContent(language));
						buttonTempSize.x = menuWindowRect.width * 0.8f - 10;
						Rect buttonRect = new Rect(chooseLanguageWindowRect.x + 5 + (0.1f * chooseLanguageWindowRect.width), chooseLanguageWindowRect.y + counter*languageButtonHeight , buttonTempSize.x, languageButtonHeight );
						if(GUI.Button(buttonRect,language,defaultButtonStyle))
						{
							applicationManagerScript.switchToLanguage(language);
						}
						//In this looping language button rendering loop a new rendering is done to render green mark ontop of the current language, this is on purpose do not optomize this loop
						if(Translation.isCurrentLanguage(language))
						{
							GUI.Label(new Rect(buttonRect.xMax - 30 -10, buttonRect.y + 0.5f * (buttonRect.height - 30), 30, 30),selectedSignTexture);
						}
						counter++;
					}
				}

                // The chapter viewer is drawn inside the Info scroll view, so it scrolls with the
                // rest of the tab.
                infoAssociatedMenuWithTab2.Display();
				GUI.EndScrollView();
			}

			if (tabControlsSelected){
				scrollPosition = GUI.BeginScrollView(menuWindowInnerRect, scrollPosition, tabControlsAssociatedContentRect);
				GUI.Label(tabControlsAssociatedContentRect, tabControlsAssociatedString, MenuWithTabsTextStyle);
				GUI.EndScrollView();
			}

			// The settings menu draws itself at the rect set in OnGUI, outside any scroll view
			// here.
			if (tabSettingsSelected){
				settingsMenu.Display();
			}
			
			if (tabAboutSelected){
				// The About tab draws the rendered text and the purchase button, then either the
				// getting-started text with the wizard button or the text alone, and the version
				// label last.
				scrollPosition = GUI.BeginScrollView(menuWindowInnerRect, scrollPosition, tabAboutAssociatedContentRect);
				tabAboutHtmlText.Display();
				transparentButtonStyle.fontSize = MenuWithTabsTextStyle.fontSize;
				if (GUI.Button(wigfyLinkRect, transparentButtonContent, defaultButtonStyle)){
					frameManagerScript.RequestWindowedAndOpenURL(ApplicationManager.BUY_LINK_MWM);
				}
				// The wizard button is offered only in MainScene with no user id and no live
				// wizard; the content bottom is moved to fit the version label in both branches.
				if(Application.loadedLevelName == "MainScene" && !IntroWizard.live && applicationManagerScript.userID.Length == 0){
					versionLabelRect.y = startWizardButtonRect.yMax + 10;
					tabAboutAssociatedContentRect.yMax = versionLabelRect.yMax + 5;
					tabAboutHtmlText2.Display();
					if (GUI.Button(startWizardButtonRect, startWizardButtonContent, defaultButtonStyle)){
						RestartIntroWizard();	
					}
				}else{
					versionLabelRect.y = tabAboutHtmlText2.GetRect().yMax + 5;
					tabAboutAssociatedContentRect.yMax = versionLabelRect.yMax + 5;
					tabAboutHtmlText2.Display();
				}
				GUI.Label(versionLabelRect, versionString, MenuWithTabsTextStyle);
				GUI.EndScrollView();
			}
			// The mouse position is bottom-up, which matches the flipped rect; once the pointer
			// leaves that area the lock drops, and the menu closes unless the help button is
			// hovered.
			if (helpLockedTooltipRect.Contains(Input.mousePosition)){
				helpTooltipLocked = true;
			}else{
				helpTooltipLocked = false;
			}
		}
		
	}
	
	/// <summary>
	/// Splash timeline after SplashScreenPlay: the fade-in lasts 4 s, the logo holds for 2 s, then
	/// the fade-out starts and the meter selection loads, and 7 s later the sound is stopped.
	/// </summary>
	IEnumerator GoNext() {
        yield return new WaitForSeconds(fadeInTime);
		fadeIn = false;
        yield return new WaitForSeconds(standStillTime);
		fadeOut = true;
		LoadSelectedAdditionalAlgorithms();
		yield return new WaitForSeconds(soundExtraPlayTime);
		soundFadeOut = true;
    }
	
	/// <summary>
	/// Resets every fade value before starting the timeline, so a replay after a pause starts from
	/// black with the same delay.
	/// </summary>
	public void SplashScreenPlay(){
		fadeIn = true;
		fadeOut = false;
		localTime = -0.75f;
		alpha = 0;
		factor = 0;
		StartCoroutine (GoNext());
	}
	
	/// <summary>
	/// Picks the selected or unselected tab style.
	/// </summary>
	private GUIStyle getTabStyle(bool _selected){
		if (_selected){
			return tabSelectedStyle;
		}
		return tabUnselectedStyle;
	}
	
	/// <summary>
	/// The selected tab is one pixel taller than menuTabHeight and the others one pixel shorter:
	/// with 54 the selected tab is 55 and the rest 53.
	/// </summary>
	private void resizeTabsHeights(bool _infoTab, bool _controlsTab, bool _settingsTab, bool _aboutTab){
		if (_infoTab){
			tabInfoRect.height = menuTabHeight + 1;
		}else{
			tabInfoRect.height = menuTabHeight - 1;
		}
		
		if (_controlsTab){
			tabControlsRect.height = menuTabHeight + 1;
		}else{
			tabControlsRect.height = menuTabHeight - 1;
		}
		
		if (_settingsTab){
			tabSettingsRect.height = menuTabHeight + 1;
		}else{
			tabSettingsRect.height = menuTabHeight - 1;
		}
		
		if (_aboutTab){
			tabAboutRect.height = menuTabHeight + 1;
		}else{
			tabAboutRect.height = menuTabHeight - 1;
		}
	}
	
	/// <summary>
	/// Starts a worker only when none exists; the empty while loop after Start spins until the
	/// thread reports alive. A second call while playing changes nothing.
	/// </summary>
	private void Play() {
		gifPlaying = true;
		if (gifThread == null) {
			gifThread = new Thread(new ThreadStart(FrameRate));
			gifThread.Start();
		    while (!gifThread.IsAlive);
		}
	}
	
	/// <summary>
	/// Clearing gifThread makes the running worker fail its identity check and leave its loop
	/// within one frame interval, 333 ms at 3 frames per second.
	/// </summary>
	private void Stop() {
	     if (gifPlaying) {
	         gifPlaying = false;
	         gifThread = null;
	     }
	 }	
	// Frame rate loop
	private void FrameRate() {
		// Worker thread body: it writes only the volatile gifFrame index, and the main thread
		// reads it in OnGUI.
		int i = 0;
		int j = gifFrames.Length;
		float frameRate = 1/gifFrameRate;		
	    // The loop ends when playback stops or this thread is no longer the current gifThread.
	    while(gifPlaying && gifThread == Thread.CurrentThread) {
	        for(i = 0; i < j; i++) {
				if (gifPlaying && gifThread == Thread.CurrentThread){
			        gifFrame = i;
				}
				// Sleeps one frame interval even after playback stops, so the exit can lag by up
				// to that long.
				Thread.Sleep((int)(frameRate * 1000));
	      	} 
			Thread.Sleep(2);
	    }
	}	
	
	/// <summary>
	/// Writes one character per extra meter in the order study, stress, Schumann, creative, deep
	/// meditation, inner peace, empathy: with study and empathy selected the string is "1000001".
	/// It runs only after the selection has been loaded.
	/// </summary>
	public void SaveSelectedAdditionalAlgorithms(){
		if (selectedAlg){
			StringBuilder resultedText = new StringBuilder("0000000");
			if (toggleStudy){
				resultedText[0] = '1';
			}
			if (toggleStress){
				resultedText[1] = '1';
			}
			if (toggleSchumann){
				resultedText[2] = '1';
			}
			if (toggleCreative){
				resultedText[3] = '1';
			}
			if (toggleDeepMeditation){
				resultedText[4] = '1';
			}
			if (toggleInnerPeace){
				resultedText[5] = '1';
			}
			if (toggleEmpathy){
				resultedText[6] = '1';
			}
			frameManagerScript.additionalAlgorithmsSelection = resultedText.ToString();
			frameManagerScript.SaveUserConfigOptions();
		}
	}
	
	/// <summary>
	/// Reads the seven-character selection back into the toggles. A stored string shorter than 7 is
	/// replaced with all zeros first, so indexing can't run past its end.
	/// </summary>
	public void LoadSelectedAdditionalAlgorithms(){
		toggleStudy = false;
		toggleStress = false;
		toggleSchumann = false;
		toggleCreative = false;
		toggleDeepMeditation = false;
		toggleInnerPeace = false;
		toggleEmpathy = false;
		
		if (frameManagerScript.additionalAlgorithmsSelection.Length < 7){
			frameManagerScript.additionalAlgorithmsSelection = "0000000";
		}
		
		if (frameManagerScript.additionalAlgorithmsSelection[0] == '1'){
			toggleStudy = true;
		}
		if (frameManagerScript.additionalAlgorithmsSelection[1] == '1'){
			toggleStress = true;
		}
		if (frameManagerScript.additionalAlgorithmsSelection[2] == '1'){
			toggleSchumann = true;
		}
		if (frameManagerScript.additionalAlgorithmsSelection[3] == '1'){
			toggleCreative = true;
		}
		if (frameManagerScript.additionalAlgorithmsSelection[4] == '1'){
			toggleDeepMeditation = true;
		}
		if (frameManagerScript.additionalAlgorithmsSelection[5] == '1'){
			toggleInnerPeace = true;
		}
		if (frameManagerScript.additionalAlgorithmsSelection[6] == '1'){
			toggleEmpathy = true;
		}
		
		// Any '1' anywhere in the string shows the extra meters; this method never hides them.
		if (frameManagerScript.additionalAlgorithmsSelection.IndexOf("1") >= 0){
			showAdditionalAlgorithms = true;
		}
		
		// Marks the selection as loaded so saves may proceed, and forces the bars to re-lay out
		// around the new set.
		selectedAlg = true;
		updateAlgorithmBars = true;

	}

	/// <summary>
	/// One custom token opens a menu in the application manager; any other string is opened as a
	/// URL.
	/// </summary>
	void linkOnClickEvent(string url)
	{
		bool linkProcessed = false;
		
		if(linkProcessed == false && url == "custom_link.personal_dashboard")
		{
			applicationManagerScript.ApplicationMenuReturn(2,0);
			linkProcessed = true;
		}
		
		if(linkProcessed == false)
        {
			Application.OpenURL(url);
		}
		
	}

	/// <summary>
	/// Applies one setting by id; a state of 0 means off, and anything else means on or an option
	/// index. The true return value reports the change as handled for every id.
	/// </summary>
	bool settingsChangedEvent(int id, int state)
	{
		switch(id)
		{
			case SETTINGS_DOLPHIN_EFFECTS_ID:
				FrameManagerScript frameManagerObj = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
				bool state_bl = (state == 0)?false:true;
				frameManagerObj.ToggleDolphinEffects(state_bl);
			break;
			case SETTINGS_HELIX_EFFECTS_ID:
				FrameManagerScript frameManagerObj2 = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
				bool state_bl2 = (state == 0)?false:true;
				frameManagerObj2.ToggleHelixEffects(state_bl2);
			break;
			case SETTINGS_GUI_VISIBILITY_ID:
				// GUI visibility is pushed to the player screen, to the emulator screen in
				// RecordManually, and to the data collector.
				isGUIVisible = (state == 0)?false:true;
				embeddedPlayerScript.isVisible = isGUIVisible;
				if (Application.loadedLevelName == "RecordManually"){
					Emulator_embeddedPlayer emulatorScreen = GameObject.Find("PlayerScreen").GetComponent<Emulator_embeddedPlayer>();
					emulatorScreen.isVisible = isGUIVisible;
				}
				CollectAndSendData collectorObj = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
				collectorObj.isVisible = isGUIVisible;
			break;
			// state indexes the supported language list, and the switch happens only when it names
			// a different language.
			case SETTINGS_CURRENT_LANGUAGE_ID:
				if(Translation.getCurrentLanguageName() != Translation.getSupportedLanguages()[state])
				{
					applicationManagerScript.switchToLanguage(Translation.getSupportedLanguages()[state]);	
				}
			break;
			case SETTINGS_CPT_TEST_ID:
				// CPT and playback control apply only in PlayBwApp, and only if MainObject has the
				// matching component.
				if(Application.loadedLevelName == "PlayBwApp")
				{
					ContinuousPerformanceTest CPTScriptObj = GameObject.Find("MainObject").GetComponent<ContinuousPerformanceTest>();
					if(CPTScriptObj != null)
					{
						CPTScriptObj.isEnabled = (state == 0)?false:true;
					}
				}
			break;
			case SETTINGS_PLAYBACK_CONTROL_ID:
				if(Application.loadedLevelName == "PlayBwApp")
				{
					PlayBackControlFlags PBCFlagsObj = GameObject.Find("MainObject").GetComponent<PlayBackControlFlags>();
					if(PBCFlagsObj != null)
					{
						PBCFlagsObj.isEnabled = (state == 0)?false:true;
					}
				}
			break;
			// Anti-aliasing changes only when a user id is set; state 3 gives 2^3 = 8 samples.
			case SETTINGS_ALIASING_ID:
				if(applicationManagerScript.userID.Length > 0)
				{
					QualitySettings.antiAliasing = (int)Math.Pow(2,state);
				}
			break;
		}
		return true;
	}
     
    /// <summary>
    /// Public entry that starts the intro wizard.
    /// </summary>
    public void RequestDisplayIntroWizard() {
        RestartIntroWizard();
    } 
	
	/// <summary>
	/// Instantiates the wizard only when no object named IntroWizard exists, after marking it as
	/// not yet shown.
	/// </summary>
	private void RestartIntroWizard(){
		if (GameObject.Find("IntroWizard")==null){
			frameManagerScript.setWizardHasNotBeenDisplayed();
			Instantiate(IntroWizardPrefab);
		}
	}
	
	/// <summary>
	/// Writes into the same array that Update reads as percentageData; the index must be below
	/// NUMBER_OF_FREQUENCIES.
	/// </summary>
	public void UpdateSphereHeight(int freqeuncyNumber, float passedHeight) {
        sphereHeights[freqeuncyNumber] = passedHeight;
    }
	
	/// <summary>
	/// The only route to UpdateResolution, which is the only place resolutionChanged is set, so the
	/// OnGUI layout pass waits for this call.
	/// </summary>
	public void ForceUpdateResolution() {
		UpdateResolution();
	}
	

	/* Tells the GUI whether to be visible or not */
	public void SetVisible(bool isVisible) {
		// Shows or hides the GUI. forceHideHelixes makes the next Update toggle the helix layers
		// once, and F2 stays active only while the GUI is visible.
		isGUIVisible = isVisible;
		forceHideHelixes = true;
		userCanHideHelixes = isVisible;
	}
	
	// Update resolution everything that needs updating when the screen resolution changes
	private void UpdateResolution(){
		// Recomputes screen-dependent values and flags the next OnGUI call to re-lay everything
		// out. The width read from mainScript is replaced by Screen.width on the next line.
		screenWidth = mainScript.ScreenWidth;
		screenWidth = Screen.width;
		
		mainScript.ComputeToysGUICoordinates();
		toysGUIPosition = mainScript.toysPosition;

		// Screens 450 or fewer pixels high keep the previous toy heights, all zeros before any
		// earlier call; at 1920x1080 the first entry is 36.9 * 1080 / 100 = 398.52.
		if (Screen.height > 450){
			if (screenWidth <= 1024){
				TOY_HEIGHT[0] = (36.00f)* Screen.height / 100;
				TOY_HEIGHT[1] = (33f) * Screen.height / 100;
				TOY_HEIGHT[2] = (32f) * Screen.height / 100;
				TOY_HEIGHT[3] = (33f) * Screen.height / 100;
				TOY_HEIGHT[4] = (36.00f) * Screen.height / 100;
				}else{
					TOY_HEIGHT[0] = (36.90f)* Screen.height / 100;
					TOY_HEIGHT[1] = (33.90f)* Screen.height / 100;
					TOY_HEIGHT[2] = (32.90f)* Screen.height / 100;
					TOY_HEIGHT[3] = (33.90f)* Screen.height / 100;
					TOY_HEIGHT[4] = (36.90f)* Screen.height / 100;
			}
		}
		
		resolutionChanged = true;
	}
	
	/// <summary>
	/// Stops the animation loop so the worker thread can end on quit.
	/// </summary>
	void OnApplicationQuit() {
		gifPlaying = false;
	}

	/// <summary>
	/// Same stop when the component is destroyed, so the worker doesn't outlive it.
	/// </summary>
	void OnDestroy() {
		gifPlaying = false;
	}
	
	/// <summary>
	/// Only the pause event replays the splash; the resume does nothing here.
	/// </summary>
	void OnApplicationPause(bool paused){
		if(paused){
			if(applicationManagerScript.userID.Length == 0){ // If this is the demo version of the app then play the logo when the screen is unpaused
				SplashScreenPlay();
			}
		}
	}
}
