/*
 * Makes a buoy bob and destroys it when the recognised dolphin hits it close enough to the head.
 * In mode 2 the buoy must also match the game color, unless it is the dolphin's current target.
 */
using UnityEngine;

public class targetscript : MonoBehaviour {
	
	public GameObject recognisedDolphin;
	private Transform recognisedDolphinHead;
	private Color currentGameColor;
	private Transform currentTarget;
	private float collisionDistance;

	public int gameMode = 2;
	
	private float defaultTrsfposY;
	private float Trsfpos;
	private float amplitude;
	
	private float ownOffset;
	
	// Use this for initialization
	void Start () {
		defaultTrsfposY = transform.localPosition.y;
		// The integer overload gives a phase of 5 to 14, so buoys bob out of step with each other.
		ownOffset = Random.Range(5,15);
		recognisedDolphinHead = recognisedDolphin.transform.Find("root/head");
		
		// The contact radius grows with both scales, e.g. 3.3 when both scales are 1.
		collisionDistance = 2.1f*recognisedDolphin.transform.lossyScale.x+1.2f*transform.lossyScale.x;
	}
	
	// Update is called once per frame
	void Update () {
		// Uses last frame's Trsfpos, so with amplitude A the height ranges from 2A below the start
		// height up to the start height.
		transform.localPosition = new Vector3(transform.localPosition.x,defaultTrsfposY+Trsfpos-amplitude,transform.localPosition.z);
		Trsfpos = amplitude*Mathf.Sin(Time.time+ownOffset);
		// Amplitude starts at 0, so the first frame draws a value between 0.5 and 2.
		if (Trsfpos==0.0f) {
			amplitude = Random.Range(0.5f,2.0f);
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if (gameMode == 2) {
			if ((collision.transform.name==recognisedDolphin.name 
			&& Vector3.Distance(transform.position,recognisedDolphinHead.position)<=collisionDistance
			&& transform.renderer.material.color==currentGameColor)
			|| (collision.transform.name==recognisedDolphin.name && transform==currentTarget)) {
				ExplodeBuoy();
			}
		} else {
			if (collision.transform.name==recognisedDolphin.name 
			&& Vector3.Distance(transform.position,recognisedDolphinHead.position)<=collisionDistance) {
				ExplodeBuoy();
			}
		}
	}
	
	void ExplodeBuoy() {
		// Once the buoy is gone, BuoyScript finds its slot null, respawns it and scores its color.
		Destroy(this.gameObject);
	}
	
	public void UpdateCurrentGameColor (Color passedColor) {
		currentGameColor = passedColor;
	}
	
	public void UpdateGameMode (int passedMode) {
		gameMode = passedMode;
	}
	
	public void UpdateCurrentTarget (Transform passedTarget) {
		currentTarget = passedTarget;
	}
	
	public void InitialiseBuoy (int passedGameMode, Color passedGameColor) {
		gameMode = passedGameMode;
		currentGameColor = passedGameColor;
	}
}
