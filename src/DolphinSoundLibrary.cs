using UnityEngine;

public class DolphinSoundLibrary : MonoBehaviour {
	
	public AudioClip click;
	public AudioClip whistle;
	public AudioClip chirp;
	public AudioClip click2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
