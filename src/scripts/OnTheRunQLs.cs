/*
 * Provides a hidden settings window for inspecting and changing Unity quality, frame-rate and
 * resolution settings while the game runs. Update watches key chords and, while Q is held, the
 * typed word "settings"; GetQualitySettings then copies the live settings into the string fields,
 * and OnGUI starts drawing the window. DoMyWindow binds each string to a text field and applies
 * changes through SetQualitySettings: only the quality level on Enter, every group on OK. OK also
 * starts a 180-frame countdown in Update that re-reads the values and calls
 * BroadcastUpdateResolution on FrameManagerScript.
 */
using UnityEngine;

public class OnTheRunQLs : MonoBehaviour {

	// Useful GUI variables
	private string composedText = string.Empty;
	private float keepTime;
	private Rect windowRect;
	private bool enableOnGUI;
	
	public GUISkin thisGUISkin;
	
	// Variables: current quality level
	private FrameManagerScript hudfpsScript;
	private string currentLevel = string.Empty;
	/// <summary>
	/// Indices passed to SetQualityLevel; FASTEST keeps its default of 0, so the six names map to 0
	/// through 5.
	/// </summary>
	private int QUALITY_LEVEL_FASTEST;
	private int QUALITY_LEVEL_FAST = 1;
	private int QUALITY_LEVEL_SIMPLE = 2;
	private int QUALITY_LEVEL_GOOD = 3;
	private int QUALITY_LEVEL_BEAUTIFUL = 4;
	private int QUALITY_LEVEL_FANTASTIC = 5;
	
	// Variables: Pixel Light Count
	private string pixelLightCount = string.Empty;
	
	// Variables: Shadow Projection
	private string shadowProjection = string.Empty;
	
	// Variables: Shadow Cascades
	private string shadowCascades = string.Empty;
	
	// Variables: Shadow Distance
	private string shadowDistance = string.Empty;
	
	// Variables: Texture Quality Level
	private string textureQuality = string.Empty;
	
	// Variables: Anisotropic Textures
	private string anisotropicTextures = string.Empty;
			
	// Variables: Anti Aliasing
	private string antiAliasing = string.Empty;

	// Variables: Soft Vegetation
	private string softVegetation = string.Empty;
	
	// Variables: VSync Count
	private string vSyncCount = string.Empty;
	
	// Variables: Application Target Frame Rate
	private string appTargetFramerate = string.Empty;
	
	// Variables: Previous quality level
	private string prevQualityLevel = string.Empty;
		
	// Variables: Resolution
	private string resolutionW = string.Empty;
	private string resolutionH = string.Empty;
	private string resolutionFS = string.Empty;
	/// <summary>
	/// setQualFlag marks a running countdown after OK, and cnt counts its Update frames towards
	/// 180.
	/// </summary>
	private bool setQualFlag = false;
	private int cnt = 0;
	
	// Variables: MirrorScript
	private string mirrorScriptEnable = string.Empty;
	private string mirrorScriptTextureSize = string.Empty;
	private MirrorReflection mirrorScript;
	
	// Use this for initialization
	void Start () {
		// Needs an object named FrameManager with a FrameManagerScript, because every later use of
		// hudfpsScript depends on it.
		hudfpsScript = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
		windowRect = new Rect(0f, 0f, 600f, 400f);
	}
		
	// Update is called once per frame
	void Update () {
		if ((Input.GetKey("q")) && (Input.GetKey("z")) && (Input.GetKey("o"))) {
			hudfpsScript.qualityWaitFPSSettle = int.MinValue;
			Application.targetFrameRate = -1;
		}
		if ((Input.GetKey("q")) && (Input.GetKey("z")) && (Input.GetKey("i"))) {
			hudfpsScript.qualityWaitFPSSettle = 0;
			Application.targetFrameRate = 60;
		}
		// Because of &&, KeyboardMessage is only polled while Q is down, so "settings" must be
		// typed with Q held; the q characters also enter the buffer, but the substring search
		// skips them.
		if (Input.GetKey(KeyCode.Q) && KeyboardMessage("settings")) {
			GetQualitySettings();
			enableOnGUI = true;
		}
		
		// After 180 frames re-read the settings and broadcast the resolution update
		if (setQualFlag) {
			// At 60 fps the 180 frames last about three seconds.
			cnt++;
			if (cnt == 180) {
				GetQualitySettings();
				hudfpsScript.BroadcastUpdateResolution();
				cnt = 0;
				setQualFlag = false;
			}
		}
	}
	
	void OnGUI() {
		if (enableOnGUI) {			
			GUI.skin = thisGUISkin;
			GUI.color = Color.red;
			GUI.depth = 0;
			windowRect = GUI.Window(100, windowRect, DoMyWindow, "Settings");
			GUI.FocusWindow(100);
		}
	}
	
	void DoMyWindow(int windowID) {
		if (windowID == 100) {
			
			// Written on every draw of the window, the same value the Q+Z+O chord sets.
			hudfpsScript.qualityWaitFPSSettle = int.MinValue;

			// Quality Level
			GUI.Label(new Rect(0f, 20f, windowRect.width, 20f), "Quality level [name]: ");
			// Each returned text is stored back into its string, so edits persist between passes;
			// rows sit 20 pixels apart, with labels on the left half and fields on the right.
			currentLevel = GUI.TextField(new Rect(windowRect.width / 2f, 20f, windowRect.width / 2f, 20f), currentLevel);

			// Pixel Light Count
			GUI.Label(new Rect(0f, 40f, windowRect.width, 20f), "Pixel Light Count [1..4]: ");
			pixelLightCount = GUI.TextField(new Rect(windowRect.width / 2f, 40f, windowRect.width / 2f, 20f), pixelLightCount);

			// Shadow Projection
			GUI.Label(new Rect(0f, 60f, windowRect.width, 20f), "Shadow Projection [1..2/name]: ");
			shadowProjection = GUI.TextField(new Rect(windowRect.width / 2f, 60f, windowRect.width / 2f, 20f), shadowProjection);
			
			// Shadow Cascades
			GUI.Label(new Rect(0f, 80f, windowRect.width, 20f), "Shadow Cascades [1..2]: ");
			shadowCascades = GUI.TextField(new Rect(windowRect.width / 2f, 80f, windowRect.width / 2f, 20f), shadowCascades);

			// Shadow Distance
			GUI.Label(new Rect(0f, 100f, windowRect.width, 20f), "Shadow Distances [int]: ");
			shadowDistance = GUI.TextField(new Rect(windowRect.width / 2f, 100f, windowRect.width / 2f, 20f), shadowDistance);

			// Texture Quality Level
			GUI.Label(new Rect(0f, 120f, windowRect.width, 20f), "Texture Quality [1..4]: ");
			textureQuality = GUI.TextField(new Rect(windowRect.width / 2f, 120f, windowRect.width / 2f, 20f), textureQuality);

			// Anisotropic Textures
			GUI.Label(new Rect(0f, 140f, windowRect.width, 20f), "Anisotropic Textures [1..3/names]: ");
			anisotropicTextures = GUI.TextField(new Rect(windowRect.width / 2f, 140f, windowRect.width / 2f, 20f), anisotropicTextures);
			
			// Anti Aliasing
			GUI.Label(new Rect(0f, 160f, windowRect.width, 20f), "Anti Aliasing [0,2,4,8]: ");
			antiAliasing = GUI.TextField(new Rect(windowRect.width / 2f, 160f, windowRect.width / 2f, 20f), antiAliasing);
			
			// Soft Vegetation
			GUI.Label(new Rect(0f, 180f, windowRect.width, 20f), "Soft Vegetation [0,1/bool]: ");
			softVegetation = GUI.TextField(new Rect(windowRect.width / 2f, 180f, windowRect.width / 2f, 20f), softVegetation);

			// VSync Count
			GUI.Label(new Rect(0f, 200f, windowRect.width, 20f), "VSync Count [1..3]: ");
			vSyncCount = GUI.TextField(new Rect(windowRect.width / 2f, 200f, windowRect.width / 2f, 20f), vSyncCount);
						
			// App Target FrameRate 
			GUI.Label(new Rect(0f, 220f, windowRect.width, 20f), "App Target Framerate [-1..60]: ");
			appTargetFramerate = GUI.TextField(new Rect(windowRect.width / 2f, 220f, windowRect.width / 2f, 20f), appTargetFramerate);

			// Resolution: Screen.SetResolution(int width, int height, bool fullscreen [, int preferredRefreshRate = 0])
			GUI.Label(new Rect(0f, 240f, windowRect.width, 20f), "Resolution: ");
			// Width, height and a fullscreen flag share one row; SetQualitySettings needs both
			// sizes to parse.
			resolutionW = GUI.TextField(new Rect(windowRect.width / 2f, 240f, 100, 20f), resolutionW);
			GUI.Label(new Rect(windowRect.width / 2f + 100, 240f, 20, 20f), " x");
			resolutionH = GUI.TextField(new Rect(windowRect.width / 2f + 120, 240f, 100, 20f), resolutionH);
			resolutionFS = GUI.TextField(new Rect(windowRect.width / 2f + 230, 240f, 70, 20f), resolutionFS);
			
			// FPS Indicator
			GUI.Label(new Rect(0f, windowRect.height - 70f, windowRect.width, 20f), "FPS: ");
			// The returned text is discarded, so the field just shows the FPS value from
			// FrameManagerScript again on every pass.
			GUI.TextField(new Rect(windowRect.width / 2f, windowRect.height - 70f, windowRect.width / 2f, 20f), (hudfpsScript.fps).ToString());

			// Instant apply quality level
			if ((Input.GetKey(KeyCode.Return)) && (prevQualityLevel != currentLevel)) {
				SetQualitySettings(1);
				prevQualityLevel = currentLevel;
				GetQualitySettings();
			}
						
			// MirrorScript on/off
			GUI.Label(new Rect(0f, 260f, windowRect.width, 20f), "MirrorScript enable [0,1/bool]: ");
			mirrorScriptEnable = GUI.TextField(new Rect(windowRect.width / 2f, 260f, windowRect.width / 2f, 20f), mirrorScriptEnable);
			
			// MirrorScript texture size
			GUI.Label(new Rect(0f, 280f, windowRect.width, 20f), "MirrorScript textureSize [0..2048]: ");
			mirrorScriptTextureSize = GUI.TextField(new Rect(windowRect.width / 2f, 280f, windowRect.width / 2f, 20f), mirrorScriptTextureSize);
			
			// Buttons
			if (GUI.Button(new Rect(2, windowRect.height - 50, 60, 40), "Cancel")) {
				enableOnGUI = false;
			}
			// Applies every group (index 0), refreshes the fields and starts the countdown; the
			// window stays open.
			if (GUI.Button(new Rect(windowRect.width - 60, windowRect.height - 50, 60, 40), "OK")) {
				SetQualitySettings();
				GetQualitySettings();
				setQualFlag = true;
			}
			
		}
	}
	
	/// <summary>
	/// Fields receive each value's ToString text, for example CloseFit or True. The texture row
	/// shows masterTextureLimit, and the resolution row shows the main camera's pixel size. Without
	/// a Floor object, the mirror fields keep their old text.
	/// </summary>
	void GetQualitySettings() {
		currentLevel = QualitySettings.names[QualitySettings.GetQualityLevel()];
		pixelLightCount = QualitySettings.pixelLightCount.ToString();
		shadowProjection = QualitySettings.shadowProjection.ToString();
		shadowCascades = QualitySettings.shadowCascades.ToString();
		shadowDistance = QualitySettings.shadowDistance.ToString();
		textureQuality = QualitySettings.masterTextureLimit.ToString();
		anisotropicTextures = QualitySettings.anisotropicFiltering.ToString();
		antiAliasing = QualitySettings.antiAliasing.ToString();
		softVegetation = QualitySettings.softVegetation.ToString();
		vSyncCount = QualitySettings.vSyncCount.ToString();
		appTargetFramerate = Application.targetFrameRate.ToString();
		resolutionH = Camera.main.pixelHeight.ToString();
		resolutionW = Camera.main.pixelWidth.ToString();
		resolutionFS = Screen.fullScreen.ToString();
		if (GameObject.Find("Floor") != null) {
			mirrorScript = GameObject.Find("Floor").GetComponent<MirrorReflection>();
			mirrorScriptEnable = mirrorScript.enabled.ToString();
			mirrorScriptTextureSize = mirrorScript.m_TextureSize.ToString();
		}
	}
	
	/// <summary>
	/// Index 0 applies every group, and any other index applies only its own group: 1 level, 2
	/// pixel lights, 5 shadow projection, 6 cascades, 7 distance, 9 texture limit, 10 anisotropic,
	/// 11 anti-aliasing, 12 soft vegetation, 13 vsync, 14 target frame rate, 15 resolution. Text
	/// that fails to parse or match leaves that setting unchanged.
	/// </summary>
	void SetQualitySettings(int settingIndex = 0) {
		int n, h;
		float f;
		if ((settingIndex == 1) || (settingIndex == 0)) {
			// Names are compared in lower case with six fixed names, and any other text sets no
			// level; false is passed as applyExpensiveChanges.
			if (currentLevel.ToLower() == "fastest") QualitySettings.SetQualityLevel(QUALITY_LEVEL_FASTEST, false); 
			if (currentLevel.ToLower() == "fast") QualitySettings.SetQualityLevel(QUALITY_LEVEL_FAST, false);
			if (currentLevel.ToLower() == "simple") QualitySettings.SetQualityLevel(QUALITY_LEVEL_SIMPLE, false);
			if (currentLevel.ToLower() == "good") QualitySettings.SetQualityLevel(QUALITY_LEVEL_GOOD, false);
			if (currentLevel.ToLower() == "beautiful") QualitySettings.SetQualityLevel(QUALITY_LEVEL_BEAUTIFUL, false);
			if (currentLevel.ToLower() == "fantastic") QualitySettings.SetQualityLevel(QUALITY_LEVEL_FANTASTIC, false);
		}
		if ((settingIndex == 2) || (settingIndex == 0)) {
			if (int.TryParse(pixelLightCount, out n)) QualitySettings.pixelLightCount = n;
		}
		if ((settingIndex == 5) || (settingIndex == 0)) {
			// Accepts the spaced name or its number. The CloseFit or StableFit text from
			// GetQualitySettings lowercases to closefit or stablefit and matches neither, so an
			// untouched field leaves the projection as it is.
			if ((shadowProjection.ToLower() == "close fit")||(shadowProjection.ToLower() == "1")) QualitySettings.shadowProjection = ShadowProjection.CloseFit;
			if ((shadowProjection.ToLower() == "stable fit")||(shadowProjection.ToLower() == "2")) QualitySettings.shadowProjection = ShadowProjection.StableFit;
		}
		if ((settingIndex == 6) || (settingIndex == 0)) {
			if (int.TryParse(shadowCascades, out n)) QualitySettings.shadowCascades = n;
		}
		if ((settingIndex == 7) || (settingIndex == 0)) {
			if (float.TryParse(shadowDistance, out f)) QualitySettings.shadowDistance = f;
		}
		if ((settingIndex == 9) || (settingIndex == 0)) {
			if (int.TryParse(textureQuality, out n)) QualitySettings.masterTextureLimit = n;
		}
		if ((settingIndex == 10) || (settingIndex == 0)) {
			// Disable and Enable round-trip from GetQualitySettings, but ForceEnable becomes
			// forceenable and matches only when typed as "force enable", "forced on" or 3.
			if ((anisotropicTextures.ToLower() == "disable")||(anisotropicTextures.ToLower() == "1")) QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
			if ((anisotropicTextures.ToLower() == "enable")||(anisotropicTextures.ToLower() == "2")||(anisotropicTextures.ToLower() == "per texture")) QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
			if ((anisotropicTextures.ToLower() == "force enable")||(anisotropicTextures.ToLower() == "3")||(anisotropicTextures.ToLower() == "forced on")) QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		}
		if ((settingIndex == 11) || (settingIndex == 0)) {			
			if (int.TryParse(antiAliasing, out n)) QualitySettings.antiAliasing = n;
		}
		if ((settingIndex == 12) || (settingIndex == 0)) {
			if ((softVegetation.ToLower() == "true")||(softVegetation.ToLower() == "1")) QualitySettings.softVegetation = true;
			if ((softVegetation.ToLower() == "false")||(softVegetation.ToLower() == "0")) QualitySettings.softVegetation = false;
		}
		if ((settingIndex == 13) || (settingIndex == 0)) {
			if (int.TryParse(vSyncCount, out n)) QualitySettings.vSyncCount = n;
		}
		if ((settingIndex == 14) || (settingIndex == 0)) {
			if (int.TryParse(appTargetFramerate, out n)) Application.targetFrameRate = n;
		}
		if ((settingIndex == 15) || (settingIndex == 0)) {
			if (int.TryParse(resolutionW, out n) && int.TryParse(resolutionH, out h)) {
				// For example, "1280", "720" and "True" give SetResolution(1280, 720, true); any
				// fullscreen text other than true or 1 gives a windowed mode.
				if ((resolutionFS.ToLower() == "true")||(resolutionFS.ToLower() == "1")) Screen.SetResolution(n, h, true); else Screen.SetResolution(n, h, false);
			}
		}
	}
	
	/// <summary>
	/// Returns true on the frame the lower-case keystroke buffer contains passedString anywhere,
	/// and clears the buffer then. The 5-second idle clear runs only on frames where a caller polls
	/// with no typing.
	/// </summary>
	public bool KeyboardMessage(string passedString) {
		// A message is composed by typing keys of the keyboard, no mouse involved
		if(Input.inputString.Length > 0) {
			keepTime = Time.time;
			composedText += Input.inputString.ToLower();
			
			// When composed message recognized, do something!
			if(composedText.IndexOf(passedString) >= 0) {
				composedText = string.Empty;
				return true;
			}
			return false;
		}
		else {
			// Clean composed message after 5 seconds of inactivity
			if(Time.time - keepTime > 5f) {
				composedText = string.Empty;
				keepTime = Time.time;
			}
			return false;
		}
	}		
}
