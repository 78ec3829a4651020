// Stand-in for the Unity engine (namespace UnityEngine): Component, Behaviour and MonoBehaviour (life cycle, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class Component : Object {
	internal GameObject go;

	public GameObject gameObject { get { return go; } }
	public Transform transform { get { return go.transform; } }
	public override string name { get { return go.name; } set { go.name = value; } }
	public string tag { get { return go.tag; } set { go.tag = value; } }

	public Component GetComponent(Type type) { return go.GetComponent(type); }
	public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
	public Component GetComponent(string type) { return go.GetComponent(type); }
	public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }

	public Renderer renderer { get { return go.renderer; } }
	public AudioSource audio { get { return go.audio; } }
	public Camera camera { get { return go.camera; } }
	public Collider collider { get { return go.collider; } }
	public GUIText guiText { get { return go.guiText; } }

	public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	public void SendMessage(string methodName) { go.SendMessage(methodName, null); }
	public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
	public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName, null); }
}

public class Behaviour : Component {
	internal bool enabledSelf = true;

	// Scripts get OnEnable / OnDisable when this changes on an active object.
	public bool enabled {
		get { return enabledSelf; }
		set {
			if (value == enabledSelf) return;
			enabledSelf = value;
			var script = this as MonoBehaviour;
			if (script == null) return;
			if (value) { if (script.awoken && go.activeInHierarchy) script.Activate(); }
			else script.Disable();
		}
	}
}

public class MonoBehaviour : Behaviour {
	internal bool awoken, started, live;   // live: OnEnable called and not yet OnDisable
	internal int guiDepth;
	internal readonly List<Coroutine> coroutines = new List<Coroutine>();

	// The object became active (or the script was added to an active one, or enabled): Awake once, then OnEnable.
	internal void Activate() {
		if (!awoken) { awoken = true; Messages.Send(this, "Awake", null); }
		if (enabledSelf && !live && !destroyed && go.activeInHierarchy) { live = true; Messages.Send(this, "OnEnable", null); }
	}
	internal void Disable() {
		if (!live) return;
		live = false;
		Messages.Send(this, "OnDisable", null);
	}
	// The object was deactivated or is being destroyed: OnDisable, and its coroutines stop.
	internal void Deactivate() {
		Disable();
		StopAllCoroutinesInternal();
	}

	/// <summary>
	/// Starts the coroutine even on an inactive object, unlike Unity, which refuses that with an
	/// error.
	/// </summary>
	public Coroutine StartCoroutine(IEnumerator routine) {
		var co = new Coroutine(routine);
		coroutines.Add(co);
		co.Step();
		return co;
	}
	// Starts the method of that name (public or private) as a coroutine; StopCoroutine(name) stops it.
	public Coroutine StartCoroutine(string methodName) {
		var routine = Messages.Invoke(this, methodName, null) as IEnumerator;
		if (routine == null) return null;
		var co = new Coroutine(routine) { methodName = methodName };
		coroutines.Add(co);
		co.Step();
		return co;
	}
	public void StopCoroutine(string methodName) {
		foreach (Coroutine co in coroutines.ToArray())
			if (co.methodName == methodName) { co.done = true; coroutines.Remove(co); }
	}
	internal void StopAllCoroutinesInternal() {
		foreach (Coroutine co in coroutines) co.done = true;
		coroutines.Clear();
	}

	public static void print(object message) { Debug.Log(message); }
}
}
