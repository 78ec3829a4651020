// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
public static class Input {}
public enum KeyCode { None }
public struct Touch {}
public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
