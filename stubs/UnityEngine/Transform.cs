// Stand-in for the Unity engine (namespace UnityEngine): Transform (hierarchy, local and world pose) and Space.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class Transform : Component, IEnumerable {
	Transform parentValue;
	internal readonly List<Transform> children = new List<Transform>();

	public Vector3 localPosition { get; set; }
	public Quaternion localRotation { get; set; } = Quaternion.identity;
	public Vector3 localScale { get; set; } = Vector3.one;
	public Vector3 localEulerAngles {
		get { return localRotation.eulerAngles; }
		set { localRotation = Quaternion.Euler(value); }
	}

	// --- hierarchy ---
	// Setting the parent keeps the world position, rotation and scale, as Unity does.
	public Transform parent {
		get { return parentValue; }
		set {
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			SetParentRaw(value);
			position = p;
			rotation = r;
			Vector3 ps = parentValue == null ? Vector3.one : parentValue.lossyScale;
			localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
		}
	}
	internal void SetParentRaw(Transform p) {
		if (parentValue != null) parentValue.children.Remove(this);
		parentValue = p;
		if (p != null) p.children.Add(this);
	}
	public int childCount { get { return children.Count; } }
	public Transform GetChild(int index) { return children[index]; }
	public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

	// A child by name, or a descendant by a path "a/b" (inactive ones too).
	public Transform Find(string name) {
		Transform t = this;
		foreach (string part in name.Split('/')) {
			Transform next = null;
			foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
			if (next == null) return null;
			t = next;
		}
		return t;
	}

	// --- world pose ---
	public Vector3 position {
		get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
		set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
	}
	public Quaternion rotation {
		get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
		set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
	}
	public Vector3 lossyScale {
		get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
	}

	internal Vector3 TransformPoint(Vector3 p) {
		Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
		return parentValue == null ? q : parentValue.TransformPoint(q);
	}
	internal Vector3 InverseTransformPoint(Vector3 p) {
		Vector3 q = parentValue == null ? p : parentValue.InverseTransformPoint(p);
		q = Quaternion.Inverse(localRotation) * (q - localPosition);
		Vector3 s = localScale;
		return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
	}
	public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
	public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

	// --- rotating ---
	// Euler angles (z, then x, then y) about the local axes or the world axes.
	public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
		Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
		if (relativeTo == Space.Self) localRotation = localRotation * q;
		else rotation = q * rotation;
	}
	// Turns position and rotation by angle degrees about the world axis through point.
	public void RotateAround(Vector3 point, Vector3 axis, float angle) {
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		position = point + q * (position - point);
		rotation = q * rotation;
	}
}

public enum Space { World, Self }
}
