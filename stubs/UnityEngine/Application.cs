// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
public static class Application {}
public static class Time {}
public static class Debug {}
public static class Resources {}
}
