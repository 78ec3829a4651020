/*
 * Draws the on-screen interface for the headset-driven scenes: a logo, a headset status button
 * with animated frames, a help button that opens a four-tab help menu, and a column of horizontal
 * meter bars for the brain readings. Update polls the connection object every frame and caches the
 * readings, zeroing them on poor signal. It raises dirty flags only when the connection status or
 * signal quality changes. OnGUI consumes those flags to rebuild styles and rectangles before
 * drawing, and does a full relayout only after UpdateResolution sets its flag. A worker thread
 * only picks the animation frame index, and the extra-meter choice persists as a seven-character
 * flag string on the frame manager.
 */
using System;
using System.Text;
using System.Threading;
using UnityEngine;


/// <summary>
/// Unity component. Start runs before the first Update and OnGUI, and it builds every style, string
/// and scene reference those calls read, so none of them may be used earlier.
/// </summary>
public class GUIDisplayD : MonoBehaviour {
	//GUI resolution variables
	private Transform mainObject;                  //main gameobject - the one with Main.cs attached
	private MainD mainScript;                      //the script which contains initiation functions and the metrics' functions
	private Emulator_embeddedPlayerD emulator_embeddedPlayerScriptD;
	private ApplicationManager applicationManagerScript;
	private FrameManagerScript frameManagerScript;
	
	//cursor
	public Texture2D alternativeCursor;
	/// <summary>
	/// Countdown that keeps the system cursor hidden for a few OnGUI passes after the last tooltip.
	/// It is set to 10 while a tooltip shows, decremented otherwise, and clamped at 1.
	/// </summary>
	private int alternativeCursorcount = 0;
	/// <summary>
	/// Public request to draw the custom cursor texture on the next OnGUI pass; OnGUI clears it as
	/// soon as it handles it.
	/// </summary>
	public bool requestedCursorChange = false;
	private const string appVersionNumber = "1.2.8";
	/// <summary>
	/// 40x40 area for the cursor texture; OnGUI offsets it by 20 px on each axis so the texture
	/// centers on the mouse.
	/// </summary>
	private Rect changedCursorRect = new Rect(0, 0, 40, 40);

	//resolution modif
	private float screenWidth, screenHeight;                               //width and height of the screen which stores current values
	/// <summary>
	/// Controls whether the headset button, the text-toggle button and the connection help text are
	/// shown; Start derives it from the build selection and the scene.
	/// </summary>
	public bool approveConnection = false;
	/// <summary>
	/// Set by UpdateResolution; the next OnGUI pass recomputes the whole layout.
	/// </summary>
	private bool resolutionChanged = false;
	/// <summary>
	/// Counts layout passes since the flag was set; the flag clears when it reaches 1, so exactly
	/// one relayout pass runs per request.
	/// </summary>
	private int resolutionChangedContor = 0;
	
	//skins
	public GUISkin meditationScrollbarSkin, attentionScrollbarSkin, joyScrollbarSkin, helpButtonSkin, defaultSkin, disconnectButtonSkin, poorSignalButtonSkin, wujitechLogoSkin;
	
	//GUI Content
	public GUIContent helpButtonContent, disconnectButtonContent, poorSignalButtonContent, meditationLabelContent, attentionLabelContent, joyLabelContent, WujitechLogoContent;

	//GUI Styles
	private GUIStyle helpButtonStyle, disconnectButtonStyle, poorSignalButtonStyle;
	
	//GUI rectangles dimensions
	public Rect helpButtonRect, disconnectButtonRect;
	public Rect helpInfoTextFieldRect, helpControlsTextFieldRect, helpAboutTextFieldRect;
	public Rect meditationScrollbarRect, attentionScrollbarRect, joyScrollbarRect;
	private Rect meditationLabelRect, attentionLabelRect, joyLabelRect, poorSignalButtonRect, poorSignalTextFieldRect, disconnectTextFieldRect, helpLabelRect, poorSignalLabelRect, disconnectLabelRect, WujitechLogoRect, WujitechLogoTextFieldRect;
	
	//GUI Content
	public GUIContent helpLabelContent, disconnectLabelContent, poorSignalLabelContent;

	//GUI spawning point on screen determination
	public Vector3 attentionGUIObjectPoint, meditationGUIObjectPoint, joyGUIObjectPoint;

	//ADDITIONAL ALGORITHMS GUI
	private Rect studyfocusScrollbarRect, stressreductionScrollbarRect, schumannresonanceScrollbarRect, creativerelaxationScrollbarRect, deepmeditationScrollbarRect, innerpeaceScrollbarRect, empathyScrollbarRect;
	private Rect studyfocusLabelRect, stressreductionLabelRect, schumannresonanceLabelRect, creativerelaxationLabelRect, deepmeditationLabelRect, innerpeaceLabelRect, empathyLabelRect;
	
	public GUIContent studyfocusLabelContent, stressreductionLabelContent, schumannresonanceLabelContent, creativerelaxationLabelContent, deepmeditationLabelContent, innerpeaceLabelContent, empathyLabelContent;

	/// <summary>
	/// True when any extra meter is ticked or the selection window is open; it moves the top of the
	/// meter column higher to make room.
	/// </summary>
	private bool showAdditionalAlgorithms = false;
	private Texture2D triangleTexture;
	/// <summary>
	/// Recomputed in OnGUI as -(bar height + label height)/2, which centers each label vertically
	/// on its bar.
	/// </summary>
	private float labelMeterOffset = -20f; //label offset from bar endpoint
	private float meterToMeterOffset = 8; //distance between bars' top sides
	/// <summary>
	/// Percent of screen width. OnGUI resets it to 20 in DolphinGame and to 16 elsewhere.
	/// </summary>
	private float meterWidthCoeff = 16; //meter width coefficient
	/// <summary>
	/// Fraction of screen height. OnGUI uses 0.05 in DolphinGame, 0.03 elsewhere, and 0.04 on
	/// screens up to 768 px tall.
	/// </summary>
	private float meterHeightCoeff = 0.05f; //meter height coefficient
	private float meterHorizOffset = 20; //meters horizontal offset
	private Rect moreAlgorithmsButtonRect, moreAlgorithmsTriangleButtonRect;
	private GUIContent moreAlgorithmsButtonContent;
	/// <summary>
	/// While open, every extra meter and its tick box is drawn whether or not it is selected.
	/// </summary>
	private bool showMoreAlgorithmsWindow = false;
	private GUIStyle moreAlgorithmsToggleStyle, algHelpLabelStyle, showMoreAlgorithmsButtonStyle;

	//additional algorithms help rectangles
	private Rect studyAlgHelpLabelRect, studyAlgHelpToggleRect;
	private Rect stressAlgHelpLabelRect, stressAlgHelpToggleRect;
	private Rect schumannAlgHelpLabelRect, schumannAlgHelpToggleRect;
	private Rect creativerelaxAlgHelpLabelRect, creativerelaxAlgHelpToggleRect;
	private Rect deepmeditationAlgHelpLabelRect, deepmeditationAlgHelpToggleRect;
	private Rect innerpeaceAlgHelpLabelRect, innerpeaceAlgHelpToggleRect;
	private Rect empathyAlgHelpLabelRect, empathyAlgHelpToggleRect;
	/// <summary>
	/// One flag per extra meter, in the same order as the characters of the saved seven-character
	/// string. selectedAlg becomes true once a selection is loaded, and saving is gated on it.
	/// </summary>
	private bool toggleStudy = false, toggleStress = false, toggleSchumann = false, toggleCreative = false, toggleDeepMeditation = false, toggleInnerPeace = false, toggleEmpathy = false, selectedAlg = false;
	//gui styles
	private GUIStyle ObleroTechLogoButtonStyle, ObleroTechCopyrightStyle, HelpLabelStyle, MenuWithTabsTextStyle, MainMenuLogoStyle, DisconnectLabelStyle, DisconnectTooltipStyle, AlgorithmsLabelStyle, PoorSignalLabelStyle, PoorSignalTooltipStyle, WujitechLogoTooltipStyle, defaultButtonStyle;

	//help menu rectangles
	private Rect helpScrollViewRect, helpLockedTooltipRect, ObleroTechCopyrightRect;

	//neuroskyheadset transform control
	private Rect NeuroSkyHeadsetRect, NeuroSkyHeadsetLabelRect, NeuroSkyHeadsetTooltipRect;
	private GUIStyle NeuroSkyHeadsetStyle, NeuroSkyHeadsetLabelStyle, NeuroSkyHeadsetTooltipStyle;
	private GUIContent NeuroSkyHeadsetContent, NeuroSkyHeadsetLabelContent;
	public Texture2D NeuroSkyConnectedTexture;
	public Texture2D NeuroSkyNotConnectedTexture;
	public Texture2D NeuroSkyFittingTexture;
	private GUIStyle gifGUIStyle;
	public Texture2D[] gifFrames;
	/// <summary>
	/// Frames per second of the status animation; the worker sleeps (int)(1000/3) = 333 ms per
	/// frame.
	/// </summary>
	private float gifFrameRate = 3f;
	/// <summary>
	/// Run condition read by the worker thread; Stop, OnApplicationQuit and OnDestroy clear it.
	/// </summary>
	private bool gifPlaying;
	private volatile int gifFrame; // frame to show, picked by the thread
	/// <summary>
	/// The current worker. The worker keeps running only while this field still refers to it, so
	/// nulling or replacing the field ends the old thread's loop.
	/// </summary>
	private Thread gifThread;
	private bool updateNeuroSkyHeadset = false;
	private Color tempColor;
	
	//turn text on and off button
	private Rect turnOnOffRect;
	/// <summary>
	/// Caption of the info-tab button; it flips between the on and off texts together with
	/// displayTextMessages.
	/// </summary>
	private string turnOnOffText = Translation.getTr ("gui.text_display_off");
	/// <summary>
	/// Public flag flipped by the info-tab button.
	/// </summary>
	public bool displayTextMessages = true;
	
	//Toys label
	public GUISkin toysInfoLabelSkin;
	private Rect LabelPercentageRect1, LabelPercentageRect2, LabelPercentageRect3, LabelPercentageRect4, LabelPercentageRect5;
	private GUIContent LabelTimeContent1, LabelTimeContent2, LabelTimeContent3, LabelTimeContent4, LabelTimeContent5;
	private Rect LabelTimeRect1, LabelTimeRect2, LabelTimeRect3, LabelTimeRect4, LabelTimeRect5;
	private float tempHeight;
	private Vector2 tempTextFieldSize;

	//GUI textures
	public Texture2D poorSignalRedTexture, poorSignalGreenTexture, poorSignalWhiteTexture, connectedTexture, connectingTexture, unconnectedTexture;
	
	//interface variables
	private float dataMeditation, dataAttention, dataJoy, dataInnerPeace, dataEmpathy;
	/// <summary>
	/// Readings for study focus, stress reduction, Schumann resonance, creative relaxation and deep
	/// meditation, in that index order, drawn on a 0–1 scale. Update replaces the array from the
	/// connection data on good signal and zeroes it element by element otherwise.
	/// </summary>
	private float[] dataAdditional = new float[5];
	
	//values of connection status's attributes
	private int connectionStatus, prevConnectionStatus, connected, disconnected, unableToConnect, connecting;
	private bool goodSignal, prevGoodSignal;
	/// <summary>
	/// A poor-signal reading below this value counts as good signal.
	/// </summary>
	private int poorSignalThreshold;
	
	//variables for change detection, in order to update help menu only when needed
	private bool updateHelpState = false, updateDisconnectState = false, updatePoorSignalState = false, updateAlgorithmBars = false;
	private float timeStamp, lastTimeStamp;
	
	//text strings
	private string helpControlsString, helpAboutString, helpInfoTextFieldUnconnectedString, tabInfoAssociatedStringName0, tabInfoAssociatedStringChap0, tabInfoAssociatedStringName1, tabInfoAssociatedStringChap1, tabInfoAssociatedStringName2, tabInfoAssociatedStringChap2, tabInfoAssociatedStringName3, tabInfoAssociatedStringChap3, tabInfoAssociatedStringName4, tabInfoAssociatedStringChap4, tabInfoAssociatedStringName5, tabInfoAssociatedStringChap5;
	private string helpInfoTextFieldDefaultString, helpInfoTextFieldDefaultName;
	
	//menu tabs
	private bool tabInfoSelected = true, tabControlsSelected = false, tabAboutSelected = false, tabSettingsSelected = false;
	private Rect tabInfoRect, tabControlsRect, tabSettingsRect, tabAboutRect, menuWindowRect, menuWindowInnerRect, tabInfoAssociatedLabelRect, tabInfoAssociatedContentRect, infoAssociatedContentRect2, tabControlsAssociatedContentRect, tabAboutAssociatedContentRect, aboutAssociatedContentRect2;
	private GUIContent tabInfoContent, tabControlsContent, tabSettingsContent, tabAboutContent;
	private GUISkin mainMenuSubmenuTabsSkin, mainMenuSubmenuSkin;
	private GUIStyle tabSelectedStyle, tabUnselectedStyle, menuWindowStyle;
	/// <summary>
	/// Tab strip geometry, set during the relayout: the height is 5% of screen height, with a 10 px
	/// border at each side and 5 px between tabs.
	/// </summary>
	private float menuTabHeight, menuTabSpacing, menuTabBorder;
	
	//variables that influence placement of GUI elements in the display menu
	private float menuWindowScrollbarWidth;
	private string tabInfoAssociatedString, tabControlsAssociatedString, tabAboutAssociatedString, tabAboutAssociatedString2, versionString = "";
	/// <summary>
	/// Driven by the GUI-visibility setting. When false, OnGUI draws only the help button (on
	/// hover) and the help menu.
	/// </summary>
	private bool isGUIVisible = true;
	
	//scroll position
	private Vector2 scrollPosition;
	/// <summary>
	/// Keeps the help menu open after the mouse leaves the help button, as long as it stays inside
	/// helpLockedTooltipRect.
	/// </summary>
	private bool helpTooltipLocked;

	private Rect wigfyLinkRect, versionLabelRect;
	/// <summary>
	/// Character count added to clickHereStringIndex to locate the end cursor position in the about
	/// text.
	/// </summary>
	private int clickHereStringLength = 10, clickHereStringIndex;
	/// <summary>
	/// Tooltip marker set on the about-tab button content.
	/// </summary>
	private const string transparentButtonTooltip = "transparentButtonTooltip";
	private GUIContent transparentButtonContent = new GUIContent(Translation.getTr("general.click_here"), transparentButtonTooltip);
	private GUIStyle transparentButtonStyle;
	private Vector2 wigfyLinkStartPoint, wigfyLinkEndPoint;
	
	/// <summary>
	/// Left-tabbed text menu inside the info tab. It is created in Start but sized and filled only
	/// in the help-state rebuild.
	/// </summary>
	private MenuWithTabs infoAssociatedMenuWithTab2;
	/// <summary>
	/// Render the about tab's two text blocks and report link clicks through linkOnClickEvent.
	/// </summary>
	private HTMLText tabAboutHtmlText;
	private HTMLText tabAboutHtmlText2;
	private LinkOnClick linkOnClickCallBack;

	//settings menu
	private MenuForSettings settingsMenu ;
	/// <summary>
	/// Callback handed to the settings menu; every change is routed to settingsChangedEvent.
	/// </summary>
	private MenuForSettingsChangeEvent changeEventCallback;
	/// <summary>
	/// Element ids: the help rebuild registers an element under each id, and settingsChangedEvent
	/// switches on them.
	/// </summary>
	private const int SETTINGS_DOLPHIN_EFFECTS_ID = 1;
	private const int SETTINGS_HELIX_EFFECTS_ID = 2;
	private const int SETTINGS_GUI_VISIBILITY_ID = 3;
	private const int SETTINGS_CURRENT_LANGUAGE_ID = 4;
	private const int SETTINGS_CPT_TEST_ID = 5;
	private const int SETTINGS_PLAYBACK_CONTROL_ID = 6;
	private const int SETTINGS_ALIASING_ID = 7;

	/// <summary>
	/// The MainObject, FrameManager and ApplicationManager objects must exist in the scene, because
	/// each lookup result is dereferenced at once. Start loads the translated strings, copies the
	/// connection constants, assigns fonts and builds styles, then raises every dirty flag.
	/// </summary>
	void Start () {
		linkOnClickCallBack = new LinkOnClick (linkOnClickEvent);
		changeEventCallback = new MenuForSettingsChangeEvent (settingsChangedEvent);
		tabAboutHtmlText = new HTMLText (defaultSkin, linkOnClickCallBack);
		tabAboutHtmlText2 = new HTMLText (defaultSkin, linkOnClickCallBack);
		mainObject = GameObject.Find ("MainObject").transform;
		mainScript = mainObject.GetComponent<MainD> ();
		emulator_embeddedPlayerScriptD = GameObject.Find ("MainObject").GetComponent<Emulator_embeddedPlayerD> ();
		frameManagerScript = GameObject.Find ("FrameManager").GetComponent<FrameManagerScript> ();

		// load strings in visible language
		if (Application.loadedLevelName == "DolphinsApp") {
			// The field starts null, and += on a null string yields just the translated text. Only
			// these two scene names set the intro text.
			helpInfoTextFieldDefaultString += Translation.getTr("dolphin_mindmeld.intro_message");
			helpInfoTextFieldDefaultName = Translation.getTr("dolphin_mindmeld.name");
		}

		if (Application.loadedLevelName == "DolphinGame") {
			helpInfoTextFieldDefaultString += Translation.getTr("dolphin_game.intro_message");
			helpInfoTextFieldDefaultName = Translation.getTr("dolphin_game.name");
		}

		// Builds the controls-tab text line by line; the dolphin-selection lines are added only in
		// DolphinsApp.
		helpControlsString = Translation.getTr("help.controls.dolphin.esc") + "\n";
		helpControlsString += "\n" + Translation.getTr("help.controls.dolphin.drive_dolphin") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.up_arrow") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.down_arrow") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.left_arrow") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.right_arrow") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.v") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.f") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.F1") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.F2") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.F3") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.F4") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.F8") + "\n";
		if (Application.loadedLevelName == "DolphinsApp") {
			helpControlsString += "\n" + Translation.getTr("help.controls.dolphin.select_dolphin") + "\n";
			helpControlsString += "  " + Translation.getTr("help.controls.dolphin.left_click") + "\n";
			helpControlsString += "  " + Translation.getTr("help.controls.dolphin.1_5") + "\n";
			helpControlsString += "  " + Translation.getTr("help.controls.dolphin.[]") + "\n";
		}
		helpControlsString += "\n" + Translation.getTr("help.controls.dolphin.camera_mode") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.camera_loop") + "\n";
		helpControlsString += "  " + Translation.getTr("help.controls.dolphin.<>") + "\n";
		// Chooses the Windows or the macOS fullscreen and quit lines, based on the OS version
		// text.
		if(System.Environment.OSVersion.ToString().IndexOf("Windows") > 0) {
			helpControlsString += "\n\n" + Translation.getTr("help.controls.fullscreen_win");
			helpControlsString += "\n" + Translation.getTr("help.controls.quit_win");
		}
		else {
			helpControlsString += "\n\n" + Translation.getTr("help.controls.fullscreen_mac");
			helpControlsString += "\n" + Translation.getTr("help.controls.quit_mac");
		}
		helpAboutString = Translation.getTr("help.about.message_1");
		helpAboutString += Translation.getTr("help.about.message_mwm");
		versionString += Translation.getTr("help.about.version");
		versionString += " " + appVersionNumber;

		helpInfoTextFieldUnconnectedString = Translation.getTr("help.info.connection_help");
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
		infoAssociatedMenuWithTab2 = new MenuWithTabs (MenuWithTabs.TabsPosition.LEFT, defaultSkin, 10, linkOnClickCallBack, null, null);
		
		//GUIContent labels
		helpButtonContent.text = Translation.getTr("gui.help");
		// This tooltip string is the marker that OnGUI and DisplayHelpMenu compare GUI.tooltip
		// against to open the help menu.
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

		// The text doubles as the tooltip. The relayout measures it to size the tooltip rect and
		// then blanks the text, so the button draws only its image.
		WujitechLogoContent = new GUIContent(Translation.getTr("gui.oblero_link"), Translation.getTr("gui.oblero_link"));
		helpLabelContent.text = Translation.getTr("gui.help");
		tabInfoContent = new GUIContent(Translation.getTr("help.info"));
		tabControlsContent = new GUIContent(Translation.getTr("help.controls"));
		tabAboutContent = new GUIContent(Translation.getTr("help.about"));
		tabSettingsContent = new GUIContent (Translation.getTr ("help.settings"));

		//value of different states of the mind wave sensor
		connecting = mainScript.mindsetConnection.CONNECTING;
		connected = mainScript.mindsetConnection.CONNECTED;
		disconnected = mainScript.mindsetConnection.DISCONNECTED;
		unableToConnect = mainScript.mindsetConnection.UNABLE_TO_CONNECT;
		poorSignalThreshold = mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD;
		
		screenWidth = mainScript.ScreenWidth;
		screenHeight = mainScript.ScreenHeight;

		// Headset controls are off in the no-headset build, and in DolphinGame for any build
		// selection other than the zero value; they are on in every other case.
		if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_NO_HEADSET) {
			approveConnection = false;
		} else if (ApplicationManager.thisBuildSelection != 0 && Application.loadedLevelName == "DolphinGame") {
			approveConnection = false;
		} else {
			approveConnection = true;
		}

		applicationManagerScript = GameObject.Find ("ApplicationManager").GetComponent<ApplicationManager> ();

		mainMenuSubmenuSkin = applicationManagerScript.mainMenuSubmenuSkin;
		mainMenuSubmenuTabsSkin = applicationManagerScript.mainMenuSubmenuTabsSkin;
		
		// Settings are stored in a file named settings under the application's local cache folder;
		// the help rebuild reloads from the same path.
		settingsMenu = new MenuForSettings(new GUIStyle(defaultSkin.GetStyle("Label")), new GUIStyle(defaultSkin.GetStyle("Button")), changeEventCallback, applicationManagerScript.GetLocalCacheFolder()+"settings");
		
		//skin fonts
		helpButtonSkin.font = applicationManagerScript.normalFont;
		meditationScrollbarSkin.font = applicationManagerScript.normalFont;
		attentionScrollbarSkin.font = applicationManagerScript.normalFont;
		joyScrollbarSkin.font = applicationManagerScript.normalFont;
		defaultSkin.font = applicationManagerScript.normalFont;
		disconnectButtonSkin.font = applicationManagerScript.normalFont;
		wujitechLogoSkin.font = applicationManagerScript.normalFont;
		poorSignalButtonSkin.font = applicationManagerScript.normalFont;
		toysInfoLabelSkin.font = applicationManagerScript.normalFont;
		mainMenuSubmenuSkin.font = applicationManagerScript.normalFont;
		mainMenuSubmenuTabsSkin.font = applicationManagerScript.normalFont;
		
		//default styles
		helpButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		meditationScrollbarSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		attentionScrollbarSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		joyScrollbarSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		defaultSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		disconnectButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		wujitechLogoSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		poorSignalButtonSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		toysInfoLabelSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
		//custom styles
		ObleroTechLogoButtonStyle = wujitechLogoSkin.GetStyle("Button");
		ObleroTechCopyrightStyle = wujitechLogoSkin.GetStyle("Label");

		helpButtonStyle = helpButtonSkin.GetStyle("Button");
		disconnectButtonStyle = disconnectButtonSkin.GetStyle("Button");
		poorSignalButtonStyle = poorSignalButtonSkin.GetStyle("Button");
		HelpLabelStyle = helpButtonSkin.GetStyle("Label");
		MenuWithTabsTextStyle = new GUIStyle(helpButtonSkin.GetStyle("Label"));
		MenuWithTabsTextStyle.fontSize = 20;
		MenuWithTabsTextStyle.alignment = TextAnchor.UpperLeft;
		MenuWithTabsTextStyle.wordWrap = true;
		
		DisconnectLabelStyle = disconnectButtonSkin.GetStyle("Label");
		DisconnectTooltipStyle = disconnectButtonSkin.GetStyle("TextField");
		
		AlgorithmsLabelStyle = new GUIStyle(attentionScrollbarSkin.GetStyle("Label"));
		AlgorithmsLabelStyle.alignment = TextAnchor.MiddleRight;

		PoorSignalLabelStyle = poorSignalButtonSkin.GetStyle("Label");
		// This changes the skin's Label style directly, and the headset label style below reuses
		// this same object.
		PoorSignalLabelStyle.fontSize = 20;
		PoorSignalTooltipStyle = poorSignalButtonSkin.GetStyle("TextField");
		WujitechLogoTooltipStyle = wujitechLogoSkin.GetStyle("TextField");
		
		defaultButtonStyle = new GUIStyle(applicationManagerScript.builtinSkin.GetStyle("Button"));
		defaultButtonStyle.fontSize = helpButtonStyle.fontSize;

		NeuroSkyHeadsetLabelStyle = PoorSignalLabelStyle;
		// A copy, so swapping the headset textures leaves the disconnect button style untouched.
		NeuroSkyHeadsetStyle = new GUIStyle(disconnectButtonStyle);
		NeuroSkyHeadsetTooltipStyle = PoorSignalTooltipStyle;
		NeuroSkyHeadsetContent = new GUIContent("", "");
		NeuroSkyHeadsetLabelContent = new GUIContent("");
		
		tabSelectedStyle = new GUIStyle(mainMenuSubmenuSkin.GetStyle("Button"));
		tabSelectedStyle.fontSize = 18;
		tabUnselectedStyle = new GUIStyle(mainMenuSubmenuTabsSkin.GetStyle("Button"));
		tabUnselectedStyle.fontSize = 17;
		menuWindowStyle = new GUIStyle(helpButtonSkin.GetStyle("TextField"));
		
		tabControlsAssociatedString = helpControlsString;
		tabAboutAssociatedString = helpAboutString;
		tabAboutAssociatedString2 = Translation.getTr ("help.about.help_getting_started");

		tabInfoSelected = true;
		tabControlsSelected = false;
		tabAboutSelected = false;
		tabSettingsSelected = false;

		// Prepare transparent button skin
		transparentButtonStyle = new GUIStyle (applicationManagerScript.linkLikeButtonSkin.GetStyle ("Button"));
		transparentButtonStyle.normal.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.hover.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.active.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.onNormal.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.onHover.background = applicationManagerScript.transparentTexture;
		transparentButtonStyle.onActive.background = applicationManagerScript.transparentTexture;

		//play with the neurosky headset image
		gifGUIStyle = NeuroSkyHeadsetStyle;
		
		//make the GUI scrollbars background transparent
		attentionScrollbarSkin.GetStyle("Window").onNormal.background = applicationManagerScript.transparentTexture;
		attentionScrollbarSkin.GetStyle("Window").onActive.background = applicationManagerScript.transparentTexture;
		attentionScrollbarSkin.GetStyle("Window").onHover.background = applicationManagerScript.transparentTexture;
		attentionScrollbarSkin.GetStyle("Window").normal.background = applicationManagerScript.transparentTexture;
		attentionScrollbarSkin.GetStyle("Window").active.background = applicationManagerScript.transparentTexture;
		attentionScrollbarSkin.GetStyle("Window").hover.background = applicationManagerScript.transparentTexture;

		moreAlgorithmsButtonContent = new GUIContent(Translation.getTr("gui.more_choices"));
		moreAlgorithmsToggleStyle = new GUIStyle (helpButtonSkin.GetStyle("Toggle"));
		// Down arrow while the selection window is closed, up arrow while it is open.
		triangleTexture = applicationManagerScript.triangleButtonTextureDown;
		
		algHelpLabelStyle = new GUIStyle (helpButtonSkin.GetStyle("Label"));
		algHelpLabelStyle.fontSize = 20;
		algHelpLabelStyle.alignment = TextAnchor.UpperLeft;
		algHelpLabelStyle.wordWrap = true;
		algHelpLabelStyle.fontStyle = FontStyle.Bold;
		
		// Transparent normal backgrounds make the more-choices button read as plain text; the
		// layout later matches its font size to the meter labels.
		showMoreAlgorithmsButtonStyle = new GUIStyle (defaultSkin.GetStyle("Button"));
		showMoreAlgorithmsButtonStyle.normal.background = applicationManagerScript.transparentTexture;
		showMoreAlgorithmsButtonStyle.onNormal.background = applicationManagerScript.transparentTexture;
		showMoreAlgorithmsButtonStyle.alignment = TextAnchor.UpperLeft;

		//the GUI display needs update
		updateHelpState = true;
		updateDisconnectState = true;
		updatePoorSignalState = true;
		updateNeuroSkyHeadset = true;
		updateAlgorithmBars = true;

		// Must run after frameManagerScript is assigned above, because it reads, and may reset,
		// the selection stored there.
		LoadSelectedAdditionalAlgorithms ();
	}
	
	/// <summary>
	/// Polls the connection every frame. When the signal is good, the main readings are multiplied
	/// by 100 for the 0–100 meters; otherwise they are zeroed. The dirty flags are raised only on a
	/// change of status or signal quality, and the current values are then stored for the next
	/// frame's comparison.
	/// </summary>
	void Update () {
		connectionStatus = mainScript.mindsetConnection.GetConnectStatus ();
		// Hypothetical example: with a threshold of 50, a poor-signal reading of 49 counts as good
		// and 50 counts as poor.
		goodSignal = mainScript.mindsetConnection.Data.GetDataPoorSignal () < poorSignalThreshold;
		if (goodSignal) {
			dataAttention = mainScript.mindsetConnection.Data.GetDataAttention () * 100f;
			dataMeditation = mainScript.mindsetConnection.Data.GetDataMeditation () * 100f;
			dataJoy = mainScript.mindsetConnection.Data.GetDataJoy () * 100f;
			dataInnerPeace = mainScript.mindsetConnection.Data.GetDataInnerPeace () * 100f;
			dataEmpathy = mainScript.mindsetConnection.Data.GetDataEmpathy () * 100f;
			// The extra readings are not scaled, because they are drawn on a 0–1 range.
			dataAdditional = mainScript.mindsetConnection.Data.GetDataValuesAdditional();
		} else {
			dataAttention = 0f;
			dataMeditation = 0f;
			dataJoy = 0f;
			dataInnerPeace = 0f;
			dataEmpathy = 0f;
			for(int i = 0; i < 5; i++){
				dataAdditional[i] = 0f;
			}
		}
		
		//determine if the help menu needs update
		if (connectionStatus != prevConnectionStatus || goodSignal != prevGoodSignal) {
			updateHelpState = true;
			updateDisconnectState = true;
			updatePoorSignalState = true;
			updateNeuroSkyHeadset = true;
		}
		
		prevGoodSignal = goodSignal;
		prevConnectionStatus = connectionStatus;
	}
	
	/// <summary>
	/// Runs one or more times per frame, once per GUI event. The order is: pick the depth, relayout
	/// if the resolution changed, rebuild each dirty part, draw the controls, then draw the help
	/// menu and the custom cursor. Tooltip checks come after the controls that set GUI.tooltip in
	/// the same pass.
	/// </summary>
	void OnGUI() {
		GUI.skin = attentionScrollbarSkin;
		
		// A lower depth draws on top, so the open help menu covers other OnGUI output.
		if (GUI.tooltip == helpButtonContent.tooltip || helpTooltipLocked) {
			GUI.depth = 0;
		} else {
			GUI.depth = 1;
		}

		// The layout needs update after a resolution change
		if(resolutionChanged) {
			// Options menu modifications
			MenuWithTabsTextStyle.fontSize = 20;

			// The font is reset to 20 first, so a screen wider than 1280 px gets the larger menu
			// text back.
			if(screenWidth <= 1280) {
				MenuWithTabsTextStyle.fontSize = 16;
				algHelpLabelStyle.fontSize = 16;
			}

			WujitechLogoContent = new GUIContent(Translation.getTr ("gui.oblero_link"), Translation.getTr("gui.oblero_link"));
			// The size is measured while the content still has its text; the text is then blanked
			// so the button shows only its image while GUI.tooltip still carries the text.
			tempTextFieldSize = wujitechLogoSkin.GetStyle("TextField").CalcSize(WujitechLogoContent);
			WujitechLogoContent.text = "";
			// Square logo, 7% of the screen width on each side, placed 5.5% from the left and 2.5%
			// from the top.
			WujitechLogoRect = new Rect(Screen.width * 0.055f, Screen.height * 0.025f, Screen.width * 0.07f, Screen.width * 0.07f);
			// Centers the tooltip on a point about 56% across the logo (xMax minus width/2.25), 5
			// px below the logo.
			WujitechLogoTextFieldRect = new Rect(WujitechLogoRect.xMax - WujitechLogoRect.width / 2.25f - tempTextFieldSize.x / 2, WujitechLogoRect.yMax + 5, tempTextFieldSize.x, tempTextFieldSize.y);

			ObleroTechCopyrightStyle.alignment = TextAnchor.MiddleCenter;
			ObleroTechCopyrightStyle.fontSize = 14;
			// An 800 px wide strip in the bottom 30 px of the screen, centered horizontally.
			ObleroTechCopyrightRect = new Rect (screenWidth / 2 - 400, screenHeight - 30, 800, 30);
			
			// Example at 1280x720: x 1120, y 18, side 89.6 px.
			helpButtonRect = new Rect (87.5f * Screen.width / 100, 2.5f * Screen.height / 100, 7f * Screen.width / 100, 7f * Screen.width / 100);
			tempTextFieldSize = HelpLabelStyle.CalcSize(helpLabelContent);
			helpLabelRect.width = tempTextFieldSize.x;
			helpLabelRect.height = tempTextFieldSize.y;
			helpLabelRect.x = helpButtonRect.x + helpButtonRect.width / 2 - helpLabelRect.width / 2;
			// The label is centered on the button and starts 10 px above the button's top.
			helpLabelRect.y = helpButtonRect.yMin - 10;

			// Uses poorSignalButtonRect and disconnectLabelRect as left by earlier passes, because
			// those are rebuilt in later blocks.
			disconnectButtonRect = new Rect (5.5f * Screen.width / 100, poorSignalButtonRect.yMax + disconnectLabelRect.height, 7f * Screen.width / 100, 7f * Screen.width / 100);
			
			studyfocusLabelContent.text = Translation.getTr ("algorithm_name.study_focus");
			stressreductionLabelContent.text = Translation.getTr ("algorithm_name.stress_reduction");
			schumannresonanceLabelContent.text = Translation.getTr ("algorithm_name.schumann_resonance");
			creativerelaxationLabelContent.text = Translation.getTr ("algorithm_name.creative_relaxation");
			deepmeditationLabelContent.text = Translation.getTr ("algorithm_name.deep_meditation");
			innerpeaceLabelContent.text = Translation.getTr ("algorithm_name.inner_peace");
			empathyLabelContent.text = Translation.getTr ("algorithm_name.empathy");
			// Below 1024 px width the abbreviated names replace the full names set just above, so
			// a wider screen restores the full names on the next relayout.
			if(Screen.width < 1024) {
				studyfocusLabelContent.text = Translation.getTr ("algorithm_name.study_focus_abrev");
				stressreductionLabelContent.text = Translation.getTr ("algorithm_name.stress_reduction_abrev");
				schumannresonanceLabelContent.text = Translation.getTr ("algorithm_name.schumann_resonance_abrev");
				creativerelaxationLabelContent.text = Translation.getTr ("algorithm_name.creative_relaxation_abrev");
				deepmeditationLabelContent.text = Translation.getTr ("algorithm_name.deep_meditation_abrev");
				innerpeaceLabelContent.text = Translation.getTr ("algorithm_name.inner_peace_abrev");
				empathyLabelContent.text = Translation.getTr ("algorithm_name.empathy_abrev");
			}

			// initializations
			menuTabHeight = 0.05f * Screen.height;
			menuTabBorder = 10f;
			menuTabSpacing = 5;

			// menu parameters
			float scaleWidth = 0.55f;

			// resolutions lower than 1366
			if(screenWidth < 1366) {
				scaleWidth = 0.65f;
			}
			// resolutions lower than 1024
			if(screenWidth < 1024) {
				scaleWidth = 0.8f;
			}

			// compute dimensions
			menuWindowRect = new Rect(helpButtonRect.xMax - Screen.width * scaleWidth, helpButtonRect.yMax + menuTabHeight, Screen.width * scaleWidth, 0.75f * Screen.height);
			menuWindowInnerRect = new Rect(menuWindowRect.x + 15, menuWindowRect.y + 10, menuWindowRect.width - 10, menuWindowRect.height - 20);
			// Four equal tabs fill the width minus two 10 px borders and three 5 px gaps, giving
			// (832 - 35)/4 = 199.25 px each at 1280 wide. Each tab sits menuTabHeight above the
			// window.
			tabInfoRect = new Rect(menuWindowRect.x + menuTabBorder, menuWindowRect.y - menuTabHeight, (menuWindowRect.width - 2 * menuTabBorder - 3 * menuTabSpacing)/4, menuTabHeight);
			tabControlsRect = new Rect(tabInfoRect.xMax + menuTabSpacing, menuWindowRect.y - menuTabHeight, (menuWindowRect.width - 2 * menuTabBorder - 3 * menuTabSpacing)/4, menuTabHeight);
			tabSettingsRect = new Rect(tabControlsRect.xMax + menuTabSpacing, menuWindowRect.y - menuTabHeight, (menuWindowRect.width - 2 * menuTabBorder - 3 * menuTabSpacing)/4, menuTabHeight);
			tabAboutRect = new Rect(tabSettingsRect.xMax + menuTabSpacing, menuWindowRect.y - menuTabHeight, (menuWindowRect.width - 2 * menuTabBorder - 3 * menuTabSpacing)/4, menuTabHeight);
			tabInfoAssociatedContentRect = new Rect(menuWindowRect.x, menuWindowRect.y, menuWindowInnerRect.width - 20, menuWindowRect.height);
			tabControlsAssociatedContentRect = new Rect(menuWindowRect.x, menuWindowRect.y, menuWindowInnerRect.width - 20, menuWindowRect.height);
			tabAboutAssociatedContentRect = new Rect(menuWindowRect.x, menuWindowRect.y, menuWindowInnerRect.width - 20, menuWindowRect.height);
			// The content height comes from the wrapped text, so the scroll view scrolls exactly
			// far enough.
			tabControlsAssociatedContentRect.height = MenuWithTabsTextStyle.CalcHeight(new GUIContent(tabControlsAssociatedString), tabControlsAssociatedContentRect.width);
			tabAboutAssociatedContentRect.height = MenuWithTabsTextStyle.CalcHeight(new GUIContent(tabAboutAssociatedString),tabAboutAssociatedContentRect.width);
			// Reapplies the selected-tab height offset, because the tab rects were just rebuilt.
			resizeTabsHeights(tabInfoSelected, tabControlsSelected, tabSettingsSelected, tabAboutSelected);

			updateHelpState = true;
			updatePoorSignalState = true;
			updateDisconnectState = true;
			updateNeuroSkyHeadset = true;
			updateAlgorithmBars = true;
			
			resolutionChangedContor++;
			// The flag clears after this single pass, and the extra-meter selection is then saved.
			if(resolutionChangedContor == 1)
			{
				resolutionChanged = false;
				resolutionChangedContor = 0;
				SaveSelectedAdditionalAlgorithms();
			}
		}

		// need app GUI update
		if(updateAlgorithmBars){
			AlgorithmsLabelStyle.fontSize = 20;
			
			// DolphinGame values are set first; other scenes override them with thinner bars and
			// tighter gaps.
			meterHeightCoeff = 0.05f;
			meterWidthCoeff = 20f;
			meterToMeterOffset = 0.03f * Screen.height;
			meterHorizOffset = 0f;
			
			if (Application.loadedLevelName != "DolphinGame") {
				AlgorithmsLabelStyle.fontSize = 20;
				meterHeightCoeff = 0.03f;
				meterWidthCoeff = 16f;
				meterToMeterOffset = 0.015f * Screen.height;
				if(Screen.height <= 768) {
					AlgorithmsLabelStyle.fontSize = 18;
					meterHeightCoeff = 0.04f;
				}
				meterHorizOffset = 5;
			}
			
			tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(attentionLabelContent);
			// Centers each label on its bar, since label.y = bar.yMax - (barH + labelH)/2.
			// Example: a 21.6 px bar (3% of 720) and a 24 px label give -22.8, so the label top
			// sits 1.2 px above the bar top.
			labelMeterOffset = -(meterHeightCoeff*Screen.height+tempTextFieldSize.y)*0.5f;
			
			attentionScrollbarRect.x = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
			// Example at 1280x720: the column starts at 107.6 px when extra meters are shown and
			// at 161.4 px otherwise.
			if(showAdditionalAlgorithms) {
				attentionScrollbarRect.yMin = (0.125f*Screen.height + 0.35f * Screen.width) / 5;
			} else {
				attentionScrollbarRect.yMin = (0.025f*Screen.height + 0.07f * Screen.width) * 1.5f;
			}
			attentionScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
			attentionScrollbarRect.height = meterHeightCoeff * Screen.height;
			
			tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(attentionLabelContent);
			attentionLabelRect.width = tempTextFieldSize.x;
			attentionLabelRect.height = tempTextFieldSize.y;
			// Each label ends 10 px inside its bar's right edge; the style right-aligns the text.
			attentionLabelRect.x = attentionScrollbarRect.xMax-10 - attentionLabelRect.width;
			attentionLabelRect.y = attentionScrollbarRect.yMax + labelMeterOffset;

			// Left edge of the bar at its vertical middle, in GUI coordinates.
			attentionGUIObjectPoint = new Vector3(attentionScrollbarRect.x, attentionScrollbarRect.y + attentionScrollbarRect.height / 2, 0);
			
			joyScrollbarRect.xMin = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
			joyScrollbarRect.yMin = attentionLabelRect.yMax + meterToMeterOffset;
			joyScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
			joyScrollbarRect.height = meterHeightCoeff * Screen.height;
			
			tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(joyLabelContent);
			joyLabelRect.width = tempTextFieldSize.x;
			joyLabelRect.height = tempTextFieldSize.y;
			joyLabelRect.x = joyScrollbarRect.xMax-10 - joyLabelRect.width;
			joyLabelRect.y = joyScrollbarRect.yMax + labelMeterOffset;
			
			joyGUIObjectPoint = new Vector3(joyScrollbarRect.x, joyScrollbarRect.y + joyScrollbarRect.height / 2, 0);
			
			meditationScrollbarRect.xMin = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
			meditationScrollbarRect.y = joyLabelRect.yMax +  meterToMeterOffset;
			meditationScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
			meditationScrollbarRect.height = meterHeightCoeff * Screen.height;

			tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(meditationLabelContent);
			meditationLabelRect.width = tempTextFieldSize.x;
			meditationLabelRect.height = tempTextFieldSize.y;
			meditationLabelRect.x = meditationScrollbarRect.xMax-10 - meditationLabelRect.width;
			meditationLabelRect.y = meditationScrollbarRect.yMax + labelMeterOffset; 

			meditationGUIObjectPoint = new Vector3(meditationScrollbarRect.x, meditationScrollbarRect.y + meditationScrollbarRect.height / 2, 0);
			
			// Running bottom edge of the column. Each extra meter that is laid out moves it down,
			// so unselected meters leave no gap.
			float heightOrigin = meditationLabelRect.yMax;
			// Rows that are not shown are skipped both here and in the drawing code, so their old
			// rects are never drawn.
			if(toggleStudy || showMoreAlgorithmsWindow) {
				studyfocusScrollbarRect.x = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
				studyfocusScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				studyfocusScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
				studyfocusScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(studyfocusLabelContent);
				studyfocusLabelRect.width = tempTextFieldSize.x;
				studyfocusLabelRect.height = tempTextFieldSize.y;
				studyfocusLabelRect.x = studyfocusScrollbarRect.xMax-10 - studyfocusLabelRect.width;
				studyfocusLabelRect.y = studyfocusScrollbarRect.yMax + labelMeterOffset;

				heightOrigin = studyfocusLabelRect.yMax;
			}

			if(toggleStress || showMoreAlgorithmsWindow) {
				stressreductionScrollbarRect.x = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
				stressreductionScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				stressreductionScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
				stressreductionScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(stressreductionLabelContent);
				stressreductionLabelRect.width = tempTextFieldSize.x;
				stressreductionLabelRect.height = tempTextFieldSize.y;
				stressreductionLabelRect.x = stressreductionScrollbarRect.xMax-10 - stressreductionLabelRect.width;
				stressreductionLabelRect.y = stressreductionScrollbarRect.yMax + labelMeterOffset; 

				heightOrigin = stressreductionLabelRect.yMax;
			}

			if(toggleSchumann || showMoreAlgorithmsWindow) {
				schumannresonanceScrollbarRect.x = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
				schumannresonanceScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				schumannresonanceScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
				schumannresonanceScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(schumannresonanceLabelContent);
				schumannresonanceLabelRect.width = tempTextFieldSize.x;
				schumannresonanceLabelRect.height = tempTextFieldSize.y;
				schumannresonanceLabelRect.x = schumannresonanceScrollbarRect.xMax-10 - schumannresonanceLabelRect.width;
				schumannresonanceLabelRect.y = schumannresonanceScrollbarRect.yMax + labelMeterOffset; 

				heightOrigin = schumannresonanceLabelRect.yMax;
			}

			if(toggleCreative || showMoreAlgorithmsWindow) {
				creativerelaxationScrollbarRect.x = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
				creativerelaxationScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				creativerelaxationScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
				creativerelaxationScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(creativerelaxationLabelContent);
				creativerelaxationLabelRect.width = tempTextFieldSize.x;
				creativerelaxationLabelRect.height = tempTextFieldSize.y;
				creativerelaxationLabelRect.x = creativerelaxationScrollbarRect.xMax-10 - creativerelaxationLabelRect.width;
				creativerelaxationLabelRect.y = creativerelaxationScrollbarRect.yMax + labelMeterOffset; 

				heightOrigin = creativerelaxationLabelRect.yMax;
			}

			if(toggleDeepMeditation || showMoreAlgorithmsWindow) {
				deepmeditationScrollbarRect.x = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
				deepmeditationScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				deepmeditationScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
				deepmeditationScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(deepmeditationLabelContent);
				deepmeditationLabelRect.width = tempTextFieldSize.x;
				deepmeditationLabelRect.height = tempTextFieldSize.y;
				deepmeditationLabelRect.x = deepmeditationScrollbarRect.xMax-10 - deepmeditationLabelRect.width;
				deepmeditationLabelRect.y = deepmeditationScrollbarRect.yMax + labelMeterOffset; 

				heightOrigin = deepmeditationLabelRect.yMax;
			}

			if(toggleInnerPeace || showMoreAlgorithmsWindow) {
				innerpeaceScrollbarRect.x = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
				innerpeaceScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				innerpeaceScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
				innerpeaceScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(innerpeaceLabelContent);
				innerpeaceLabelRect.width = tempTextFieldSize.x;
				innerpeaceLabelRect.height = tempTextFieldSize.y;
				innerpeaceLabelRect.x = innerpeaceScrollbarRect.xMax-10 - innerpeaceLabelRect.width;
				innerpeaceLabelRect.y = innerpeaceScrollbarRect.yMax + labelMeterOffset;

				heightOrigin = innerpeaceLabelRect.yMax;
			}

			if(toggleEmpathy || showMoreAlgorithmsWindow) {
				empathyScrollbarRect.x = Screen.width / 2f + emulator_embeddedPlayerScriptD.playerScreenRect.xMax/2 - meterWidthCoeff * Screen.width / 100 / 2 + meterHorizOffset;
				empathyScrollbarRect.yMin = heightOrigin + meterToMeterOffset;
				empathyScrollbarRect.width = meterWidthCoeff * Screen.width / 100;
				empathyScrollbarRect.height = meterHeightCoeff * Screen.height;
				
				tempTextFieldSize = AlgorithmsLabelStyle.CalcSize(empathyLabelContent);
				empathyLabelRect.width = tempTextFieldSize.x;
				empathyLabelRect.height = tempTextFieldSize.y;
				empathyLabelRect.x = empathyScrollbarRect.xMax-10 - empathyLabelRect.width;
				empathyLabelRect.y = empathyScrollbarRect.yMax + labelMeterOffset; 

				heightOrigin = empathyLabelRect.yMax;
			}

			// The button is sized to its text plus 20 px, right-aligned with the attention bar,
			// and placed just below the last shown label.
			showMoreAlgorithmsButtonStyle.fontSize = AlgorithmsLabelStyle.fontSize;
			tempTextFieldSize = showMoreAlgorithmsButtonStyle.CalcSize(moreAlgorithmsButtonContent);
			moreAlgorithmsButtonRect.x = attentionScrollbarRect.xMax - (tempTextFieldSize.x + 20);
			moreAlgorithmsButtonRect.y = heightOrigin + meterToMeterOffset * 0.8f;
			moreAlgorithmsButtonRect.width = tempTextFieldSize.x + 20;
			moreAlgorithmsButtonRect.height = tempTextFieldSize.y;
			// 20x20 arrow icon, set 5 px in from the button's right edge and 3 px down.
			moreAlgorithmsTriangleButtonRect.x = moreAlgorithmsButtonRect.xMax - 20 - 5;
			moreAlgorithmsTriangleButtonRect.y = moreAlgorithmsButtonRect.y + 3;
			moreAlgorithmsTriangleButtonRect.width = 20;
			moreAlgorithmsTriangleButtonRect.height = 20;

			// Vertically centers the 20 px tick boxes on the bars. All tick boxes share the study
			// box's x, 2 px right of the bars.
			float padding = (attentionScrollbarRect.height - 20) * 0.5f;
			studyAlgHelpToggleRect = new Rect(studyfocusScrollbarRect.xMax + 2, studyfocusScrollbarRect.y + padding, 17, 20);
			stressAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, stressreductionScrollbarRect.y + padding, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			schumannAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, schumannresonanceScrollbarRect.y + padding, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			creativerelaxAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, creativerelaxationScrollbarRect.y + padding, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			deepmeditationAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, deepmeditationScrollbarRect.y + padding, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			innerpeaceAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, innerpeaceScrollbarRect.y + padding, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);
			empathyAlgHelpToggleRect = new Rect(studyAlgHelpToggleRect.x, empathyScrollbarRect.y + padding, studyAlgHelpToggleRect.width, studyAlgHelpToggleRect.height);

			updateAlgorithmBars = false;
		}

		//need help menu update
		if (updateHelpState) {
			// Only the unable-to-connect help text (when headset controls are on) survives these
			// checks; every other status leaves the text empty.
			tabInfoAssociatedString = "";
			
			//connection status related text
			if (connectionStatus == unableToConnect && approveConnection) {
				tabInfoAssociatedString = helpInfoTextFieldUnconnectedString;
			}
			
			if (connectionStatus == connected) {
				tabInfoAssociatedString = "";
				
				if (mainScript.mindsetConnection.Data.dataPoorsgn > mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD) {
					tabInfoAssociatedString = "";
				}
			}

			tabInfoAssociatedLabelRect = new Rect(tabInfoAssociatedContentRect.x, tabInfoAssociatedContentRect.y, tabInfoAssociatedContentRect.width, 0);
			tempHeight = MenuWithTabsTextStyle.CalcHeight(new GUIContent(tabInfoAssociatedString), tabInfoAssociatedContentRect.width);
			tabInfoAssociatedLabelRect.height = tempHeight;
			// Adding the scrollbar width plus 2 px widens the hover area so the menu's scrollbar
			// stays inside it.
			float scrollBarWidht = GUI.skin.GetStyle("VerticalScrollbar").fixedWidth + 2;

			if (screenWidth <= 1280) {
				MenuWithTabsTextStyle.fontSize = 16;
				algHelpLabelStyle.fontSize = 16;
			} 

			// Text-toggle button: half the menu width, centered, 10 px below the menu top, and as
			// tall as the font size plus 12.
			turnOnOffRect.width = menuWindowRect.width / 2;
			turnOnOffRect.height = MenuWithTabsTextStyle.fontSize + 12;
			turnOnOffRect.x = menuWindowRect.x + menuWindowRect.width/2 - turnOnOffRect.width/2;
			turnOnOffRect.y = menuWindowRect.y + 10f;
			
			if (approveConnection) {
				// With headset controls on, the connection text starts 5 px below the toggle
				// button.
				tabInfoAssociatedLabelRect.y = turnOnOffRect.yMax + 5f;
				tabInfoAssociatedContentRect.height = tabInfoAssociatedLabelRect.height + turnOnOffRect.height + 10;
			} else {
				tabInfoAssociatedContentRect.height = turnOnOffRect.x + 10f;
			}
			defaultButtonStyle.fontSize = MenuWithTabsTextStyle.fontSize;
			infoAssociatedContentRect2.x = tabInfoAssociatedContentRect.x;
			infoAssociatedContentRect2.width = tabInfoAssociatedContentRect.width;
			// The embedded tab menu fills the space from 10 px below the label to 30 px above the
			// menu bottom.
			infoAssociatedContentRect2.height = menuWindowRect.yMax - tabInfoAssociatedLabelRect.yMax - 30;
			infoAssociatedContentRect2.y = tabInfoAssociatedLabelRect.yMax + 10;

			int tabWidth = 150;

			// The inner content sits right of a 150 px tab column and is inset 2 px at top and
			// bottom. The && chain loads each tab only if the previous call returned true; the
			// empty body means only the calls themselves matter.
			if(infoAssociatedMenuWithTab2.SetRectangles (infoAssociatedContentRect2, new Rect (infoAssociatedContentRect2.x + tabWidth, infoAssociatedContentRect2.y + 2, infoAssociatedContentRect2.width - tabWidth - 1, infoAssociatedContentRect2.height - 4)) &&
			    infoAssociatedMenuWithTab2.LoadTabContent (helpInfoTextFieldDefaultName,helpInfoTextFieldDefaultString, MenuWithTabsTextStyle, MenuWithTabsTextStyle) &&
			    infoAssociatedMenuWithTab2.LoadTabContent (tabInfoAssociatedStringName0, tabInfoAssociatedStringChap0, MenuWithTabsTextStyle, MenuWithTabsTextStyle) &&
			    infoAssociatedMenuWithTab2.LoadTabContent (tabInfoAssociatedStringName1, tabInfoAssociatedStringChap1, MenuWithTabsTextStyle, MenuWithTabsTextStyle) &&
			    infoAssociatedMenuWithTab2.LoadTabContent (tabInfoAssociatedStringName2, tabInfoAssociatedStringChap2, MenuWithTabsTextStyle, MenuWithTabsTextStyle) &&
			    infoAssociatedMenuWithTab2.LoadTabContent (tabInfoAssociatedStringName3, tabInfoAssociatedStringChap3, MenuWithTabsTextStyle, MenuWithTabsTextStyle) &&
			    infoAssociatedMenuWithTab2.LoadTabContent (tabInfoAssociatedStringName4, tabInfoAssociatedStringChap4, MenuWithTabsTextStyle, MenuWithTabsTextStyle)) {
			}
			// Extends the scroll content down to the embedded menu's bottom, so the scroll view
			// can reach it.
			tabInfoAssociatedContentRect.yMax = infoAssociatedContentRect2.yMax;

			// Built in screen coordinates with y flipped (screen height minus the menu bottom), so
			// it can be tested against Input.mousePosition, whose origin is the bottom-left. It
			// spans from the help button's top to the menu bottom.
			helpLockedTooltipRect = new Rect(menuWindowRect.x, screenHeight - menuWindowRect.yMax, menuWindowRect.width + scrollBarWidht, menuWindowRect.yMax - helpButtonRect.y);

			tabAboutHtmlText.LoadText (tabAboutAssociatedContentRect, tabAboutAssociatedString, MenuWithTabsTextStyle, MenuWithTabsTextStyle);
			// The content height follows the laid-out text, so the scroll view covers all of it.
			tabAboutAssociatedContentRect.height = tabAboutHtmlText.GetRect().height;

			transparentButtonContent = new GUIContent(Translation.getTr("help.about.purchase_mwm"), transparentButtonTooltip);
			clickHereStringIndex = tabAboutAssociatedString.IndexOf(Translation.getTr("help.about.version"));

			wigfyLinkStartPoint = MenuWithTabsTextStyle.GetCursorPixelPosition(tabAboutAssociatedContentRect, new GUIContent(tabAboutAssociatedString), clickHereStringIndex);
			wigfyLinkEndPoint = MenuWithTabsTextStyle.GetCursorPixelPosition(tabAboutAssociatedContentRect, new GUIContent(tabAboutAssociatedString), clickHereStringIndex+clickHereStringLength);
			// The start point is reset to the text block's bottom-left, which places the button
			// under the about text.
			wigfyLinkStartPoint = new Vector2(tabAboutAssociatedContentRect.x, tabAboutAssociatedContentRect.yMax);
			
			// The button rect is rebuilt only when the end point lies right of that start;
			// otherwise it keeps its previous value. It is centered horizontally, 15 px wider than
			// its text, and 10 px below the text.
			if (wigfyLinkEndPoint.x > wigfyLinkStartPoint.x) {
				wigfyLinkRect = new Rect (tabAboutAssociatedContentRect.x + (tabAboutAssociatedContentRect.width - MenuWithTabsTextStyle.CalcSize(transparentButtonContent).x - 15)*0.5f, wigfyLinkStartPoint.y + 10, MenuWithTabsTextStyle.CalcSize(transparentButtonContent).x + 15, MenuWithTabsTextStyle.fontSize + 8);
			}
			aboutAssociatedContentRect2.x = tabAboutAssociatedContentRect.x;
			aboutAssociatedContentRect2.width = tabAboutAssociatedContentRect.width;
			aboutAssociatedContentRect2.height = MenuWithTabsTextStyle.CalcHeight(new GUIContent(tabAboutAssociatedString2), aboutAssociatedContentRect2.width);
			// The second text block starts 10 px below the button.
			aboutAssociatedContentRect2.y = wigfyLinkRect.yMax + 10;
			tabAboutHtmlText2.LoadText (aboutAssociatedContentRect2, tabAboutAssociatedString2, MenuWithTabsTextStyle, MenuWithTabsTextStyle);
			
			// Initial position only; DisplayHelpMenu moves the label below the second text block
			// on every pass.
			versionLabelRect = new Rect(tabAboutAssociatedContentRect.x, aboutAssociatedContentRect2.yMax + 10, tabAboutAssociatedContentRect.width, MenuWithTabsTextStyle.fontSize + 4);
			
			settingsMenu.SetRect (new Rect (menuWindowInnerRect.x, menuWindowInnerRect.y, menuWindowInnerRect.width - 20f, menuWindowInnerRect.height));
			// The list is cleared and reloaded from the saved file, so repeated rebuilds do not
			// duplicate elements.
			settingsMenu.ClearElements ();
			settingsMenu.LoadSettings (applicationManagerScript.GetLocalCacheFolder () + "settings");
			// When GetElementState returns -1, the given default is used: dolphin effects, helix
			// effects and GUI visibility on (1), the test and playback control off (0), language
			// index 1, and antialiasing index 3.
			settingsMenu.AddElement (Translation.getTr("help.settings.dolphin_effects"), SETTINGS_DOLPHIN_EFFECTS_ID, MenuForSettings.SettingType.TOGGLE_BUTTON, new string[]{Translation.getTr("help.settings.off"), Translation.getTr("help.settings.on")}, settingsMenu.GetElementState (SETTINGS_DOLPHIN_EFFECTS_ID) == -1 ? 1 : settingsMenu.GetElementState (SETTINGS_DOLPHIN_EFFECTS_ID), true, true);
			settingsMenu.AddElement (Translation.getTr("help.settings.helix_effects"), SETTINGS_HELIX_EFFECTS_ID, MenuForSettings.SettingType.TOGGLE_BUTTON, new string[]{Translation.getTr("help.settings.off"), Translation.getTr("help.settings.on")}, settingsMenu.GetElementState (SETTINGS_HELIX_EFFECTS_ID) == -1 ? 1 : settingsMenu.GetElementState (SETTINGS_HELIX_EFFECTS_ID), false, false);
			settingsMenu.AddElement (Translation.getTr("help.settings.cpt_test"), SETTINGS_CPT_TEST_ID, MenuForSettings.SettingType.TOGGLE_BUTTON, new string[]{Translation.getTr("help.settings.off"), Translation.getTr("help.settings.on")}, settingsMenu.GetElementState (SETTINGS_CPT_TEST_ID) == -1 ? 0 : settingsMenu.GetElementState (SETTINGS_CPT_TEST_ID), false, false);
			settingsMenu.AddElement (Translation.getTr("help.settings.playback_control"), SETTINGS_PLAYBACK_CONTROL_ID, MenuForSettings.SettingType.TOGGLE_BUTTON, new string[]{Translation.getTr("help.settings.off"), Translation.getTr("help.settings.on")}, settingsMenu.GetElementState (SETTINGS_PLAYBACK_CONTROL_ID) == -1 ? 0 : settingsMenu.GetElementState (SETTINGS_PLAYBACK_CONTROL_ID), false, false);
			settingsMenu.AddElement (Translation.getTr("help.settings.gui_visible"), SETTINGS_GUI_VISIBILITY_ID, MenuForSettings.SettingType.TOGGLE_BUTTON, new string[]{Translation.getTr("help.settings.off"), Translation.getTr("help.settings.on")}, settingsMenu.GetElementState (SETTINGS_GUI_VISIBILITY_ID) == -1 ? 1 : settingsMenu.GetElementState (SETTINGS_GUI_VISIBILITY_ID), true, true);
			// True only in MainScene; passed as an argument for the language element.
			bool singleUserLanguageChange = Application.loadedLevelName=="MainScene" ? true : false;
			settingsMenu.AddElement (Translation.getTr("help.settings.choose_language"), SETTINGS_CURRENT_LANGUAGE_ID, MenuForSettings.SettingType.DROPDOWN_LIST, Translation.getSupportedLanguages (), settingsMenu.GetElementState (SETTINGS_CURRENT_LANGUAGE_ID) == -1 ? 1 : settingsMenu.GetElementState (SETTINGS_CURRENT_LANGUAGE_ID), singleUserLanguageChange, true);
			settingsMenu.AddElement (Translation.getTr("help.settings.antialiasing"), SETTINGS_ALIASING_ID, MenuForSettings.SettingType.DROPDOWN_LIST, new string[]{Translation.getTr("help.settings.off"), "2", "4", "8"}, settingsMenu.GetElementState (SETTINGS_ALIASING_ID) == -1 ? 3 : settingsMenu.GetElementState (SETTINGS_ALIASING_ID), true, true);
			settingsMenu.ApplySettings ();
			
			//disable help menu update flag
			updateHelpState = false;
		}
		
		//need dissconnect button update
		if (updateDisconnectState) {
			
			// Picks the label, texture and message by status. The checks run in order, and >=
			// matches any status code numerically at or above connected.
			if (connectionStatus >= connected) {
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
			
			// The tooltip is sized with the message, then the button text is blanked so only the
			// texture draws while the tooltip keeps the message.
			tempTextFieldSize = DisconnectTooltipStyle.CalcSize (disconnectButtonContent);
			disconnectTextFieldRect.width = tempTextFieldSize.x;
			disconnectTextFieldRect.height = tempTextFieldSize.y;
			disconnectTextFieldRect.x = disconnectButtonRect.x;
			disconnectTextFieldRect.y = disconnectButtonRect.yMax + 10;
			disconnectButtonContent.text = "";
			
			tempTextFieldSize = DisconnectLabelStyle.CalcSize (disconnectLabelContent);
			disconnectLabelRect.width = tempTextFieldSize.x;
			disconnectLabelRect.height = tempTextFieldSize.y;
			disconnectLabelRect.x = disconnectButtonRect.x + disconnectButtonRect.width / 2 - disconnectLabelRect.width / 2;
			// Centered on the button and starting 10 px above its top.
			disconnectLabelRect.y = disconnectButtonRect.yMin - 10;
			updateDisconnectState = false;
		}

		//need poor signal button update
		if (updatePoorSignalState) {
			// Green when the signal is good and red when it is poor; white with the no-signal text
			// whenever not connected, which overrides both.
			if(goodSignal) {
				poorSignalButtonStyle.normal.background = poorSignalGreenTexture;
				poorSignalButtonStyle.hover.background = poorSignalGreenTexture;
				poorSignalButtonStyle.active.background = poorSignalGreenTexture;
				poorSignalButtonContent.text = Translation.getTr("gui.signal_ok");
				poorSignalButtonContent.tooltip = Translation.getTr("gui.signal_ok");
			}
			if(!goodSignal) {
				poorSignalButtonStyle.normal.background = poorSignalRedTexture;
				poorSignalButtonStyle.hover.background = poorSignalRedTexture;
				poorSignalButtonStyle.active.background = poorSignalRedTexture;
				poorSignalButtonContent.text = Translation.getTr("gui.signal_poor");
				poorSignalButtonContent.tooltip = Translation.getTr("gui.signal_poor");
			}
			if(connectionStatus != connected) {
				poorSignalButtonStyle.normal.background = poorSignalWhiteTexture;
				poorSignalButtonStyle.hover.background = poorSignalWhiteTexture;
				poorSignalButtonStyle.active.background = poorSignalWhiteTexture;
				poorSignalButtonContent.text = Translation.getTr("gui.signal_no");
				poorSignalButtonContent.tooltip = Translation.getTr("gui.signal_no");
			}

			// Placed below the logo tooltip, with room for its label, using the label height from
			// the previous pass.
			poorSignalButtonRect = new Rect (5.5f * Screen.width / 100, WujitechLogoTextFieldRect.yMax + poorSignalLabelRect.height, 7f * Screen.width / 100, 7f * Screen.width / 100);
			
			tempTextFieldSize = PoorSignalTooltipStyle.CalcSize (poorSignalButtonContent);
			poorSignalTextFieldRect.width = tempTextFieldSize.x;
			poorSignalTextFieldRect.height = tempTextFieldSize.y;
			poorSignalTextFieldRect.x = poorSignalButtonRect.x;
			poorSignalTextFieldRect.y = poorSignalButtonRect.yMax + 10;
			poorSignalButtonContent.text = "";
			poorSignalLabelContent.text = Translation.getTr("gui.signal_strength");
			
			tempTextFieldSize = PoorSignalLabelStyle.CalcSize (poorSignalLabelContent);
			poorSignalLabelRect.width = tempTextFieldSize.x;
			poorSignalLabelRect.height = tempTextFieldSize.y;
			poorSignalLabelRect.x = poorSignalButtonRect.x + poorSignalButtonRect.width/2 - poorSignalLabelRect.width/2;
			// The label's bottom ends 10 px below the button top, overlapping it.
			poorSignalLabelRect.y = poorSignalButtonRect.yMin - poorSignalLabelRect.height + 10;
			updatePoorSignalState = false;
		}

		//need NeuroSkyheadset transform update
		if (updateNeuroSkyHeadset) {
			// The checks run in order and later ones win. Good signal stops the animation and
			// shows the connected image; poor signal and connecting start the animation;
			// disconnected and unable-to-connect stop it and show the not-connected image.
			if(goodSignal) {
				Stop();
				NeuroSkyHeadsetStyle.normal.background = NeuroSkyConnectedTexture;
				NeuroSkyHeadsetStyle.hover.background = NeuroSkyConnectedTexture;
				NeuroSkyHeadsetStyle.active.background = NeuroSkyConnectedTexture;
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.signal_ok");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.signal_ok");
			}
			if(!goodSignal) {
				Play();
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.signal_poor");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.signal_poor");
			}
			if(connectionStatus == connecting) {
				Play();
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.connecting");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.connecting");
			}
			if(connectionStatus == disconnected) {
				Stop();
				NeuroSkyHeadsetStyle.normal.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetStyle.hover.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetStyle.active.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.disconnected");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.disconnected");
			}
			if(connectionStatus == unableToConnect) {
				Stop();
				NeuroSkyHeadsetStyle.normal.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetStyle.hover.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetStyle.active.background = NeuroSkyNotConnectedTexture;
				NeuroSkyHeadsetContent.text = Translation.getTr("gui.unable_to_connect");
				NeuroSkyHeadsetContent.tooltip = Translation.getTr("gui.unable_to_connect");
			}
			
			// Same position formula as the signal button: below the logo tooltip.
			NeuroSkyHeadsetRect = new Rect (5.5f * Screen.width / 100, WujitechLogoTextFieldRect.yMax + NeuroSkyHeadsetLabelRect.height, 7f * Screen.width / 100, 7f * Screen.width / 100);
			
			tempTextFieldSize = NeuroSkyHeadsetTooltipStyle.CalcSize (NeuroSkyHeadsetContent);
			NeuroSkyHeadsetTooltipRect.width = tempTextFieldSize.x;
			NeuroSkyHeadsetTooltipRect.height = tempTextFieldSize.y;
			NeuroSkyHeadsetTooltipRect.x = NeuroSkyHeadsetRect.x;
			NeuroSkyHeadsetTooltipRect.y = NeuroSkyHeadsetRect.yMax + 10;
			NeuroSkyHeadsetContent.text = "";
			NeuroSkyHeadsetLabelContent.text = Translation.getTr("gui.signal_status");
			// The label text is derived from the tooltip chosen above; any other state keeps the
			// generic status text.
			if(NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.signal_ok")) {
				NeuroSkyHeadsetLabelContent.text = Translation.getTr("gui.signal_brain_connected");
			}
			if(NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.signal_poor") || NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.connecting")) {
				NeuroSkyHeadsetLabelContent.text = Translation.getTr("gui.signal_waiting_brain");
			}

			tempTextFieldSize = NeuroSkyHeadsetLabelStyle.CalcSize (NeuroSkyHeadsetLabelContent);
			NeuroSkyHeadsetLabelRect.width = tempTextFieldSize.x;
			NeuroSkyHeadsetLabelRect.height = tempTextFieldSize.y;
			NeuroSkyHeadsetLabelRect.x = NeuroSkyHeadsetRect.x + NeuroSkyHeadsetRect.width/2 - NeuroSkyHeadsetLabelRect.width/2;
			NeuroSkyHeadsetLabelRect.y = NeuroSkyHeadsetRect.yMin - NeuroSkyHeadsetLabelRect.height + 10;

			updateNeuroSkyHeadset = false;
		}
		
		if (isGUIVisible) {
			if (GUI.Button(WujitechLogoRect, WujitechLogoContent, ObleroTechLogoButtonStyle)) {
				frameManagerScript.RequestWindowedAndOpenURL("https://www.vendor.example");
			}
			
			GUI.Label(ObleroTechCopyrightRect, Translation.getTr("gui.copyright"), ObleroTechCopyrightStyle);
			
			if (approveConnection) {
				// gifFrame is volatile because the worker thread writes it; reading it on every
				// pass picks up the latest frame.
				if(gifPlaying)
				{
					// the style is set here, where it is drawn: the thread only picks the frame
					gifGUIStyle.normal.background = gifFrames[gifFrame];
					gifGUIStyle.hover.background = gifFrames[gifFrame];
					gifGUIStyle.active.background = gifFrames[gifFrame];
				}
				if (GUI.Button (NeuroSkyHeadsetRect, NeuroSkyHeadsetContent, NeuroSkyHeadsetStyle)) {
					// A click starts a reconnect only from the disconnected or unable-to-connect
					// states, which are recognized by the tooltip text set in the headset block.
					if(connectionStatus != connecting) {
						if(NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.disconnected") || NeuroSkyHeadsetContent.tooltip == Translation.getTr("gui.unable_to_connect")) {
							mainScript.CreateMindsetThread();
							Debug.Log("try to create a new thread");
						}
					}
				}
				GUI.Label(NeuroSkyHeadsetLabelRect, NeuroSkyHeadsetLabelContent, NeuroSkyHeadsetLabelStyle);
			}
			
			// Drawn as a button so that hovering sets GUI.tooltip; the click result is not used,
			// because the menu opens on hover.
			GUI.Button (helpButtonRect, helpButtonContent, helpButtonStyle);
			
			GUI.Label(helpLabelRect, helpLabelContent, HelpLabelStyle);

			// Meters and labels are drawn at 90% opacity; full opacity is restored below.
			tempColor = GUI.color;
			tempColor.a = 0.9f;
			GUI.color = tempColor;
			// Disabled, so the scrollbars show values without accepting input.
			GUI.enabled = false;
			// The value is pinned at the top of the range and the reading is the thumb size.
			// Adding 0.7 keeps a sliver of thumb visible when the reading is zero.
			GUI.HorizontalScrollbar (attentionScrollbarRect, 100, dataAttention + 0.7f, 0, 100);
			GUI.HorizontalScrollbar (joyScrollbarRect, 100, dataJoy + 0.7f, 0, 100);
			GUI.HorizontalScrollbar (meditationScrollbarRect, 100, dataMeditation + 0.7f, 0, 100);
			
			if(toggleStudy || showMoreAlgorithmsWindow) {
				// The five extra readings use a 0–1 range with a matching 0.007 offset; inner
				// peace and empathy use their 0–100 values.
				GUI.HorizontalScrollbar (studyfocusScrollbarRect, 1, dataAdditional[0] + 0.007f, 0, 1);
			}
			if(toggleStress || showMoreAlgorithmsWindow) {
				GUI.HorizontalScrollbar (stressreductionScrollbarRect, 1, dataAdditional[1] + 0.007f, 0, 1);
			}
			if(toggleSchumann || showMoreAlgorithmsWindow) {
				GUI.HorizontalScrollbar (schumannresonanceScrollbarRect, 1, dataAdditional[2] + 0.007f, 0, 1);
			}
			if(toggleCreative || showMoreAlgorithmsWindow) {
				GUI.HorizontalScrollbar (creativerelaxationScrollbarRect, 1, dataAdditional[3] + 0.007f, 0, 1);
			}
			if(toggleDeepMeditation || showMoreAlgorithmsWindow) {
				GUI.HorizontalScrollbar (deepmeditationScrollbarRect, 1, dataAdditional[4] + 0.007f, 0, 1);
			}
			if(toggleInnerPeace || showMoreAlgorithmsWindow) {
				GUI.HorizontalScrollbar (innerpeaceScrollbarRect, 100, dataInnerPeace + 0.7f, 0, 100);
			}
			if(toggleEmpathy || showMoreAlgorithmsWindow) {
			GUI.HorizontalScrollbar (empathyScrollbarRect, 100, dataEmpathy + 0.7f, 0, 100);
			}
			GUI.enabled = true;

			GUI.Label (joyLabelRect, joyLabelContent, AlgorithmsLabelStyle);
			GUI.Label (attentionLabelRect, attentionLabelContent, AlgorithmsLabelStyle);
			GUI.Label (meditationLabelRect, meditationLabelContent, AlgorithmsLabelStyle);
			if(toggleStudy || showMoreAlgorithmsWindow) {
				GUI.Label (studyfocusLabelRect, studyfocusLabelContent, AlgorithmsLabelStyle);
			}
			if(toggleStress || showMoreAlgorithmsWindow) {
				GUI.Label (stressreductionLabelRect, stressreductionLabelContent, AlgorithmsLabelStyle);
			}
			if(toggleSchumann || showMoreAlgorithmsWindow) {
				GUI.Label (schumannresonanceLabelRect, schumannresonanceLabelContent, AlgorithmsLabelStyle);
			}
			if(toggleCreative || showMoreAlgorithmsWindow) {
				GUI.Label (creativerelaxationLabelRect, creativerelaxationLabelContent,  AlgorithmsLabelStyle);
			}
			if(toggleDeepMeditation || showMoreAlgorithmsWindow) {
				GUI.Label (deepmeditationLabelRect, deepmeditationLabelContent,  AlgorithmsLabelStyle);
			}
			if(toggleInnerPeace || showMoreAlgorithmsWindow) {
				GUI.Label (innerpeaceLabelRect, innerpeaceLabelContent,  AlgorithmsLabelStyle);
			}
			if(toggleEmpathy || showMoreAlgorithmsWindow) {
				GUI.Label (empathyLabelRect, empathyLabelContent,  AlgorithmsLabelStyle);
			}

			tempColor.a = 1f;
			GUI.color = tempColor;
			// The selection button is not drawn in DolphinGame, so extra meters cannot be chosen
			// there.
			if (Application.loadedLevelName != "DolphinGame") {
				if (GUI.Button (moreAlgorithmsButtonRect, moreAlgorithmsButtonContent, showMoreAlgorithmsButtonStyle)) {
					showMoreAlgorithmsWindow = !showMoreAlgorithmsWindow;
					if(showMoreAlgorithmsWindow) {
						moreAlgorithmsButtonContent.text = Translation.getTr ("general.ok");
						triangleTexture = applicationManagerScript.triangleButtonTextureUp;
					} else {
						moreAlgorithmsButtonContent.text = Translation.getTr("gui.more_choices");
						triangleTexture = applicationManagerScript.triangleButtonTextureDown;
						// On closing the window, extra meters stay shown only if at least one is
						// ticked; the relayout requested below then moves the column.
						if(toggleStudy || toggleStress || toggleSchumann || toggleCreative || toggleDeepMeditation || toggleInnerPeace || toggleEmpathy) {
							showAdditionalAlgorithms = true;
						} else {
							showAdditionalAlgorithms = false;
						}
					}
					updateAlgorithmBars = true;
				}
				GUI.Label (moreAlgorithmsTriangleButtonRect, triangleTexture);
			}
			// The tick boxes edit the flags directly. Within this class the choice is saved only
			// in the resolution relayout, through SaveSelectedAdditionalAlgorithms.
			if(showMoreAlgorithmsWindow) {
				toggleStudy = GUI.Toggle (studyAlgHelpToggleRect, toggleStudy, "", moreAlgorithmsToggleStyle);
				toggleStress = GUI.Toggle (stressAlgHelpToggleRect, toggleStress, "", moreAlgorithmsToggleStyle);
				toggleSchumann = GUI.Toggle (schumannAlgHelpToggleRect, toggleSchumann, "", moreAlgorithmsToggleStyle);
				toggleCreative = GUI.Toggle (creativerelaxAlgHelpToggleRect, toggleCreative, "", moreAlgorithmsToggleStyle);
				toggleDeepMeditation = GUI.Toggle (deepmeditationAlgHelpToggleRect, toggleDeepMeditation, "", moreAlgorithmsToggleStyle);
				toggleInnerPeace = GUI.Toggle (innerpeaceAlgHelpToggleRect, toggleInnerPeace, "", moreAlgorithmsToggleStyle);
				toggleEmpathy = GUI.Toggle (empathyAlgHelpToggleRect, toggleEmpathy, "", moreAlgorithmsToggleStyle);
				showAdditionalAlgorithms = true;
			}
			
			// Tooltips are drawn after the controls so they sit on top; a tooltip is matched by
			// comparing the text set on hover.
			if (GUI.tooltip == WujitechLogoContent.tooltip) {
				GUI.Label (WujitechLogoTextFieldRect, GUI.tooltip, WujitechLogoTooltipStyle);
			}
			
			if (GUI.tooltip == NeuroSkyHeadsetContent.tooltip) {
				GUI.Label (NeuroSkyHeadsetTooltipRect, GUI.tooltip, NeuroSkyHeadsetTooltipStyle);
			}
			
			DisplayHelpMenu ();
		}
		else {
			// Hidden mode: the help button appears only while the mouse (y flipped to GUI space)
			// is over its area, or while the menu is locked open.
			if(new Rect(helpButtonRect.x, Camera.main.pixelHeight - helpButtonRect.yMax, helpButtonRect.width, helpButtonRect.height).Contains(Input.mousePosition) || helpTooltipLocked) {
				GUI.Button (helpButtonRect, helpButtonContent, helpButtonStyle);
			}
			
			DisplayHelpMenu ();
		}
		
		// here we create the cursor's texture (we disable the mouse and create an image instead of it)
		if (GUI.tooltip.Length > 0 || requestedCursorChange) {
			requestedCursorChange = false;
			alternativeCursorcount++;
			
			// The first increment from 0 gives 1, so the texture draws on the very first request.
			if (alternativeCursorcount >= 1) {
				Screen.showCursor = false;
				changedCursorRect.x = Input.mousePosition.x - 20;
				changedCursorRect.y = Camera.main.pixelHeight - Input.mousePosition.y - 20;
				GUI.Label (changedCursorRect, alternativeCursor);
				alternativeCursorcount = 10;
			}
		}
		else {
			alternativeCursorcount--;
			
			if (alternativeCursorcount <= 1) {
				Screen.showCursor = true;
				alternativeCursorcount = 1;
			}
		}
	}
	
	/// <summary>
	/// Drawn only while the help tooltip is hovered or the menu is locked. Draws the window, four
	/// exclusive tabs and the selected tab's content, then updates the lock from the mouse
	/// position, so the menu stays open while the pointer remains over the help area.
	/// </summary>
	void DisplayHelpMenu () {
		if (GUI.tooltip == helpButtonContent.tooltip || helpTooltipLocked) {
			GUI.Label (menuWindowRect, "", menuWindowStyle);
			
			GUI.Label(menuWindowRect, "", menuWindowStyle);
			
			
			if(GUI.Button(tabInfoRect, tabInfoContent, getTabStyle(tabInfoSelected))) {
				tabInfoSelected = true;
				tabControlsSelected = false;
				tabSettingsSelected = false;
				tabAboutSelected = false;
			}
			GUI.Label(tabInfoRect, tabInfoContent, getTabStyle(tabInfoSelected));
			if(GUI.Button(tabControlsRect, tabControlsContent, getTabStyle(tabControlsSelected))) {
				tabInfoSelected = false;
				tabControlsSelected = true;
				tabSettingsSelected = false;
				tabAboutSelected = false;
			}
			GUI.Label(tabControlsRect, tabControlsContent, getTabStyle(tabControlsSelected));
			if(GUI.Button(tabSettingsRect, tabSettingsContent, getTabStyle(tabSettingsSelected))) {
				tabInfoSelected = false;
				tabControlsSelected = false;
				tabSettingsSelected = true;
				tabAboutSelected = false;
			}
			GUI.Label(tabSettingsRect, tabSettingsContent, getTabStyle(tabSettingsSelected));
			
			if(GUI.Button(tabAboutRect, tabAboutContent, getTabStyle(tabAboutSelected))) {
				tabInfoSelected = false;
				tabControlsSelected = false;
				tabSettingsSelected = false;
				tabAboutSelected = true;
			}
			GUI.Label(tabAboutRect, tabAboutContent, getTabStyle(tabAboutSelected));
			
			// Tab heights follow the selection on every pass, so a click shows at once.
			resizeTabsHeights(tabInfoSelected, tabControlsSelected, tabSettingsSelected, tabAboutSelected);
			
			if(tabInfoSelected) {
				// The content rects come from the help rebuild; the view clips them to the inner
				// window rect.
				scrollPosition = GUI.BeginScrollView(menuWindowInnerRect, scrollPosition, tabInfoAssociatedContentRect);
				
				GUI.Label(tabInfoAssociatedLabelRect, tabInfoAssociatedString, MenuWithTabsTextStyle);
				if (approveConnection) {
					if(GUI.Button (turnOnOffRect, turnOnOffText, defaultButtonStyle)) 
					{
						//change mode
						if (displayTextMessages == true) {
							displayTextMessages = false;
							turnOnOffText = Translation.getTr ("gui.text_display_on");
						} else {
							displayTextMessages = true;
							turnOnOffText = Translation.getTr ("gui.text_display_off");
						}
					}
				}
				infoAssociatedMenuWithTab2.Display ();
				
				GUI.EndScrollView();
			} else if(tabControlsSelected) {
				scrollPosition = GUI.BeginScrollView(menuWindowInnerRect, scrollPosition, tabControlsAssociatedContentRect);
				
				GUI.Label(tabControlsAssociatedContentRect, tabControlsAssociatedString, MenuWithTabsTextStyle);
				
				GUI.EndScrollView();
			} else if (tabSettingsSelected) {
				// The settings menu draws itself in the rect set during the help rebuild, without
				// a scroll view here.
				settingsMenu.Display ();
			} else if(tabAboutSelected) {
				scrollPosition = GUI.BeginScrollView (menuWindowInnerRect, scrollPosition, tabAboutAssociatedContentRect);

				tabAboutHtmlText.Display ();
				
				transparentButtonStyle.fontSize = MenuWithTabsTextStyle.fontSize;
				// Opens ApplicationManager.BUY_LINK_MWM through the frame manager.
				if (GUI.Button (wigfyLinkRect, transparentButtonContent, defaultButtonStyle)) {
					frameManagerScript.RequestWindowedAndOpenURL (ApplicationManager.BUY_LINK_MWM);
				}

				// The version label follows the second text block's actual rect, and the content
				// rect grows to include the label plus a 5 px margin.
				versionLabelRect.y = tabAboutHtmlText2.GetRect().yMax + 10;
				tabAboutAssociatedContentRect.yMax = versionLabelRect.yMax + 5;
				tabAboutHtmlText2.Display();

				GUI.Label(versionLabelRect, versionString, MenuWithTabsTextStyle);

				GUI.EndScrollView();
			}
			
			// Input.mousePosition has a bottom-left origin, which matches the flipped lock rect.
			if (helpLockedTooltipRect.Contains (Input.mousePosition)) {
				helpTooltipLocked = true;
			} else {
				helpTooltipLocked = false;
			}
		}
	}
	
	private GUIStyle getTabStyle(bool _selected)
	{
		return (_selected?tabSelectedStyle:tabUnselectedStyle);
	}
	
	/// <summary>
	/// The selected tab is 1 px taller than menuTabHeight and the others 1 px shorter; at 36 px
	/// that gives 37 against 35, so only the selected tab reaches into the window top.
	/// </summary>
	private void resizeTabsHeights(bool _infoTab, bool _controlsTab, bool _settingsTab, bool _aboutTab)
	{
		if(_infoTab) {
			tabInfoRect.height = menuTabHeight + 1f;
		} else {
			tabInfoRect.height = menuTabHeight - 1f;
		}
		if(_controlsTab) {
			tabControlsRect.height = menuTabHeight + 1f;
		} else {
			tabControlsRect.height = menuTabHeight - 1f;
		}
		if(_settingsTab) {
			tabSettingsRect.height = menuTabHeight + 1f;
		} else {
			tabSettingsRect.height = menuTabHeight - 1f;
		}
		if(_aboutTab) {
			tabAboutRect.height = menuTabHeight + 1f;
		} else {
			tabAboutRect.height = menuTabHeight - 1f;
		}
	}
	
	public void UpdateSphereHeight(int freqeuncyNumber, float passedHeight){
	}

	/// <summary>
	/// Marks the animation as running and, when no worker exists, starts the frame-picking thread
	/// and spins until it reports alive.
	/// </summary>
	private void Play()
	{
		gifPlaying = true;
		
		if(gifThread == null)
		{
			gifThread = new Thread(new ThreadStart(FrameRate));
			gifThread.Start();	
			
			while(!gifThread.IsAlive) {
			}
		}
	}
	
	/// <summary>
	/// Clearing the reference makes the worker's identity check fail, so it stops writing gifFrame
	/// and leaves its loop; a later Play starts a fresh thread.
	/// </summary>
	private void Stop()
	{
		if(gifPlaying)
		{
			gifPlaying = false;
			gifThread = null;
		}
	}
	
	/// <summary>
	/// Worker loop: steps gifFrame through every frame index and sleeps after each one, with a 2 ms
	/// pause after every full cycle. Before each write it checks that it is still the current
	/// worker and that playback is still on.
	/// </summary>
	private void FrameRate()
	{
		int i = 0;
		int length = gifFrames.Length;
		float rate = 1f/gifFrameRate;
		
		while(gifPlaying && gifThread == Thread.CurrentThread)
		{
			for(i=0; i<length; i++)
			{
				if(gifPlaying && gifThread == Thread.CurrentThread)
				{
					gifFrame = i;
				}
				
				// At 3 fps this is (int)(0.333 × 1000) = 333 ms.
				Thread.Sleep((int)(rate * 1000f));
			}
			
			Thread.Sleep(2);
		}
	}

	// Additional algorithms selection manager
	public void SaveSelectedAdditionalAlgorithms() {
		// Writes only after a selection has been loaded, so DolphinGame, where loading skips this
		// flag, never saves. Example: study focus and empathy ticked gives "1000001".
		if (selectedAlg) {
			StringBuilder selection = new StringBuilder ("0000000");
			if (toggleStudy) {
				selection [0] = '1';
			}
			if (toggleStress) {
				selection [1] = '1';
			}
			if (toggleSchumann) {
				selection [2] = '1';
			}
			if (toggleCreative) {
				selection [3] = '1';
			}
			if (toggleDeepMeditation) {
				selection [4] = '1';
			}
			if (toggleInnerPeace) {
				selection [5] = '1';
			}
			if (toggleEmpathy) {
				selection [6] = '1';
			}
			frameManagerScript.additionalAlgorithmsSelection = selection.ToString ();
			frameManagerScript.SaveUserConfigOptions ();
		}
	}

	/// <summary>
	/// Clears all tick flags, then outside DolphinGame reads one character per meter from the frame
	/// manager's string. A string shorter than seven characters is first replaced by all zeros, so
	/// the indexing stays in range.
	/// </summary>
	public void LoadSelectedAdditionalAlgorithms() {
		toggleStudy = false;
		toggleStress = false;
		toggleSchumann = false;
		toggleCreative = false;
		toggleDeepMeditation = false;
		toggleInnerPeace = false;
		toggleEmpathy = false;
		if(Application.loadedLevelName != "DolphinGame") {
			if (frameManagerScript.additionalAlgorithmsSelection.Length < 7) {
				frameManagerScript.additionalAlgorithmsSelection = "0000000";
			}
			if (frameManagerScript.additionalAlgorithmsSelection[0] == '1') {
				toggleStudy = true;
			}
			if (frameManagerScript.additionalAlgorithmsSelection[1] == '1') {
				toggleStress = true;
			}
			if (frameManagerScript.additionalAlgorithmsSelection[2] == '1') {
				toggleSchumann = true;
			}
			
			if (frameManagerScript.additionalAlgorithmsSelection[3] == '1') {
				toggleCreative = true;
			}
			
			if (frameManagerScript.additionalAlgorithmsSelection[4] == '1') {
				toggleDeepMeditation = true;
			}
			
			if (frameManagerScript.additionalAlgorithmsSelection[5] == '1') {
				toggleInnerPeace = true;
			}
			if (frameManagerScript.additionalAlgorithmsSelection[6] == '1') {
				toggleEmpathy = true;
			}
			
			// Any '1' in the string shows the extra meters.
			if (frameManagerScript.additionalAlgorithmsSelection.IndexOf ("1") >= 0) {
				showAdditionalAlgorithms = true;
			}
			
			// Enables saving and requests a meter relayout.
			selectedAlg = true;
			updateAlgorithmBars = true;
		}
	}

	/// <summary>
	/// Link handler for the help texts: the personal dashboard key returns to an application menu
	/// instead of opening a browser, and any other value goes to Application.OpenURL.
	/// </summary>
	private void linkOnClickEvent(string url) {
		bool skip = false;
		if (skip == false && url == "custom_link.personal_dashboard") {
			applicationManagerScript.ApplicationMenuReturn(2, 0);
			skip = true;
		}
		if (skip == false) {
			Application.OpenURL (url);
		}
	}

	/// <summary>
	/// Applies one settings change by id. For toggles, state 0 means off and any other value means
	/// on; for lists, the state is an option index. Always returns true.
	/// </summary>
	private bool settingsChangedEvent(int id, int state) {
		FrameManagerScript frameManager;
		bool activate = false;

		switch (id) {
			case SETTINGS_DOLPHIN_EFFECTS_ID:
				frameManager = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
				activate = (state == 0 ? false : true);
				frameManager.ToggleDolphinEffects(activate);
				break;
			case SETTINGS_HELIX_EFFECTS_ID:
				frameManager = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
				activate = (state == 0 ? false : true);
				frameManager.ToggleHelixEffects(activate);
				break;
			case SETTINGS_GUI_VISIBILITY_ID:
			{
				// Propagates visibility to the embedded player and, per scene, to the dolphin
				// selection and data scripts or to the buoys and their camera.
				isGUIVisible = (state == 0 ? false : true);
				emulator_embeddedPlayerScriptD.isVisible = isGUIVisible;
				if(Application.loadedLevelName == "DolphinsApp") {
					SelectDolphin selectDolphinScript = GameObject.Find("Dolphins").GetComponent<SelectDolphin>();
					selectDolphinScript.isVisible = isGUIVisible;
					CollectAndSendDataD collectAndSendDataDScript = GameObject.Find("MainObject").GetComponent("CollectAndSendDataD") as CollectAndSendDataD;
					collectAndSendDataDScript.isVisible = isGUIVisible;
				}
				// Trigger buoys update
				if(Application.loadedLevelName == "DolphinGame") {
					BuoyScript3O1 buoyScript = GameObject.Find("Buoys").GetComponent<BuoyScript3O1>();
					buoyScript.isVisible = isGUIVisible;
					Camera guiCamera = GameObject.Find ("CameraGUIBuoy").GetComponent<Camera>();
					if(isGUIVisible) {
						// Value 1024 is layer 10 in the culling mask; setting the bit makes the
						// camera draw that layer, and clearing it hides the layer.
						guiCamera.cullingMask |= 1024;
					}else {
						guiCamera.cullingMask &= ~1024;
					}
				}
				break;
			}
			case SETTINGS_CURRENT_LANGUAGE_ID:
				// The state indexes the supported-language list, and the switch happens only when
				// that language differs from the current one.
				if (Translation.getCurrentLanguageName () != Translation.getSupportedLanguages () [state]) {
					applicationManagerScript.switchToLanguage (Translation.getSupportedLanguages () [state]);
				}
				break;
			case SETTINGS_ALIASING_ID:
			if(applicationManagerScript.userID.Length > 0) {
				// The state index maps to 2^state: 0→1, 1→2, 2→4, 3→8. Applied only when a user id
				// is set.
				QualitySettings.antiAliasing = (int)Math.Pow (2, state);
			}
				break;
		}

		return (true);
	}
	
	//function for display menu update when resolution has changed
	public void UpdateResolution() {
		screenWidth = Camera.main.pixelWidth;
		screenHeight = Camera.main.pixelHeight;
		resolutionChanged = true;
	}

	private void OnApplicationQuit() {
		// Ends the worker's loop when the application quits.
		gifPlaying = false;
	}

	private void OnDestroy() {
		// Ends the worker's loop when the component is destroyed.
		gifPlaying = false;
	}
}
