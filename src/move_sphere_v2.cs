/*
 * Moves a toy's ball along a helix between bottom and top heights scaled by the helix and toy
 * transforms, and sends a sparkle head repeatedly up the same path. Each frame Update turns
 * poor-signal data, keyboard input and any target height into an impulse and an action of up (1),
 * hold (0) or down (-1). It then integrates acceleration into a speed clamped to maxSpeed and
 * advances the helix angle t. select_toy drives it through SetActiveOn, SetActiveOff and
 * SetTargetPositionY, and height changes go to GUIDisplay as a 0 to 1 fraction.
 */
using UnityEngine;

public class move_sphere_v2 : MonoBehaviour
{
	private float activeToy;
	public Transform ball;
	public Transform helix;
	public float maxSpeed = 0.5f;
	public float accelerationUp = 0.05f;
	public float accelerationDown = 0.3f;
	private float targetPositionY;
	private float targetPositionYUnmodified;
	private float currentPositionY;
	private float previousPositionY;
	private float helixRadiusX = 2.199f;
	private float helixRadiusZ = 2.199f;
	private float helixPitch = 3f; // vertical distance covered by a loop
	private float helixHeight = 15f; // height of the cone
	private float currentAcceleration = 0f;
	public float currentSpeed = 0f;
	private float impulseScale = 10f;
	public float impulseY;
	private float inflate;
	public float ballScaleInflated = 2;
	public float ballScaleDeflated = 1.5f;
	public float action = 1;
	public float sparklePauseTime = 3.0f;
	public float sparkleHeadSpeed = 2f;
	public Transform sparkleHead;
	//
	private Transform currentToy;
	private int currentToyIndex;
	// Ball sparkles
	public float center_x = 0, center_y = 0, center_z = 0;
	private TrailRenderer sparkleTrailRenderer;
	private ParticleEmitter sparkleParticleEmitter;
	private float sparkleTrailRendererTime;
	private float sparkleTime;
	private float sparkleHeadPosX = 0f;
	private float sparkleHeadPosY = 0f;
	private float sparkleHeadPosZ = 0f;
	// Helix control parameters
	private float rot_x = 0, rot_y = 0, rot_z = 0;
	private float t = 0.0f, t_test = 0.0f;
	private float posX = 0, posY = 0, posY_test = 0, posZ = 0;
	private float yMaximum;
	private float yMinimum;
	//
	private Transform mainObject;
	private Main mainScript;
	private GameObject pSphere1;
	private ParticleAnimator pAnimator;
	//
	private float dataPoorsgn;
	private float poorsgnThreshold;
	//
	private GUIDisplay GUIDisplayScript;

	void Start ()
	{
		mainObject = GameObject.Find ("MainObject").transform;
		mainScript = mainObject.GetComponent<Main> ();
		GUIDisplayScript = mainObject.GetComponent<GUIDisplay> ();
		poorsgnThreshold = mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD;
		currentToy = GameObject.Find (ball.parent.name).transform;
		// The index is the parent name's last character minus one, e.g. "Toy3" gives 2; int.Parse
		// throws unless that character is a digit.
		currentToyIndex = int.Parse (currentToy.name [currentToy.name.Length - 1].ToString ()) - 1;
		
		center_x = 0;
		center_y = 0;
		center_z = 0;

		// The limits lie half the helix height either side of the origin, times both y scales;
		// with unit scales that is -7.5 to 7.5.
		yMaximum = helixHeight / 2 * helix.localScale.y * currentToy.localScale.y;
		yMinimum = -(helixHeight / 2) * helix.localScale.y * currentToy.localScale.y; 
		posY = yMinimum;
		// Twice the minimum lies below any reachable height when scales are positive, and serves
		// as a "no target" marker: Update steers toward targetPositionY only when it differs from
		// this value.
		targetPositionYUnmodified = 2 * yMinimum;
		targetPositionY = targetPositionYUnmodified;
		currentPositionY = yMinimum;
		
		helixPitch *= helix.localScale.y * currentToy.localScale.y;
		helixRadiusX *= helix.localScale.x * currentToy.localScale.x;
		helixRadiusZ *= helix.localScale.z * currentToy.localScale.z;
		
		inflate = ballScaleDeflated;
		ball.localPosition = new Vector3 (-helixRadiusX + center_x, yMinimum + center_y, center_z);
		ball.localScale = new Vector3 (ballScaleDeflated, ballScaleDeflated, ballScaleDeflated);
		
		sparkleHeadPosX = 0f;
		sparkleHeadPosY = 0f;
		sparkleHeadPosZ = 0f;
		sparkleHead.localPosition = new Vector3 (-helixRadiusX + center_x, yMinimum + center_y, center_z);
		sparkleTrailRenderer = sparkleHead.GetComponent<TrailRenderer> ();
		sparkleTrailRendererTime = sparkleTrailRenderer.time;
		sparkleParticleEmitter = sparkleHead.GetComponent<ParticleEmitter> ();

        pSphere1 = GameObject.Find(ball.parent.name + "/ball/pSphere1");
        pAnimator = pSphere1.GetComponent<ParticleAnimator>();
	}
	
	void Update ()
	{
		dataPoorsgn = mainScript.mindsetConnection.Data.GetDataPoorSignal (); 
		center_x = 0;
		center_y = 0;
		center_z = 0;
		// sparkleTime grows 2π per second, so with sparkleHeadSpeed 2 the head makes two turns and
		// climbs two pitches each second.
		sparkleTime += 2.0f * Mathf.PI * Time.deltaTime;
		if (sparkleParticleEmitter.emit) {
			sparkleHeadPosX = -helixRadiusX * Mathf.Cos (sparkleTime * sparkleHeadSpeed);
			sparkleHeadPosY = (helixPitch * sparkleTime * sparkleHeadSpeed / (2.0f * Mathf.PI)) + yMinimum;
			sparkleHeadPosZ = -helixRadiusZ * Mathf.Sin (sparkleTime * sparkleHeadSpeed);
		}
		sparkleHead.localPosition = new Vector3 (sparkleHeadPosX + center_x, sparkleHeadPosY + center_y, sparkleHeadPosZ + center_z);
		// Past 5 units above the top, the head returns to the bottom, its trail length drops to
		// zero and emission stops, which begins the pause.
		if (sparkleHeadPosY > (yMaximum + 5.0f)) {
			sparkleTime = 0;
			sparkleTrailRenderer.time = 0;
			sparkleHeadPosY = yMinimum;
			sparkleParticleEmitter.emit = false;
		}
		// sparkleTime keeps growing while emission is off, so a pause of 3 restarts the head after
		// about 3/(2π) ≈ 0.48 seconds, with the saved trail time restored.
		if (sparkleTime >= sparklePauseTime && sparkleParticleEmitter.emit == false) {
			sparkleTime = 0;
			sparkleHeadPosY = yMinimum;
			sparkleTrailRenderer.time = sparkleTrailRendererTime;
			sparkleParticleEmitter.emit = true;
		}
		if (activeToy == 1) {
			// With the poor-signal value under the threshold and no Vertical or Fire2 input, the
			// else branch pushes up. Otherwise the target is cleared and the ball pushed down,
			// unless keys override: Vertical up or Fire2 raises it, Vertical down with Fire2 holds
			// it, and Vertical down alone lowers it.
			if (!(dataPoorsgn < poorsgnThreshold && Input.GetAxis ("Vertical") == 0 && Input.GetAxis ("Fire2") == 0)) {
				impulseY = -impulseScale;
				targetPositionY = targetPositionYUnmodified;
				// Keyboard Behavior
				if ((Input.GetAxis ("Vertical") == 1 || Input.GetAxis ("Fire2") == 1)) {
					impulseY = impulseScale;
				}
				if ((Input.GetAxis ("Vertical") == -1) && (Input.GetAxis ("Fire2") == 1)) {
					impulseY = 0;
				}
				if ((Input.GetAxis ("Vertical") == -1) && (Input.GetAxis ("Fire2") == 0)) {
					impulseY = -impulseScale;
				}
			} else {
				impulseY = impulseScale;
			}
			// An active ball grows 0.005 per frame, e.g. from 1.5 to 2 in 100 frames.
			inflate = Mathf.Clamp (inflate + 0.005f, ballScaleDeflated, ballScaleInflated);
			ball.localScale = new Vector3 (inflate, inflate, inflate);
			pAnimator.sizeGrow = 0.75f;
		}
		else
		{
			// First impulse! Starts the motion
			if (!(dataPoorsgn < poorsgnThreshold)) {
				impulseY = -impulseScale;
				targetPositionY = targetPositionYUnmodified;
			}
			ball.localScale = new Vector3 (ballScaleDeflated, ballScaleDeflated, ballScaleDeflated);
			pAnimator.sizeGrow = 0.15f;
			inflate = ballScaleDeflated;
		}
		
		// A dead zone of ±9 maps the impulses set above, -10, 0 and 10, to actions -1, 0 and 1.
		if (impulseY < -9) {
			action = -1;
		}
		if (impulseY >= -9 && impulseY <= 9) {
			action = 0;
		}
		if (impulseY > 9) {
			action = 1;
		}
		// A set target overrides the action: the ball climbs when below it and descends when
		// above, using a full impulse as magnitude either way, and holds only on an exact match
		// away from the bottom.
		if (targetPositionY != targetPositionYUnmodified) {
			if (targetPositionY > currentPositionY) {
				action = 1;
				impulseY = impulseScale;
			}
			if (targetPositionY == currentPositionY && targetPositionY != yMinimum) {
				action = 0;
			}
			if (targetPositionY < currentPositionY) {
				action = -1;
				impulseY = impulseScale;
			}			
		}
		
		// Reversing a downward motion uses the stronger accelerationDown, and speeding up in the
		// current direction uses accelerationUp; e.g. impulse 10 at speed -0.2 gives 0.3.
		if (action == 1 && currentSpeed <= 0) {
			currentAcceleration = accelerationDown * impulseY / impulseScale;
		}
		if (action == 1 && currentSpeed > 0) {
			currentAcceleration = accelerationUp * impulseY / impulseScale;
		}
        
		// Holding pulls speed toward 0.001: below it the ball accelerates up, above it the ball
		// decelerates, and speed is zeroed only at exactly 0.001.
		if (action == 0) {
			currentAcceleration = 0;
			if (currentSpeed < 0.001) {
				currentAcceleration = accelerationUp;
			}
			if (currentSpeed > 0.001) {
				currentAcceleration = -accelerationDown;
			}
			if (currentAcceleration == 0) {
				currentSpeed = 0;
			}
		}
		if (action == -1 && currentSpeed < 0) {
			currentAcceleration = -accelerationUp * Mathf.Abs (impulseY / impulseScale);
		}
		if (action == -1 && currentSpeed >= 0) {
			currentAcceleration = -accelerationDown * Mathf.Abs (impulseY / impulseScale);
		}
		
		currentSpeed = currentSpeed + currentAcceleration * Time.deltaTime;
        
		if (currentSpeed > maxSpeed) {
			currentSpeed = maxSpeed;
		}
		if (currentSpeed < -maxSpeed) {
			currentSpeed = -maxSpeed;
		}
		
		// A trial angle is tested first; the height is the pitch times the turns above the bottom,
		// e.g. t = 2π with pitch 3 gives yMinimum + 3.
		t_test = t + 2.0f * Mathf.PI * Time.deltaTime * currentSpeed;
		posY_test = (helixPitch * t_test / (2.0f * Mathf.PI)) + yMinimum;
		
		// The ball moves only if the trial height stays within the limits and t changes; otherwise
		// speed resets to zero and only the spin continues.
		if ((posY_test >= yMinimum && posY_test <= yMaximum && t_test != t)) {
			t = t_test;
			posX = -helixRadiusX * Mathf.Cos (t);
			posZ = -helixRadiusZ * Mathf.Sin (t);
			posY = posY_test;
			currentPositionY = posY;
			ball.localPosition = new Vector3 (posX + center_x, posY + center_y, posZ + center_z);
			ball.Rotate (0, Time.deltaTime * maxSpeed * 100, 0, Space.Self);
		} else {
			// if conical helix went up to the limit, put it to the border
			if (posY_test > yMaximum) {
				posY = yMaximum;
			}
			if (posY_test < yMinimum) {
				posY = yMinimum;
			}
			currentSpeed = 0;
			ball.Rotate (0, Time.deltaTime * maxSpeed * 100, 0, Space.Self);
		}
		// GUIDisplay is updated only when the height changes, e.g. a ball halfway up sends 0.5.
		if (previousPositionY != currentPositionY) {
			GUIDisplayScript.UpdateSphereHeight (currentToyIndex, (currentPositionY - yMinimum) / (yMaximum - yMinimum));
			previousPositionY = currentPositionY;
		}
	}
	
	//it is called in select_toy script by keyboard inputs or mouse interactions
	public void SetActiveOn ()
	{
		activeToy = 1;
	}
	
	public void SetActiveOff ()
	{
		activeToy = 0;
	}

	public void SetTargetPositionY (float targetPosY)
	{
		// A 0 to 100 percentage maps linearly onto the range, e.g. 50 with limits -7.5 and 7.5
		// gives 0; 0 gives yMinimum, which differs from the "no target" marker and still steers
		// the ball down.
		targetPositionY = targetPosY * (yMaximum - yMinimum) / 100 + yMinimum;
	}
	
	public void SetImpulseY (float impulse)
	{
		impulseY = impulse;
	}
}
