// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
// The player loop: scenes, frames, destroys.
public static class Engine {}
}
