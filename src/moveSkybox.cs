/*
 * Spins a skybox cube from a random start orientation while each axis speed drifts back and forth
 * between fixed bounds, e.g. X between 0.8 and 1.2 degrees per second.
 */
using UnityEngine;

public class moveSkybox : MonoBehaviour {
	public Transform skyboxCube;
	private float coefX = 11E-4f;
	private float coefY = 53E-4f;
	private float coefZ = 79E-4f;
	public float speedX = 1f;
	public float speedY = -1f;
	public float speedZ = 1.3f;
	
	// Use this for initialization
	void Start () {
		skyboxCube.rotation = Random.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		speedX += Time.deltaTime * coefX;
		speedY += Time.deltaTime * coefY;
		speedZ += Time.deltaTime * coefZ;
		
		// Reversing a coefficient's sign turns the drift back once a bound is reached.
		if((speedX >= 1.2f) | (speedX <= 0.8f))
			coefX *= -1;
		if((speedY <= -1.3f) | (speedY >= -0.7f))
			coefY *= -1;
		if((speedZ >= 1.5f) | (speedZ <= 1.1f))
			coefZ *= -1;
		
		skyboxCube.Rotate(Time.deltaTime*speedX, 
		  				Time.deltaTime*speedY, 
		  				Time.deltaTime*speedZ, 
		  				Space.Self);
	}
}
