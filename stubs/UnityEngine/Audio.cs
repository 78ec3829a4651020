// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
public sealed class AudioClip : Object {}
public sealed class AudioSource : Behaviour {}
public sealed class MovieTexture : Texture {}
}
