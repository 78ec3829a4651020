// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
public class Texture : Object {}
public class Texture2D : Texture {}
public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }
public class Material : Object {}
public class Renderer : Component {}
public class MeshRenderer : Renderer {}
public sealed class TrailRenderer : Renderer {}
public sealed class MeshFilter : Component {}
public sealed class Mesh : Object {}
public class GUIElement : Behaviour {}
public sealed class GUITexture : GUIElement {}
public sealed class GUIText : GUIElement {}
public class ParticleEmitter : Component {}
public class ParticleAnimator : Component {}
public sealed class Font : Object {}
public class TextAsset : Object {}
public static class QualitySettings {}
public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
public enum ShadowProjection { CloseFit, StableFit }
public static class Screen {}
public sealed class Camera : Behaviour {}
}
