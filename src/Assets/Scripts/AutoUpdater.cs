/*
 * Checks a server for a newer build and, when one is offered, takes over the main scene with a
 * window that leads the user through getting it. Start reads a host from a local file, asks that
 * host for a version verdict, sorts the reply into updateType, then waits for MainScene before
 * styling and sizing the window. OnGUI draws the window while enableGUI is set; DoMyWindow moves
 * through updateStep stages, and DownloadUpdateData writes the installer to a cache folder.
 * HideTheOtherWindows and ShowTheOtherWindows suspend and restore two other UI components, with
 * windowFlag bits recording which ones. When no update is needed, listed installers and app
 * bundles are deleted instead.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class AutoUpdater : MonoBehaviour
{
    /// <summary>
    /// Stage of the UPDATE flow drawn by DoMyWindow: 0 offers the download, 1 shows progress, 2
    /// offers install, 10 offers a retry after a failed download or save.
    /// </summary>
    private int updateStep = 0;
    /// <summary>
    /// Compared as processName + ".app" to keep the running bundle from deletion, and passed as the
    /// first argument of the launch script.
    /// </summary>
    public const string processName = "BrainWavesTech_v128";
    public const string productName = "BrainwavesTech_v1.2.8";
    private const string CURRENT_VERSION = "128";
    private const string OperatingSystemName = "mac";
    /// <summary>
    /// These values double as window IDs in GUI.Window, which DoMyWindow receives and switches on.
    /// </summary>
    private const int REINSTALL = 0;
    private const int UPDATE = 1;
    private const int NONEED = 2;
    /// <summary>
    /// updateData is assigned before its download finishes, so DoMyWindow can read its progress
    /// during step 1.
    /// </summary>
    private WWW updateLink = null;
    private WWW updateData = null;
    private CollectAndSendData collectAndSendDataScript = null;
    private ApplicationManager applicationManagerScript = null;
    private ApplicationMenu applicationMenuScript = null;
    /// <summary>
    /// Each name is removed from the cache folder, whether it exists there as a directory or as a
    /// file, when the server reports no update.
    /// </summary>
    private string[] versionAssociatedInstallerNames =
    {
        "wbw_installer_v004_mac.app",
        "wbw_installer_v005_mac.app",
        "wbw_installer_v006_mac.app",
        "wbw_installer_v007_mac.app",
        "wbw_installer_v008_mac.app",
        "wbw_installer_v009_mac.dmg",
        "wbw_installer_v010_mac.dmg",
        "wbw_installer_v011_mac.dmg",
        "wbw_installer_v012_mac.dmg",
        "wbw_installer_v013_mac.dmg",
        "wbw_installer_v014_mac.dmg",
        "wbw_installer_v015_mac.dmg",
        "wbw_installer_v016_mac.dmg",
        "wbw_installer_v017_mac.dmg",
        "wbw_installer_v018_mac.dmg",
        "wbw_installer_v019_mac.dmg",
        "wbw_installer_v020_mac.dmg",
        "wbw_installer_v100_mac.dmg",
        "wbw_installer_v101_mac.dmg",
        "wbw_installer_v122_mac.dmg",
        "wbw_installer_v123_mac.dmg",
        "wbw_installer_v124_mac.dmg",
        "wbw_installer_v125_mac.dmg",
        "wbw_installer_v126_mac.dmg",
        "wbw_installer_v127_mac.dmg"
    };
    /// <summary>
    /// Removed from /Applications under the same condition, except a name equal to processName +
    /// ".app".
    /// </summary>
    private string[] versionAssociatedAppNames =
    {
        "ObleroBrainWave-v16.app",
        "ObleroBrainWave-v17.app",
        "ObleroBrainWave-v18.app",
        "ObleroBrainWave-v19.app",
        "ObleroBrainWave-v20.app",
        "ObleroBrainWave-v21.app",
        "ObleroBrainWave-v22.app",
        "ObleroBrainWave-v23.app",
        "ObleroBrainWave-v24.app",
        "ObleroBrainWave-v25.app",
        "ObleroBrainWave-v26.app",
        "ObleroBrainWave-v27.app",
        "ObleroBrainWave-v28.app",
        "ObleroBrainWave-v29.app",
        "ObleroBrainWave-v30.app",
        "ObleroBrainWave-v31.app",
        "ObleroBrainWave-v32.app",
        "ObleroBrainwave-v100.app",
        "ObleroBrainwave-v101.app",
        "ObleroBrainwave-v122.app",
        "ObleroBrainwave-v123.app",
        "ObleroBrainwave-v124.app",
        "ObleroBrainwave-v125.app",
        "ObleroBrainwave-v126.app"
    };
    // 0 = need reinstall, 1 = need update, 2 = no need to update
    private int updateType = NONEED;
    /// <summary>
    /// Replaced by the player screen rectangle in UpdateResolution, then passed through GUI.Window
    /// on every frame.
    /// </summary>
    private Rect windowRect = new Rect(0, 0, 0, 0);
    /// <summary>
    /// Bit 1 means the username prompt was suspended and bit 2 means the application menu was;
    /// ShowTheOtherWindows restores only the flagged ones.
    /// </summary>
    private int windowFlag = 0;
    /// <summary>
    /// Only HideTheOtherWindows sets this, so nothing is drawn until it has found another component
    /// to suspend.
    /// </summary>
    private bool enableGUI = false;
    // Used for text
    private GUIContent messageLabelContent = new GUIContent();
    private Rect messageLabelRect;
    /// <summary>
    /// A copy of the skin's Label style whose fontSize UpdateResolution sets from the screen
    /// height.
    /// </summary>
    private GUIStyle labelStyle;
    // Normal built-in skin for all GUI
    private GUISkin builtInSkin;
    // Used for buttons
    private GUIStyle buttonStyle = new GUIStyle();
    /// <summary>
    /// UpdateResolution positions both buttons for the current updateStep; in steps 1 and 2 they
    /// share one centred spot and only one is drawn.
    /// </summary>
    private Rect CancelButtonRect, OKButtonRect;
    // Used to track the progress of the update downloading
    private Rect progressBarRect;
    /// <summary>
    /// Set as the thumb background of the skin's horizontal scrollbar, which serves as the download
    /// progress bar.
    /// </summary>
    public Texture2D progressBarTexture;
    // Save location for update
    private string installerPath;
    private string installerFileName;
    private string updateLinkText;
    private string getVersionURL;

    void Awake()
    {
        // Keeps the object alive across scene loads, so Start can wait for MainScene after the
        // version check.
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        // A read failure here removes the updater at once, so no request is made.
        WWW wwwFile = new WWW("file://" + Application.dataPath + "/ExtRsrc/clone");

        yield return wwwFile;
        if (wwwFile.error == null)
        {
            getVersionURL = "http://" + wwwFile.text;
        }
        else
        {
            Destroy(gameObject);
            yield break;
        }

        // The server's reply is appended to the base URL, and that combined text decides the
        // update type.
        updateLink = new WWW(getVersionURL + "/app.php?action=version-check&os=" + OperatingSystemName
            + "&version=" + CURRENT_VERSION);
        yield return updateLink;
        if (updateLink.error == null)
        {
            // Cuts persistentDataPath just before "Library/Caches/" and appends a fixed cache
            // path, e.g. "/Users/u/Library/Caches/a/b" becomes
            // "/Users/u/Library/Caches/ObleroTech/ObleroBrainWave/cache".
            int tempInt = Application.persistentDataPath.IndexOf("Library/Caches/");
            installerPath = Application.persistentDataPath.Remove(tempInt) +
                "Library/Caches/ObleroTech/ObleroBrainWave/cache";
            updateLinkText = updateLink.text;
            updateLinkText = getVersionURL + updateLinkText;
            // The checks search the combined string, base URL included, and later matches override
            // earlier ones: a text with both "installer" and "download" ends as REINSTALL, and any
            // "ok" ends as NONEED.
            if (updateLinkText.IndexOf("installer") >= 0)
            {
                updateType = UPDATE;
            }
            if (updateLinkText.IndexOf("download") >= 0)
            {
                updateType = REINSTALL;
            }
            if (updateLinkText.IndexOf("ok") >= 0)
            {
                updateType = NONEED;
                // Destroy takes effect after this frame, so the cleanup in the else branch below
                // still runs first.
                Destroy(gameObject);
            }
            if (updateType != NONEED)
            {
                // Polls every 0.1 s, because the objects looked up next belong to MainScene.
                while (Application.loadedLevelName != "MainScene")
                {
                    yield return new WaitForSeconds(0.1f);
                }
                applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
                // The skin is a reference held by ApplicationManager, so these font and alignment
                // changes also reach everything else drawing with that skin.
                builtInSkin = applicationManagerScript.builtinSkin;
                builtInSkin.font = applicationManagerScript.normalFont;
                builtInSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
                builtInSkin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
                builtInSkin.GetStyle("Label").wordWrap = true;
                // Copies are taken after the edits above, so they inherit the centred, wrapped
                // font, while later fontSize changes stay local to labelStyle.
                labelStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
                buttonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
                builtInSkin.GetStyle("HorizontalScrollbarThumb").normal.background = progressBarTexture;
                installerFileName = updateLinkText.Substring(updateLinkText.LastIndexOf("/") + 1);
                // If no need to download, let're skip!
                if (UsefulFunctions.FileExist(installerPath + "/" + installerFileName))
                {
                    // An installer already in the cache skips the download and goes straight to
                    // the install step, even when the reply asked for REINSTALL.
                    updateType = UPDATE;
                    updateStep = 2;
                }
                else
                {
                    if (updateType == REINSTALL)
                    {
                        messageLabelContent.text = Translation.getTr("updater.need_reinstall");
                    }
                    if (updateType == UPDATE)
                    {
                        messageLabelContent.text = Translation.getTr("updater.new_version") + "\n\n" +
                            Translation.getTr("updater.click_to_download");
                    }
                }
                // Sizes the window and buttons for the stage just chosen.
                UpdateResolution();
                collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
                applicationMenuScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationMenu>();
                // Suspends the other windows and sets enableGUI, which starts OnGUI drawing.
                HideTheOtherWindows();
            }
            else
            {
                // Delete old installers and apps
                foreach (string installername in versionAssociatedInstallerNames)
                {
                    // App bundles are directories while disk images are files, so each name is
                    // checked both ways.
                    if (UsefulFunctions.DirectoryExist(installerPath + "/" + installername))
                    {
                        UsefulFunctions.DeleteDirectory(installerPath + "/" + installername, true);
                    }
                    if (UsefulFunctions.FileExist(installerPath + "/" + installername))
                    {
                        UsefulFunctions.DeleteFile(installerPath + "/" + installername);
                    }
                }
                // The bundles are deleted only when the running app's data path starts with
                // /Applications.
                if (Application.dataPath.IndexOf("/Applications") == 0)
                {
                    foreach (string appname in versionAssociatedAppNames)
                    {
                        if (UsefulFunctions.DirectoryExist("/Applications/" + appname) &&
                            appname != processName + ".app")
                        {
                            UsefulFunctions.DeleteDirectory("/Applications/" + appname, true);
                            print("Delete /Applications/" + appname);
                        }
                    }
                }
            }
        }
        else
        {
            // On a failed version check the updater removes itself without showing anything.
            Debug.Log("Update Error : " + updateLink.error);
            Destroy(gameObject);
        }
    }

    void Update()
    {
    }

    void OnGUI()
    {
        if (enableGUI)
        {
            // Repeated every frame, so other windows switched back on elsewhere are suspended
            // again while this window shows.
            HideTheOtherWindows();
            GUI.skin = builtInSkin;
            // Passing updateType as the window ID lets DoMyWindow pick the UPDATE or REINSTALL
            // layout.
            windowRect = GUI.Window(updateType, windowRect, DoMyWindow, string.Empty);
        }
    }

    private void DoMyWindow(int windowID)
    {
        // The stage blocks below are separate ifs, so a button that moves updateStep from 0 to 1
        // lets the step 1 block draw in the same call.
        switch (windowID)
        {
            case UPDATE:
                GUI.Label(messageLabelRect, messageLabelContent, labelStyle);
                if (updateStep == 0)
                {
                    if (GUI.Button(OKButtonRect, Translation.getTr("updater.download"), buttonStyle))
                    {
                        // Started by name so the Cancel button can stop it with StopCoroutine
                        // using the same string.
                        StartCoroutine("DownloadUpdateData");
                        updateStep = 1;
                        // Re-lays the buttons for step 1 before they are drawn.
                        UpdateResolution();
                    }
                    if (GUI.Button(CancelButtonRect, Translation.getTr("updater.skip"), buttonStyle))
                    {
                        ShowTheOtherWindows();
                        Destroy(gameObject);
                    }
                }
                if (updateStep == 1)
                {
                    messageLabelContent.text = Translation.getTr("updater.downloading");
                    if (GUI.Button(CancelButtonRect, Translation.getTr("general.cancel"), buttonStyle))
                    {
                        StopCoroutine("DownloadUpdateData");
                        ShowTheOtherWindows();
                        Destroy(gameObject);
                    }
                    if (updateData != null)
                    {
                        // The thumb runs from 0 with size progress + 0.03 on a 0 to 1.03 range: at
                        // progress 0 it fills about 3% of the track, at 0.5 about 51%, and at 1
                        // all of it.
                        GUI.HorizontalScrollbar(progressBarRect, 0.0f, updateData.progress + 0.03f, 0.0f, 1.03f);
                    }
                }
                if (updateStep == 2)
                {
                    messageLabelContent.text = Translation.getTr("updater.update_downloaded") + "\n-" +
                        Translation.getTr("updater.click_to_install") + "\n-" +
                        Translation.getTr("updater.install_mac_step_1") + "\n-" +
                        Translation.getTr("updater.install_mac_step_2");
                    if (GUI.Button(OKButtonRect, Translation.getTr("updater.install"), buttonStyle))
                    {
                        try
                        {
                            // Runs LaunchDMG.sh from the data folder with processName and the
                            // installer path; quotes are stripped from the path so the added
                            // quotes keep it one argument.
                            string tempString = installerPath + "/" + installerFileName;
                            System.Diagnostics.ProcessStartInfo myProcessInfo = new System.Diagnostics.ProcessStartInfo();
                            myProcessInfo.FileName = Application.dataPath + "/LaunchDMG.sh";
                            // UseShellExecute must be false for RedirectStandardOutput to be
                            // allowed.
                            myProcessInfo.UseShellExecute = false;
                            myProcessInfo.RedirectStandardOutput = true;
                            myProcessInfo.Arguments = processName + " \"" + tempString.Replace("\"", string.Empty) + "\"";
                            System.Diagnostics.Process script = System.Diagnostics.Process.Start(myProcessInfo);
                            // ReadToEnd blocks until the script closes its output, so the app
                            // quits only after the script has finished writing.
                            string scriptOutput = script.StandardOutput.ReadToEnd();
                            applicationManagerScript.ForceQuit();
                        }
                        catch (Exception ex)
                        {
                            // Failures such as a missing script are only logged, and the window
                            // stays at step 2.
                            Debug.Log(ex.ToString());
                        }
                    }
                }
                if (updateStep == 10)
                {
                    // Reached after DownloadUpdateData fails; Download and Install restarts the
                    // same coroutine.
                    messageLabelContent.text = Translation.getTr("updater.error_downloading");
                    if (GUI.Button(OKButtonRect, Translation.getTr("updater.download_and_install"), buttonStyle))
                    {
                        StartCoroutine("DownloadUpdateData");
                        updateStep = 1;
                        UpdateResolution();
                    }
                    if (GUI.Button(CancelButtonRect, Translation.getTr("general.no_thanks"), buttonStyle))
                    {
                        ShowTheOtherWindows();
                        Destroy(gameObject);
                    }
                }
                break;
            case REINSTALL:
                GUI.Label(messageLabelRect, messageLabelContent, labelStyle);
                // Opens the download page from GetDownloadURL and quits; an empty URL is passed on
                // as it is when the clone file is missing.
                if (GUI.Button(OKButtonRect, Translation.getTr("general.ok"), buttonStyle))
                {
                    Application.OpenURL(GetDownloadURL());
                    applicationManagerScript.ForceQuit();
                }
                break;
        }
    }

    /// <summary>
    /// Fetches updateLinkText and writes its bytes to the cache path; success moves to step 2,
    /// while a download or save failure moves to step 10.
    /// </summary>
    IEnumerator DownloadUpdateData()
    {
        Debug.Log(updateLinkText);
        updateData = new WWW(updateLinkText);
        yield return updateData;
        if (updateData.error == null)
        {
            if (UsefulFunctions.ByteArrayToFile(installerPath + "/" + installerFileName, updateData.bytes))
            {
                updateStep = 2;
                UpdateResolution();
            }
            else
            {
                Debug.Log("Error saving update to disk");
                updateStep = 10;
            }
        }
        else
        {
            Debug.Log("Error downloading application update : " + updateData.error);
            updateStep = 10;
            UpdateResolution();
        }
    }

    /// <summary>
    /// Re-finds the other components, resets the message for the current stage, picks a font size
    /// and lays out the window, message, progress bar and buttons.
    /// </summary>
    public void UpdateResolution()
    {
        collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
        applicationMenuScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationMenu>();
        if (updateType == REINSTALL)
        {
            messageLabelContent.text = Translation.getTr("updater.need_reinstall");
        }
        if (updateType == UPDATE && updateStep == 0)
        {
            messageLabelContent.text = Translation.getTr("updater.new_version") + "\n\n" +
                Translation.getTr("updater.click_to_download");
        }
        // The thresholds run from largest to smallest, so the last match wins: a height of 700
        // sets 25, then 22; heights above 1080 keep the skin's size.
        if (builtInSkin != null)
        {
            if (Screen.height <= 1080)
            {
                labelStyle.fontSize = 25;
            }
            if (Screen.height <= 720)
            {
                labelStyle.fontSize = 22;
            }
            if (Screen.height <= 600)
            {
                labelStyle.fontSize = 20;
            }
        }
        // The window takes the player screen rectangle of EmbeddedPlayer, so its size follows that
        // component.
        windowRect = GameObject.Find("PlayerScreen").GetComponent<EmbeddedPlayer>().playerScreenRect;
        messageLabelRect = new Rect(10, 20, windowRect.width - 20, windowRect.height * 0.75f);
        // The bar spans the middle 75% of the width at 60% of the height and is 30 px tall.
        progressBarRect = new Rect(0.125f * windowRect.width, windowRect.height * 0.6f,
            0.75f * windowRect.width, 30);
        float buttonWidth;

        // Buttons are centred at 25% and 75% of the width, each as wide as its text; e.g. an
        // 800-wide window and a 100-wide label put Skip at x = 200 - 50 = 150.
        if (updateStep == 0)
        {
            buttonWidth = buttonStyle.CalcSize(new GUIContent(Translation.getTr("updater.skip"))).x;
            CancelButtonRect = new Rect(windowRect.width * 0.25f - buttonWidth * 0.5f, windowRect.height * 0.75f,
                buttonWidth, 40);
            buttonWidth = buttonStyle.CalcSize(new GUIContent(Translation.getTr("updater.download"))).x;
            OKButtonRect = new Rect(windowRect.width * 0.75f - buttonWidth * 0.5f, windowRect.height * 0.75f,
                buttonWidth, 40);
        }
        // Both rectangles are centred at the same spot; only Cancel is drawn in this stage.
        if (updateStep == 1)
        {
            buttonWidth = buttonStyle.CalcSize(new GUIContent(Translation.getTr("general.cancel"))).x;
            CancelButtonRect = new Rect(windowRect.width * 0.5f - buttonWidth * 0.5f, windowRect.height * 0.75f,
                buttonWidth, 40);
            buttonWidth = buttonStyle.CalcSize(new GUIContent(Translation.getTr("general.cancel"))).x;
            OKButtonRect = new Rect(windowRect.width * 0.5f - buttonWidth * 0.5f, windowRect.height * 0.75f,
                buttonWidth, 40);
        }
        // Only the Install button is drawn in this stage, centred at 80% of the height.
        if (updateStep == 2)
        {
            buttonWidth = buttonStyle.CalcSize(new GUIContent(Translation.getTr("updater.install"))).x;
            CancelButtonRect = new Rect(windowRect.width * 0.5f - buttonWidth * 0.5f, windowRect.height * 0.8f,
                buttonWidth, 40);
            buttonWidth = buttonStyle.CalcSize(new GUIContent(Translation.getTr("updater.install"))).x;
            OKButtonRect = new Rect(windowRect.width * 0.5f - buttonWidth * 0.5f, windowRect.height * 0.8f,
                buttonWidth, 40);
        }
        // Laid out like step 0, but at 80% of the height to leave room for the longer message.
        if (updateStep == 10)
        {
            buttonWidth = buttonStyle.CalcSize(new GUIContent(Translation.getTr("general.no_thanks"))).x;
            CancelButtonRect = new Rect(windowRect.width * 0.25f - buttonWidth * 0.5f, windowRect.height * 0.8f,
                buttonWidth, 40);
            buttonWidth = buttonStyle.CalcSize(new GUIContent(Translation.getTr("updater.download_and_install"))).x;
            OKButtonRect = new Rect(windowRect.width * 0.75f - buttonWidth * 0.5f, windowRect.height * 0.8f,
                buttonWidth, 40);
        }
    }

    /// <summary>
    /// This function hides collectAndSendData window and applicationMenu window
    /// </summary>
    private void HideTheOtherWindows()
    {
        // The username prompt is recorded and closed only while it is showing, so
        // ShowTheOtherWindows reopens it only if it was open before.
        if (collectAndSendDataScript != null && collectAndSendDataScript.getUsername)
        {
            windowFlag |= 1;
            enableGUI = true;
            collectAndSendDataScript.getUsername = false;
        }
        // Looked up again on every call, since OnGUI calls this each frame.
        applicationMenuScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationMenu>();
        if (applicationMenuScript != null)
        {
            windowFlag |= 2;
            enableGUI = true;
            applicationMenuScript._initDone = false;
        }
        // Outside MainScene the flags are reset so that only the menu is restored later.
        if (Application.loadedLevelName != "MainScene")
        {
            windowFlag = 2;
        }
    }

    /// <summary>
    /// This function restore collectAndSendData window and applicationMenu window
    /// </summary>
    private void ShowTheOtherWindows()
    {
        if ((windowFlag & 1) != 0)
        {
            // Depends on collectAndSendDataScript having been found when bit 1 was set.
            collectAndSendDataScript.getUsername = true;
        }
        if ((windowFlag & 2) != 0)
        {
            applicationMenuScript._initDone = true;
        }
    }

    /// <summary>
    /// This function gets the download link from a text file that was pre-defined.
    /// Returns string.Empty if no such file exist.
    /// </summary>
    /// <returns>The download URL.</returns>
    private string GetDownloadURL()
    {
        string tempString = Application.dataPath + "/ExtRsrc/clone";
        if (UsefulFunctions.FileExist(tempString))
        {
            return "https://" + UsefulFunctions.FileToString(tempString) + "/download.php";
        }
        else
        {
            Debug.Log("File " + tempString + " not found");
            return string.Empty;
        }
    }

    void OnApplicationQuit()
    {
        // Removes the updater, stopping its coroutines, when the application quits.
        Destroy(gameObject);
    }
}
