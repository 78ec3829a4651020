// The scenes Unity would load: each scene's GameObjects (name, tag, place), their components and inspector setup.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	// The thisAppMode a scene's inspector sets on Main/MainD (the player's --mode); null keeps each scene's own.
	public static string Mode;

	public static void Install() { Engine.SceneBuilder = Build; }

	public static IEnumerable<string> Names { get { return table.Keys; } }

	// True when some scene's Main or MainD takes this mode.
	public static bool IsMode(string mode)
	{
		return new[] { typeof(Main.AppMode), typeof(MainD.AppMode) }.Any(t => Enum.GetNames(t).Any(n => Same(n, mode)));
	}

	// Object lines: "path [#tag] [@x,y,z] [~scale or ~x,y,z] [%layer] [+] [!] : Component -DisabledComponent Renderer*MaterialCount MeshFilter*VertexCount ...";
	// + = kept when already there (DontDestroyOnLoad objects from an earlier scene), ! = a prefab (made once).
	// Setup lines: "Type.field = value" (Type * = every component with that field; object paths split by ','),
	// "Type.skinField.Style.member = value" (a style of the placeholder skin).
	// Public fields still null afterwards get a blank placeholder named after the field.
	static readonly Dictionary<string, Func<IEnumerable<string>>> table = new Dictionary<string, Func<IEnumerable<string>>> {
		{ "Start", () => new[] { "Main Camera #MainCamera : Camera", "LoadNextLevel : LoadNextLevel" } },
		{ "MainScene", () => Helix("MainScene", "", "AutoUpdater + : AutoUpdater", "IntroWizard : IntroWizard") },
		{ "PlayBwApp", () => Helix("PlayBwApp", " PlayBackControlFlags") },
		{ "RecordManually", () => Helix("RecordManually", "") },
		{ "DolphinsApp", () => Ocean("Simple").Concat(Modes()) },
		{ "DolphinGame", () => Game3Objects1(Ocean("Game3Objects1").Concat(Modes())) },
		{ "LogoFinal", () => new[] { "Main Camera #MainCamera : Camera" } },
	};

	// Objects every working scene has; ApplicationManager and its HUD come from the first scene that has them.
	static readonly string[] Managers = {
		"TempSelectVersion #TempSelectVersion + : GUIText",
		"ApplicationManager #ApplicationManager + : AssetLibrary SendSessionRecords GUITexture ApplicationManager",
		"FrameManager + : FrameManagerScript OnTheRunQLs",
		"ApplicationManager.buildSelectionHUD = TempSelectVersion",
	};

	// The helix scenes: five toys in front of the cameras, the player screen, MainObject with Main (mode = scene).
	static IEnumerable<string> Helix(string mode, string mainExtra, params string[] extra)
	{
		foreach (string l in Managers.Concat(extra)) yield return l;
		yield return "IntroWizardPrefab ! : IntroWizard";
		yield return "Main Camera #MainCamera @0,0,-30 : Camera";
		yield return "CameraHelixes @0,0,-30 : Camera select_toy";
		yield return "PlayerScreen : GUITexture AudioSource EmbeddedPlayer Emulator_embeddedPlayer";
		yield return "MetallicFrame : GUITexture";
		for (int i = 1; i <= 5; i++) {
			yield return "Toy" + i + " @" + (i - 3) * 8 + ",0,0 : SphereCollider move_sphere_v2";
			yield return "Toy" + i + "/ball : MeshRenderer";
			yield return "Toy" + i + "/ball/pSphere1 : ParticleEmitter ParticleAnimator";
			yield return "Toy" + i + "/helix : MeshRenderer";
			yield return "Toy" + i + "/sparkleHead : TrailRenderer ParticleEmitter";
		}
		yield return "MainObject : Main CollectAndSendData GUIDisplay WaitingConnecting ContinuousPerformanceTest" + mainExtra;
		yield return "CollectAndSendData.labelAspectButton.Label.fontSize = 20";   // the recent user names' rows
		yield return "Main.thisAppMode = " + mode;
	}

	// The ocean scenes: dolphins, buoys, zones, water; MainD switches the mode's scripts on (they are saved off).
	static IEnumerable<string> Ocean(string mode)
	{
		foreach (string l in Managers) yield return l;
		yield return "Main Camera #MainCamera @0,2,-20 : Camera SphereCollider SelectCameraMode";
		yield return "Main Camera/CameraBubble : Camera";
		yield return "CameraGUIBuoy @0,-100,-10 : Camera";
		yield return "GUIBuoy @0,-100,0 : MeshFilter MeshRenderer";
		yield return "OceanCenter @0,0,10 :";
		yield return "BreatheTarget @0,10,0 :";
		yield return "UnderTheCameraPoint1 :";
		yield return "UnderTheCameraPoint2 :";
		yield return "skybox : moveSkybox";
		yield return "skybox/pCylinder1 : MeshFilter MeshRenderer";
		yield return "Floor @0,-10,0 : MeshRenderer MirrorReflection";
		yield return "WaterSurface @0,10,0 ~200,1,200 : MeshRenderer*2 BoxCollider MoveWaterSurface RightAboveWaterSurface";
		yield return "Dolphins : DolphinSoundLibrary -SelectDolphin -ManageDolphins -ManageDolphins2 -ManageDolphins3";
		yield return "Buoys : -BuoyScript -BuoyScript2 -BuoyScript3";
		foreach (string colly in new[] { "AttentionColly", "InnerCalmColly", "JoyColly" }) yield return colly + " : MeshFilter MeshRenderer";
		yield return "Buoys/BuoyModel @0,0,15 : MeshFilter MeshRenderer SphereCollider targetscript targetscript2 targetscript3";
		string models = "", guiBuoys = "";
		for (int i = 1; i <= 5; i++) {
			string d = "Dolphins/dolphin@swim" + i, x = ((i - 3) * 6).ToString();
			yield return "PlayZones/PlayZone" + i + " @" + (i - 3) * 5 + ",0,0 ~4 :";
			yield return "BaseZones/BaseZone" + i + " @" + (i - 3) * 15 + ",-5,45 ~10 :";
			yield return d + " @" + x + ",0,20 %8 : AudioSource SphereCollider -DolphinAnimating -DolphinAnimatingGame -DolphinAnimatingGame2";
			foreach (string bone in new[] { "dolphin %8 : MeshRenderer", "root/head/jaw :", "root/tail01/tail02/L fin :", "root/tail01/tail02/R fin :",
				"root/tail01/tail02/tail03/tail04/tail05/tail06 :", "CameraPointAt @0,1,-4 :", "Bubbles : ParticleEmitter BubbleGenerator" })
				yield return d + "/" + bone;
			yield return "Buoys/BuoyModel" + i + " @" + x + ",0,15 : MeshFilter MeshRenderer SphereCollider targetscript2";
			yield return "GUIBuoys/GUIBuoy" + i + " @" + x + ",-100,0 : MeshFilter MeshRenderer";
			models += (i > 1 ? ", " : "") + "Buoys/BuoyModel" + i;
			guiBuoys += (i > 1 ? ", " : "") + "GUIBuoys/GUIBuoy" + i;
		}
		yield return "MainObject : AudioSource DolphinsAppsLibrary MainD CollectAndSendDataD GUIDisplayD WaitingConnectingD Emulator_embeddedPlayerD PRMessageHC";
		yield return "*.buoysModels = " + models;
		yield return "*.GUIBuoys = " + guiBuoys;
		yield return "*.algorithmsAssociatedObjects = AttentionColly, InnerCalmColly, JoyColly";
		yield return "*.dolphin = Dolphins/dolphin@swim2";
		yield return "*.dolphinHead = Dolphins/dolphin@swim2/root/head";
		yield return "*.recognisedDolphin = Dolphins/dolphin@swim2";
		yield return "*.GUIBuoyCamera = CameraGUIBuoy";
		yield return "SelectCameraMode.gameCamera = Main Camera";
		yield return "BoxCollider.isTrigger = true";
		yield return "SphereCollider.radius = 1";	// a dolphin that stops at the buoy it swims to (its head within the buoy's half size + 1) touches it
		yield return "moveSkybox.skyboxCube = skybox";
		yield return "PRMessageHC.japaneeseAsset = 0;";
		yield return "MainD.thisAppMode = " + mode;
	}

	// DolphinGame's scene (Game3Objects1): the ocean's as the other modes want it, but its buoy models carry none of their buoy
	// scripts (those destroy a buoy the dolphin meets; MainD gives each targetscript3O1, which pushes it), and the meshes of
	// BuoyModel1..5 differ in vertex count, which the game tells the buoys apart by. ManageDolphins3O1 moves the ocean centre
	// 40 back: the pool lies before the camera. The GUI buoys, which BuoyScript3O1 moves to the screen's edge and lays the
	// timer and the scores beside, far before their camera, low on the screen.
	static IEnumerable<string> Game3Objects1(IEnumerable<string> ocean)
	{
		foreach (string l in ocean)
			yield return l.StartsWith("Buoys/") ? Regex.Replace(Regex.Replace(l, @" targetscript\d?\b", ""), @"^(Buoys/BuoyModel(\d).*: MeshFilter)", "$1*$2") : l;
		yield return "OceanCenter @0,0,50 :";
		for (int i = 1; i <= 5; i++) yield return "GUIBuoys/GUIBuoy" + i + " @-40,-130,70 :";
	}

	// Where the other modes MainD offers (Single, Game, Game2, Game3) want the ocean's buoys: the GUI buoys, which the
	// buoy scripts lay their time and score fields beside, together at the top left of CameraGUIBuoy's view; the models
	// the buoy scripts copy under the floor, out of the dolphin's way (a hit would pop the model itself).
	static IEnumerable<string> Modes()
	{
		yield return "GUIBuoy @-5,-95,0 :";
		yield return "Buoys/BuoyModel @0,-50,15 :";
		for (int i = 1; i <= 5; i++) {
			yield return "GUIBuoys/GUIBuoy" + i + " @-5,-95,0 :";
			yield return "Buoys/BuoyModel" + i + " @" + (i - 3) * 6 + ",-50,15 :";
		}
	}

	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	// Builds the named scene as Unity loads it: every object and component first, inspector fields set, then activated
	// (Awake, OnEnable) root by root in table order. False for an unknown scene.
	public static bool Build(string scene)
	{
		Func<IEnumerable<string>> lines;
		if (!table.TryGetValue(scene, out lines)) return false;
		var objs = new List<GameObject>();
		var roots = new List<GameObject>();
		var comps = new List<Component>();
		var setups = new List<string>();
		foreach (string line in lines()) {
			if (line.Contains(" = ")) { setups.Add(line); continue; }
			int colon = line.IndexOf(" :");
			string[] left = line.Substring(0, colon).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string path = string.Join(" ", left.Where(t => "#@~%+!".IndexOf(t[0]) < 0));
			bool prefab = left.Contains("!");
			GameObject old;
			if (left.Contains("+") && GameObject.Find(path) != null) continue;
			if (prefab && prefabs.TryGetValue(path, out old) && old != null) continue;
			GameObject go = Make(path, objs, roots);
			foreach (string t in left) {
				if (t[0] == '#') go.tag = t.Substring(1);
				if (t[0] == '@') {
					float[] v = t.Substring(1).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
					go.transform.localPosition = new Vector3(v[0], v[1], v[2]);
				}
				if (t[0] == '~') {
					float[] v = t.Substring(1).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
					go.transform.localScale = v.Length == 1 ? Vector3.one * v[0] : new Vector3(v[0], v[1], v[2]);
				}
				if (t[0] == '%') go.layer = int.Parse(t.Substring(1));
			}
			if (prefab) {   // out of the scene, but active: its copies are
				roots.Remove(go);
				go.SetActive(true);
				Engine.MakePrefab(go);
				prefabs[path] = go;
			}
			foreach (string n in line.Substring(colon + 2).Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
				string[] tn = n.TrimStart('-').Split('*');
				Component c = Add(go, TypeOf(tn[0]));
				if (n[0] == '-') ((Behaviour)c).enabled = false;
				if (c is Renderer)   // its material(s), blank, named after the object
					((Renderer)c).sharedMaterials = Enumerable.Range(1, tn.Length > 1 ? int.Parse(tn[1]) : 1).Select(i => new Material { name = go.name + " " + i }).ToArray();
				if (c is MeshFilter && tn.Length > 1)   // a mesh of its own, told apart by its vertex count
					((MeshFilter)c).mesh = new Mesh { name = go.name, vertices = new Vector3[int.Parse(tn[1])] };
				comps.Add(c);
			}
		}
		foreach (string s in setups) {
			int eq = s.IndexOf(" = ");
			string[] tf = s.Substring(0, eq).Split('.');
			if (tf.Length > 2) continue;
			foreach (Component c in comps) {
				FieldInfo f = c.GetType().GetField(tf[1]);
				if (f != null && (tf[0] == "*" || c.GetType().Name == tf[0])) f.SetValue(c, Value(f.FieldType, s.Substring(eq + 3), objs));
			}
		}
		foreach (Component c in comps) {
			FieldInfo f = c.GetType().GetField("thisAppMode");
			if (Mode != null && f != null && Enum.GetNames(f.FieldType).Any(n => Same(n, Mode))) f.SetValue(c, Enum.Parse(f.FieldType, Mode, true));
			if (c.GetType().Assembly != typeof(GameObject).Assembly) Fill(c, objs);
		}
		foreach (string s in setups) {   // "Type.skinField.Style.member = value": a placeholder skin's style, as its asset sets it
			int eq = s.IndexOf(" = ");
			string[] tf = s.Substring(0, eq).Split('.');
			if (tf.Length < 4) continue;
			foreach (Component c in comps.Where(k => k.GetType().Name == tf[0])) {
				FieldInfo f = typeof(GUIStyle).GetField(tf[3]);
				f.SetValue(((GUISkin)c.GetType().GetField(tf[1]).GetValue(c)).GetStyle(tf[2]), Value(f.FieldType, s.Substring(eq + 3), objs));
			}
		}
		foreach (GameObject r in roots) r.SetActive(true);
		return true;
	}

	// Creates the object at path (parents too, reusing those made in this build); new roots start inactive.
	static GameObject Make(string path, List<GameObject> objs, List<GameObject> roots)
	{
		GameObject go = null;
		foreach (string n in path.Split('/')) {
			Transform parent = go == null ? null : go.transform;
			go = objs.FirstOrDefault(o => o.name == n && o.transform.parent == parent);
			if (go != null) continue;
			go = new GameObject(n);
			objs.Add(go);
			if (parent != null) {   // at its parent's origin, as a child saved in a scene
				go.transform.parent = parent;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
			} else {
				go.SetActive(false);
				roots.Add(go);
			}
		}
		return go;
	}

	// A setup value: an enum name, a plain value, a text asset's text, or object paths for object fields (arrays take a list).
	static object Value(Type t, string v, List<GameObject> objs)
	{
		if (t.IsEnum) return Enum.Parse(t, v, true);
		if (t == typeof(TextAsset)) return new TextAsset(v);
		Type el = t.IsArray ? t.GetElementType() : t;
		if (!typeof(Object).IsAssignableFrom(el)) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		object[] refs = v.Split(',').Select(p => p.Trim()).Select(p => Ref(el, objs.FirstOrDefault(o => PathOf(o) == p) ?? GameObject.Find(p))).ToArray();
		if (!t.IsArray) return refs[0];
		Array a = Array.CreateInstance(el, refs.Length);
		Array.Copy(refs, a, refs.Length);
		return a;
	}

	// Every public object field (and array element) of a script still null gets a placeholder; other serialized
	// fields (strings, GUIContent, GUIStyle, [Serializable] classes) get a blank value, as Unity's inspector gives them.
	static void Fill(Component c, List<GameObject> objs)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType, el = t.IsArray ? t.GetElementType() : t;
			object v = f.GetValue(c);
			if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
			if (typeof(Object).IsAssignableFrom(el)) {
				if (!t.IsArray) {
					if ((Object)v == null) f.SetValue(c, Placeholder(el, f.Name, c, objs));
					continue;
				}
				Array a = (Array)v ?? Array.CreateInstance(el, 5);
				for (int i = 0; i < a.Length; i++)
					if ((Object)a.GetValue(i) == null) a.SetValue(Placeholder(el, f.Name + (i + 1), c, objs), i);
				f.SetValue(c, a);
			} else if (v == null && t == typeof(string)) f.SetValue(c, "");
			else if (v == null && t.IsClass && !t.IsArray && t.GetConstructor(Type.EmptyTypes) != null
				&& (t.Assembly == typeof(GameObject).Assembly || t.IsDefined(typeof(SerializableAttribute), false)))
				f.SetValue(c, Activator.CreateInstance(t));
		}
	}

	// An object field's value: the scene object of that name (own children first, then the scene, prefabs), else a
	// blank new object; art (textures, skins, fonts, clips, materials, meshes...) is a blank instance named after the field.
	static Object Placeholder(Type t, string name, Component owner, List<GameObject> objs)
	{
		if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) {
			GameObject go = Below(owner.transform, name) ?? objs.FirstOrDefault(o => Same(o.name, name));
			if (go == null && !prefabs.TryGetValue(name, out go)) objs.Add(go = new GameObject(name));
			return Ref(t, go) ?? Add(go, t);
		}
		if (t == typeof(Texture)) t = typeof(Texture2D);
		Object art;
		if (typeof(ScriptableObject).IsAssignableFrom(t)) art = (Object)typeof(ScriptableObject).GetMethod("CreateInstance").MakeGenericMethod(t).Invoke(null, null);
		else {   // a public parameterless constructor, else a static Create (AudioClip), else the shortest public constructor
			MethodBase m = (MethodBase)t.GetConstructor(Type.EmptyTypes) ?? (MethodBase)t.GetMethod("Create", BindingFlags.Public | BindingFlags.Static)
				?? t.GetConstructors().OrderBy(k => k.GetParameters().Length).First();
			object[] args = m.GetParameters().Select(p => p.ParameterType == typeof(int) ? 8 : p.ParameterType == typeof(string) ? (object)name
				: p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
			art = (Object)(m is ConstructorInfo ? ((ConstructorInfo)m).Invoke(args) : m.Invoke(null, args));
		}
		art.name = name;
		return art;
	}

	static GameObject Below(Transform t, string name)
	{
		foreach (Transform c in t) {
			if (Same(c.name, name)) return c.gameObject;
			GameObject g = Below(c, name);
			if (g != null) return g;
		}
		return null;
	}

	static Object Ref(Type t, GameObject go)
	{
		if (go == null || t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		return go.GetComponent(t);
	}

	static Component Add(GameObject go, Type t) { return go.AddComponent(t); }

	static string PathOf(GameObject go)
	{
		Transform p = go.transform.parent;
		return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
	}

	static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

	static readonly Assembly[] assemblies = { typeof(ApplicationManager).Assembly, typeof(GameObject).Assembly, typeof(MirrorReflection).Assembly };

	static Type TypeOf(string name)
	{
		foreach (Assembly a in assemblies) {
			Type t = a.GetTypes().FirstOrDefault(k => k.Name == name && typeof(Component).IsAssignableFrom(k));
			if (t != null) return t;
		}
		throw new ArgumentException("no component type " + name);
	}
}
