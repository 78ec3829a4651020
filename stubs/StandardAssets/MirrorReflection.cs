// Stand-in for Unity standard assets' MirrorReflection (the water mirror, a renderer effect): its switch and texture size.
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
	public int m_TextureSize = 256;
}
