// Stand-in for the Unity engine (namespace UnityEngine): Application (paths, levels, quit, URLs), Time, Debug, Resources.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine {

public static class Application {
	static string dataPathValue;
	internal static bool cancelQuit;

	// The folder "ObleroBrainwave" beside the running program, unless the host sets another.
	public static string dataPath {
		get { return dataPathValue ?? AppContext.BaseDirectory + "ObleroBrainwave"; }
		set { dataPathValue = value; }
	}
	// As on the Mac build: ~/Library/Caches/<company>/<product> (created if missing).
	public static string persistentDataPath {
		get {
			string path = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", "Library/Caches/ObbeMex/ObleroBrainWave");
			Directory.CreateDirectory(path);
			return path;
		}
	}

	public static string loadedLevelName { get; internal set; } = "";
	public static bool isLoadingLevel { get { return Engine.pendingLevel != null; } }
	public static int targetFrameRate { get; set; } = -1;

	// The level is loaded at the start of the next frame; the operation is done then.
	public static AsyncOperation LoadLevelAsync(string levelName) {
		Engine.pendingLevel = levelName;
		Engine.pendingLoad = new AsyncOperation();
		return Engine.pendingLoad;
	}

	// Sends OnApplicationQuit to the scripts; unless one calls CancelQuit, the program ends after this frame.
	public static void Quit() {
		cancelQuit = false;
		Engine.SendToAll("OnApplicationQuit", null);
		if (cancelQuit) return;
		Engine.HasQuit = true;
		if (!Engine.inFrame) Engine.Teardown();
	}
	public static void CancelQuit() { cancelQuit = true; }

	// No browser here: the URL is printed.
	public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
}

public static class Time {
	internal static Stopwatch clock = Stopwatch.StartNew();
	internal static int frameCount;

	// Seconds since the start, at the beginning of this frame.
	public static float time { get; internal set; }
	// Seconds the last frame took.
	public static float deltaTime { get; internal set; }
	public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
}

public static class Debug {
	public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
}

public static class Resources {
	// No assets are loaded apart from the program's own objects: collects garbage and is done at once.
	public static AsyncOperation UnloadUnusedAssets() {
		GC.Collect();
		return new AsyncOperation { isDone = true };
	}
}
}
