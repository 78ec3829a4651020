// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
public struct Vector2 {}
public struct Vector3 {}
public struct Quaternion {}
public static class Mathf {}
public static class Random {}
public struct Rect {}
public class RectOffset {}
public struct Color {}
public struct Ray {}
}
