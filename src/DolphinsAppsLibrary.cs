using UnityEngine;

public class DolphinsAppsLibrary : MonoBehaviour {

//****************BuoyScript and it's homologous variables****************

	public string I="BuoyScript and its homologous variables";
	public GameObject[] buoysModels=new GameObject[5];
	public GameObject[] algorithmsAssociatedObjects=new GameObject[3];
	public Transform dolphin;//the dolphin to follow
	public Transform dolphinHead;
	public Transform oceanCenter;//the center of the ocean
	public GUISkin buoyScriptSkin;
	public GameObject [] GUIBuoys=new GameObject[5];
	public Camera GUIBuoyCamera;

//****************DolphinAnimatingGame and it's homologous variables****************

	public string II="DolphinAnimatingGame and its homologous variables";
	public GUISkin uploadButtonSkin;


//****************ManageDolphins and it's homologous variables****************

	public string III="ManageDolphins and its homologous variables";
	public Transform playZones;
	public Transform baseZones;
	public GameObject buoyModel;
	public GUISkin startRecButtonSkin;

//****************TargetScript and it's homologous variables****************

	public string IV="TargetScript and its homologous variables";
	public GameObject recognisedDolphin;

		
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
