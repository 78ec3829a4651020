// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
public class Component : Object {}
public class Behaviour : Component {}
public class MonoBehaviour : Behaviour {}
}
