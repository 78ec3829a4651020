// Stand-in for the Unity engine (namespace UnityEngine): only what the scripts use, doing its plain work.
namespace UnityEngine {
public class YieldInstruction {}
public sealed class WaitForSeconds : YieldInstruction {}
public sealed class Coroutine : YieldInstruction {}
public class AsyncOperation : YieldInstruction {}
}
