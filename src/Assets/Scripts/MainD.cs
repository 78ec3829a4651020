/*
 * Sets up an EEG reader thread and configures the dolphin scene once, in Awake, according to the
 * build, the loaded scene and thisAppMode. Each game mode moves every numbered dolphin far off by
 * adding (1000, -1000, 1000), then subtracts the same offset from dolphin@swim2, so only that
 * dolphin stays in view. Thread lifecycle state is shared through mindsetThread:
 * CreateMindsetThread waits for a still-running earlier thread before starting a new one,
 * OnDisable and StopOtherThreads request a stop, and GetThreadState reports whether it is running.
 * The screen size fields come from the display resolution in Awake, and UpdateResolution replaces
 * them with the main camera's pixel size.
 */
using UnityEngine;
using Mindset;

/// <summary>
/// This script creates the MindSet thread for reading EEG data.
/// </summary>
public class MainD : MonoBehaviour
{
    /// <summary>
    /// Its Run method is the thread body, and RequestThreadStart and RequestThreadStop are the only
    /// ways this class steers it.
    /// </summary>
    public MindsetConnection mindsetConnection;
    /// <summary>
    /// Null until CreateMindsetThread runs, so every method below checks for null before stopping
    /// or joining it.
    /// </summary>
    public System.Threading.Thread mindsetThread;
    Transform currentScannedToy;
    Transform mainCameraTransform;
    /// <summary>
    /// Also sets how many dolphins exist: the loops look up dolphin@swim1 through dolphin@swimN, so
    /// with 5, each of dolphin@swim1 to dolphin@swim5 must be in the scene or Find returns null and
    /// the next GetComponent call throws.
    /// </summary>
    public int NUMBER_OF_FREQUENCIES = 5;
    public float ScreenHeight;
    public float ScreenWidth;
    /// <summary>
    /// Scratch reference reused for each GameObject.Find result during Awake.
    /// </summary>
    GameObject tempGameObject;
    public enum AppMode { Simple, Game, Single, Custom, Game2, Game3, Game3Objects1 }
    /// <summary>
    /// Read only in Awake, so changing it afterwards does not change the scene setup.
    /// </summary>
    public AppMode thisAppMode = AppMode.Simple;

    void Awake()
    {
        // Constructed in every case, so the field is set even when neither condition below starts
        // a thread.
        mindsetConnection = new MindsetConnection(NUMBER_OF_FREQUENCIES);
        // The two scene names differ, so at most one of these two calls runs: DolphinsApp starts
        // the reader in any build except BUILD_NO_HEADSET, and DolphinGame starts it only in
        // BUILD_WIN.
        if (ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.BUILD_NO_HEADSET && Application.loadedLevelName == "DolphinsApp")
        {
            CreateMindsetThread();
        }
        if (ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_WIN && Application.loadedLevelName == "DolphinGame")
        {
            CreateMindsetThread();
        }
        if (thisAppMode == AppMode.Game)
        {
            tempGameObject = GameObject.Find("Buoys");
            tempGameObject.GetComponent<BuoyScript>().enabled = true;
            tempGameObject = GameObject.Find("Dolphins");
            tempGameObject.GetComponent<ManageDolphins>().enabled = true;
            tempGameObject.GetComponent<SelectDolphin>().enabled = false;
            // Worked example: dolphin@swim2 at local (0,0,0) goes to (1000,-1000,1000) here and
            // back to (0,0,0) below, while the other dolphins stay shifted.
            for (int I = 0; I < NUMBER_OF_FREQUENCIES; I++)
            {
                tempGameObject = GameObject.Find("dolphin@swim" + (I + 1).ToString());
                tempGameObject.GetComponent<DolphinAnimatingGame>().enabled = false;
                tempGameObject.GetComponent<DolphinAnimating>().enabled = false;
                tempGameObject.transform.localPosition += new Vector3(1000, -1000, 1000);
            }
            tempGameObject = GameObject.Find("dolphin@swim2");
            tempGameObject.GetComponent<DolphinAnimatingGame>().enabled = true;
            tempGameObject.transform.localPosition -= new Vector3(1000, -1000, 1000);
            tempGameObject = GameObject.Find("GUIBuoy");
            if (tempGameObject.GetComponent<Renderer>() != null)
            {
                tempGameObject.GetComponent<Renderer>().enabled = true;
            }
            // Only direct children of this object are visited, and each one that has a Renderer is
            // made visible.
            foreach (Transform child in transform)
            {
                if (child.GetComponent<Renderer>() != null)
                {
                    child.GetComponent<Renderer>().enabled = true;
                }
            }
        }
        // Follows the Game steps with the numbered scripts, but also turns off
        // DolphinAnimatingGame2 on every dolphin, hides GUIBuoy, and leaves this object's children
        // as they are.
        if (thisAppMode == AppMode.Game2)
        {
            tempGameObject = GameObject.Find("Buoys");
            tempGameObject.GetComponent<BuoyScript2>().enabled = true;
            tempGameObject = GameObject.Find("Dolphins");
            tempGameObject.GetComponent<ManageDolphins2>().enabled = true;
            tempGameObject.GetComponent<SelectDolphin>().enabled = false;
            for (int I = 0; I < NUMBER_OF_FREQUENCIES; I++)
            {
                tempGameObject = GameObject.Find("dolphin@swim" + (I + 1).ToString());
                tempGameObject.GetComponent<DolphinAnimatingGame>().enabled = false;
                tempGameObject.GetComponent<DolphinAnimating>().enabled = false;
                tempGameObject.GetComponent<DolphinAnimatingGame2>().enabled = false;
                tempGameObject.transform.localPosition += new Vector3(1000, -1000, 1000);
            }
            tempGameObject = GameObject.Find("dolphin@swim2");
            tempGameObject.GetComponent<DolphinAnimatingGame2>().enabled = true;
            tempGameObject.transform.localPosition -= new Vector3(1000, -1000, 1000);
            tempGameObject = GameObject.Find("GUIBuoy");
            tempGameObject.GetComponent<Renderer>().enabled = false;

        }
        // Identical to Game2 except that BuoyScript3 and ManageDolphins3 are enabled; the dolphins
        // still use DolphinAnimatingGame2.
        if (thisAppMode == AppMode.Game3)
        {
            tempGameObject = GameObject.Find("Buoys");
            tempGameObject.GetComponent<BuoyScript3>().enabled = true;
            tempGameObject = GameObject.Find("Dolphins");
            tempGameObject.GetComponent<ManageDolphins3>().enabled = true;
            tempGameObject.GetComponent<SelectDolphin>().enabled = false;
            for (int I = 0; I < NUMBER_OF_FREQUENCIES; I++)
            {
                tempGameObject = GameObject.Find("dolphin@swim" + (I + 1).ToString());
                tempGameObject.GetComponent<DolphinAnimatingGame>().enabled = false;
                tempGameObject.GetComponent<DolphinAnimating>().enabled = false;
                tempGameObject.GetComponent<DolphinAnimatingGame2>().enabled = false;
                tempGameObject.transform.localPosition += new Vector3(1000, -1000, 1000);
            }
            tempGameObject = GameObject.Find("dolphin@swim2");
            tempGameObject.GetComponent<DolphinAnimatingGame2>().enabled = true;
            tempGameObject.transform.localPosition -= new Vector3(1000, -1000, 1000);
            tempGameObject = GameObject.Find("GUIBuoy");
            tempGameObject.GetComponent<Renderer>().enabled = false;

        }
        // This mode adds its components at runtime with AddComponent instead of enabling ones
        // already on the objects.
        if (thisAppMode == AppMode.Game3Objects1)
        {

            tempGameObject = GameObject.Find("Buoys");
            tempGameObject.AddComponent<BuoyScript3O1>();
            tempGameObject = GameObject.Find("Dolphins");
            tempGameObject.AddComponent<ManageDolphins3O1>();

            for (int I = 0; I < NUMBER_OF_FREQUENCIES; I++)
            {
                tempGameObject = GameObject.Find("dolphin@swim" + (I + 1).ToString());
                // Unity runs the new component's Awake immediately, but its Start and Update wait
                // until it is enabled, which after this loop happens only for dolphin@swim2.
                tempGameObject.AddComponent<DolphinAnimatingGame3O1>();
                tempGameObject.GetComponent<DolphinAnimatingGame3O1>().enabled = false;
                tempGameObject.transform.localPosition += new Vector3(1000, -1000, 1000);
            }
            tempGameObject = GameObject.Find("dolphin@swim2");
            tempGameObject.GetComponent<DolphinAnimatingGame3O1>().enabled = true;
            tempGameObject.transform.localPosition -= new Vector3(1000, -1000, 1000);
            tempGameObject = GameObject.Find("GUIBuoy");
            if (tempGameObject.GetComponent<Renderer>() != null)
            {
                tempGameObject.GetComponent<Renderer>().enabled = false;
            }
            foreach (Transform child in transform)
            {
                print("child in transform " + child.name + " " + transform.name);
                if (child.GetComponent<Renderer>() != null) {
                    child.GetComponent<Renderer>().enabled = true;
                }
            }
            // Each direct child of Buoys gets its own targetscript3O1.
            foreach (Transform child in GameObject.Find("Buoys").transform)
            {
                child.gameObject.AddComponent<targetscript3O1>();
            }
        }


        // Simple keeps every dolphin in place, turns off buoys and the dolphin manager, and runs
        // DolphinAnimating on all dolphins with SelectDolphin enabled.
        if (thisAppMode == AppMode.Simple)
        {
            tempGameObject = GameObject.Find("Buoys");
            tempGameObject.GetComponent<BuoyScript>().enabled = false;
            tempGameObject = GameObject.Find("Dolphins");
            tempGameObject.GetComponent<ManageDolphins>().enabled = false;
            tempGameObject.GetComponent<SelectDolphin>().enabled = true;
            for (int I = 0; I < NUMBER_OF_FREQUENCIES; I++)
            {
                tempGameObject = GameObject.Find("dolphin@swim" + (I + 1).ToString());
                tempGameObject.GetComponent<DolphinAnimatingGame>().enabled = false;
                tempGameObject.GetComponent<DolphinAnimating>().enabled = true;
            }
            tempGameObject = GameObject.Find("GUIBuoy");
            tempGameObject.GetComponent<Renderer>().enabled = false;
        }

        // Same as Simple except that neither animation script is left enabled on any dolphin.
        if (thisAppMode == AppMode.Single)
        {
            tempGameObject = GameObject.Find("Buoys");
            tempGameObject.GetComponent<BuoyScript>().enabled = false;
            tempGameObject = GameObject.Find("Dolphins");
            tempGameObject.GetComponent<ManageDolphins>().enabled = false;
            tempGameObject.GetComponent<SelectDolphin>().enabled = true;
            for (int I = 0; I < NUMBER_OF_FREQUENCIES; I++)
            {
                tempGameObject = GameObject.Find("dolphin@swim" + (I + 1).ToString());
                tempGameObject.GetComponent<DolphinAnimatingGame>().enabled = false;
                tempGameObject.GetComponent<DolphinAnimating>().enabled = false;
            }
            tempGameObject = GameObject.Find("GUIBuoy");
            tempGameObject.GetComponent<Renderer>().enabled = false;
        }


        if (thisAppMode == AppMode.Custom)
        {
        }
        // currentResolution is the display's resolution, which can differ from the game window's
        // size.
        ScreenHeight = Screen.currentResolution.height;
        ScreenWidth = Screen.currentResolution.width;

    }

    void Update()
    {

    }
    public void CreateMindsetThread()
    {

        // A still-running earlier thread is waited for with Join before the new one starts, so two
        // reader threads never run at once.
        if (mindsetThread != null)
        {
            Debug.Log("thread still exist");
            if (mindsetThread.IsAlive)
            {
                Debug.Log("and is alive");
                mindsetThread.Join();
            }
        }
        // Issued before the thread starts, so whatever state it sets is already in place when Run
        // begins.
        mindsetConnection.RequestThreadStart();
        mindsetThread = new System.Threading.Thread(mindsetConnection.Run);
        Debug.Log("new thread created dolphins");
        // The empty loop that follows spins until IsAlive becomes true, so the method returns only
        // once the thread is running.
        mindsetThread.Start();
        while (!mindsetThread.IsAlive) ;

    }

    /// <summary>
    /// Real seconds since startup, unaffected by Time.timeScale, widened from float to double.
    /// </summary>
    public double GetActualTime()
    {
        return (Time.realtimeSinceStartup);
    }
    public void UpdateResolution()
    {

        // Uses the main camera's viewport in pixels, which follows the game window rather than the
        // display.
        ScreenWidth = Camera.main.pixelWidth;
        ScreenHeight = Camera.main.pixelHeight;
    }
    /// <summary>
    /// Saves the port name, asks the thread to stop, then blocks on Join until it exits, so the
    /// reader does not outlive this component.
    /// </summary>
    void OnDisable()
    {
        MindsetConnection.SavePreferredPortName();
        if (mindsetThread != null)
        {
            mindsetConnection.RequestThreadStop();
            mindsetThread.Join();
        }
    }
    /// <summary>
    /// Like OnDisable but without Join, so it returns at once while the thread may still be
    /// finishing; GetThreadState can be polled to see when it has ended.
    /// </summary>
    public void StopOtherThreads()
    {
        MindsetConnection.SavePreferredPortName();
        if (mindsetThread != null)
        {
            mindsetConnection.RequestThreadStop();
        }
    }
    /// <summary>
    /// Returns false when no thread was created; for a finished thread, Join returns at once and
    /// false is returned.
    /// </summary>
    public bool GetThreadState()
    {
        if (mindsetThread == null)
            return false;
        else
        {
            if (mindsetThread.IsAlive)
                return true;
            else
            {
                mindsetThread.Join();
                return false;
            }
        }
    }
}
