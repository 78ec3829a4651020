// Stand-in for the Unity engine (namespace UnityEngine): the player loop and the host's API (scenes, frames, quit).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine {

public static class Engine {
	// The host builds the named scene's objects; false if there is no such scene.
	public static Func<string, bool> SceneBuilder;
	public static bool HasQuit { get; internal set; }

	internal static readonly List<Object> pendingDestroy = new List<Object>();
	internal static List<MonoBehaviour> deferredAwake;   // while a scene is built
	internal static string pendingLevel;
	internal static AsyncOperation pendingLoad;
	internal static bool inFrame;
	static double lastFrameTime;

	// Destroys the objects not kept by DontDestroyOnLoad and builds the scene; its scripts get Awake and
	// OnEnable once the whole scene is built (as Unity, after the inspector's fields are set).
	public static void LoadLevel(string name) {
		foreach (GameObject go in GameObject.All) if (!go.destroyed && !Survives(go)) DestroyNow(go);
		Application.loadedLevelName = name;
		deferredAwake = new List<MonoBehaviour>();
		bool known = false;
		try { known = SceneBuilder != null && SceneBuilder(name); }
		finally {
			List<MonoBehaviour> built = deferredAwake;
			deferredAwake = null;
			foreach (MonoBehaviour b in built) if (!b.destroyed && b.gameObject.activeInHierarchy) b.Activate();
		}
		if (!known) Console.Error.WriteLine("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
	}
	static bool Survives(GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent) if (t.gameObject.dontDestroyOnLoad) return true;
		return false;
	}

	// Marks a GameObject as a prefab: outside the scene (no messages, not found, kept across loads), to be Instantiated.
	// Make it one before adding its scripts, or inside SceneBuilder.
	public static void MakePrefab(GameObject go) { go.prefab = go.dontDestroyOnLoad = true; }

	// One frame: scene load, Start, Update, coroutines, physics, LateUpdate, OnGUI, destroys.
	public static void Frame() {
		inFrame = true;
		double now = Time.clock.Elapsed.TotalSeconds;
		Time.deltaTime = (float)Math.Min(now - lastFrameTime, 1 / 3.0);   // Unity's maximumDeltaTime
		lastFrameTime = now;
		Time.time += Time.deltaTime;
		Time.frameCount++;
		if (pendingLevel != null) {
			string level = pendingLevel;
			AsyncOperation op = pendingLoad;
			pendingLevel = null;
			LoadLevel(level);
			op.isDone = true;
		}
		FlushDestroys();   // what was destroyed in Awake (or by the host) gets no Start
		RunStarts();
		Call("Update");
		foreach (MonoBehaviour b in Scripts())
			foreach (Coroutine co in b.coroutines.ToArray()) {
				if (!b.gameObject.activeInHierarchy) break;
				co.Tick();
				if (co.done) b.coroutines.Remove(co);
			}
		FlushDestroys();
		Physics.Step();
		RunStarts();
		Call("LateUpdate");
		GUIScreen.RunFrame(CallOnGUI);
		FlushDestroys();
		if (HasQuit) Teardown();
		Input.EndFrame();
		inFrame = false;
	}

	// Runs frames for that many seconds of real time, at Application.targetFrameRate (60 if unset), until quit.
	public static void Run(float seconds) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!HasQuit && clock.Elapsed.TotalSeconds < seconds) {
			double start = clock.Elapsed.TotalSeconds;
			Frame();
			double wait = start + 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60) - clock.Elapsed.TotalSeconds;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		}
	}

	// The application loses (true) or regains (false) the focus: OnApplicationPause.
	public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

	// Clears all objects and state (for tests), without messages.
	public static void Reset() {
		foreach (GameObject go in GameObject.All) {
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			GameObject.Unregister(go);
		}
		pendingDestroy.Clear();
		deferredAwake = null;
		pendingLevel = null;
		pendingLoad = null;
		HasQuit = inFrame = false;
		Application.loadedLevelName = "";
		Application.targetFrameRate = -1;
		Time.time = Time.deltaTime = 0f;
		Time.frameCount = 0;
		Time.clock.Restart();
		lastFrameTime = 0;
		Input.Reset();
		GUIScreen.Reset();
	}

	static List<MonoBehaviour> Scripts() {
		var list = new List<MonoBehaviour>();
		foreach (GameObject go in GameObject.All)
			foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
		return list;
	}
	// Start, just before a script's first Update (once it is enabled on an active object).
	static void RunStarts() {
		foreach (MonoBehaviour b in Scripts())
			if (b.live && !b.started) { b.started = true; Messages.Send(b, "Start", null); }
	}
	static void Call(string message) {
		foreach (MonoBehaviour b in Scripts()) if (b.live && b.started) Messages.Send(b, message, null);
	}
	// To every script of the active objects, enabled or not.
	internal static void SendToAll(string message, object arg) {
		foreach (MonoBehaviour b in Scripts())
			if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, message, arg);
	}
	// OnGUI for each pass; a lower GUI.depth is on top: painted last, and gets the input first.
	static void CallOnGUI() {
		// Input events come at the frame's start in Unity, the repaint at its end: what they destroyed is gone by then.
		if (Event.current.type == EventType.Repaint) FlushDestroys();
		IEnumerable<MonoBehaviour> scripts = Scripts().Where(b => b.live && b.started && Messages.Has(b, "OnGUI"));
		scripts = Event.current.type == EventType.Repaint ? scripts.OrderByDescending(b => b.guiDepth) : scripts.OrderBy(b => b.guiDepth);
		foreach (MonoBehaviour b in scripts.ToList()) {
			if (!b.live) continue;
			GUI.skin = null;   // each script starts with the default skin, as in Unity
			GUI.depth = b.guiDepth;
			Messages.Send(b, "OnGUI", null);
			b.guiDepth = GUI.depth;
		}
	}

	static void FlushDestroys() {
		while (pendingDestroy.Count > 0) {
			Object[] list = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in list) DestroyNow(o);
		}
	}
	// Scripts get OnDisable and OnDestroy; a GameObject goes with its children.
	static void DestroyNow(Object o) {
		if (o.destroyed) return;
		var go = o as GameObject;
		var c = o as Component;
		if (go != null) {
			foreach (Component part in go.components.ToArray()) if (!(part is Transform)) DestroyNow(part);
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			go.transform.SetParentRaw(null);
			go.transform.destroyed = true;
			GameObject.Unregister(go);
		} else if (c is Transform) {
			return;   // a Transform goes only with its GameObject
		} else if (c != null) {
			var script = c as MonoBehaviour;
			if (script != null) {
				script.Deactivate();
				if (script.awoken) Messages.Send(script, "OnDestroy", null);
			}
			c.gameObject.components.Remove(c);
		}
		o.destroyed = true;
	}
	// The program ends: every object is destroyed.
	internal static void Teardown() {
		foreach (GameObject go in GameObject.All) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
	}

	internal static void LogException(Exception e) { Console.Error.WriteLine(e); }
}
}
