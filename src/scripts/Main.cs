/*
 * Prepares a scene by opening a MindsetConnection, running its Run loop on a background thread
 * when a headset is in use, enabling the player component for the app mode, and mapping the Toy
 * objects to screen positions. The thread is controlled only through RequestThreadStart and
 * RequestThreadStop on the connection, and Join waits for Run to return.
 */
using UnityEngine;
using System.Threading;
using Mindset;

public class Main : MonoBehaviour {

    public enum AppMode
    {
        MainScene,
        PlayBwApp,
        RecordManually
    }
    
    public AppMode thisAppMode = AppMode.PlayBwApp;
    public int NUMBER_OF_FREQUENCIES = 5;

    public MindsetConnection mindsetConnection;
    public Thread mindsetThread;

    private Transform currentScannedToy;
    
    private Transform mainCameraTransform;
    private Camera mainCamera;

    public float ScreenHeight;
    public float ScreenWidth;
    public Vector2[] toysPosition;

    private GameObject tempGameObject;

    private ApplicationManager applicationManagerScript;

    private void Awake()
    {
        applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
        // The connection is created even when no thread is started, so StopOtherThreads and
        // OnDisable can still use it.
        mindsetConnection = new MindsetConnection(NUMBER_OF_FREQUENCIES);
        applicationManagerScript.loadedLevel = Application.loadedLevelName;
        // The reader thread starts only outside "MainScene" and only when the build is not
        // BUILD_NO_HEADSET.
        if ((applicationManagerScript.loadedLevel != "MainScene") && (ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.BUILD_NO_HEADSET))
        {
            CreateMindsetThread();
        }
        // Holds one screen position per frequency and stays all zero until
        // ComputeToysGUICoordinates runs.
        toysPosition = new Vector2[NUMBER_OF_FREQUENCIES];

        //this means bright watch app and emulator - hide these UI elements in scene player and emulator
        if (thisAppMode == AppMode.MainScene)
        {
            // Find needs an object named "PlayerScreen" in the scene. In MainScene both players
            // stay disabled; the other modes enable exactly one.
            tempGameObject = GameObject.Find("PlayerScreen");
            tempGameObject.GetComponent<EmbeddedPlayer>().enabled = false;
            tempGameObject.GetComponent<Emulator_embeddedPlayer>().enabled = false;
        }

        //this means bright watch app - show only emebedded player
        if (thisAppMode == AppMode.PlayBwApp)
        {
            tempGameObject = GameObject.Find("PlayerScreen");
            tempGameObject.GetComponent<EmbeddedPlayer>().enabled = true;
            tempGameObject.GetComponent<Emulator_embeddedPlayer>().enabled = false;
        }

        //this means BW emulator - show only Emulator_embeddedPlayer
        if (thisAppMode == AppMode.RecordManually)
        {
            tempGameObject = GameObject.Find("PlayerScreen");
            tempGameObject.GetComponent<EmbeddedPlayer>().enabled = false;
            tempGameObject.GetComponent<Emulator_embeddedPlayer>().enabled = true;
        }
    }
	
	// Update is called once per frame
	private void Update () {        
        
	}
      
    public void CreateMindsetThread()
    {
        if (mindsetThread != null)
        {
            Debug.Log("thread still exist");
            // Join blocks the main thread until the old loop returns, because no stop is requested
            // here.
            if (mindsetThread.IsAlive)
            {
                Debug.Log("and is alive");
                mindsetThread.Join();
            }
        }
        mindsetConnection.RequestThreadStart();
        mindsetThread = new Thread(mindsetConnection.Run);
        Debug.Log("new thread created");
        // The loop below spins until the thread reports alive, so the method returns only after it
        // has started.
        mindsetThread.Start();
        while (!mindsetThread.IsAlive) ;
        
    }
    
    public double GetActualTime()
    {
        return Time.realtimeSinceStartup;
    }
    
    private void OnDisable()
    {
        // The port name is saved even when no thread was ever created.
        MindsetConnection.SavePreferredPortName();
        if (mindsetThread != null)
        {
            mindsetConnection.RequestThreadStop();
            Debug.Log("after request stop " + mindsetThread.ThreadState);
            // The stop request comes before Join so that Run can finish and Join can return.
            mindsetThread.Join();
            Debug.Log("after join " + mindsetThread.ThreadState);
        }
    }
        
    public void StopOtherThreads()
    {     
        MindsetConnection.SavePreferredPortName();
        if (mindsetThread != null)
        {
            // Unlike OnDisable, this does not wait, so the thread may still be running when the
            // method returns.
            mindsetConnection.RequestThreadStop();
        }
    }

    public bool GetThreadState()
    {
        if (mindsetThread == null)
        {
            return false;
        }
        if (mindsetThread.IsAlive)
        {
            return true;
        }
        else
        {
            // The thread has already ended, so Join returns at once.
            mindsetThread.Join();
            return false;
        }
    }

    public void ComputeToysGUICoordinates() {
        mainCameraTransform = GameObject.Find("Main Camera").transform;
        mainCamera = mainCameraTransform.GetComponent<Camera>();

        ScreenHeight = mainCamera.pixelHeight;
        ScreenWidth = mainCamera.pixelWidth;

        // With 5 frequencies, the objects "Toy1" to "Toy5" fill indices 0 to 4, and each must
        // exist.
        for (int tt = 0; tt < NUMBER_OF_FREQUENCIES; tt++)
        {
            currentScannedToy = GameObject.Find("Toy" + (tt + 1).ToString()).transform;
            // The result is in pixels measured from the bottom-left corner, and its depth value is
            // dropped.
            Vector3 temp = mainCamera.WorldToScreenPoint(currentScannedToy.position);
            toysPosition[tt].x = temp.x;
            toysPosition[tt].y = temp.y;
        }
    }

}
