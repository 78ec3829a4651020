// Stand-in for the Unity engine (namespace UnityEngine): sphere and box colliders, raycasts and overlap messages (no rigid-body dynamics).
using System.Collections.Generic;

namespace UnityEngine {

public static class Physics {
	// Pairs that overlapped at the last step, and whether they met as triggers.
	static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

	// Enabled colliders on active objects.
	static List<Collider> Live() {
		var list = new List<Collider>();
		foreach (GameObject go in GameObject.All)
			if (go != null && go.activeInHierarchy)
				foreach (Collider c in go.GetComponents<Collider>())
					if (c.enabled) list.Add(c);
		return list;
	}

	// The nearest collider the ray enters within distance; rays starting inside a collider miss it, as in Unity.
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
		hitInfo = new RaycastHit();
		bool any = false;
		foreach (Collider c in Live()) {
			if (c.gameObject.layer == 2) continue;    // "Ignore Raycast", left out of the default mask
			float t;
			if (c.Cast(ray, out t) && t <= distance && (!any || t < hitInfo.distance)) {
				any = true;
				hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
			}
		}
		return any;
	}

	// Once a frame: OnCollisionEnter/Exit (OnTriggerEnter/Exit when either is a trigger) for pairs that begin or stop overlapping.
	internal static void Step() {
		List<Collider> live = Live();
		var now = new Dictionary<(Collider, Collider), bool>();
		for (int i = 0; i < live.Count; i++)
			for (int j = i + 1; j < live.Count; j++) {
				Collider a = live[i], b = live[j];
				if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
				now[touching.ContainsKey((b, a)) ? (b, a) : (a, b)] = a.isTrigger || b.isTrigger;
			}
		foreach (var kv in touching)
			if (!now.ContainsKey(kv.Key)) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
		foreach (var kv in now)
			if (!touching.ContainsKey(kv.Key)) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Enter");
		touching = now;
	}

	static bool Overlap(Collider a, Collider b) {
		if (a is SphereCollider) return (b.Closest(a.Center) - a.Center).magnitude <= a.Radius;
		if (b is SphereCollider) return (a.Closest(b.Center) - b.Center).magnitude <= b.Radius;
		return (a.Center - b.Center).magnitude <= a.Radius + b.Radius;    // two boxes: by their bounding spheres
	}

	// Destroyed colliders get no message, nor their partners.
	static void Send(Collider a, Collider b, bool trigger, string phase) {
		if (a == null || b == null) return;
		if (trigger) {
			a.gameObject.SendMessage("OnTrigger" + phase, b);
			b.gameObject.SendMessage("OnTrigger" + phase, a);
		} else {
			a.gameObject.SendMessage("OnCollision" + phase, new Collision(b));
			b.gameObject.SendMessage("OnCollision" + phase, new Collision(a));
		}
	}
}

public class Collider : Component {
	public bool enabled = true;
	public bool isTrigger;
	internal virtual Vector3 Center { get { return transform.position; } }
	internal virtual float Radius { get { return 0f; } }    // of the bounding sphere
	internal virtual Vector3 Closest(Vector3 p) { return Center; }
	internal virtual bool Cast(Ray ray, out float t) { t = 0f; return false; }
	protected float MaxScale {
		get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
	}
}

public sealed class SphereCollider : Collider {
	public Vector3 center;
	public float radius = 0.5f;
	internal override Vector3 Center { get { return transform.TransformPoint(center); } }
	internal override float Radius { get { return radius * MaxScale; } }
	internal override Vector3 Closest(Vector3 p) {
		Vector3 d = p - Center;
		return Center + d.normalized * Mathf.Min(d.magnitude, Radius);
	}
	internal override bool Cast(Ray ray, out float t) {
		Vector3 oc = Center - ray.origin;
		float b = Vector3.Dot(oc, ray.direction), d2 = oc.sqrMagnitude - b * b, r = Radius;
		t = b - Mathf.Sqrt(Mathf.Max(r * r - d2, 0f));
		return d2 <= r * r && t >= 0f;
	}
}

// A box turned with its object: axes from the rotation, half extents from size and scale.
public sealed class BoxCollider : Collider {
	public Vector3 center;
	public Vector3 size = Vector3.one;
	Vector3 Axis(int i) { return transform.rotation * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward); }
	float Half(int i) { return Mathf.Abs(size[i] * transform.lossyScale[i]) * 0.5f; }
	internal override Vector3 Center { get { return transform.TransformPoint(center); } }
	internal override float Radius { get { return new Vector3(Half(0), Half(1), Half(2)).magnitude; } }
	internal override Vector3 Closest(Vector3 p) {
		Vector3 c = Center, q = c;
		for (int i = 0; i < 3; i++) q += Axis(i) * Mathf.Clamp(Vector3.Dot(p - c, Axis(i)), -Half(i), Half(i));
		return q;
	}
	// Slabs along each axis; the ray enters where the last slab is entered.
	internal override bool Cast(Ray ray, out float t) {
		float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
		Vector3 o = ray.origin - Center;
		for (int i = 0; i < 3; i++) {
			float oi = Vector3.Dot(o, Axis(i)), di = Vector3.Dot(ray.direction, Axis(i)), h = Half(i);
			if (Mathf.Abs(di) < 1e-8f) {
				if (Mathf.Abs(oi) > h) { t = 0f; return false; }
				continue;
			}
			float t1 = (-h - oi) / di, t2 = (h - oi) / di;
			tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
			tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
		}
		t = tMin;
		return tMin <= tMax && tMin >= 0f;
	}
}

// What OnCollisionEnter/Exit receive: the other collider.
public class Collision {
	public readonly Collider collider;
	internal Collision(Collider other) { collider = other; }
	public GameObject gameObject { get { return collider.gameObject; } }
	public Transform transform { get { return collider.transform; } }
}

public struct RaycastHit {
	public Collider collider;
	public Vector3 point;
	public float distance;
	public Transform transform { get { return collider == null ? null : collider.transform; } }
}
}
