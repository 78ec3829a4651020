// Stand-in for the Unity engine (namespace UnityEngine): textures, materials, renderers, meshes, GUI elements, quality, screen and cameras (no GPU: state kept, camera maths real).
using System.Collections.Generic;

namespace UnityEngine {

public class Texture : Object {
	protected int w, h;
	public virtual int width { get { return w; } }
	public virtual int height { get { return h; } }
}

// Pixels are kept on the CPU; Apply makes them the ones shown.
public class Texture2D : Texture {
	public readonly TextureFormat format;
	Color[] pixels;
	internal Color[] shown;
	public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {}
	public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
		w = width; h = height; this.format = format;
		pixels = new Color[w * h];
		shown = new Color[w * h];
	}
	// Out-of-range coordinates repeat, as with Unity's default wrap mode.
	int Index(int x, int y) { return ((y % h + h) % h) * w + (x % w + w) % w; }
	public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
	public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
	public void Apply() { pixels.CopyTo(shown, 0); }
}

public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

public class Material : Object {
	public Color color = Color.white;
	public Vector2 mainTextureScale = new Vector2(1f, 1f);
	readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
	internal Renderer owner;    // the renderer this is an instance for
	public Material() {}
	public Material(Material source) {
		name = source.name; color = source.color; mainTextureScale = source.mainTextureScale;
		foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
	}
	public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
}

// As in Unity, material/materials hand out this renderer's own copies of its shared materials.
public class Renderer : Component {
	public bool enabled = true;
	Material[] shared = new Material[0];
	public Material sharedMaterial {
		get { return shared.Length > 0 ? shared[0] : null; }
		set { sharedMaterials = new Material[] { value }; }
	}
	public Material[] sharedMaterials {
		get { return (Material[])shared.Clone(); }
		set { shared = (Material[])value.Clone(); }
	}
	public Material[] materials {
		get {
			for (int i = 0; i < shared.Length; i++)
				if (shared[i] != null && shared[i].owner != this) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", owner = this };
			return (Material[])shared.Clone();
		}
	}
	public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } }
}

public class MeshRenderer : Renderer {}

public sealed class TrailRenderer : Renderer {
	public float time = 5f;
}

public sealed class MeshFilter : Component {
	Mesh m;
	public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
}

public sealed class Mesh : Object {
	public Vector3[] vertices = new Vector3[0];
	public int vertexCount { get { return vertices.Length; } }
}

public class GUIElement : Behaviour {}

public sealed class GUITexture : GUIElement {
	public Texture texture;
	public Rect pixelInset;
	public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
}

public sealed class GUIText : GUIElement {
	public string text = "";
}

public class ParticleEmitter : Component {
	public bool emit = true;
}

public class ParticleAnimator : Component {
	public float sizeGrow;
}

public sealed class Font : Object {
	public Font() {}
	public Font(string name) { this.name = name; }
}

public class TextAsset : Object {
	public readonly string text;
	public TextAsset(string text) { this.text = text; }
}

// Unity's six default quality levels; choosing one applies its preset, each setting stays a plain value.
public static class QualitySettings {
	public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
	// pixelLightCount, shadowCascades, shadowDistance, masterTextureLimit, anisotropic, antiAliasing, softVegetation, vSyncCount
	static readonly float[,] presets = {
		{ 0, 1, 15, 1, 0, 0, 0, 0 },
		{ 0, 1, 20, 0, 0, 0, 0, 0 },
		{ 1, 1, 20, 0, 1, 0, 0, 0 },
		{ 2, 2, 40, 0, 1, 0, 1, 1 },
		{ 3, 2, 70, 0, 2, 2, 1, 1 },
		{ 4, 4, 150, 0, 2, 2, 1, 1 },
	};
	static int level;
	public static int pixelLightCount, shadowCascades, masterTextureLimit, antiAliasing, vSyncCount;
	public static float shadowDistance;
	public static ShadowProjection shadowProjection;
	public static AnisotropicFiltering anisotropicFiltering;
	public static bool softVegetation;
	static QualitySettings() { SetQualityLevel(5, true); }
	public static int GetQualityLevel() { return level; }
	public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
		level = Mathf.Clamp(index, 0, names.Length - 1);
		pixelLightCount = (int)presets[level, 0];
		shadowCascades = (int)presets[level, 1];
		shadowDistance = presets[level, 2];
		masterTextureLimit = (int)presets[level, 3];
		anisotropicFiltering = (AnisotropicFiltering)(int)presets[level, 4];
		antiAliasing = (int)presets[level, 5];
		softVegetation = presets[level, 6] != 0;
		vSyncCount = (int)presets[level, 7];
		shadowProjection = ShadowProjection.StableFit;
	}
}

public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
public enum ShadowProjection { CloseFit, StableFit }

public struct Resolution {
	public int width, height, refreshRate;
}

// The window: 1280x800 unless the host or SetResolution changes it.
public static class Screen {
	public static int width { get; set; } = 1280;
	public static int height { get; set; } = 800;
	public static bool fullScreen { get; set; }
	public static bool lockCursor { get; set; }
	public static bool showCursor { get; set; } = true;
	public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	public static void SetResolution(int width, int height, bool fullscreen) {
		Screen.width = width; Screen.height = height; fullScreen = fullscreen;
	}
}

// A perspective camera over the whole screen, looking along its transform's +z (left-handed, y up).
public sealed class Camera : Behaviour {
	public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
	public int cullingMask = -1;
	public int pixelWidth { get { return Screen.width; } }
	public int pixelHeight { get { return Screen.height; } }

	// The first enabled camera on an active object tagged MainCamera.
	public static Camera main {
		get {
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
				Camera c = go.GetComponent<Camera>();
				if (c != null && c.enabled && go.activeInHierarchy) return c;
			}
			return null;
		}
	}

	float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
	float Aspect { get { return (float)pixelWidth / pixelHeight; } }

	// Viewport: (0,0) bottom-left to (1,1) top-right; z = depth in front of the camera in world units.
	public Vector3 WorldToViewportPoint(Vector3 position) {
		Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
		return new Vector3(0.5f + 0.5f * p.x / (p.z * TanHalf * Aspect), 0.5f + 0.5f * p.y / (p.z * TanHalf), p.z);
	}
	public Vector3 WorldToScreenPoint(Vector3 position) {
		Vector3 v = WorldToViewportPoint(position);
		return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
	}
	public Vector3 ScreenToWorldPoint(Vector3 position) {
		float z = position.z;
		Vector3 p = new Vector3((position.x / pixelWidth * 2f - 1f) * TanHalf * Aspect * z, (position.y / pixelHeight * 2f - 1f) * TanHalf * z, z);
		return transform.position + transform.rotation * p;
	}
	// From the near plane through the screen point.
	public Ray ScreenPointToRay(Vector3 position) {
		Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
		return new Ray(near, near - transform.position);
	}
}
}
