/*
 * Moves one buoy and handles its capture by the dolphin. While free, Update sways it on a per-buoy
 * sine and cosine path around a default position and lets any leftover glide carry that position
 * along. When the recognised dolphin hits it in game mode 2 under superscore, PushBuoy parents it
 * to the dolphin, flags both dolphin scripts and reports the score. It then releases the buoy with
 * a decaying glide and makes the stopping spot its new default. Other scripts set its model,
 * target and mode through the public methods.
 */
using UnityEngine;
using System.Collections;

public class targetscript3O1 : MonoBehaviour {
    public GameObject recognisedDolphin;
    private DolphinsAppsLibrary dolphinAppsLibrary;
    private BuoyScript3O1 buoyScript3O1;
    private Transform buoysFather;
    private Behaviour thisHalo;
    private Transform recognisedDolphinHead;
    private Color currentGameColor;
    private Mesh currentGameBuoyModel;
    private Mesh thisMesh;
    private Transform currentTarget;
    /// <summary>
    /// Mode 2 lets collisions count; ManageDolphins3O1 broadcasts 1 when connection is lost and 2
    /// when it is regained.
    /// </summary>
    public int gameMode = 2;
    private float realTime;
    private float collisionDistance;
    private Vector3 defaultTrsfpos;
    private float TrsfposX;
    private float TrsfposY;
    private float TrsfposZ;
    private float amplitudeX;
    private float amplitudeY;
    private float amplitudeZ;
    /// <summary>
    /// Random phase per axis, spanning about one full period (0 to 6.29 radians), so the buoys do
    /// not sway in step.
    /// </summary>
    private Vector3 ownOffset;
    private bool pushing = false;
    private Transform oceanCenter;
    private Vector3 buoyMovingVector = Vector3.zero;
    /// <summary>
    /// Squared speed below which the leftover glide stops. It is one fiftieth of the squared
    /// release speed, about 14% of that speed.
    /// </summary>
    private float movingVectorSmallestMagnitude;
    /// <summary>
    /// Blocks collisions after a push until realTime, restarted at release, passes
    /// dolphinFlickFlackTime.
    /// </summary>
    private bool dolphinFlickFlack = false;
    private float dolphinFlickFlackTime = 1.0f;
    /// <summary>
    /// Buoy model index taken when the push starts and reported when it ends.
    /// </summary>
    private int buoyIndexShouldBePushed = 0;

    void Awake() {
        dolphinAppsLibrary = GameObject.Find("MainObject").GetComponent<DolphinsAppsLibrary>();
        buoysFather = GameObject.Find("Buoys").transform;
        buoyScript3O1 = GameObject.Find("Buoys").GetComponent<BuoyScript3O1>();
        recognisedDolphin = dolphinAppsLibrary.recognisedDolphin;
        oceanCenter = dolphinAppsLibrary.oceanCenter;
    }
    // Use this for initialization
    void Start () {	
        thisMesh = transform.GetComponent<MeshFilter>().mesh;
        defaultTrsfpos = transform.position;
        ownOffset = new Vector3(Random.Range(0.0f, 6.29f), Random.Range(0.0f, 6.29f), Random.Range(0.0f, 6.29f));
        recognisedDolphinHead = recognisedDolphin.transform.Find("root/head");
        // Reach for a head hit, scaled by both objects; at scale 1 for both it is 2.1 + 1.2 = 3.3
        // units.
        collisionDistance = 2.10f * recognisedDolphin.transform.lossyScale.x + 1.20f * transform.lossyScale.x;
        // Null when the object has no Halo component; later uses check for that.
        thisHalo = gameObject.GetComponent("Halo") as Behaviour;
    }
    // Update is called once per frame
    void Update () {
        // While pushing, the coroutine owns the position, so nothing here runs.
        if (!pushing) {
            realTime += Time.deltaTime;

            // A leftover glide shifts the default position each frame and decays by 1% per frame.
            // Once it is small, the collider is switched on and the buoy just sways.
            if (buoyMovingVector.sqrMagnitude > movingVectorSmallestMagnitude) {
                defaultTrsfpos += buoyMovingVector;
                // Uses the offsets computed on the previous frame.
                transform.position = new Vector3(defaultTrsfpos.x + TrsfposX * amplitudeX, defaultTrsfpos.y + TrsfposY * amplitudeY, defaultTrsfpos.z + TrsfposZ * amplitudeZ);
                buoyMovingVector *= 0.99f;
            }
            else {
                collider.enabled = true;
                transform.position = new Vector3(defaultTrsfpos.x + TrsfposX * amplitudeX, defaultTrsfpos.y + TrsfposY * amplitudeY, defaultTrsfpos.z + TrsfposZ * amplitudeZ);
            }

            TrsfposX = Mathf.Cos(realTime + ownOffset.x);
            TrsfposY = Mathf.Sin(realTime + ownOffset.y);
            TrsfposZ = Mathf.Cos(realTime + ownOffset.z);

            // New amplitudes are picked only near a zero crossing, where the offset is at most
            // 0.01. The buoy therefore moves by at most about 0.01 units instead of jumping.
            if (AlmostEqual(TrsfposX, 0.0f, 0.01f))
                amplitudeX = Random.Range(0.5f, 1.5f);
            if (AlmostEqual(TrsfposY, 0.0f, 0.01f))
                amplitudeY = Random.Range(0.5f, 1.5f);
            if (AlmostEqual(TrsfposZ, 0.0f, 0.01f))
                amplitudeZ = Random.Range(0.5f, 1.5f);

            if (realTime > dolphinFlickFlackTime)
                dolphinFlickFlack = false;
        }
    }
    void OnCollisionEnter(Collision collision) {
        // Only a free buoy reacts, and only outside the post-push pause, in mode 2 and in
        // superscore mode.
        if (!pushing && !dolphinFlickFlack && gameMode == 2 && buoyScript3O1.superscore) {
            // Explodes on a head hit within collisionDistance when the buoy's mesh matches the
            // current model by vertex count, or on any hit by the dolphin when this buoy is the
            // current target.
            if (collision.transform.name == recognisedDolphin.name
             && Vector3.Distance(transform.position, recognisedDolphinHead.position) <= collisionDistance
             && thisMesh.vertexCount == currentGameBuoyModel.vertexCount)
                ExplodeBuoy(collision.transform);
            else if (collision.transform.name == recognisedDolphin.name && transform == currentTarget)
                ExplodeBuoy(collision.transform);
        }
    }
    void ExplodeBuoy(Transform passedDolphinTransform) {
        // Captures the model index now, before the push begins.
        buoyIndexShouldBePushed = buoyScript3O1.currentBuoyModelIndex;

        StartCoroutine(PushBuoy(4.0f, passedDolphinTransform));
    }
    /// <summary>
    /// Parents the buoy to the dolphin so it travels with it, turns the collider off and sends the
    /// dolphin toward the ocean center.
    /// </summary>
    IEnumerator PushBuoy(float pushingTime, Transform passedDolphinTransform) {
        pushing = true;
        gameObject.transform.parent = passedDolphinTransform;
        collider.enabled = false;

        passedDolphinTransform.gameObject.GetComponent<DolphinAnimatingGame3O1>().UpdateDolphinTarget(new Transform[] { oceanCenter, oceanCenter, oceanCenter });
        // These flags make ManageDolphins3O1 feed real means outside superscore mode while the
        // push lasts.
        passedDolphinTransform.parent.gameObject.GetComponent<ManageDolphins3O1>().isPushingBuoy = true;
        passedDolphinTransform.gameObject.GetComponent<DolphinAnimatingGame3O1>().isPushingBuoy = true;

        buoyScript3O1.ComputeScore(thisMesh);

        const float refreshingTime = 0.5f;
        // Eight steps of 0.5 s, but the loop runs while cnt <= iterations, giving at least 9 waits
        // (4.5 s). Each sample taken more than 12 units from the ocean center adds one more wait.
        int iterations = (int)(pushingTime / refreshingTime);
        int cnt = 0;

        Vector3 prevBuoyPos = Vector3.zero;
        Vector3 newBuoyPos = Vector3.zero;

        while (cnt <= iterations) {
            cnt++;
            yield return new WaitForSeconds(refreshingTime);

            // Keeps the last two positions, 0.5 s apart, to derive the release speed.
            prevBuoyPos = newBuoyPos;
            newBuoyPos = transform.position;

            if (Vector3.Distance(transform.position, oceanCenter.position) > 12)
                iterations++;
        }

        gameObject.transform.parent = buoysFather;
        collider.enabled = true;
        if (thisHalo != null)
            thisHalo.enabled = false;
        passedDolphinTransform.parent.gameObject.GetComponent<ManageDolphins3O1>().isPushingBuoy = false;
        passedDolphinTransform.gameObject.GetComponent<DolphinAnimatingGame3O1>().isPushingBuoy = false;
        passedDolphinTransform.gameObject.GetComponent<DolphinAnimatingGame3O1>().FlickFlack();
        dolphinFlickFlack = true;

        buoyScript3O1.PushedBuoy(thisMesh, buoyIndexShouldBePushed);

        // Turns the 0.5 s displacement into a per-step move. For example, 3 units moved with a
        // 0.02 s frame gives 3 × 0.04 / 0.5 = 0.24 per step.
        buoyMovingVector = newBuoyPos - prevBuoyPos;
        buoyMovingVector *= (2 * Time.deltaTime) / refreshingTime;
        movingVectorSmallestMagnitude = buoyMovingVector.sqrMagnitude / 50.0f;
        cnt = 1;
        // Fifty steps 0.02 s apart shrink the move by 2% each, to about 0.36 of its start. That is
        // still above the stop level, so Update carries the glide on for about 94 more frames at
        // 1% decay.
        while (cnt <= 50) {
            transform.position += buoyMovingVector;
            buoyMovingVector *= 0.98f;
            cnt++;
            yield return new WaitForSeconds(0.02f);
        }

        // Restarts the sway from the stopping spot. With zero amplitudes, each axis holds still
        // until it reaches a zero crossing and picks a new amplitude.
        NewDefaultPosition(transform.position);

        pushing = false;
    }
    void NewDefaultPosition(Vector3 passedPosition) {
        defaultTrsfpos = passedPosition;
        // Negative so that the next Update's increment brings realTime back to about 0, which also
        // restarts the post-push pause.
        realTime = -Time.deltaTime;

        TrsfposX = 0.0f;
        TrsfposY = 0.0f;
        TrsfposZ = 0.0f;

        amplitudeX = 0.0f;
        amplitudeY = 0.0f;
        amplitudeZ = 0.0f;
    }
    /// <summary>
    /// The halo shows only when this mesh has the same vertex count as the current model; meshes
    /// are compared by that count alone.
    /// </summary>
    public void UpdateCurrentGameBuoyModel(Mesh passedMesh) {
        currentGameBuoyModel = passedMesh;

        if (thisHalo != null) {
            if (currentGameBuoyModel.vertexCount == thisMesh.vertexCount)
                thisHalo.enabled = true;
            else
                thisHalo.enabled = false;
        }
    }
    public void UpdateGameMode(int passedMode) {
        gameMode = passedMode;
    }
    public void UpdateCurrentTarget(Transform passedTarget) {
        currentTarget = passedTarget;
    }
    /// <summary>
    /// Sets the mode and model without touching the halo, unlike UpdateCurrentGameBuoyModel.
    /// </summary>
    public void InitialiseBuoy(int passedGameMode, Mesh passedGameMesh) {
        gameMode = passedGameMode;
        currentGameBuoyModel = passedGameMesh;
    }
    /// <summary>
    /// True when the absolute difference is at most epsilon.
    /// </summary>
    bool AlmostEqual(float valueToCompare, float referenceValue, float epsilon) {
        return (referenceValue >= valueToCompare ? referenceValue - valueToCompare : valueToCompare - referenceValue) <= epsilon;
    }
}
