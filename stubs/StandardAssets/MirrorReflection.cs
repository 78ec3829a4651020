public class MirrorReflection : UnityEngine.Object {}
