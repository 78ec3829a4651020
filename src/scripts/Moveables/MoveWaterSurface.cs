/*
 * Animates a water mesh each frame by scrolling and rescaling the textures of its first two
 * materials over time, and by bobbing the surface around the height it had in Start.
 */
using UnityEngine;

public class MoveWaterSurface : MonoBehaviour
{

    public Transform waterSurface;
    private Renderer waterSurfaceMeshRenderer;
    public Material water1;
    public Material water2;
    float timeTime;
    float watpos;
    float defaultWatposY;
    float amplitude;
    float water1SpeedX = 0.003f;
    float water1SpeedY = 0.02f;
    float water2SpeedX = -0.03f;
    float water2SpeedY = -0.02f;

    // Use this for initialization
    void Start()
    {
        waterSurfaceMeshRenderer = waterSurface.GetComponent<MeshRenderer>();
        defaultWatposY = waterSurface.localPosition.y;
    }

    // Update is called once per frame
    void Update()
    {
        timeTime = Time.time;
        waterSurfaceMeshRenderer.materials[0].SetTextureOffset("_MainTex", new Vector2(timeTime * water1SpeedX, timeTime * water1SpeedY));
        waterSurfaceMeshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(timeTime * water2SpeedX, timeTime * water2SpeedY));

        // This uses watpos from the previous frame. While amplitude is unchanged, watpos minus
        // amplitude lies between -2·amplitude and 0, so the surface only dips below its start
        // height.
        waterSurface.localPosition = new Vector3(waterSurface.localPosition.x, defaultWatposY + watpos - amplitude, waterSurface.localPosition.z);

        watpos = amplitude * Mathf.Sin(timeTime);
        // amplitude starts at 0, which makes watpos 0, so the first Update picks an amplitude
        // here.
        if (watpos == 0)
        {
            amplitude = Random.Range(0.01f, 0.04f);
        }

        // Both scales swing between 2 and 8, out of phase, over about 628 seconds.
        float water1Scale = Mathf.Cos(timeTime * 0.01f) * 3 + 5;
        float water2Scale = Mathf.Sin(timeTime * 0.01f) * 3 + 5;
        waterSurfaceMeshRenderer.materials[0].mainTextureScale = new Vector2(water1Scale, water1Scale);
        waterSurfaceMeshRenderer.materials[1].mainTextureScale = new Vector2(water2Scale, water2Scale);
    }
}
