/*
 * Makes the object drift around its starting local position, each axis following its own sine or
 * cosine wave with a random amplitude and phase. An axis gets a new amplitude and phase whenever
 * its wave value is exactly zero. At start it also looks up a head transform on the assigned
 * object. A game mode can be set from outside, and the object can destroy itself.
 */
using UnityEngine;

public class targetscript3 : MonoBehaviour {
	public GameObject recognisedDolphin;
	private Transform recognisedDolphinHead;
	
	
	private Color currentGameColor;
	
	public int gameMode = 2;
	private Vector3 defaultTrsfpos;
	private float TrsfposX;
	private float TrsfposY;
	private float TrsfposZ;
	private float amplitudeX;
	private float amplitudeY;
	private float amplitudeZ;
	
	private Vector3 ownOffset;	
	
	// Use this for initialization
	void Start () {
		// Drift is measured from this local position, so moving the parent carries the whole
		// pattern with it.
		defaultTrsfpos = this.transform.localPosition;
		ownOffset = new Vector3(Random.Range(0.0f,6.29f), Random.Range(0.0f,6.29f), Random.Range(0.0f,6.29f));
		recognisedDolphinHead = recognisedDolphin.transform.Find("root/head");
		print("head" + recognisedDolphinHead.name);
	}
	
	void Update () {
	  // This uses the previous frame's wave values, so new values show one frame later.
	  // Subtracting the amplitude keeps each offset between -2A and 0; an amplitude of 1 gives an
	  // X offset from -2 to 0.
	  transform.localPosition = new Vector3(defaultTrsfpos.x + TrsfposX - amplitudeX,
	                               defaultTrsfpos.y + TrsfposY - amplitudeY,
	                               defaultTrsfpos.z + TrsfposZ - amplitudeZ);
	  TrsfposX = amplitudeX * Mathf.Cos(Time.time + ownOffset.x);
	  TrsfposY = amplitudeY * Mathf.Sin(Time.time + ownOffset.y);
	  TrsfposZ = amplitudeZ * Mathf.Cos(Time.time + ownOffset.z);
	
	
		// On the first frame every amplitude is zero, so all three values are zero and each branch
		// picks a starting amplitude from 0.5 to 2.
		if(TrsfposX == 0) 
		{		
			amplitudeX = Random.Range(0.5f,2.0f);
			ownOffset.x = Random.Range(0.0f,6.29f);
		}
		if(TrsfposY == 0) 
		{
			amplitudeY = Random.Range(0.5f,2.0f);
			ownOffset.y = Random.Range(0.0f,6.29f);
		}
		if(TrsfposZ == 0) 
		{
			amplitudeZ = Random.Range(0.5f,2.0f);
			ownOffset.z = Random.Range(0.0f,6.29f);
		}
	}
	
	void ExplodeBuoy(){	
		Destroy(this.gameObject);
	}
	
	
	public void UpdateCurrentGameBuoyModel(Mesh passedMesh){
	}
	
	public void UpdateGameMode(int passedMode){
		gameMode = passedMode;
	}
	
	public void UpdateCurrentTarget(Transform passedTarget){
	}
	
	
	
	public void InitialiseBuoy(int passedGameMode, Mesh passedGameMesh){
		gameMode = passedGameMode;
	}
	
	}
