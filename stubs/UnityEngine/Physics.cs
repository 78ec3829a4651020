// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
public static class Physics {}
public class Collider : Component {}
public sealed class SphereCollider : Collider {}
public sealed class BoxCollider : Collider {}
public class Collision {}
public struct RaycastHit {}
}
