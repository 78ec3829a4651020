/*
 * Keeps one manager object alive across scene loads; it holds the login state, picks the build
 * mode from account data, and turns menu choices into scene loads. Awake sets up translation,
 * removes duplicate copies and creates a cache folder, and Start fills in paths and the serial
 * port preference. ReadLoginData parses the account XML into parallel purchased and available
 * media arrays, sets thisBuildSelection and hands the arrays to an ApplicationMenu component.
 * ApplicationMenuReturn drives ApplicationMenuReturnCoroutine, whose option codes load scenes, log
 * in again or quit, and FillMediaList stages the chosen item for the player to read through
 * RequestCall. Quitting is held back until a timed exit screen has played.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

public class ApplicationManager : MonoBehaviour {
    /// <summary>
    /// BUILD_FULL is 0, BUILD_NO_HEADSET 1, BUILD_SAMPLE 2 and Floating 3. BUILD_WIN, superscore
    /// and BUILD_BRAINWAVE_STARTUP_KIT all equal BUILD_FULL, so every comparison with BUILD_FULL
    /// also matches them. BUILD_UNKNOWN (-1) is the starting value until ReadLoginData picks a
    /// mode.
    /// </summary>
    public enum BuildSelection {BUILD_UNKNOWN = -1, BUILD_FULL, BUILD_NO_HEADSET, BUILD_SAMPLE, Floating, BUILD_WIN = BUILD_FULL, superscore = BUILD_FULL, BUILD_BRAINWAVE_STARTUP_KIT = BUILD_FULL};
    // !!! Do not change the following 5 lines without reading them fist! &&&
    private const string CURRENT_VERSION_NUMBER = "127"; // ensure the SVN build, the version is recorded in the WebPlayer and in the Version Controller too &&&
    /// <summary>
    /// Returned by GetOSName; it is fixed at compile time, not detected at run time.
    /// </summary>
    private const string OperatingSystemName = "mac";
    public static string BUY_LINK_MWM = "https://store.example/product/mindwave-headset/";
    public static string BUY_LINK_MWRF = "https://store.example/product/mindwave-headset/";
    public static string CREATE_LIMITED_ACCOUNT_LINK = string.Empty;
    // +++ !!! Make sure your changes work for both WebPlayer and app versions. Check it out there !!! +++
    // ------------------------------------ DO NOT MODIFY THE FOLLOWING CODE ------------------------------------
    public const int DEMO_UNKNOWN = -1;
    public const int DEMO_YES = 1;
    public const int DEMO_NO = 0;
    /// <summary>
    /// Polled by option 1 of ApplicationMenuReturnCoroutine, which resets it to DEMO_UNKNOWN and
    /// then waits until other code sets it to DEMO_YES or DEMO_NO.
    /// </summary>
    public int viewDemo = DEMO_UNKNOWN;
    public static bool PORTRestriction = false;
    private CollectAndSendData collectAndSendDataScript;
    // *************************
    private int applicationMenuState;
    /// <summary>
    /// Built in Awake and ending in a slash, so file names such as the port, install path and flag
    /// files are appended to it directly.
    /// </summary>
    private string localCacheFolder;
    public string levelToLoad = string.Empty;
    public string loadedLevel = string.Empty;
    /// <summary>
    /// Set to the inverse of Screen.fullScreen each time the menu coroutine starts a scene load.
    /// </summary>
    public bool currentScreenMode;
    public Rect playerScreenRect = new Rect(0f, 0f, 0f, 0f);
    // *************************
    public string clone = string.Empty; // for going to website (blank, production, staging)
    /// <summary>
    /// Option 2 of the menu coroutine tests its length to choose between automatic login and
    /// opening the login page.
    /// </summary>
    public string userID = string.Empty; // Having and no valid userID = application is not accessed from a website account
    private string userIDKey = string.Empty;
    private string username = string.Empty;
    private string password = string.Empty;
    // Basic Pricing Options Used
    private string accessType = string.Empty; // gets From The Website and it is used for the Limited/Premium user switch
    /// <summary>
    /// Changed only when access is Limited or Premium; any other access value leaves the previous
    /// account type in place.
    /// </summary>
    private string accountType = "limited";
    /// <summary>
    /// -1 means no count arrived or the value did not parse as an integer.
    /// </summary>
    private int paymentsCount = -1;
    public string autoLoginURL = string.Empty;
    /// <summary>
    /// OnApplicationQuit cancels every quit while this is false; DelayedQuit and ForceQuit set it
    /// before calling Application.Quit.
    /// </summary>
    private bool allowQuitting = false;
    private GUITexture GuiTexture;
    // ************************
    public Texture2D haloTexture;
    public Texture2D triangleButtonTextureUp;
    public Texture2D triangleButtonTextureDown;
    public Texture2D refreshButtonTexture;
    public Texture2D transparentTexture;
    public Texture2D closeTexture;
    public GUISkin mainMenuSubmenuSkin;
    public GUISkin mainMenuSubmenuTabsSkin;
    public GUISkin builtinSkin;
    public GUISkin builtinMoreTransparentSkin;
    public GUISkin linkLikeButtonSkin;
    public GUISkin transparentWindowSkin;
    public GUISkin tableSkin;
    // ************************
    public Font comicFont;
    public Font hipperFont;
    public Font normalFont;// eurpean font
    public bool requestedMainMenu = false;
    public bool languageLoaded = false;
    /// <summary>
    /// Static, so the chosen mode does not depend on which component instance is alive;
    /// UpdateBuildSelectionHUD reads it to pick the HUD text.
    /// </summary>
    public static BuildSelection thisBuildSelection = BuildSelection.BUILD_UNKNOWN;

    #region MediaList fields to be filled

    /// <summary>
    /// The four purchased arrays are parallel: index i in each describes the same item, and the
    /// menu and FillMediaList rely on that shared indexing.
    /// </summary>
    private string[] userPurchasedMovieIDList;
    private string[] userPurchasedMovieNameList;
    private string[] userPurchasedMovieURLList;
    private string[] userPurchasedMovieDurationList;
    /// <summary>
    /// The four available arrays share one index per item in the same way; option -2 reads the URL
    /// array by the index the menu passes.
    /// </summary>
    private string[] userAvailableFPMovieNameList;
    private string[] userAvailableFPMovieURLList;
    private string[] userAvailableFPMovieProductIDList;
    private string[] userAvailableFPMoviePriceList;
    private string userRecordsURL;
    private string userRecordsCount;
    private int totalAppsNumber;
    /// <summary>
    /// Number of spare slots reserved after the purchased items in each purchased array;
    /// InitItemsToDownloadList resets it to the count of its download entries.
    /// </summary>
    private int localMediaNumber = 3; // increase as the number of local downloads increases
    /// <summary>
    /// These arrays hold one staged item after FillMediaList or none after ClearMediaList, and
    /// RequestCall hands them to the player.
    /// </summary>
    private string[] embeddedPlayerMovieURLList;
    private string[] embeddedPlayerMovieNameList;
    private string[] embeddedPlayerMovieIDList;
    private string[] embeddedPlayerMovieDurationList;
    public GameObject buildSelectionHUD;
    #endregion
    #region Logo Effect - the background and logo fade

    public bool logoEffectDone = false;
    /// <summary>
    /// Read by Update so a main menu request does not start a second return coroutine while one is
    /// marked running; the Escape path does not check it.
    /// </summary>
    private bool startedApplicationMenuReturnCoroutine = false;

    #endregion
    #region Items download
    /// <summary>
    /// The URL and file name arrays pair up by index, and itemsDownloaded marks which target files
    /// were already on disk.
    /// </summary>
    private string[] itemsToDownload;
    private string[] itemsToDownloadNames;
    private string itemsDownloadLocationPath = string.Empty;
    private bool[] itemsDownloaded;
    private bool itemsIsDownloading = false;
    private bool itemsDownloadingAllowed = false;
    #endregion
    // ------------------------------------ MAIN FUNCTIONS ------------------------------------
    // Awake
    void Awake () {
	// Id must be done before, in order to load the correct lang file.    	
	Translation.translation_resources_folder = Application.dataPath + "/ExtRsrc/";
	// Load the default language
	int loadedLanguageResult;
	Translation.loadLanguage(Translation.getCurrentLanguageID(), out loadedLanguageResult);

        // The manager and the version HUD object must outlive LoadLevelAsync calls, because the
        // menu coroutine keeps running and reading them after each scene change.
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad (GameObject.Find("TempSelectVersion"));
        // When another object tagged ApplicationManager already exists, this copy removes itself.
        // Destroy only takes effect after the current update loop, so the rename keeps name-based
        // Find calls from reaching this copy meanwhile; only the surviving copy sets the GUI
        // language.
        if (GameObject.FindGameObjectsWithTag("ApplicationManager").Length > 1)
        {
            gameObject.name = "ToDie";
            Destroy(gameObject);
	    }
       	else
		{
			setGUILanguage(Translation.getCurrentLanguage(), false);
	    }
        // Same duplicate handling for the HUD object: one copy found by name is renamed and
        // destroyed when more than one carries the tag.
        if (GameObject.FindGameObjectsWithTag("TempSelectVersion").Length > 1)
        {
            GameObject toDie = GameObject.Find("TempSelectVersion");
            toDie.name = "TSV";
            Destroy(toDie);
        }

        // Cuts persistentDataPath just before the caches segment and appends the fixed cache
        // subpath, so a path like H/Library/Caches/X keeps H/Library/Caches/ and gains the
        // subfolders. If the segment is absent, IndexOf returns -1 and Remove throws
        // ArgumentOutOfRangeException.
        int cachesIndex = Application.persistentDataPath.IndexOf("Library/Caches/");
        localCacheFolder = Application.persistentDataPath.Remove(cachesIndex) + "Library/Caches/ObbeMex/ObleroBrainWave/cache/";
        // The folder is created once; later runs reuse it and the files already in it, such as the
        // demo flag and port file.
        if (!UsefulFunctions.DirectoryExist(localCacheFolder))
        {
            UsefulFunctions.MakeDirectory(localCacheFolder);
        }
        // Let the SmartMOD STD Host find out easier where the installation foldere is.  
        string installPath = Application.dataPath;
        // Removes everything from the separator before the last occurrence of the install folder
        // name, leaving the folder that contains the installation. If the name is absent,
        // LastIndexOf gives -1, the index becomes -2 and Remove throws.
        installPath = installPath.Remove(installPath.LastIndexOf("ObleroBrainwave") - 1);
        UsefulFunctions.StringToFile(localCacheFolder + "installPath", installPath);
    }

    // Use this for initialization
    void Start () {
	    
	    // DownloadItems appends a slash and each file name to this folder.
	    itemsDownloadLocationPath = Application.dataPath + "/ExtRsrc";
	    loadedLevel = "MainScene";
		GuiTexture = gameObject.GetComponent<GUITexture>();
		// Kept for UpdateBuildSelectionHUD, ShowBuildSelection and DelayedQuit, which all write
		// through its guiText.
		buildSelectionHUD = GameObject.Find("TempSelectVersion");
		// The connection check runs as a coroutine and reports later; disabling input here locks
		// the cursor only in full screen.
		CheckInternetConnection();
		EnableInput(false);

		// define and load the preffered port file name along with other variables needed there
		Mindset.MindsetConnection.preferredPortNameSaveFile = localCacheFolder + "prefport";
		// The save-file path must be set before LoadPreferredPortName runs; the name assigned here
		// is the value in place before that load.
		Mindset.MindsetConnection.preferredPortName = "/dev/tty.MindWaveMobile-DevA";
		Mindset.MindsetConnection.LoadPreferredPortName();

	}
    // Update is called once per frame
    void Update () {
        #region EscapeKey Test

        // Listen for the Escape Key to cancel current task. Is part of the implemented ApplicationMenu script.
        if (Input.GetKeyDown(KeyCode.Escape) && loadedLevel != "MainScene" && loadedLevel != "PlayBwApp"
            && loadedLevel != "RecordManually" && loadedLevel != "DolphinsApp" && loadedLevel != "DolphinGame")
        {
            // Escape returns to the main scene through option 0 from any scene not named in the
            // test; in the named scenes this code ignores Escape.
            StartCoroutine(ApplicationMenuReturnCoroutine(0, 0));
        }

        #endregion
        // Other code asks for the main menu by setting this flag. It is cleared on the next frame,
        // and the return starts only when no menu coroutine is marked running, so a request made
        // during one is dropped.
        if (requestedMainMenu) {
            requestedMainMenu = false;
            if (!startedApplicationMenuReturnCoroutine) StartCoroutine(ApplicationMenuReturnCoroutine(0, 0));
        }
    }
	// ------------------------------------ USER BUILD-TYPE SPECIFIC FUNCTION CALLS ------------------------------------
	// GET, LOGIN, and MENU CREATE FUNCTIONS		
	public string GetUserID()
    {
        return userID;
    }
    public string GetUserIDKey()
    {
        return userIDKey;
    }

    public string GetUserName()
    {
        return username;
    }
    public string GetUserPassword()
    {
        return password;
    }

    /// <summary>
    /// Stores the credentials exactly as given; ReadLoginData never sets these fields, so callers
    /// must set them separately.
    /// </summary>
    public void LoggedIn(string passedId, string passedIdKey, string passedName, string passedPswd)
    {
        userID = passedId;
        userIDKey = passedIdKey;
        username = passedName;
        password = passedPswd;
    }
    public void ReadLoginData(string XMLString, CollectAndSendData passedClassInstance)
    {
        // The logout XML is empty, this function is called for logout to. Also the website sometimes passes a 0/1 string to work with older codeset.
        if (XMLString.Length>3)
        {
        // XmlSerializer.Deserialize throws when the text does not match UserData, and then nothing
        // below runs.
        UserData userData = new UserData();
        XmlSerializer serializer = new XmlSerializer(typeof(UserData));
        MemoryStream XMLStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(XMLString));
        userData = (UserData)serializer.Deserialize(XMLStream);

        // Check for a valid userID
        if (userData.userID >= 0)
        {
            // Each purchased array gets localMediaNumber spare slots that the loop leaves null:
            // with 2 purchased items and localMediaNumber 3, each array has 5 entries and indexes
            // 2 to 4 stay null.
            userPurchasedMovieIDList = new string[userData.purchased.Length + localMediaNumber];
            userPurchasedMovieNameList = new string[userData.purchased.Length + localMediaNumber];
            userPurchasedMovieURLList = new string[userData.purchased.Length + localMediaNumber];
            userPurchasedMovieDurationList = new string[userData.purchased.Length + localMediaNumber];

            // The available arrays are sized exactly to the available items, with no spare slots.
            userAvailableFPMovieNameList = new string[userData.available.Length];
            userAvailableFPMovieURLList = new string[userData.available.Length];
            userAvailableFPMovieProductIDList = new string[userData.available.Length];
            userAvailableFPMoviePriceList = new string[userData.available.Length];
            
            int piD = 0;
            foreach (UserData.pmedia f in userData.purchased)
            {
                userPurchasedMovieIDList[piD] = f.id;
                userPurchasedMovieNameList[piD] = f.name;
                userPurchasedMovieURLList[piD] = f.url;
                userPurchasedMovieDurationList[piD] = f.duration;
                piD++;
            }

            int aiD = 0;
            foreach (UserData.amedia f in userData.available)
            {
                userAvailableFPMovieNameList[aiD] = f.name;
                userAvailableFPMovieURLList[aiD] = f.url;
                userAvailableFPMovieProductIDList[aiD] = f.productid;
                userAvailableFPMoviePriceList[aiD] = f.price;

                aiD++;
            }
            
            // The spare slots are counted too: 2 purchased, 3 spare and 1 available give
            // totalAppsNumber 6.
            totalAppsNumber = userPurchasedMovieNameList.Length + userAvailableFPMovieNameList.Length;

            System.Xml.XmlDocument userRecords = new System.Xml.XmlDocument();
            // The same text is parsed again as a DOM from its first '<', so any text before the
            // root element is skipped.
            int hC = XMLString.IndexOf("<");
            userRecords.LoadXml(XMLString.Substring(hC));
            System.Xml.XmlNodeList results;
            System.Xml.XmlNode rootNode = userRecords.DocumentElement;
            // Only direct children of the root are matched. With several results nodes the last
            // one's url and count win, and a results node lacking url or count yields a null
            // element whose InnerXml access throws.
            results = rootNode.SelectNodes("results");
            if (results.Count > 0)
            {
                foreach (System.Xml.XmlNode n in results)
                {
                    userRecordsURL = n["url"].InnerXml.ToString();
                    userRecordsCount = n["count"].InnerXml.ToString();
                }
            }
            // The last autoLoginUrl child wins; without one, the field keeps its previous value,
            // which is still passed on below.
            results = rootNode.SelectNodes("autoLoginUrl");
            if (results.Count > 0)
            {
                foreach (System.Xml.XmlNode n in results)
                {
                    autoLoginURL = n.InnerXml.ToString();
                }
            }


            # region account type
            results = rootNode.SelectNodes("access");
            if (results.Count > 0)
            {
                foreach (System.Xml.XmlNode n in results)
                {
                    accessType = n.InnerXml.ToString();
                }
            }

            results = rootNode.SelectNodes("paymentsCount");
            if (results.Count > 0)
            {
                foreach (System.Xml.XmlNode n in results)
                {
                    // TryParse writes 0 on failure, so the value is reset to -1: "2" gives 2,
                    // "abc" gives -1.
                    bool v=int.TryParse(n.InnerXml.ToString(), out paymentsCount);
                    if (!v) paymentsCount = -1;
                }
            }

            collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();

            collectAndSendDataScript.autoLoginURL = autoLoginURL;

            // A limited account with at least one payment is reported as expired; one with zero or
            // unknown (-1) payments is reported as limited. Both run the sample build.
            if (accessType == "Limited")
            {
                if (paymentsCount > 0)
                {
                    thisBuildSelection = BuildSelection.BUILD_SAMPLE;
                    UpdateBuildSelectionHUD();
                    passedClassInstance.paidExpired = "expired";
                    passedClassInstance.loginStatus = userData.userID;
                    accountType = "expired";
                }
                else
                {
                    thisBuildSelection = BuildSelection.BUILD_SAMPLE;
                    UpdateBuildSelectionHUD();
                    passedClassInstance.paidExpired = "limited";
                    passedClassInstance.loginStatus = userData.userID;
                    accountType = "limited";
                }

            }

            // Premium keeps no-headset mode if it is already selected and otherwise switches to
            // the full build. Access strings other than Limited and Premium change neither the
            // build nor the reported status.
            if (accessType == "Premium")
            {
                if (thisBuildSelection == BuildSelection.BUILD_NO_HEADSET)
                {
                    thisBuildSelection = BuildSelection.BUILD_NO_HEADSET;
                    UpdateBuildSelectionHUD();
                }

                # region activation_code
                else
                {
                    thisBuildSelection = BuildSelection.BUILD_FULL;
                    UpdateBuildSelectionHUD();
                }
                # endregion activation_code

                passedClassInstance.paidExpired = "premium";
                passedClassInstance.loginStatus = userData.userID;
                accountType = "premium";
            }
            # endregion ActivationCode


            // Build the application menu for the full and the no-headset builds.
            if (thisBuildSelection == BuildSelection.BUILD_FULL || thisBuildSelection == BuildSelection.BUILD_NO_HEADSET)
            {
                // The menu component is added once and re-initialised with the fresh arrays on
                // each login; the sample build gets no menu here.
                if (GetComponent<ApplicationMenu>() == null) gameObject.AddComponent<ApplicationMenu>();
                gameObject.GetComponent<ApplicationMenu>().Initialise(totalAppsNumber, userPurchasedMovieNameList, 
                    userPurchasedMovieDurationList, userAvailableFPMovieNameList, userAvailableFPMoviePriceList, userRecordsURL, userRecordsCount, applicationMenuState);
            }

        }
        }
        else
        {
            // Short strings are treated as a bare status number: "1" gives loginStatus 1, while
            // text that is not an integer makes Convert.ToInt32 throw FormatException.
            passedClassInstance.paidExpired = "limited";
            passedClassInstance.loginStatus = System.Convert.ToInt32(XMLString);
        }
    }

    // APPLICATION MENU RETURN FUNCTIONS, (custom)SELECT APP TO LOAD, (custom)GENERIC CALLS, LOGOUT, followed by UpdateBuildSelectionHUD
    public void ApplicationMenuReturn(int passedOption, int passedMediaIndex)
    {
        // This is added to avoid destroing the Component when the Start menu is rebuilt by the changes in the user account state (via BW-data.php file).
        if (passedOption == -2 || passedOption == -1 ||  passedOption == 2 ||  passedOption == 0 && userRecordsCount=="0") {}
            else Destroy(GetComponent<ApplicationMenu>());
        // Because && binds tighter than ||, the menu component is kept for options -2, -1 and 2,
        // and for 0 only when userRecordsCount is "0". Option 3, or option 0 with a count of "4",
        // destroys it before the coroutine starts.
        StartCoroutine(ApplicationMenuReturnCoroutine(passedOption, passedMediaIndex));
    }

    /// <summary>
    /// Dispatches on the option code: -2 and -1 log in again, 0 returns to the main scene, 1 plays
    /// a purchased item, 2 refreshes the account or opens the login page, 3 to 5 load other scenes
    /// and 6 quits. Other values only print. The running flag stays set through every wait across
    /// frames.
    /// </summary>
    private IEnumerator ApplicationMenuReturnCoroutine(int passedOption, int passedMediaIndex)
    {
	    startedApplicationMenuReturnCoroutine = true;
        switch (passedOption)
        {
            case -2:
                collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
                // Logs in with the URL of the available item at passedMediaIndex and reopens the
                // menu in state 1; an index past the available array throws.
                collectAndSendDataScript.AutoLogin(userAvailableFPMovieURLList[passedMediaIndex]);
                collectAndSendDataScript.ReLogin();
                applicationMenuState = 1;
                break;
            case -1:
                collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
                collectAndSendDataScript.ReLogin();
                // For -1, the media index argument is reused as the menu state to reopen.
                applicationMenuState = passedMediaIndex;
                break;
            case 0:
	            // Threads owned by MainD and Main are stopped before the scene changes, and each
	            // is polled every 0.1 s until its thread state reads false; a missing component is
	            // skipped.
	            MainD mainDScript = GameObject.Find ("MainObject").GetComponent<MainD>();
	            if (mainDScript != null) {
		            mainDScript.StopOtherThreads();
		            while (mainDScript.GetThreadState()) {
			            yield return new WaitForSeconds(0.1f);
		            }
	            }
	            Main mainScript = GameObject.Find ("MainObject").GetComponent<Main>();
	            if (mainScript != null) {
		            mainScript.StopOtherThreads();
		            while (mainScript.GetThreadState()) {
			            yield return new WaitForSeconds(0.1f);
		            }
	            }
                // Polling isLoadingLevel makes loadedLevel get read only after the new scene is
                // active.
                Application.LoadLevelAsync("MainScene");
                currentScreenMode = !Screen.fullScreen;
                while (Application.isLoadingLevel) yield return new WaitForSeconds(0.1f);
                        loadedLevel = Application.loadedLevelName;
                // "0" is also the value Logout leaves, and with it the session logs in again and
                // the menu restarts at state 0.
                if (userRecordsCount == "0")
                {
                    print("Relogin");
                    collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
                    collectAndSendDataScript.ReLogin();
                    applicationMenuState = 0;
                }
                // Only a logged-in premium user gets a freshly initialised ApplicationMenu after
                // the return, built from the arrays ReadLoginData last stored.
                if (username.Length > 0 && accessType == "Premium")
                {
                    applicationMenuState = 0;
                    gameObject.AddComponent<ApplicationMenu>();
                    gameObject.GetComponent<ApplicationMenu>().Initialise(totalAppsNumber, userPurchasedMovieNameList, 
                        userPurchasedMovieDurationList, userAvailableFPMovieNameList, userAvailableFPMoviePriceList, userRecordsURL, userRecordsCount, applicationMenuState);
                }
                // Makes the frame manager reapply the resolution in the newly loaded scene.
                FrameManagerScript fms = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
                fms.BroadcastUpdateResolution();
                break;
            case 1:
            	// The demo prompt appears only in the full build, when the flag file is absent and
            	// the chosen index is not 0. Answering YES replaces the choice with index 0; NO
            	// keeps the original index.
            	if ((!UsefulFunctions.FileExist(localCacheFolder + "mmftflg")) && thisBuildSelection == BuildSelection.BUILD_FULL && passedMediaIndex != 0) {

			CollectAndSendData casdScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
			if (casdScript != null) casdScript.mindMediaFirstTime = true;

			viewDemo = DEMO_UNKNOWN;
			// -1 is the default "unknown", 1 means "YES" and 0 means "NO".
			while (viewDemo == DEMO_UNKNOWN) {
				//wait until user decides.
				yield return new WaitForSeconds(0.1f);
			}
			if (viewDemo == ApplicationManager.DEMO_YES) {
			    passedMediaIndex = 0;
			}
		    }
                // Stages the chosen item, which the player reads through RequestCall.
                FillMediaList (passedMediaIndex);
                currentScreenMode = !Screen.fullScreen;
                Application.LoadLevelAsync("PlayBwApp");
                while (Application.isLoadingLevel) yield return new WaitForSeconds(0.1f);
                break;
            case 2:
                // A logged-in user is logged in again through the dashboard page on the clone
                // host, using CollectAndSendDataD in the two dolphin scenes and CollectAndSendData
                // elsewhere; ReLogin follows only in MainScene. Without a userID, the login page
                // opens after the frame manager requests windowed mode.
                if (userID.Length > 0)
                {
                    if (Application.loadedLevelName == "DolphinGame" || Application.loadedLevelName == "DolphinsApp")
                    {
                        CollectAndSendDataD collectAndSendDataDScript = GameObject.Find("MainObject").GetComponent<CollectAndSendDataD>();
                        collectAndSendDataDScript.AutoLogin("https://" + clone + "/dashboard/bw-data.php");
                    }
                        else
                    {
                        collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
                        collectAndSendDataScript.AutoLogin("https://" + clone + "/dashboard/bw-data.php");
                    }
                    if (Application.loadedLevelName == "MainScene") collectAndSendDataScript.ReLogin();
                    applicationMenuState = 0;
                }
                else
                {
                    collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
                        FrameManagerScript frameManager =
                            GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
                        frameManager.RequestWindowedAndOpenURL("https://" + clone + "/login.php");
                }
                break;
            case 3:
                // The staged list is emptied before the recording scene loads, so RequestCall
                // hands out empty arrays.
                ClearMediaList();
                Application.LoadLevelAsync("RecordManually");
                currentScreenMode = !Screen.fullScreen;
                while (Application.isLoadingLevel) yield return new WaitForSeconds(0.1f);
                break;
            case 4:
	            // Options 4 and 5 start the load without waiting and record the target in
	            // levelToLoad. loadedLevel is updated only by option 0, so the Escape test in
	            // Update sees the last value that option set.
	            Application.LoadLevelAsync("DolphinsApp");
	            levelToLoad = "DolphinsApp";
                currentScreenMode = !Screen.fullScreen;
                break;
            case 5:
	            Application.LoadLevelAsync("DolphinGame");
                currentScreenMode = !Screen.fullScreen;
	            levelToLoad = "DolphinGame";
                break;
            case 6:
	            // This quit passes through OnApplicationQuit, which cancels it and runs the exit
	            // screen unless allowQuitting is set.
	            Application.Quit ();
                break;
            default:
                print("default Co");
                break;
        }
	    startedApplicationMenuReturnCoroutine = false;

    }

    // FillMediaList as passed as an External DataProvider for the EmbeddeMediaApp
    private void FillMediaList(int passedIndex)
    {
        // Copies one entry from each purchased array into fresh one-element arrays. With 2
        // purchased and 3 spare slots, index 3 stages nulls and index 5 throws
        // IndexOutOfRangeException.
        embeddedPlayerMovieIDList = new string[1];
        embeddedPlayerMovieNameList = new string[1];
        embeddedPlayerMovieURLList = new string[1];
        embeddedPlayerMovieDurationList = new string[1];

        embeddedPlayerMovieIDList[0] = userPurchasedMovieIDList[passedIndex];
        embeddedPlayerMovieNameList[0] = userPurchasedMovieNameList[passedIndex];
        embeddedPlayerMovieURLList[0] = userPurchasedMovieURLList[passedIndex];
        embeddedPlayerMovieDurationList[0] = userPurchasedMovieDurationList[passedIndex];

    }
    private void ClearMediaList()
    {
        // Empty arrays rather than null, so readers can check Length.
        embeddedPlayerMovieIDList = new string[0];
        embeddedPlayerMovieNameList = new string[0];
        embeddedPlayerMovieURLList = new string[0];
        embeddedPlayerMovieDurationList = new string[0];
    }

    // Used to TryCall for the EmbeddedPlayerMediaList
    public void RequestCall(string functionName, EmbeddedPlayer callerClass)
    {
        // Only SetMovieList is handled, and any other name does nothing. The arrays go out in URL,
        // name, ID, duration order, which differs from the order the fields are declared in.
        if (functionName == "SetMovieList")
            callerClass.SetMovieList(embeddedPlayerMovieURLList, embeddedPlayerMovieNameList, embeddedPlayerMovieIDList, embeddedPlayerMovieDurationList);
    }

    // LogOut Function
    private void Logout()
    {
        // Clears stored account data to empty strings and arrays and sets userRecordsCount to "0",
        // so a later option 0 return logs in again. accountType, paymentsCount and the build mode
        // are left as they were. The data collector is then told to drop its credentials and ask
        // for a username.
        userID = string.Empty;
        userIDKey = string.Empty;
        username = string.Empty;
        password = string.Empty;
        accessType = string.Empty;
        autoLoginURL = string.Empty;
        userRecordsURL = string.Empty;
        userRecordsCount = "0";

        userPurchasedMovieIDList = new string[0];
        userPurchasedMovieNameList = new string[0];
        userPurchasedMovieURLList = new string[0];
        userPurchasedMovieDurationList = new string[0];

        userAvailableFPMovieNameList = new string[0];
        userAvailableFPMovieURLList = new string[0];
        userAvailableFPMovieProductIDList = new string[0];
        userAvailableFPMoviePriceList = new string[0];
        collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
        collectAndSendDataScript.ResetCredentials();
        collectAndSendDataScript.getUsername = true;
    }

    // Function to Update the BuildSelection HUD when entering or logging out or changing levels.
    public void UpdateBuildSelectionHUD()
    {
        // BUILD_UNKNOWN and Floating match no branch and leave the current text. The three checks
        // are independent, but at most one can match.
        if (thisBuildSelection == BuildSelection.BUILD_NO_HEADSET)
        {
            buildSelectionHUD.guiText.text = Translation.getTr("general.no_headset_mode");//"No headset required" mode";
        }
        if (thisBuildSelection == BuildSelection.BUILD_FULL)
        {
            buildSelectionHUD.guiText.text = string.Empty;
        }
        if (thisBuildSelection == BuildSelection.BUILD_SAMPLE)
        {
            buildSelectionHUD.guiText.text = Translation.getTr("general.sample_version");
        }
    }

    public void ShowBuildSelection(bool visible) {
	    // Changes only visibility; the text set by UpdateBuildSelectionHUD stays.
	    buildSelectionHUD.guiText.enabled = visible;
    }

    public string GetAppVersionNumber()
    {
        return CURRENT_VERSION_NUMBER;
    }
    public string GetOSName()
    {
        return OperatingSystemName;
    }
    public string GetLocalCacheFolder()
    {
        return localCacheFolder;
    }
    public string GetAccesType()
    {
        return accessType;
    }
    public string GetAccountType()
    {
        return accountType;
    }
    public void InitItemsToDownloadList(string homeURL)
    {
        // Nothing happens unless itemsDownloadingAllowed is true. The three URLs built on homeURL
        // pair with the three local names by index.
        if (itemsDownloadingAllowed)
        {
            itemsToDownload = new string[] { "https://"+homeURL+"/files/10.ogv", "https://"+homeURL+"/files/11.ogv", "https://"+homeURL+"/files/9.ogv" };
            itemsToDownloadNames = new string[] { "attention-hemisync-1.ogv", "joy-attn-1.ogv", "inner-calm-med-1.ogv" };
            localMediaNumber = 3; //The number will depend on how many local items are available for download
            // A call while a download is running replaces the lists but does not start a second
            // coroutine.
            itemsDownloaded = new bool[itemsToDownload.Length];
            // Start the Coroutine for pre-loading these items if it hasn't already been started.
            if (!itemsIsDownloading)
            {
                StartCoroutine(DownloadItems());
            }
        }
    }
    /// <summary>
    /// Works in two passes: the first marks files already in the download folder, and the second
    /// fetches the rest one at a time, yielding until each request completes. A failed request is
    /// logged and skipped with no retry. itemsDownloaded is not updated after a save, so it records
    /// only what existed before the run.
    /// </summary>
    private IEnumerator DownloadItems()
    {
        itemsIsDownloading = true;
        for (int i = 0; i < itemsToDownload.Length; i++)
        {
            itemsDownloaded[i] = false;
            if (UsefulFunctions.FileExist(itemsDownloadLocationPath + "/" + itemsToDownloadNames[i]))
            {
                itemsDownloaded[i] = true;
            }
        }
        for (int i = 0; i < itemsDownloaded.Length; i++)
        {
            if (!itemsDownloaded[i])
            {
                WWW itemWWW = new WWW(itemsToDownload[i]);
                Debug.Log("Downloading " + itemsToDownload[i] + " ...");
                yield return itemWWW;
                if (itemWWW.error == null)
                {
                    Debug.Log("Saving " + itemsDownloadLocationPath + "/" + itemsToDownloadNames[i] + " ...");
                    UsefulFunctions.ByteArrayToFile(itemsDownloadLocationPath + "/" + itemsToDownloadNames[i], itemWWW.bytes);
                }
                else
                {
                    Debug.Log("Download error: " + itemWWW.error);
                }
            }
        }
        itemsIsDownloading = false;
        yield return null;
    }
    /// <summary>
    /// The public path reloads the scene after switching, unlike the call in Awake.
    /// </summary>
    public void switchToLanguage(string language)
    {
	    setGUILanguage(language, true);
    }

    private void setGUILanguage(string language, bool reloadLevel)
    {
        // languageLoaded is false during the load and stays false if loadLanguage returns false.
        languageLoaded = false;
	    int loadedLanguageResult = -1;

	    // Load the default language
	    if (Translation.loadLanguage(language, out loadedLanguageResult))
	    {
		    // The result code picks the font, and anything but the Japanese code falls back to the
		    // European one. The AssetLibrary is looked up on the object named ApplicationManager,
		    // so that object must carry one.
		    AssetLibrary assetLibrary = GameObject.Find ("ApplicationManager").GetComponent<AssetLibrary>();
		    switch (loadedLanguageResult)
		    {
			    case Translation.FONT_EUROPEAN:
				    normalFont = assetLibrary.europeanFont;
				    break;
			    case Translation.FONT_JAPANESE:
				    normalFont = assetLibrary.japaneseFont;
				    break;
			    default:
				    normalFont = assetLibrary.europeanFont;
				    break;
		    }
		    // A reload saves user options, retranslates the HUD text and returns to the main scene
		    // through option 0.
		    if (reloadLevel)
		    {
			    FrameManagerScript frameManagerScript =	GameObject.Find ("FrameManager").GetComponent<FrameManagerScript>();

			    frameManagerScript.SaveUserConfigOptions ();

			    UpdateBuildSelectionHUD();
			    ApplicationMenuReturn (0, 0);
		    }
		    languageLoaded = true;
	    }

    }
    /// <summary>
    /// Writes an empty marker file; its mere presence makes option 1 skip the demo prompt.
    /// ClearMindMediaDemoFlag deletes it when present.
    /// </summary>
    public void SetMindMediaDemoFlag() {
	    UsefulFunctions.StringToFile(localCacheFolder + "mmftflg", string.Empty);
    }
    public void ClearMindMediaDemoFlag() {
	    if (UsefulFunctions.FileExist (localCacheFolder + "mmftflg"))
		    UsefulFunctions.DeleteFile(localCacheFolder + "mmftflg");
    }
    // Delayed quit functions - made to let the UnityEngine.GUITexture with the logo and the background to be faded in before the app quits
    // to avoid the exiting to have no visual effects.
    void OnApplicationQuit()
    {
	    // The menu is removed on every quit attempt, including ones that get cancelled.
	    Destroy(GetComponent<ApplicationMenu>());

        // The first quit attempt starts DelayedQuit and is cancelled. When DelayedQuit later quits
        // from the exit scene, no new coroutine starts and allowQuitting lets the quit through.
        if (Application.loadedLevelName.ToLower() != "logofinal") // "LogoFinal" is the latest version of the main menu exit screen in the Wave App.Change here if renamed in the Javascript files!
        {
            StartCoroutine("DelayedQuit");
        }
        if (!allowQuitting)
        {
            Application.CancelQuit();
        }
    }
    private IEnumerator DelayedQuit()
    {
	    buildSelectionHUD.guiText.text = string.Empty;
        AsyncOperation async = Application.LoadLevelAsync("LogoFinal");
        yield return async;
	    // Keeps the texture's aspect ratio while picking a height from the screen: 600 above 900
	    // pixels, 500 from 769 to 900, and 400 at 768 or less. An 800-pixel screen with ratio 1.6
	    // gets height 500 and width 800, giving an inset of -400, -250, 800, 500 centred on the
	    // texture's position.
	    float imageRatio = GuiTexture.pixelInset.width / GuiTexture.pixelInset.height;
	    int tempHeight = 600;
	    if (Screen.height <= 900) tempHeight = 500;
	    if (Screen.height <= 768) tempHeight = 400;
	    int tempWidth = (int) (tempHeight*imageRatio);
	    GuiTexture.pixelInset = new Rect(-tempWidth/2, -tempHeight/2, tempWidth, tempHeight);
        GuiTexture.enabled = true;
        // The logo stays on screen for 3 s before the real quit.
        yield return new WaitForSeconds(3.0f);
        allowQuitting = true;
        Application.Quit();
    }

    /// <summary>
    /// Sets allowQuitting first so that OnApplicationQuit does not cancel this quit.
    /// </summary>
    public void ForceQuit()
    {
        allowQuitting = true;
        Application.Quit();
    }
    ///// Internet Connection - checks only for connection, not the speed of the connection and other potential issues that need to be resolved (Sending to public DNS server without connection would crash the app)
    private IEnumerator CheckNetConnection()
    {
		// Only a request error counts as no connection. The warning flag is set on
		// WaitingConnecting only when MainObject carries that component.
		WWW netConn = new WWW("https://www.google.com");
		yield return netConn;
    if (netConn.error!=null)
    {
	    WaitingConnecting waitScript = GameObject.Find ("MainObject").GetComponent<WaitingConnecting>();
	    if (waitScript != null) waitScript.showNoNetConnection = true;
    }
    yield return null;
}
    public void CheckInternetConnection()
    {
        StartCoroutine(CheckNetConnection());
    }
    public void EnableInput(bool pEnable)
    {
        // Disabling locks the cursor only in full screen, and in a window it leaves the cursor as
        // it is; enabling always unlocks it.
        if (!pEnable)
        {
            if (Screen.fullScreen)
            {
                Screen.lockCursor = true;
            }
        }
        else
        {
            Screen.lockCursor = false;
        }
    }
    private void UpdateResolution()
    {
    }

    #region UpdateAccount
    /// <summary>
    /// Guards UpdateAccount against starting the coroutine while it is marked running; the
    /// coroutine sets and clears it before its first yield.
    /// </summary>
    public bool updatingAccount;
    public void UpdateAccount()
    {
	    print("Update Account");
	    if (!updatingAccount)
	    {
		    StartCoroutine(UpdateAccountCoroutine());
	    }
    }
    /// <summary>
    /// Marks the transaction as accepted through the static IntroWizard.transactionOK and finishes
    /// within one frame.
    /// </summary>
    private IEnumerator UpdateAccountCoroutine ()
    {
	    print ("Update Account Co");
	    updatingAccount = true;
	    IntroWizard.transactionOK = true;
	    updatingAccount = false;
	    yield return null;
    }
    #endregion UpdateAccount
}
