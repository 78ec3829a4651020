/*
 * Makes a buoy bob on three independent sinusoids and destroys it when the dolphin set in
 * recognisedDolphin hits it under the rule of the current game mode. The mode, game mesh and
 * chased target arrive through broadcasts and InitialiseBuoy.
 */
using UnityEngine;

public class targetscript2 : MonoBehaviour {

	public GameObject recognisedDolphin;
	private Transform recognisedDolphinHead;
	private Color currentGameColor;
	private Mesh currentGameBuoyModel;
	public int gameMode = 2;
	private Mesh thisMesh;
	private Transform currentTarget;
	private float collisionDistance;
	
	// Use this for initialization
	void Start () {
		thisMesh = GetComponent<MeshFilter>().mesh;
		defaultTrsfpos = transform.localPosition;
		ownOffset = new Vector3(Random.Range(0.0f,6.29f),Random.Range(0.0f,6.29f),Random.Range(0.0f,6.29f));
		recognisedDolphinHead = recognisedDolphin.transform.Find("root/head");
		// The hit radius scales with both sizes: a dolphin and a buoy of x scale 1 give 2.1 + 1.2
		// = 3.3 units from the dolphin's head.
		collisionDistance = 2.1f * recognisedDolphin.transform.lossyScale.x + 1.2f * transform.lossyScale.x;
	}
	
	private Vector3 defaultTrsfpos;
	private float TrsfposX;
	private float TrsfposY;
	private float TrsfposZ;
	private float amplitudeX;
	private float amplitudeY;
	private float amplitudeZ;  
	
	private Vector3 ownOffset;
	
	// Update is called once per frame
	void Update () {
		// Each axis moves between defaultTrsfpos - 2A and defaultTrsfpos, where A is that axis's
		// amplitude, using the offsets computed in the previous frame.
		transform.localPosition = new Vector3(defaultTrsfpos.x + TrsfposX - amplitudeX, defaultTrsfpos.y + TrsfposY - amplitudeY, defaultTrsfpos.z + TrsfposZ - amplitudeZ);
		TrsfposX = amplitudeX*Mathf.Cos(Time.time + ownOffset.x);
		TrsfposY = amplitudeY*Mathf.Sin(Time.time + ownOffset.y);
		TrsfposZ = amplitudeZ*Mathf.Cos(Time.time + ownOffset.z);
		
		// Amplitudes start at zero, so in the first frame every axis draws an amplitude of 0.5 to
		// 2 and a new phase; later redraws need an exact zero.
		if(TrsfposX == 0) {
			amplitudeX = Random.Range(0.5f,2.0f);
			ownOffset.x = Random.Range(0.0f,6.29f);
		}
		
		if(TrsfposY == 0) {
			amplitudeY = Random.Range(0.5f,2.0f);
			ownOffset.y = Random.Range(0.0f,6.29f);
		}
		
		if(TrsfposZ == 0) {
			amplitudeZ = Random.Range(0.5f,2.0f);
			ownOffset.z = Random.Range(0.0f,6.29f);
		}
		
	}
	
	void OnCollisionEnter(Collision collision) {
		if (gameMode == 2)  {
			// In mode 2, a dolphin hit counts when the head is close and this buoy shows the game
			// mesh, or when this buoy is the chased target, whatever the distance.
			if(collision.transform.name == recognisedDolphin.name && 
			   Vector3.Distance(transform.position, recognisedDolphinHead.position) <= collisionDistance &&
			   thisMesh == currentGameBuoyModel) {
				ExplodeBuoy();
			} else {
				if (collision.transform.name == recognisedDolphin.name && transform == currentTarget) {
					ExplodeBuoy();
				}
			}
		} else {
			// Any other mode needs only the head within collisionDistance.
			if(collision.transform.name == recognisedDolphin.name && 
			   Vector3.Distance(transform.position, recognisedDolphinHead.position) <= collisionDistance) {
				ExplodeBuoy();
			}
		}
	}
	
	private void ExplodeBuoy() {
		// Once this buoy is destroyed, BuoyScript2 sees a null slot and spawns a replacement.
		Destroy(gameObject);
	}

	public void UpdateCurrentGameBuoyModel (Mesh passedMesh) {
		currentGameBuoyModel = passedMesh;
	}

	public void UpdateGameMode (int passedMode) {
		gameMode = passedMode;
	}

	public void UpdateCurrentTarget (Transform passedTarget) {
		currentTarget = passedTarget;
	}

	public void InitialiseBuoy (int passedGameMode, Mesh passedGameMesh) {
		gameMode = passedGameMode;
		currentGameBuoyModel = passedGameMesh;
	}
}
