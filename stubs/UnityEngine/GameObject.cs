// Stand-in for the Unity engine (namespace UnityEngine): GameObject (scene registry, Find, components, activation, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public sealed class GameObject : Object {
	static readonly List<GameObject> all = new List<GameObject>();
	internal readonly List<Component> components = new List<Component>();
	internal bool dontDestroyOnLoad, prefab;
	bool activeSelfValue = true;
	readonly Transform transformValue;

	public string tag = "Untagged";
	public int layer;

	public GameObject() : this("New Game Object") {}
	public GameObject(string name) {
		this.name = name;
		transformValue = (Transform)AddComponentRaw(typeof(Transform));
		all.Add(this);
	}

	// Live objects of the scene (and prefabs), in creation order.
	internal static IEnumerable<GameObject> All { get { return all.ToArray(); } }
	internal static void Unregister(GameObject go) { all.Remove(go); }

	public Transform transform { get { return transformValue; } }

	// --- activation ---
	public bool activeSelf { get { return activeSelfValue; } internal set { activeSelfValue = value; } }
	public bool activeInHierarchy {
		get {
			if (!activeSelfValue || prefab) return false;
			Transform p = transformValue.parent;
			return p == null || p.gameObject.activeInHierarchy;
		}
	}
	public void SetActive(bool value) {
		if (value == activeSelfValue) return;
		if (!value) ForHierarchy(g => { if (g.activeInHierarchy) g.DeactivateScripts(); });
		activeSelfValue = value;
		if (value) AwakeIfActive();
	}
	void ForHierarchy(Action<GameObject> action) {
		action(this);
		foreach (Transform c in transformValue.children.ToArray()) c.gameObject.ForHierarchy(action);
	}
	// Awake (once) and OnEnable for the scripts of this object and its children, if active (after the scene is built, during a load).
	internal void AwakeIfActive() {
		ForHierarchy(g => {
			foreach (Component c in g.components.ToArray()) {
				var script = c as MonoBehaviour;
				if (script == null) continue;
				if (Engine.deferredAwake != null) Engine.deferredAwake.Add(script);
				else if (g.activeInHierarchy) script.Activate();
			}
		});
	}
	void DeactivateScripts() {
		foreach (Component c in components.ToArray())
			if (c is MonoBehaviour) ((MonoBehaviour)c).Deactivate();
	}

	// --- finding ---
	// By name, or by a path "a/b" (a leading "/" means from a root); active objects only.
	public static GameObject Find(string name) {
		bool fromRoot = name.StartsWith("/");
		string[] parts = name.TrimStart('/').Split('/');
		foreach (GameObject go in all) {
			if (go.destroyed || !go.activeInHierarchy) continue;
			Transform t = go.transformValue;
			int i = parts.Length - 1;
			while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
			if (i < 0 && (!fromRoot || t == null)) return go;
		}
		return null;
	}
	public static GameObject[] FindGameObjectsWithTag(string tag) {
		var found = new List<GameObject>();
		foreach (GameObject go in all) if (go.tag == tag && go.activeInHierarchy && !go.destroyed) found.Add(go);
		return found.ToArray();
	}

	// --- components ---
	internal Component AddComponentRaw(Type type) {
		var c = (Component)Activator.CreateInstance(type, true);
		c.go = this;
		components.Add(c);
		return c;
	}
	public Component AddComponent(Type type) {
		Component c = AddComponentRaw(type);
		var script = c as MonoBehaviour;
		if (script != null) {
			if (Engine.deferredAwake != null) Engine.deferredAwake.Add(script);
			else if (activeInHierarchy) script.Activate();
		}
		return c;
	}
	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

	public Component GetComponent(Type type) {
		foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
		return null;
	}
	public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
	// By class name.
	public Component GetComponent(string type) {
		foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
		return null;
	}
	public T[] GetComponents<T>() where T : Component {
		var found = new List<T>();
		foreach (Component c in components) if (c is T && !c.destroyed) found.Add((T)c);
		return found.ToArray();
	}

	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Camera camera { get { return GetComponent<Camera>(); } }
	public Collider collider { get { return GetComponent<Collider>(); } }
	public GUIText guiText { get { return GetComponent<GUIText>(); } }

	// --- messages ---
	// Calls the method (public or private, with no parameter or one taking arg) on every script of this object.
	public void SendMessage(string methodName, object value) {
		if (!activeInHierarchy) return;
		foreach (Component c in components.ToArray())
			if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, methodName, value);
	}
	public void SendMessage(string methodName) { SendMessage(methodName, null); }
	// SendMessage on this object and all its active children.
	public void BroadcastMessage(string methodName, object value) {
		ForHierarchy(g => g.SendMessage(methodName, value));
	}
	public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }
}

// Finds and calls the message methods by reflection, cached per type.
static class Messages {
	static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

	static MethodInfo[] Find(Type type, string name) {
		if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
		var list = new List<MethodInfo>();
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
		return cache[(type, name)] = list.ToArray();
	}

	internal static bool Has(object target, string name) { return Find(target.GetType(), name).Length > 0; }

	// Calls target.name(arg) or target.name(); returns what it returns (null if there is no such method).
	internal static object Invoke(object target, string name, object arg) {
		MethodInfo chosen = null;
		foreach (MethodInfo m in Find(target.GetType(), name)) {
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { chosen = m; break; }
			if (ps.Length == 0 && chosen == null) chosen = m;
		}
		if (chosen == null) return null;
		try {
			return chosen.Invoke(target, chosen.GetParameters().Length == 1 ? new[] { arg } : null);
		} catch (TargetInvocationException e) {
			Engine.LogException(e.InnerException);
			return null;
		}
	}
	// As Invoke; a method returning IEnumerator runs as a coroutine of the script.
	internal static void Send(object target, string name, object arg) {
		var routine = Invoke(target, name, arg) as System.Collections.IEnumerator;
		if (routine != null && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine(routine);
	}
}
}
