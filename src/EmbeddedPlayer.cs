/*
 * Plays a media item from a list handed in through SetMovieList and turns its progress into data
 * reports. Start finds its companion scripts by object name, asks ApplicationManager for the list,
 * and starts the LoadMedia coroutine on the first entry. LoadMedia downloads the file, treats it
 * as audio or video by its extension, and fetches an optional flags file stored beside it. Each
 * frame, Update plays or pauses it from the headset signal, the playback flags and
 * CollectAndSendData's state, and advances a clock built from frame time. It passes that time to
 * CollectAndSendData, PlayBackControlFlags and the test script, while OnGUI draws the video, the
 * timer and any message.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

// The MindMedia player on "PlayerScreen" (PlayBwApp): plays the media ApplicationManager hands over,
// paused by poor signal and by the playback control flags, and feeds CollectAndSendData.
public class EmbeddedPlayer : MonoBehaviour
{
    /// <summary>
    /// Set by name lookups in Start; only playBackControl and cptScript are checked for null before
    /// use, the others must be present.
    /// </summary>
    private CollectAndSendData collectAndSendData;
    private Main mainScript;
    private ApplicationManager applicationManagerScript;
    private GUIDisplay guiDisplayScript;
    private PlayBackControlFlags playBackControl;
    private ContinuousPerformanceTest cptScript;

    // media list from ApplicationManager (RequestCall "SetMovieList")
    private string[] movieURLList;
    /// <summary>
    /// Parallel to movieURLList and read at currentMovieIndex; movieDurationList holds text that
    /// LoadMedia parses as seconds.
    /// </summary>
    private string[] movieNameList;
    private string[] movieIDList;
    private string[] movieDurationList;
    private int currentMovieIndex;
    private GenericMediaFile currentMedia;

    /// <summary>
    /// Seconds between two reports to CollectAndSendData; realTime counts playing time since the
    /// last one.
    /// </summary>
    private float mediaUpdatingPeriod = 0.5f;
    //Real time
    private float realTime;
    /// <summary>
    /// Advanced by Time.deltaTime only while mediaPlaying and reset to 0 when a load finishes; it
    /// is not read back from the clip.
    /// </summary>
    private float currentMediaTime;
    private float currentMediaDuration;
    private bool mediaLoading;
    private string mediaLoadError;
    private bool mediaPlaying;
    /// <summary>
    /// False until the first play, so Esc before then asks for the main menu instead of a partial
    /// save.
    /// </summary>
    private bool mediaStarted;
    private bool mediaDone;
    private bool screenCleared;

    public AudioClip logoSound;

    private int playerScreenHeight;
    private int playerScreenWidth;
    /// <summary>
    /// The inset is measured from the screen centre with y pointing up; playerScreenRect is the
    /// same area in GUI coordinates, with y pointing down.
    /// </summary>
    public Rect playerScreenPixelInsetRect;
    public Rect playerScreenRect;

    /// <summary>
    /// A one-shot request: Update turns it into partialPlaySave and clears it.
    /// </summary>
    public bool requestUpload;
    public bool showInfoPoorSignalLabel;
    public bool showPlayBackControlMessage;

    // in the peripheral vision zone
    public bool isVisible = true;

    private GUISkin defaultSkin;
    private GUIStyle messageStyle;
    private GUIContent messageContent = new GUIContent();
    private Rect messageRect;

    // timer
    private Rect TimerRect;
    private Rect TimerRectAdapted;
    private GUIStyle TimerTextStyle;

    void Start()
    {
        mainScript = GameObject.Find("MainObject").GetComponent<Main>();
        collectAndSendData = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
        guiDisplayScript = GameObject.Find("MainObject").GetComponent<GUIDisplay>();
        playBackControl = GameObject.Find("MainObject").GetComponent<PlayBackControlFlags>();
        cptScript = GameObject.Find("MainObject").GetComponent<ContinuousPerformanceTest>();
        applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();

        // The load below starts only if SetMovieList has filled the list by the time this call
        // returns; otherwise nothing is loaded.
        applicationManagerScript.RequestCall("SetMovieList", this);
        if (movieURLList != null && movieURLList.Length > 0 && !string.IsNullOrEmpty(movieURLList[0]))
        {
            StartCoroutine(LoadMedia(0));
        }
    }

    public void SetMovieList(string[] passedURLList, string[] passedNameList, string[] passedIDList, string[] passedDurationList)
    {
        movieURLList = passedURLList;
        movieNameList = passedNameList;
        movieIDList = passedIDList;
        movieDurationList = passedDurationList;
    }

    IEnumerator LoadMedia(int passedIndex)
    {
        currentMovieIndex = passedIndex;
        // While this is true Update returns early and OnGUI shows the loading text.
        mediaLoading = true;
        string url = movieURLList[passedIndex];

        WWW mediaWWW = new WWW(url);
        yield return mediaWWW;
        if (mediaWWW.error != null)
        {
            Debug.Log("Media download error: " + mediaWWW.error);
            // On failure currentMedia is left as it was (null for the first load), so Update stays
            // idle and OnGUI shows this error.
            mediaLoadError = mediaWWW.error;
            mediaLoading = false;
            yield break;
        }

        currentMedia = new GenericMediaFile();
        currentMedia.embeddedPlayerScript = this;
        string extension = Path.GetExtension(url).ToLower();
        // Any other extension, or none, is handled as video.
        if (extension == ".ogg" || extension == ".wav" || extension == ".mp3")
        {
            currentMedia.mediaType = currentMedia.AUDIO;
            currentMedia.audioClip = mediaWWW.GetAudioClip(false, true);
            audio.clip = currentMedia.audioClip;
        }
        else
        {
            currentMedia.mediaType = currentMedia.VIDEO;
            currentMedia.movieClip = mediaWWW.movie;
            audio.clip = currentMedia.movieClip.audioClip;
        }
        while (!currentMedia.isReadyToPlay()) yield return null;

        // the website's duration [s], else the media's own
        if (!float.TryParse(movieDurationList[passedIndex], out currentMediaDuration) || currentMediaDuration <= 0)
        {
            // An empty, unparsable, zero or negative entry falls back to the media's own length.
            currentMediaDuration = currentMedia.duration();
        }

        // the playback flags travel with the media: same name, .xml (a serialized PlayBackFlag[])
        PlayBackFlag[] flags = new PlayBackFlag[0];
        // "media/a.mp4" gives "media/a.xml"; a URL without an extension gets ".xml" appended.
        WWW flagsWWW = new WWW(url.Substring(0, url.Length - extension.Length) + ".xml");
        yield return flagsWWW;
        if (flagsWWW.error == null && flagsWWW.text.Length > 0)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PlayBackFlag[]));
            try { flags = (PlayBackFlag[])serializer.Deserialize(new StringReader(flagsWWW.text)); }
            catch (System.InvalidOperationException) { }   // not a flags file: the media plays without flags
        }
        // playBackControl always receives an array, which is empty when no valid flags file was
        // found.
        if (playBackControl != null)
        {
            playBackControl.SetFlags(flags);
        }
        if (cptScript != null && cptScript.isEnabled && flags.Length > 0)
        {
            float[] flagTimes = new float[flags.Length];
            for (int i = 0; i < flags.Length; i++) flagTimes[i] = flags[i].time;
            cptScript.SetFlags(flagTimes);
        }

        currentMediaTime = 0f;
        mediaLoading = false;
    }

    void Update()
    {
        // Esc: during the media asks to save the part played (again: go on), else back to the main menu
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!mediaStarted)
            {
                applicationManagerScript.requestedMainMenu = true;
            }
            else if (!mediaDone && !screenCleared && !collectAndSendData.sendingReport)
            {
                collectAndSendData.partialPlaySave = !collectAndSendData.partialPlaySave;
            }
        }

        // While loading, after the end, or once cleared, nothing below runs, including the time
        // updates to playBackControl and cptScript.
        if (currentMedia == null || mediaLoading || mediaDone || screenCleared)
        {
            return;
        }

        if (requestUpload)
        {
            requestUpload = false;
            collectAndSendData.partialPlaySave = true;
        }

        // In a headset build, this shows when the headset is not connected or when its poor-signal
        // value is above the threshold.
        showInfoPoorSignalLabel = ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.BUILD_NO_HEADSET &&
            (mainScript.mindsetConnection.GetConnectStatus() != mainScript.mindsetConnection.CONNECTED || mainScript.mindsetConnection.Data.GetDataPoorSignal() > mainScript.mindsetConnection.Data.POORSIGNAL_THRESHOLD);
        showPlayBackControlMessage = playBackControl != null && playBackControl.isEnabled && playBackControl.PlayBackState == PlayBackControlFlags.STATE_STOP;

        // play only with a good signal, the flags' consent and no window of CollectAndSendData open
        bool play = !showInfoPoorSignalLabel && !showPlayBackControlMessage && !collectAndSendData.showWindow && !collectAndSendData.partialPlaySave;
        // Play and Pause are called only when the decision changes, not every frame.
        if (play != mediaPlaying)
        {
            if (play) currentMedia.Play(); else currentMedia.Pause();
            mediaPlaying = play;
            mediaStarted |= play;
        }

        if (mediaPlaying)
        {
            currentMediaTime += Time.deltaTime;
            realTime += Time.deltaTime;
            // The final report is forced at the end; Mathf.Min clamps it, so a 30 s item reached
            // at 30.02 s reports 30.
            if (realTime >= mediaUpdatingPeriod || currentMediaTime >= currentMediaDuration)
            {
                realTime = 0.0f;
                collectAndSendData.SetCollectingOn();
                collectAndSendData.SetMediaInfo(movieNameList[currentMovieIndex], movieIDList[currentMovieIndex], Mathf.Min(currentMediaTime, currentMediaDuration));
            }
            if (currentMediaTime >= currentMediaDuration)
            {
                // mediaDone makes later frames return early, so this end handling runs once.
                currentMedia.Stop();
                mediaPlaying = false;
                mediaDone = true;
                collectAndSendData.SetCollectingOff();
                collectAndSendData.MovieDone();
            }
        }
        else
        {
            // While paused, collection is switched off on every frame.
            collectAndSendData.SetCollectingOff();
        }

        if (playBackControl != null)
        {
            playBackControl.SetTime(currentMediaTime);
        }
        if (cptScript != null && cptScript.isEnabled)
        {
            cptScript.SetTime(currentMediaTime);
        }
    }

    void OnGUI()
    {
        // A higher depth draws behind GUI elements that have a lower depth.
        GUI.depth = 10;

        if (!screenCleared)
        {
            if (currentMedia != null && currentMedia.mediaType == currentMedia.VIDEO)
            {
                GUI.DrawTexture(playerScreenRect, currentMedia.movieClip, ScaleMode.ScaleToFit, false, 0.0F);
            }
            if (mediaLoading || mediaLoadError != null)
            {
                GUI.Label(playerScreenRect, mediaLoadError ?? Translation.getTr("general.loading"), messageStyle);
            }
            // With isVisible false, the timer appears only while the mouse is over it.
            if (currentMedia != null && (isVisible || TimerRectAdapted.Contains(Input.mousePosition)))
            {
                GUI.Label(TimerRect, new GUIContent(TimeText(currentMediaTime) + " / " + TimeText(currentMediaDuration)), TimerTextStyle);
            }
        }

        // The box is centred vertically on the player screen: for a 432 px screen at y 54 and a 60
        // px message, y = 486 − 216 − 30 = 240; the empty TextArea draws its background.
        if (guiDisplayScript.displayTextMessages && (showInfoPoorSignalLabel || showPlayBackControlMessage))
        {
            messageContent.text = showInfoPoorSignalLabel ? Translation.getTr("general.fit_the_headset") : playBackControl.Message;
            messageRect.width = playerScreenRect.width;
            messageRect.height = messageStyle.CalcHeight(messageContent, messageRect.width - 20);
            messageRect.x = playerScreenRect.x;
            messageRect.y = playerScreenRect.yMax - playerScreenRect.height / 2f - messageRect.height / 2f;
            GUI.TextArea(messageRect, string.Empty);
            GUI.Label(messageRect, messageContent.text, messageStyle);
        }
    }

    private string TimeText(float seconds)
    {
        // 125.7 s gives "02:05"; 6000 s gives "100:00", which is why the timer box is sized for
        // three-digit minutes.
        return Mathf.Floor(seconds / 60).ToString("00") + ":" + Mathf.Floor(seconds % 60).ToString("00");
    }

    public bool isMediaPlaying()
    {
        return mediaPlaying;
    }

    // Stops the media and blanks the screen (the session is being saved).
    public void ClearEmbeddedPlayerScreen()
    {
        if (currentMedia != null)
        {
            currentMedia.Stop();
        }
        mediaPlaying = false;
        // Update and OnGUI stop at this flag, and nothing in this class sets it back, so playback
        // does not resume.
        screenCleared = true;
        showInfoPoorSignalLabel = false;
        showPlayBackControlMessage = false;
    }

    public void PlayLogoSound()
    {
        // Replaces the media's clip on the shared AudioSource.
        audio.clip = logoSound;
        audio.loop = false;
        audio.Play();
    }

    public void StopLogoSound()
    {
        // Stops only when the logo clip is still loaded, so media audio that has replaced it keeps
        // playing.
        if (audio.clip == logoSound)
        {
            audio.Stop();
        }
    }

    private void UpdateResolution()
    {
        // in RecordManually Emulator_embeddedPlayer sizes the player screen
        if (Application.loadedLevelName == "RecordManually")
        {
            return;
        }

        // For a 1920×1080 screen: height 432, width 768, inset (−384, 54), and a GUI rect at x 960
        // − 384 = 576, y 540 − 54 − 432 = 54.
        playerScreenHeight = (int)(Screen.height * 0.4f);
        playerScreenWidth = (int)(playerScreenHeight * 16f / 9);
        playerScreenPixelInsetRect = new Rect(-playerScreenWidth / 2, 0.05f * Screen.height, playerScreenWidth, playerScreenHeight);
        playerScreenRect = new Rect(Screen.width / 2f + playerScreenPixelInsetRect.x, Screen.height / 2f - playerScreenPixelInsetRect.y - playerScreenPixelInsetRect.height, playerScreenPixelInsetRect.width, playerScreenPixelInsetRect.height);

        CollectAndSendData collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
        if (collectAndSendDataScript != null)
        {
            collectAndSendDataScript.SetPlayerScreenRect(playerScreenRect);
        }
        applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
        applicationManagerScript.playerScreenRect = playerScreenRect;

        defaultSkin = applicationManagerScript.builtinSkin;
        messageStyle = new GUIStyle(defaultSkin.GetStyle("Label"));
        messageStyle.alignment = TextAnchor.MiddleCenter;
        messageStyle.wordWrap = true;
        messageStyle.fontSize = 20;

        TimerTextStyle = new GUIStyle(defaultSkin.GetStyle("TextField"));
        TimerTextStyle.alignment = TextAnchor.MiddleCenter;
        TimerTextStyle.fontSize = 20;
        // Wide enough for three-digit minutes, right-aligned with the player screen and 5 px below
        // it.
        TimerRect = new Rect(0, 0, TimerTextStyle.CalcSize(new GUIContent("000:00 / 000:00")).x + 4, TimerTextStyle.fontSize + 4);
        TimerRect.x = playerScreenRect.xMax - TimerRect.width;
        TimerRect.y = playerScreenRect.yMax + 5;
        TimerRectAdapted = new Rect(TimerRect.x, Screen.height - TimerRect.yMax, TimerRect.width, TimerRect.height);
    }
}
