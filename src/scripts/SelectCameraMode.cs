/*
 * Drives the game camera each frame from a mode index that the C key cycles. Mode 0 restores the
 * camera's starting local pose, and mode 1 orbits the ocean center. Mode 2 chases the current
 * dolphin, while modes 3 and 4 swing the camera around fixed pivot points so the dolphin's aim
 * point drifts back toward mid-screen. Start records the starting pose and builds the pivots.
 * SetCurrentDolphin supplies the dolphin and its CameraPointAt child that modes 2 to 4 read, and
 * modes 3 and 4 restore the starting pose once on entry through reset flags that the other modes
 * set.
 */
using UnityEngine;

public class SelectCameraMode : MonoBehaviour
{
	public Transform gameCamera;
	public Transform oceanCenter;
	public Transform GUIBuoy;

	private Transform currentDolphin;
	private Transform cameraPointAt;

	/// <summary>
	/// Advanced by C only in the "DolphinsApp" scene (values 0 to 2) and the "DolphinGame" scene
	/// (values 0 to 4); in any other scene the key leaves it unchanged.
	/// </summary>
	public int cameraIndex = 0;

	private SphereCollider gameCameraCollider;

    private Vector3 defaultCameraPosition = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// Start overwrites both defaults with the camera's local pose.
	/// </summary>
	private Quaternion defaultCameraRotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
	private Vector3 cameraTargetPosition = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// Negative, so in mode 2 the target sits behind the dolphin along its forward axis;
	/// SetCurrentDolphin multiplies this and the next values by the dolphin's world x scale.
	/// </summary>
	private float cameraDistance = -4;
	private float cameraHeight = 4;
	private float cameraDistanceDamping = 1;
	private float cameraRotationDamping = 3;

	private float defaultCameraFieldOfView;

	private float frameDeltaTime = 0;
	private float cameraOffset = 0;
	/// <summary>
	/// Resting tilt; mode 2 clamps the current tilt into the range -30 to 30.
	/// </summary>
	private float cameraTiltAngle = -30;
	private Vector3 cameraTargetRotation;
	private float cameraAzimuthAngle;

	/// <summary>
	/// Set while mode 2 has moved height or tilt off their resting values, so they ease back after
	/// V is released.
	/// </summary>
	private bool alterations = false;
	private float currentCameraHeight;
	private float currentCameraTiltAngle;

	private bool camIndex3Reset = false;

	//Variables to make the camera loop around
	private bool lookRight = false;
	private bool lookLeft = false;

	private Vector3 LeftPivotPoint = Vector3.zero;
	private Vector3 RightPivotPoint = Vector3.zero;

	/// <summary>
	/// Mode 3 swings on one side pivot at a time; these flags say which, starting with the right.
	/// </summary>
	private bool activePivotLeft = false;
	private bool activePivotRight = true;
	private float pivotationSpeed = 10;

	//Variables to make camera loop around for mode 4
	private Vector3 BackPivotPoint = Vector3.zero;
	/// <summary>
	/// Mark that mode 4 has reached its 25 degree limit on that side.
	/// </summary>
	private bool endTrackRight = false;
	private bool endTrackLeft = false;
	private float mode4PivotationSpeed = 10;

	private bool camIndex4Reset;

	void Start() {
		// The as cast yields null when the collider is not a SphereCollider.
		gameCameraCollider = gameCamera.GetComponent<Collider>() as SphereCollider;
		defaultCameraPosition = gameCamera.localPosition;
		defaultCameraRotation = gameCamera.localRotation;
		defaultCameraFieldOfView = gameCamera.camera.fieldOfView;

		 // Pivots sit 20 units left, right and behind the starting camera in world space and are
		 // computed once, so they stay put as the camera moves.
		 LeftPivotPoint = gameCamera.position;
		 LeftPivotPoint += gameCamera.TransformDirection(Vector3.left * 20);
		 RightPivotPoint = gameCamera.position;
		 RightPivotPoint += gameCamera.TransformDirection(Vector3.right * 20);
		 BackPivotPoint = gameCamera.position;
		 BackPivotPoint += gameCamera.TransformDirection(Vector3.back * 20);
	}

	void LateUpdate() {
        if (Input.GetKeyDown("c")) {
			if (Application.loadedLevelName == "DolphinsApp") {
				// Wraps around, for example index 2 plus 1 gives 0 in a three-mode scene.
				cameraIndex = (cameraIndex + 1) % 3;
			}
			if (Application.loadedLevelName == "DolphinGame") {
				cameraIndex = (cameraIndex + 1) % 5;
			}
		}

		if (cameraIndex == 0) {
			// Re-applied every frame, undoing any drift from other modes, and both reset flags are
			// armed for the next entry into modes 3 and 4.
			gameCamera.localPosition = defaultCameraPosition;
			gameCamera.localRotation = defaultCameraRotation;
			gameCamera.camera.fieldOfView = defaultCameraFieldOfView;
			currentCameraHeight = cameraHeight;
			currentCameraTiltAngle = cameraTiltAngle;
			alterations = false;
			camIndex3Reset = true;
			camIndex4Reset = true;
		}
		if (cameraIndex == 1) {
			frameDeltaTime = Time.deltaTime;
			gameCamera.camera.fieldOfView = defaultCameraFieldOfView;
			// Turns at 10 degrees per second about the vertical axis through the ocean center.
			if (Input.GetKey(","))
				gameCamera.RotateAround(oceanCenter.position, Vector3.up, frameDeltaTime * 10.0f);
			if (Input.GetKey("."))
				gameCamera.RotateAround(oceanCenter.position, Vector3.up, -frameDeltaTime * 10.0f);
			camIndex3Reset = true;
			camIndex4Reset = true;
		}
		if (cameraIndex == 3) {
			frameDeltaTime = Time.deltaTime;
			if (camIndex3Reset) {
				gameCamera.localPosition = defaultCameraPosition;
				gameCamera.localRotation = defaultCameraRotation;
				gameCamera.camera.fieldOfView = defaultCameraFieldOfView;
				currentCameraHeight = cameraHeight;
				currentCameraTiltAngle = cameraTiltAngle;
				alterations = false;
				camIndex3Reset = false;
			}
			camIndex4Reset = true;
			//Lines for zooming and zooming out of the camera
			if (Input.GetKey("o"))
				gameCamera.localPosition = gameCamera.localPosition + (Vector3.forward * frameDeltaTime * 10);
			if (Input.GetKey("l"))
				gameCamera.localPosition = gameCamera.localPosition - (Vector3.forward * frameDeltaTime * 10);

			//Lines to make the camera point to the right or left
			if (Camera.main.WorldToViewportPoint(cameraPointAt.position).x < 0.3f) {
				lookRight = false;
				lookLeft = true;
			}
			if (Camera.main.WorldToViewportPoint(cameraPointAt.position).x > 0.7f) {
				lookRight = true;
				lookLeft = false;
			}
			// Left of 0.3 starts a left turn, right of 0.7 a right turn, and between 0.45 and 0.55
			// stops; between those bands the previous direction carries on.
			if (Camera.main.WorldToViewportPoint(cameraPointAt.position).x > 0.45f) {
				if (Camera.main.WorldToViewportPoint(cameraPointAt.position).x < 0.55f) {
					lookRight = false;
					lookLeft = false;
				}
			}
			// Quaternion.Angle is unsigned, so the pivot flags record which side the camera is on.
			// With speed 10 and a 0.02 s frame, one step is 0.2 degrees, so an angle of 0.2 or
			// less counts as back at the start pose and hands over to the other pivot.
			float angleFromDefault = Quaternion.Angle(defaultCameraRotation, gameCamera.localRotation);
			// If the camera is swung on the right pivot, turning right first unwinds it to the
			// start pose, then continues on the left pivot up to 45 degrees.
			if (lookRight) {
				if (angleFromDefault < 45 && activePivotLeft == true)
					gameCamera.RotateAround(LeftPivotPoint, Vector3.up, frameDeltaTime * pivotationSpeed);
				if (angleFromDefault > 0 && activePivotRight == true)
					gameCamera.RotateAround(RightPivotPoint, Vector3.up, frameDeltaTime * pivotationSpeed);
				if (angleFromDefault <= frameDeltaTime * pivotationSpeed && activePivotRight == true) {	// back within this frame's step
					activePivotRight = false;
					activePivotLeft = true;
				}
			}
			if (lookLeft) {
				if (angleFromDefault < 45 && activePivotRight == true)
					gameCamera.RotateAround(RightPivotPoint, Vector3.up, -frameDeltaTime * pivotationSpeed);
				if (angleFromDefault > 0 && activePivotLeft == true)
					gameCamera.RotateAround(LeftPivotPoint, Vector3.up, -frameDeltaTime * pivotationSpeed);
				if (angleFromDefault <= frameDeltaTime * pivotationSpeed && activePivotLeft == true) {
					activePivotLeft = false;
					activePivotRight = true;
				}
			}
		}


		if (cameraIndex == 4) {
			frameDeltaTime = Time.deltaTime;
			if (camIndex4Reset) {
				gameCamera.localPosition = defaultCameraPosition;
				gameCamera.localRotation = defaultCameraRotation;
				gameCamera.camera.fieldOfView = defaultCameraFieldOfView;
				currentCameraHeight = cameraHeight;
				currentCameraTiltAngle = cameraTiltAngle;
				alterations = false;
				camIndex4Reset = false;
			}
			float angleFromDefault = Quaternion.Angle(defaultCameraRotation, gameCamera.localRotation);
			Vector3 viewportPoint = Camera.main.WorldToViewportPoint(cameraPointAt.position);
			// The 0 to 1 bounds ignore an aim point that is off-screen.
			if (viewportPoint.x < 0.3f && viewportPoint.x >= 0.0f)
			{
				lookRight = false;
				lookLeft = true;
			}
			if (viewportPoint.x > 0.7f && viewportPoint.x <= 1.0f) {
				lookRight = true;
				lookLeft = false;
			}
			if (viewportPoint.x > 0.45f && viewportPoint.x < 0.55f) {
				lookRight = false;
				lookLeft = false;
			}
			//lookLeft
			if (lookLeft) {
				// Turns toward the left until the 25 degree limit, where endTrackLeft latches. If
				// the camera is parked at the right limit, it keeps turning back past the limit,
				// and the latch clears once it is inside 25 degrees.
				if (angleFromDefault < 25 || endTrackRight == true)
					gameCamera.RotateAround(BackPivotPoint, Vector3.up, -frameDeltaTime * mode4PivotationSpeed);
				if (angleFromDefault < 25)
					endTrackRight = false;
				else if (endTrackRight == false)
					endTrackLeft = true;
			}
			//lookRight
			if (lookRight) {
				if (angleFromDefault < 25 || endTrackLeft == true)
					gameCamera.RotateAround(BackPivotPoint, Vector3.up, frameDeltaTime * mode4PivotationSpeed);
				if (angleFromDefault < 25)
					endTrackLeft = false;
				else if (endTrackLeft == false)
					endTrackRight = true;
			}
			// camIndex4Reset is not armed here, so staying in mode 4 never re-applies its start
			// pose.
			camIndex3Reset = true;
		}


		if (cameraIndex == 2) {
			frameDeltaTime = Time.deltaTime;
			gameCameraCollider.radius = 1;
			gameCamera.camera.fieldOfView = 60;

			if (Input.GetKey("v")) {
				// V sinks the camera 5 units per second down to minus cameraHeight and raises the
				// tilt 1 degree per frame, not per second, up to 30. On release, height rises at 5
				// per second and tilt falls at 20 per second, so a full 60 degree return takes 3
				// s. Clamp lands exactly on the bounds, which lets the equality check end the
				// return.
				currentCameraHeight = Mathf.Clamp(currentCameraHeight - frameDeltaTime * 5, -cameraHeight, cameraHeight);
				currentCameraTiltAngle = Mathf.Clamp(currentCameraTiltAngle + 1, cameraTiltAngle, -cameraTiltAngle);
				alterations = true;
			} else if (alterations) {
				currentCameraHeight = Mathf.Clamp(currentCameraHeight + frameDeltaTime * 5, -cameraHeight, cameraHeight);
				currentCameraTiltAngle = Mathf.Clamp(currentCameraTiltAngle - frameDeltaTime * 20, cameraTiltAngle, -cameraTiltAngle);
				if ((currentCameraHeight == cameraHeight) && (currentCameraTiltAngle == cameraTiltAngle))
					alterations = false;
			}

			// Offsets use the dolphin's own axes, so the camera stays behind and above it however
			// it turns.
			cameraTargetPosition = currentDolphin.position + (currentDolphin.TransformDirection(Vector3.up * currentCameraHeight) +
									currentDolphin.TransformDirection(Vector3.forward * cameraDistance) +
									currentDolphin.TransformDirection(Vector3.right * cameraOffset));
			// Each frame covers a fraction of the remaining gap; at 60 fps with damping 1, that is
			// about 1.7 percent.
			gameCamera.position = Vector3.Slerp(gameCamera.position, cameraTargetPosition, frameDeltaTime * cameraDistanceDamping);
			// Copying the dolphin's rotation first keeps the yaw and tilt below from accumulating
			// across frames.
			cameraPointAt.rotation = currentDolphin.rotation;
			cameraPointAt.RotateAround(cameraPointAt.position, cameraPointAt.TransformDirection(Vector3.up), cameraAzimuthAngle);
			cameraPointAt.RotateAround(cameraPointAt.position, cameraPointAt.TransformDirection(Vector3.left), currentCameraTiltAngle);
			gameCamera.rotation = Quaternion.Slerp(gameCamera.rotation, cameraPointAt.rotation, frameDeltaTime * cameraRotationDamping);
			camIndex3Reset = true;
			camIndex4Reset = true;
		}
	}

	/// <summary>
	/// Find returns null if the dolphin has no child named CameraPointAt, and modes 2 to 4 read
	/// that child. Height and tilt restart at their resting values.
	/// </summary>
	public void SetCurrentDolphin(Transform passedCurrentDolphin) {
		currentDolphin = passedCurrentDolphin;
		cameraPointAt = currentDolphin.Find("CameraPointAt");
        cameraDistance *= currentDolphin.lossyScale.x;
        cameraHeight *= currentDolphin.lossyScale.x;
        cameraOffset *= currentDolphin.lossyScale.x;
        cameraDistanceDamping *= currentDolphin.lossyScale.x;
        cameraRotationDamping *= currentDolphin.lossyScale.x;
		currentCameraHeight = cameraHeight;
		currentCameraTiltAngle = cameraTiltAngle;
	}
}
