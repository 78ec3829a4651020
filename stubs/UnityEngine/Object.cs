// Stand-in for the Unity engine (namespace UnityEngine): Object (name, Destroy, Instantiate, null for destroyed objects) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

/// <summary>
/// Imitates Unity's base object: a null or destroyed object compares equal to null and converts to
/// false, Destroy only queues the object for the engine, and Instantiate copies a GameObject
/// hierarchy by reflection, remapping references within the copy to their copies before waking it.
/// </summary>
public class Object {
	internal bool destroyed;
	string objectName = "";

	public virtual string name { get { return objectName; } set { objectName = value; } }

	static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
	public static bool operator ==(Object a, Object b) {
		bool an = !Alive(a), bn = !Alive(b);
		if (an || bn) return an && bn;
		return ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) { return !(a == b); }
	public static implicit operator bool(Object o) { return Alive(o); }
	public override bool Equals(object other) {
		if (other != null && !(other is Object)) return false;
		return this == (Object)other;
	}
	public override int GetHashCode() { return base.GetHashCode(); }
	public override string ToString() { return name + " (" + GetType().FullName + ")"; }

	// Destroyed at the end of the frame (a component, a GameObject with its children, or an asset).
	public static void Destroy(Object obj) {
		if (Alive(obj)) Engine.pendingDestroy.Add(obj);
	}

	// The live objects active in the hierarchy (for a component type: their components, disabled ones too).
	public static T[] FindObjectsOfType<T>() where T : Object {
		var found = new List<T>();
		foreach (GameObject go in GameObject.All) {
			if (!go.activeInHierarchy) continue;
			if (go is T) found.Add((T)(Object)go);
			else foreach (Component c in go.components) if (c is T && !c.destroyed) found.Add((T)(Object)c);
		}
		return found.ToArray();
	}

	// The object survives scene loads (for a component: its GameObject).
	public static void DontDestroyOnLoad(Object target) {
		GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
		if (go != null) go.dontDestroyOnLoad = true;
	}

	public static Object Instantiate(Object original) {
		if (original is Component) return CloneHierarchy(((Component)original).gameObject, null, original);
		if (original is GameObject) return CloneHierarchy((GameObject)original, null, original);
		Object copy = (Object)original.MemberwiseClone();
		copy.name = original.name + "(Clone)";
		return copy;
	}
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		GameObject go = original is Component ? ((Component)original).gameObject : original as GameObject;
		if (go == null) return Instantiate(original);
		object[] pose = { position, rotation };
		return CloneHierarchy(go, pose, original);
	}

	// Copies a GameObject with its children and components (a script's public fields, an engine component's
	// whole state); references into the copied hierarchy point at the copies; arrays and lists are copied.
	static Object CloneHierarchy(GameObject root, object[] pose, Object wanted) {
		var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		var pairs = new List<Component[]>();
		GameObject rootCopy = CloneObject(root, null, map, pairs);
		rootCopy.name = root.name + "(Clone)";
		foreach (Component[] p in pairs) {
			Component c = p[0], cc = p[1];
			// Only engine-assembly fields and public non-readonly script fields are copied, so a
			// private [SerializeField] field keeps its default here, unlike Unity, which copies
			// serialized fields.
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.DeclaringType.Assembly == typeof(Object).Assembly || (f.IsPublic && !f.IsInitOnly))
						f.SetValue(cc, Remap(f.GetValue(c), map));
			if (c is Behaviour) ((Behaviour)cc).enabledSelf = ((Behaviour)c).enabledSelf;
		}
		if (pose != null) { rootCopy.transform.position = (Vector3)pose[0]; rootCopy.transform.rotation = (Quaternion)pose[1]; }
		rootCopy.AwakeIfActive();
		return map[wanted];
	}

	static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs) {
		var go = new GameObject(src.name);
		go.tag = src.tag;
		go.layer = src.layer;
		go.activeSelf = src.activeSelf;
		Transform t = go.transform, st = src.transform;
		t.SetParentRaw(parent);
		t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
		map[src] = go; map[st] = t;
		foreach (Component c in src.components)
			if (!(c is Transform)) { Component cc = go.AddComponentRaw(c.GetType()); map[c] = cc; pairs.Add(new[] { c, cc }); }
		foreach (Transform child in st.children.ToArray()) CloneObject(child.gameObject, t, map, pairs);
		return go;
	}

	static object Remap(object v, Dictionary<Object, Object> map) {
		Object o = v as Object;
		if (o != null) return map.TryGetValue(o, out Object c) ? c : v;
		if (v is Array) {
			Array copy = (Array)((Array)v).Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
			return copy;
		}
		if (v is IList && v.GetType().IsGenericType) {
			var list = (IList)Activator.CreateInstance(v.GetType());
			foreach (object e in (IList)v) list.Add(Remap(e, map));
			return list;
		}
		return v;
	}
}

public class ScriptableObject : Object {
	/// <summary>
	/// This stub only constructs the instance, unlike Unity, which also calls its Awake and
	/// OnEnable.
	/// </summary>
	public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
}
}
