/*
 * Chooses the active toy and, each time the connection flags new data, gives every toy a target
 * height. Releasing the Horizontal keys steps through Toy1..ToyN with wrap-around. A mouse raycast
 * from CameraHelixes selects the toy under the cursor or clears the selection to MainObject. On
 * each change the old toy is deactivated and the new one activated. New data is logged and passed
 * to the playback flags when present.
 */
using UnityEngine;
using System;

public class select_toy : MonoBehaviour
{
	private float[] dataVectorPrev;
	private float[] dataVectorCurr;
	private float[] AlgorithmsVectorCurr;
	private float[] impulseVector;
	public Ray testRay;
	public RaycastHit hit;
	public RaycastHit hitNull;
	public int nrToys;
	private Transform toyNew;
	private Transform toyOld;
	private Transform currentUpdatedToy;
	public int newToyNumber;
	public int keyFlag;
	private move_sphere_v2[] toyScriptVector;
	private move_sphere_v2 toyScript;
	private Transform mainObject;
	private Main mainScript;
	private CollectAndSendData collectAndSendData;
	private EmbeddedPlayer embeddedPlayerScript;
	private Emulator_embeddedPlayer emulated_embeddedPlayerScript;
	private Camera CameraHelixes;
	private PlayBackControlFlags playBackControl;

	void Start ()
	{
		mainObject = GameObject.Find ("MainObject").transform;
		mainScript = mainObject.GetComponent<Main> ();
		collectAndSendData = mainObject.GetComponent<CollectAndSendData> ();
		embeddedPlayerScript = GameObject.Find ("PlayerScreen").GetComponent<EmbeddedPlayer> ();
		emulated_embeddedPlayerScript = GameObject.Find ("PlayerScreen").GetComponent<Emulator_embeddedPlayer> ();

		playBackControl = GameObject.Find ("MainObject").GetComponent<PlayBackControlFlags> ();
		CameraHelixes = GameObject.Find ("CameraHelixes").GetComponent<Camera> ();
		nrToys = mainScript.NUMBER_OF_FREQUENCIES;
		dataVectorPrev = new float[nrToys];
		dataVectorCurr = new float[nrToys];
		impulseVector = new float[nrToys];
		toyScriptVector = new move_sphere_v2[nrToys]; // preventing NullReferenceException
		AlgorithmsVectorCurr = new float[10];
		for (int i = 0; i < nrToys; i++) {
			dataVectorPrev [i] = 0;
			impulseVector [i] = 0;
		}
		for (int i = 0; i < nrToys; i++) {
			// Toys are found by the names Toy1..ToyN, one per frequency, each needing a
			// move_sphere_v2 component.
			currentUpdatedToy = GameObject.Find ("Toy" + (i + 1)).transform;
			toyScriptVector [i] = currentUpdatedToy.GetComponent<move_sphere_v2> ();
		}
		toyNew = mainObject;
		// MainObject with index -1 stands for "no toy selected".
		newToyNumber = -1;
	}
	
	void Update ()
	{
		toyOld = toyNew;
		
		if (Input.GetAxis ("Horizontal") > 0)
			keyFlag = 1;
		if (Input.GetAxis ("Horizontal") < 0)
			keyFlag = -1;
		// The step happens when the axis returns to zero, so a held key moves one toy; e.g. with 4
		// toys and none selected, a left release gives (-1 + -1) % 4 = -2, which wraps to 3.
		if ((Input.GetAxis ("Horizontal") == 0) && (keyFlag != 0)) {
			newToyNumber = (newToyNumber + keyFlag) % nrToys;
			keyFlag = 0;
			if (newToyNumber < 0) {
				newToyNumber = nrToys - 1;
			}
			toyNew = GameObject.Find ("Toy" + (newToyNumber + 1)).transform;
		}
		if ((Input.GetAxis ("Fire1") == 1 || Input.GetAxis ("Fire2") == 1 || 1 == 1)) {
			// This raycast runs every frame and its result replaces any keyboard choice made
			// above.
			testRay = CameraHelixes.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (testRay, out hit, 100f)) {
				string toyStr = hit.transform.name;
				if (toyStr.IndexOf ("Toy") >= 0) {
					toyNew = GameObject.Find (hit.collider.name).transform;
					newToyNumber = int.Parse (hit.collider.name [hit.collider.name.Length - 1].ToString ()) - 1;
				} else {
					toyNew = mainObject;
					newToyNumber = -1;
				}
			} else {
				toyNew = mainObject;
				newToyNumber = -1;
			}
		}
		if (toyOld.name != toyNew.name) {
			if (toyOld != mainObject) {
				toyScript = toyOld.GetComponent<move_sphere_v2> ();
				toyScript.SetActiveOff ();
			}
			if (toyNew != mainObject) {
				toyScript = toyNew.GetComponent<move_sphere_v2> ();
				toyScript.SetActiveOn ();
			}
		}
		if (mainScript.mindsetConnection.Data.GetDataValuesStatus () == 1) {
			// Status 1 marks unread data; it is marked read before use, so later frames skip it
			// until the status is 1 again.
			mainScript.mindsetConnection.Data.SetDataValuesReaded ();
			
			dataVectorCurr = mainScript.mindsetConnection.Data.GetWeightedDataValues ();
			AlgorithmsVectorCurr = mainScript.mindsetConnection.Data.GetAdditionalLogData ();
			collectAndSendData.UpdateLog (dataVectorCurr, AlgorithmsVectorCurr);
			if (playBackControl != null) {
				playBackControl.SetBrainwavesValues (dataVectorCurr, AlgorithmsVectorCurr);
			}
			
			for (int a = 0; a < nrToys; a++) {
				// Weighted values become 0 to 100 targets, e.g. 0.42 gives 42, only while a player
				// plays media or shows its playback message; otherwise every target is 0, the
				// bottom.
				if (((embeddedPlayerScript != null && (embeddedPlayerScript.isMediaPlaying () || embeddedPlayerScript.showPlayBackControlMessage)) || (emulated_embeddedPlayerScript != null && emulated_embeddedPlayerScript.isMediaPlaying ())))
					toyScriptVector [a].SetTargetPositionY (Mathf.Clamp (dataVectorCurr [a] * 100, 0, 100));
				else
					toyScriptVector [a].SetTargetPositionY (0);
			}
		}
	}
}
