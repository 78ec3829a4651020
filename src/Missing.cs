public class EmbeddedPlayer : UnityEngine.MonoBehaviour {}
public class FrameManagerScript : UnityEngine.MonoBehaviour {}
namespace Mindset { public class MindsetConnection {} }
