using UnityEngine;
using System.Text;

// On "FrameManager" (lives through level loads): tells every object "UpdateResolution" on a level's first
// frame and when the screen size changes, measures the fps (lowering the quality level while it stays low),
// keeps the user's config file and switches the dolphin and helix effects.
public class FrameManagerScript : MonoBehaviour {

	// fps, measured over FPS_INTERVAL seconds
	private const float FPS_INTERVAL = 0.5f;
	public float fps;
	private float fpsTime;
	private int fpsFrames;

	// counts fps intervals up to QUALITY_SETTLE_INTERVALS, then the quality level drops if fps < QUALITY_MIN_FPS (int.MinValue: never)
	public int qualityWaitFPSSettle;
	/// <summary>
	/// With 0.5 s intervals the check runs every 5 s, so the quality level drops by at most one
	/// step every 5 s while fps stays low.
	/// </summary>
	private const int QUALITY_SETTLE_INTERVALS = 10;
	private const float QUALITY_MIN_FPS = 20f;

	private int lastScreenWidth, lastScreenHeight;
	private string lastLevelName;
	private Camera lastLevelCamera;	// each level brings its own Main Camera, also when the same level is loaded again

	// user config options, kept in the cache folder
	public string additionalAlgorithmsSelection = "0000000";
	private bool wizardHasBeenDisplayed;
	private bool dolphinEffectsOn = true;
	private bool helixEffectsOn = true;
	private string userConfigFile;

	void Awake () {
		// the one from an earlier load of the scene stays
		foreach (FrameManagerScript other in FindObjectsOfType<FrameManagerScript>()) {
			if (other != this) {
				// Renamed so GameObject.Find("FrameManager") cannot return this copy during the
				// rest of the frame, because Destroy only takes effect at the end of it. Disabled
				// so its Update does not run in the meantime.
				gameObject.name = "ToDie";
				enabled = false;
				Destroy(gameObject);
				return;
			}
		}
		DontDestroyOnLoad(gameObject);

		// persistentDataPath must contain "Library/Caches/". Otherwise IndexOf gives -1 and Remove
		// throws. Everything after that part is cut off and replaced by the app's own cache path.
		int cachesIndex = Application.persistentDataPath.IndexOf("Library/Caches/");
		string localCacheFolder = Application.persistentDataPath.Remove(cachesIndex) + "Library/Caches/ObbeMex/ObleroBrainWave/cache/";
		if (!UsefulFunctions.DirectoryExist(localCacheFolder)) {
			UsefulFunctions.MakeDirectory(localCacheFolder);
		}
		userConfigFile = localCacheFolder + "userconfig";
		LoadUserConfigOptions();
	}

	void Update () {
		// a level's objects get the layout on its first frame, as everyone does when the screen size changes
		if (Application.loadedLevelName != lastLevelName || Camera.main != lastLevelCamera) {
			// ApplyEffects runs before the broadcast, so a new level's effect scripts are switched
			// on its first frame.
			lastLevelName = Application.loadedLevelName;
			lastLevelCamera = Camera.main;
			ApplyEffects();
			BroadcastUpdateResolution();
		}
		else if (Screen.width != lastScreenWidth || Screen.height != lastScreenHeight) {
			BroadcastUpdateResolution();
		}

		// Frames and time add up until FPS_INTERVAL has passed, then both restart from zero. For
		// example, 31 frames in 0.52 s give about 59.6 fps.
		fpsTime += Time.deltaTime;
		fpsFrames++;
		if (fpsTime >= FPS_INTERVAL) {
			fps = fpsFrames / fpsTime;
			fpsTime = 0f;
			fpsFrames = 0;
			if (++qualityWaitFPSSettle >= QUALITY_SETTLE_INTERVALS) {
				qualityWaitFPSSettle = 0;
				// Level 0 is the floor. The second argument false makes Unity skip its expensive
				// changes, such as antialiasing, when the level drops.
				if (fps < QUALITY_MIN_FPS && QualitySettings.GetQualityLevel() > 0) {
					QualitySettings.SetQualityLevel(QualitySettings.GetQualityLevel() - 1, false);
				}
			}
		}
	}

	// Sends "UpdateResolution" to every object, from each root down.
	public void BroadcastUpdateResolution () {
		// The size is stored before sending, so a receiver that changes the screen size causes a
		// new broadcast on the next frame.
		lastScreenWidth = Screen.width;
		lastScreenHeight = Screen.height;
		// Only roots are messaged. BroadcastMessage already reaches every child, so messaging
		// children as well would deliver the message more than once.
		foreach (GameObject go in FindObjectsOfType<GameObject>()) {
			if (go.transform.parent == null) {
				go.BroadcastMessage("UpdateResolution");
			}
		}
	}

	public void ToggleDolphinEffects (bool on) {
		dolphinEffectsOn = on;
		// The save writes every option, not just this one, and happens before the effects are
		// applied.
		SaveUserConfigOptions();
		ApplyEffects();
	}

	public void ToggleHelixEffects (bool on) {
		helixEffectsOn = on;
		SaveUserConfigOptions();
		ApplyEffects();
	}

	// Dolphin scenes: moving water, sky and mirror, bubbles. Helix scene: the sparkles running up the helices.
	private void ApplyEffects () {
		foreach (MoveWaterSurface m in FindObjectsOfType<MoveWaterSurface>()) m.enabled = dolphinEffectsOn;
		foreach (moveSkybox m in FindObjectsOfType<moveSkybox>()) m.enabled = dolphinEffectsOn;
		foreach (MirrorReflection m in FindObjectsOfType<MirrorReflection>()) m.enabled = dolphinEffectsOn;
		foreach (BubbleGenerator b in FindObjectsOfType<BubbleGenerator>()) {
			b.enabled = dolphinEffectsOn;
			// Turning the script off leaves the emitter's emit flag as it was, so emission is
			// stopped here as well. Turning the effects back on does not set it.
			if (!dolphinEffectsOn) b.GetComponent<ParticleEmitter>().emit = false;
		}
		foreach (move_sphere_v2 toy in FindObjectsOfType<move_sphere_v2>()) {
			toy.sparkleHead.gameObject.SetActive(helixEffectsOn);
		}
	}

	public void RequestWindowedAndOpenURL (string url) {
		if (Screen.fullScreen) {
			Screen.fullScreen = false;
		}
		Application.OpenURL(url);
	}

	public bool hasWizardBeenDisplayed () {
		return wizardHasBeenDisplayed;
	}

	public void setWizardHasBeenDisplayed () {
		wizardHasBeenDisplayed = true;
		SaveUserConfigOptions();
	}

	public void setWizardHasNotBeenDisplayed () {
		wizardHasBeenDisplayed = false;
		SaveUserConfigOptions();
	}

	// One "key=value" a line.
	public void SaveUserConfigOptions () {
		StringBuilder config = new StringBuilder();
		config.Append("additionalAlgorithmsSelection=").Append(additionalAlgorithmsSelection).Append('\n');
		// bool.ToString writes "True" or "False", which is the form LoadUserConfigOptions compares
		// against.
		config.Append("wizardHasBeenDisplayed=").Append(wizardHasBeenDisplayed).Append('\n');
		config.Append("dolphinEffects=").Append(dolphinEffectsOn).Append('\n');
		config.Append("helixEffects=").Append(helixEffectsOn).Append('\n');
		UsefulFunctions.StringToFile(userConfigFile, config.ToString());
	}

	private void LoadUserConfigOptions () {
		// With no file, the field defaults stay, for example all seven algorithms off.
		if (!UsefulFunctions.FileExist(userConfigFile)) return;
		foreach (string line in UsefulFunctions.FileToString(userConfigFile).Split('\n')) {
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			// Trim drops a trailing '\r' left by CRLF line ends. The key is not trimmed, so a key
			// with a leading space is ignored. Unknown keys are also ignored, and a repeated key
			// keeps its last value.
			string key = line.Substring(0, eq), value = line.Substring(eq + 1).Trim();
			if (key == "additionalAlgorithmsSelection") additionalAlgorithmsSelection = value;
			// Any value other than exactly "True", such as "true" or "1", reads as false.
			if (key == "wizardHasBeenDisplayed") wizardHasBeenDisplayed = value == "True";
			if (key == "dolphinEffects") dolphinEffectsOn = value == "True";
			if (key == "helixEffects") helixEffectsOn = value == "True";
		}
	}
}
