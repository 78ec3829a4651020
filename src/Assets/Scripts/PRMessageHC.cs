/*
 * Shows short timed feedback messages over the scene, picked from localized text pools when the
 * dolphin app or the dolphin game meets a condition. Update checks conditions only while no
 * message is active. In the app, a condition is a dolphin in front of the camera or a low band
 * value. In the game, it is the algorithm the buoy script reports as scored, or a low algorithm
 * value. The first match sets conditionID and conditionAccomplished. OnGUI then builds the text
 * through ComputeMessage, fades the label in and out, and clears conditionAccomplished after a
 * random pause, which lets Update check again. compareValues is filled through the public
 * UpdateData; until then it holds zeros, which count as low.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PRMessageHC : MonoBehaviour
{
    /// <summary>
    /// Indices shared by dolphinScriptVector and compareValues: the Nth child of the Dolphins
    /// object and the Nth band value belong to the same key, and key + 50 is the matching negative
    /// condition id.
    /// </summary>
    int DELTA_KEY = 0;
    int THETA_KEY = 1;
    int ALPHA_KEY = 2;
    int BETA_KEY = 3;
    int GAMMA_KEY = 4;

    /// <summary>
    /// Filled in Start from the children of the Dolphins object in hierarchy order, so child order
    /// decides which dolphin each key refers to.
    /// </summary>
    DolphinAnimating[] dolphinScriptVector;
    Emulator_embeddedPlayerD emulator_embeddedPlayerDScript;
    DolphinsAppsLibrary dolphinAppsLibraryScript;
    BuoyScript3O1 buoy3O1Script;
    ApplicationManager applicationManagerScript;

    private int nrDolphins = 5;

    /// <summary>
    /// While true, Update checks nothing and OnGUI draws the message for conditionID; OnGUI sets it
    /// back to false once the pause after the message has passed.
    /// </summary>
    bool conditionAccomplished = false;
    /// <summary>
    /// Condition id picked by Update: 0–4 and 50–54 in the app, 100–102 and 150–152 in the game; id
    /// 200 is only used as the conjunction pool inside ComputeMessage.
    /// </summary>
    int conditionID = 0;
    /// <summary>
    /// Indexed directly by condition id; false marks a condition that already fired, which is
    /// skipped until its group is reset to true.
    /// </summary>
    bool[] availableCondition;

    /// <summary>
    /// One pool of message variants: texts are shuffled and handed out in order, and reachedIndex
    /// is the next one to use; when it equals texts.Length the pool is reshuffled and restarts at
    /// 0.
    /// </summary>
    public struct Condition
    {
        public int id;
        public int reachedIndex;
        public string[] texts;
    }

    Condition[] conds;


    /// <summary>
    /// Seconds a message is timed as shown, and the range of the random pause added after that
    /// before another condition may be checked.
    /// </summary>
    float displayMessageTime = 10f;
    float minPauseMessageTime = 8f;
    float maxPauseMessageTime = 15f;

    /// <summary>
    /// secondPartConditions is set in Update and never cleared in this class, so once enabled the
    /// low-value checks run on every later pass.
    /// </summary>
    bool firstPartConditions = false;
    bool secondPartConditions = false;

    /// <summary>
    /// Label rectangle: x, y and width come from UpdateResolutionCoroutine, and height comes from
    /// CalcHeight in OnGUI.
    /// </summary>
    Rect PRRect = new Rect(0, 0, 0, 0);
    GUIContent PRContent = new GUIContent();
    GUISkin prMessageGUISkin;
    /// <summary>
    /// Set by Update on every check pass, even when nothing fired; OnGUI consumes it only once a
    /// condition is accomplished, to build the text and start the timers.
    /// </summary>
    bool prepareMessage = false;
    float timeToHideMessage = 0;
    float timeForAnotherMessage = 0;
    /// <summary>
    /// Copy of Time.time taken in Update and compared in OnGUI against the two timers.
    /// </summary>
    float realTime = 0;

    /// <summary>
    /// Label opacity, stepped by 0.01 per OnGUI call between 0 and 1; it is not reset between
    /// messages, so a new message starts from the value the previous fade-out left.
    /// </summary>
    float colorAlphaValue = 0;

    /// <summary>
    /// Written by UpdateData; starts as zeros, and any value at or below 0.1 counts as low for the
    /// negative conditions.
    /// </summary>
    float[] compareValues = new float[8];

    string currentMessage = string.Empty;

    /// <summary>
    /// Copied from the buoy script when a game condition fires; 0, 1 and 2 map to ids 100, 101 and
    /// 102 in conditionShouldBeScoredId, and any other value leaves that id as it was.
    /// </summary>
    int algorithmShouldBeScored = -1;
    int conditionShouldBeScoredId = -1;

    /// <summary>
    /// Set by the resolution coroutine so that the next OnGUI call recomputes the label height for
    /// the new width.
    /// </summary>
    bool computePRheight = false;

    GUIStyle specificFontLabelStyle;

    /// <summary>
    /// Read in Awake: records are separated by the U+0013 character and fields within a record by
    /// semicolons.
    /// </summary>
    public TextAsset japaneeseAsset;
    /// <summary>
    /// Holds the second field of each record; textLibraryTop counts how many were stored, so the
    /// asset may hold at most ten records.
    /// </summary>
    private string[] textLibrary = new string[10];
    private int textLibraryTop;
    private string[] tempStr = new string[2];
    private string[] textLibraryRaw = new string[3];

    /// <summary>
    /// Each record needs at least one semicolon, since tempStr[1] is read without a length check.
    /// </summary>
    void Awake()
    {
        textLibraryRaw = japaneeseAsset.text.Split(new char[] { '\u0013' });
        foreach (string line in textLibraryRaw)
        {
            tempStr = line.Split(new char[] { ';' });
            textLibrary[textLibraryTop] = tempStr[1];
            textLibraryTop++;
        }
    }

    /// <summary>
    /// Looks up the dolphin, buoy, main and application manager components by object name, copies
    /// the skin's Label style with the application manager's comic font, then builds the message
    /// pools and starts the first layout pass.
    /// </summary>
    void Start()
    {
        dolphinScriptVector = new DolphinAnimating[nrDolphins];
        int i = 0;
        // Expects at most nrDolphins children, each with a DolphinAnimating component, for the key
        // checks in Update.
        foreach (Transform dolphinChild in GameObject.Find("Dolphins").transform)
        {
            dolphinScriptVector[i] = dolphinChild.gameObject.GetComponent<DolphinAnimating>();
            i++;
        }
        emulator_embeddedPlayerDScript = GameObject.Find("MainObject").GetComponent<Emulator_embeddedPlayerD>();
        dolphinAppsLibraryScript = GameObject.Find("MainObject").GetComponent<DolphinsAppsLibrary>();
        buoy3O1Script = GameObject.Find("Buoys").GetComponent<BuoyScript3O1>();
        prMessageGUISkin = dolphinAppsLibraryScript.buoyScriptSkin;
        applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();

        // A copy, so the font and size changes made in OnGUI leave the skin's own Label style
        // untouched.
        specificFontLabelStyle = new GUIStyle(prMessageGUISkin.GetStyle("Label"));
        specificFontLabelStyle.font = applicationManagerScript.comicFont;

        InitConds();
        UpdateResolution();
    }

    /// <summary>
    /// At most one condition fires per message cycle, because checks run only while no message is
    /// active. Within a pass the first matching check wins, since every later check also requires
    /// !conditionAccomplished.
    /// </summary>
    void Update()
    {
        realTime = Time.time;
        if (Application.loadedLevelName == "DolphinsApp")
        {
            if ((!conditionAccomplished) && (emulator_embeddedPlayerDScript.sessionStarted))
            {
                // Set just before its test, so the dolphin checks run on every pass.
                firstPartConditions = true;

                if (firstPartConditions == true)
                {
                    // Dolphins are tested in key order, delta first: with delta and alpha both in
                    // front of the camera and both available, condition 0 fires and alpha waits
                    // for a later pass.
                    if ((!conditionAccomplished) && (dolphinScriptVector[DELTA_KEY].inFrontOfCamera) && (availableCondition[0]))
                    {
                        availableCondition[0] = false;
                        conditionAccomplished = true;
                        conditionID = 0;
                    }
                    if ((!conditionAccomplished) && (dolphinScriptVector[THETA_KEY].inFrontOfCamera) && (availableCondition[1]))
                    {
                        availableCondition[1] = false;
                        conditionAccomplished = true;
                        conditionID = 1;
                    }
                    if ((!conditionAccomplished) && (dolphinScriptVector[ALPHA_KEY].inFrontOfCamera) && (availableCondition[2]))
                    {
                        availableCondition[2] = false;
                        conditionAccomplished = true;
                        conditionID = 2;
                    }
                    if ((!conditionAccomplished) && (dolphinScriptVector[BETA_KEY].inFrontOfCamera) && (availableCondition[3]))
                    {
                        availableCondition[3] = false;
                        conditionAccomplished = true;
                        conditionID = 3;
                    }
                    if ((!conditionAccomplished) && (dolphinScriptVector[GAMMA_KEY].inFrontOfCamera) && (availableCondition[4]))
                    {
                        availableCondition[4] = false;
                        conditionAccomplished = true;
                        conditionID = 4;
                    }
                    // EvaluateBool is false as soon as any of ids 0–4 has fired, so a pass where
                    // nothing new fires re-enables the whole group and turns on the low-value
                    // checks. A used flag therefore only blocks a condition until the next pass in
                    // which no dolphin condition fires.
                    if ((!conditionAccomplished) && (EvaluateBool(availableCondition, 0, 4) == false))
                    {
                        SetBool(0, 4, true);
                        secondPartConditions = true;
                    }
                    if ((!conditionAccomplished) && (EvaluateBool(availableCondition, 0, 4) == false))
                    {
                        secondPartConditions = true;
                    }
                }

                // Runs in the same pass as the dolphin checks, so a low band can fire right after
                // the group reset above.
                if (secondPartConditions == true)
                {
                    // Condition 50 + key fires when that band is at or below 0.1: compareValues[2]
                    // = 0.05 with flag 52 still set gives conditionID 52.
                    if ((!conditionAccomplished) && (compareValues[DELTA_KEY] <= 0.1f) && (availableCondition[50]))
                    {
                        availableCondition[50] = false;
                        conditionAccomplished = true;
                        conditionID = 50;
                    }
                    if ((!conditionAccomplished) && (compareValues[THETA_KEY] <= 0.1f) && (availableCondition[51]))
                    {
                        availableCondition[51] = false;
                        conditionAccomplished = true;
                        conditionID = 51;
                    }
                    if ((!conditionAccomplished) && (compareValues[ALPHA_KEY] <= 0.1f) && (availableCondition[52]))
                    {
                        availableCondition[52] = false;
                        conditionAccomplished = true;
                        conditionID = 52;
                    }
                    if ((!conditionAccomplished) && (compareValues[BETA_KEY] <= 0.1f) && (availableCondition[53]))
                    {
                        availableCondition[53] = false;
                        conditionAccomplished = true;
                        conditionID = 53;
                    }
                    if ((!conditionAccomplished) && (compareValues[GAMMA_KEY] <= 0.1f) && (availableCondition[54]))
                    {
                        availableCondition[54] = false;
                        conditionAccomplished = true;
                        conditionID = 54;
                    }
                    // Same reset rule as for ids 0–4: once any of 50–54 is used and nothing fires,
                    // all five become available again.
                    if ((!conditionAccomplished) && (EvaluateBool(availableCondition, 50, 54) == false))
                    {
                        SetBool(50, 54, true);
                        secondPartConditions = true;
                    }

                }

                prepareMessage = true;
            }
        }
        if (Application.loadedLevelName == "DolphinGame")
        {
            // The game is checked once a difficulty has been chosen, or for a single pass when the
            // buoy script raises forcePRMessageHC, which is cleared at once.
            if (((!conditionAccomplished) && (buoy3O1Script.dificultyLevelChosed == true))
            || ((!conditionAccomplished) && (buoy3O1Script.forcePRMessageHC == true)))
            {
                buoy3O1Script.forcePRMessageHC = false;
                firstPartConditions = true;

                if (firstPartConditions == true)
                {
                    // The buoy script's scored algorithm picks condition 100, 101 or 102. The
                    // expected algorithm is copied, and then ResetAlgorithmScored is called on the
                    // buoy script.
                    if ((!conditionAccomplished) && (buoy3O1Script.algorithmScored == buoy3O1Script.ATTENTION_SCORE) && (availableCondition[100]))
                    {
                        availableCondition[100] = false;
                        conditionAccomplished = true;
                        conditionID = 100;
                        algorithmShouldBeScored = buoy3O1Script.algorithmShouldBeScored;
                        buoy3O1Script.ResetAlgorithmScored();
                    }
                    if ((!conditionAccomplished) && (buoy3O1Script.algorithmScored == buoy3O1Script.MEDITATION_SCORE) && (availableCondition[101]))
                    {
                        availableCondition[101] = false;
                        conditionAccomplished = true;
                        conditionID = 101;
                        algorithmShouldBeScored = buoy3O1Script.algorithmShouldBeScored;
                        buoy3O1Script.ResetAlgorithmScored();
                    }
                    if ((!conditionAccomplished) && (buoy3O1Script.algorithmScored == buoy3O1Script.JOY_SCORE) && (availableCondition[102]))
                    {
                        availableCondition[102] = false;
                        conditionAccomplished = true;
                        conditionID = 102;
                        algorithmShouldBeScored = buoy3O1Script.algorithmShouldBeScored;
                        buoy3O1Script.ResetAlgorithmScored();
                    }

                    // Turns the expected algorithm into its positive condition id for
                    // ComputeMessage: attention scored (100) while algorithmShouldBeScored is 1
                    // gives 101, so the message also gets a text from the meditation negative pool
                    // 151.
                    if (conditionAccomplished)
                    {
                        switch (algorithmShouldBeScored)
                        {
                            case 0:
                                conditionShouldBeScoredId = 100;
                                break;
                            case 1:
                                conditionShouldBeScoredId = 101;
                                break;
                            case 2:
                                conditionShouldBeScoredId = 102;
                                break;
                        }
                    }

                    // Same reset rule for ids 100–102, which also enables the low-value checks
                    // below.
                    if ((!conditionAccomplished) && (EvaluateBool(availableCondition, 100, 102) == false))
                    {
                        SetBool(100, 102, true);
                        secondPartConditions = true;
                    }
                    if ((!conditionAccomplished) && (EvaluateBool(availableCondition, 100, 102) == false))
                    {
                        secondPartConditions = true;
                    }
                }

                if (secondPartConditions == true)
                {
                    // attention, inner calm and joy follow the five bands in compareValues (the game sends the bands as 0)
                    if ((!conditionAccomplished) && (compareValues[5 + DELTA_KEY] <= 0.1f) && (availableCondition[150]))
                    {
                        availableCondition[150] = false;
                        conditionAccomplished = true;
                        conditionID = 150;
                    }
                    if ((!conditionAccomplished) && (compareValues[5 + THETA_KEY] <= 0.1f) && (availableCondition[151]))
                    {
                        availableCondition[151] = false;
                        conditionAccomplished = true;
                        conditionID = 151;
                    }
                    if ((!conditionAccomplished) && (compareValues[5 + ALPHA_KEY] <= 0.1f) && (availableCondition[152]))
                    {
                        availableCondition[152] = false;
                        conditionAccomplished = true;
                        conditionID = 152;
                    }

                    if ((!conditionAccomplished) && (EvaluateBool(availableCondition, 150, 152) == false))
                    {
                        SetBool(150, 152, true);
                        secondPartConditions = true;
                    }
                }

                prepareMessage = true;
            }
        }
    }

    /// <summary>
    /// Draws only while a condition is accomplished. The first call after a condition fires builds
    /// the message; later calls fade the label and finally release the condition.
    /// </summary>
    void OnGUI()
    {
        if (conditionAccomplished)
        {
            GUI.depth = 3;
            GUI.skin = prMessageGUISkin;

            // Pending height request from the resolution coroutine, computed with the current text
            // and width.
            if (computePRheight == true)
            {
                PRRect.height = specificFontLabelStyle.CalcHeight(PRContent, PRRect.width);
                computePRheight = false;
            }

            if (prepareMessage == true)
            {
                // Font size by camera width: up to 1024 px gives 28, up to 3000 px gives 45, and
                // wider screens keep the size the style already has.
                if (Camera.main.pixelWidth <= 3000)
                {
                    specificFontLabelStyle.fontSize = 45;
                }
                if (Camera.main.pixelWidth <= 1024)
                {
                    specificFontLabelStyle.fontSize = 28;
                }
                // The coroutine applies the new rectangle only after 0.15 s, so the height
                // computed below uses the old width and is redone later through computePRheight.
                UpdateResolution();

                ComputeMessage(conditionID, conditionShouldBeScoredId);
                PRContent.text = currentMessage;
                PRRect.height = specificFontLabelStyle.CalcHeight(PRContent, PRRect.width);
                prepareMessage = false;
                // Worked timing: a message built at t = 100 s stays until 110 s, and with a drawn
                // pause of 12 s conditions are checked again from 122 s.
                timeToHideMessage = Time.time + displayMessageTime;

                timeForAnotherMessage = timeToHideMessage + Random.Range(minPauseMessageTime, maxPauseMessageTime);
            }

            // Fade-in takes about 100 OnGUI calls from 0 to full. OnGUI can run more than once per
            // frame, so the speed follows the GUI event count rather than time.
            if ((realTime <= timeToHideMessage) && (colorAlphaValue < 1))
            {
                colorAlphaValue = colorAlphaValue + 0.01f;
                GUI.color = new Color(1.0f, 1.0f, 0.5f, colorAlphaValue);
                GUI.Label(PRRect, PRContent, specificFontLabelStyle);
            }
            // Fully shown: alpha is pinned at 1 and the tint is paler than during the fades.
            if ((realTime <= timeToHideMessage) && (colorAlphaValue >= 1))
            {
                colorAlphaValue = 1;
                GUI.color = new Color(1.0f, 1.0f, 0.75f, colorAlphaValue);
                GUI.Label(PRRect, PRContent, specificFontLabelStyle);
            }
            // Fade-out after the display time, clamped at 0 so the label stops being drawn.
            if ((realTime > timeToHideMessage) && (colorAlphaValue > 0))
            {
                colorAlphaValue = colorAlphaValue - 0.01f;
                if (colorAlphaValue < 0)
                {
                    colorAlphaValue = 0;
                }
                GUI.color = new Color(1.0f, 1.0f, 0.5f, colorAlphaValue);
                GUI.Label(PRRect, PRContent, specificFontLabelStyle);
            }

            // Releases the condition so that Update can pick the next one on its next pass.
            if (realTime >= timeForAnotherMessage)
            {
                conditionAccomplished = false;
            }
        }
    }

    /// <summary>
    /// Linear search of conds by id; returns -1 when no pool has that id.
    /// </summary>
    int ConditionIdToIndex(int passedConditionID)
    {
        int rez = -1;
        for (int i = 0; i < conds.Length; i++)
        {
            if (conds[i].id == passedConditionID)
            {
                rez = i;
                break;
            }
        }
        return rez;
    }

    /// <summary>
    /// Takes the next text from the condition's pool. For an id of 100 or more that differs from
    /// passedConditionShouldBeID, it appends a text from the conjunction pool (id 200) and then a
    /// text from pool passedConditionShouldBeID + 50. No separator is added between the pieces, so
    /// any spacing must come from the texts themselves.
    /// </summary>
    void ComputeMessage(int passedConditionID, int passedConditionShouldBeID)
    {
        int condIndex = ConditionIdToIndex(passedConditionID);
        if (condIndex >= 0)
        {
            // Each text appears once per round; after a reshuffle, the last text of one round can
            // still come first in the next.
            if (conds[condIndex].reachedIndex == conds[condIndex].texts.Length)
            {
                ScrambleTexts(passedConditionID);
                conds[condIndex].reachedIndex = 0;
            }
            currentMessage = conds[condIndex].texts[conds[condIndex].reachedIndex];
            conds[condIndex].reachedIndex++;

            if ((passedConditionID != passedConditionShouldBeID) && (passedConditionID >= 100))
            {
                // Should-be id 101 selects pool 151, which is index 14 in conds.
                condIndex = ConditionIdToIndex(passedConditionShouldBeID + 50);
                if (conds[condIndex].reachedIndex == conds[condIndex].texts.Length)
                {
                    ScrambleTexts(passedConditionShouldBeID + 50);
                    conds[condIndex].reachedIndex = 0;
                }
                string passedConditionShoulBeMessage = conds[condIndex].texts[conds[condIndex].reachedIndex];
                conds[condIndex].reachedIndex++;

                condIndex = ConditionIdToIndex(200);
                if (conds[condIndex].reachedIndex == conds[condIndex].texts.Length)
                {
                    ScrambleTexts(200);
                    conds[condIndex].reachedIndex = 0;
                }
                // Only the first character of the inserted text is lowercased, so a text starting
                // with "T" is inserted starting with "t".
                currentMessage = currentMessage + conds[condIndex].texts[conds[condIndex].reachedIndex] +
                    char.ToLower(passedConditionShoulBeMessage[0]) + passedConditionShoulBeMessage.Substring(1);
                conds[condIndex].reachedIndex++;
            }
        }
        else
        {
            Debug.Log("Invalid condition ID " + passedConditionID + " in ComputeMessage()");
        }

    }

    /// <summary>
    /// Fisher–Yates shuffle in place. Random.Range with int arguments excludes its upper bound, so
    /// j lies in 0..i.
    /// </summary>
    void ScrambleTexts(int passedConditionId)
    {
        int condIndex = ConditionIdToIndex(passedConditionId);
        if (condIndex >= 0)
        {
            int n = conds[condIndex].texts.Length;
            for (int i = n - 1; i > 0; --i)
            {
                int j = Random.Range(0, i + 1);
                string tempStr = conds[condIndex].texts[j];
                conds[condIndex].texts[j] = conds[condIndex].texts[i];
                conds[condIndex].texts[i] = tempStr;
            }
        }
        else
        {
            Debug.Log("Invalid condition ID " + passedConditionId + " in ScrambleTexts()");
        }
    }

    /// <summary>
    /// Builds 17 pools. Ids 0–4 have four texts each and 50–54 two each, for the app; ids 100–102
    /// have three each and 150–152 two each, for the game. Id 200 holds three conjunction texts.
    /// Each pool is shuffled once and starts at index 0.
    /// </summary>
    void InitConds()
    {
        conds = new Condition[17];

        conds[0].id = 0;
        conds[0].reachedIndex = 0;
        conds[0].texts = new string[4];
        conds[0].texts[0] = Translation.getTr("pr_message.delta_positive_0");
        conds[0].texts[1] = Translation.getTr("pr_message.delta_positive_1");
        conds[0].texts[2] = Translation.getTr("pr_message.delta_positive_2");
        conds[0].texts[3] = Translation.getTr("pr_message.delta_positive_3");
        ScrambleTexts(0);

        conds[1].id = 1;
        conds[1].reachedIndex = 0;
        conds[1].texts = new string[4];
        conds[1].texts[0] = Translation.getTr("pr_message.theta_positive_0");
        conds[1].texts[1] = Translation.getTr("pr_message.theta_positive_1");
        conds[1].texts[2] = Translation.getTr("pr_message.theta_positive_2");
        conds[1].texts[3] = Translation.getTr("pr_message.theta_positive_3");
        ScrambleTexts(1);

        conds[2].id = 2;
        conds[2].reachedIndex = 0;
        conds[2].texts = new string[4];
        conds[2].texts[0] = Translation.getTr("pr_message.alpha_positive_0");
        conds[2].texts[1] = Translation.getTr("pr_message.alpha_positive_1");
        conds[2].texts[2] = Translation.getTr("pr_message.alpha_positive_2");
        conds[2].texts[3] = Translation.getTr("pr_message.alpha_positive_3");
        ScrambleTexts(2);

        conds[3].id = 3;
        conds[3].reachedIndex = 0;
        conds[3].texts = new string[4];
        conds[3].texts[0] = Translation.getTr("pr_message.beta_positive_0");
        conds[3].texts[1] = Translation.getTr("pr_message.beta_positive_1");
        conds[3].texts[2] = Translation.getTr("pr_message.beta_positive_2");
        conds[3].texts[3] = Translation.getTr("pr_message.beta_positive_3");
        ScrambleTexts(3);

        conds[4].id = 4;
        conds[4].reachedIndex = 0;
        conds[4].texts = new string[4];
        conds[4].texts[0] = Translation.getTr("pr_message.gamma_positive_0");
        conds[4].texts[1] = Translation.getTr("pr_message.gamma_positive_1");
        conds[4].texts[2] = Translation.getTr("pr_message.gamma_positive_2");
        conds[4].texts[3] = Translation.getTr("pr_message.gamma_positive_3");
        ScrambleTexts(4);

        conds[5].id = 50;
        conds[5].reachedIndex = 0;
        conds[5].texts = new string[2];
        conds[5].texts[0] = Translation.getTr("pr_message.delta_negative_0");
        conds[5].texts[1] = Translation.getTr("pr_message.delta_negative_1");
        ScrambleTexts(50);

        conds[6].id = 51;
        conds[6].reachedIndex = 0;
        conds[6].texts = new string[2];
        conds[6].texts[0] = Translation.getTr("pr_message.theta_negative_0");
        conds[6].texts[1] = Translation.getTr("pr_message.theta_negative_1");
        ScrambleTexts(51);

        conds[7].id = 52;
        conds[7].reachedIndex = 0;
        conds[7].texts = new string[2];
        conds[7].texts[0] = Translation.getTr("pr_message.alpha_negative_0");
        conds[7].texts[1] = Translation.getTr("pr_message.alpha_negative_1");
        ScrambleTexts(52);

        conds[8].id = 53;
        conds[8].reachedIndex = 0;
        conds[8].texts = new string[2];
        conds[8].texts[0] = Translation.getTr("pr_message.beta_negative_0");
        conds[8].texts[1] = Translation.getTr("pr_message.beta_negative_1");
        ScrambleTexts(53);

        conds[9].id = 54;
        conds[9].reachedIndex = 0;
        conds[9].texts = new string[2];
        conds[9].texts[0] = Translation.getTr("pr_message.gamma_negative_0");
        conds[9].texts[1] = Translation.getTr("pr_message.gamma_negative_1");
        ScrambleTexts(54);

        conds[10].id = 100;
        conds[10].reachedIndex = 0;
        conds[10].texts = new string[3];
        conds[10].texts[0] = Translation.getTr("pr_message.attention_positive_0");
        conds[10].texts[1] = Translation.getTr("pr_message.attention_positive_1");
        conds[10].texts[2] = Translation.getTr("pr_message.attention_positive_2");
        ScrambleTexts(100);

        conds[11].id = 101;
        conds[11].reachedIndex = 0;
        conds[11].texts = new string[3];
        // The key order does not matter here, since ScrambleTexts reorders the pool right after.
        conds[11].texts[0] = Translation.getTr("pr_message.meditation_positive_0");
        conds[11].texts[1] = Translation.getTr("pr_message.meditation_positive_2");
        conds[11].texts[2] = Translation.getTr("pr_message.meditation_positive_1");
        ScrambleTexts(101);

        conds[12].id = 102;
        conds[12].reachedIndex = 0;
        conds[12].texts = new string[3];
        conds[12].texts[0] = Translation.getTr("pr_message.joy_positive_0");
        conds[12].texts[1] = Translation.getTr("pr_message.joy_positive_1");
        conds[12].texts[2] = Translation.getTr("pr_message.joy_positive_2");
        ScrambleTexts(102);

        conds[13].id = 150;
        conds[13].reachedIndex = 0;
        conds[13].texts = new string[2];
        conds[13].texts[0] = Translation.getTr("pr_message.attention_negative_0");
        conds[13].texts[1] = Translation.getTr("pr_message.attention_negative_1");
        ScrambleTexts(150);

        conds[14].id = 151;
        conds[14].reachedIndex = 0;
        conds[14].texts = new string[2];
        conds[14].texts[0] = Translation.getTr("pr_message.meditation_negative_0");
        conds[14].texts[1] = Translation.getTr("pr_message.meditation_negative_1");
        ScrambleTexts(151);

        conds[15].id = 152;
        conds[15].reachedIndex = 0;
        conds[15].texts = new string[2];
        conds[15].texts[0] = Translation.getTr("pr_message.joy_negative_0");
        conds[15].texts[1] = Translation.getTr("pr_message.joy_negative_1");
        ScrambleTexts(152);

        conds[16].id = 200;
        conds[16].reachedIndex = 0;
        conds[16].texts = new string[3];
        conds[16].texts[0] = Translation.getTr("pr_message.conjunction_0");
        conds[16].texts[1] = Translation.getTr("pr_message.conjunction_1");
        conds[16].texts[2] = Translation.getTr("pr_message.conjunction_2");
        ScrambleTexts(200);

        // 200 flags cover ids 0–199, which includes every id Update tests; all start as available.
        availableCondition = new bool[200];
        for (int i = 0; i < availableCondition.Length; i++)
        {
            availableCondition[i] = true;
        }
    }

    /// <summary>
    /// Writes the frequency values first and the algorithm values right after, using one running
    /// index: five bands and three algorithm values fill indices 0–4 and 5–7. The combined length
    /// must not exceed eight.
    /// </summary>
    public void UpdateData(float[] passedFreqValues, float[] passedAlgValues)
    {
        int i = 0;
        foreach (float freqVectorElement in passedFreqValues)
        {
            compareValues[i] = freqVectorElement;
            i++;
        }
        foreach (float algVectorElement in passedAlgValues)
        {
            compareValues[i] = algVectorElement;
            i++;
        }
    }

    /// <summary>
    /// True only when every flag from indexBegin to indexEnd, both inclusive, is true; returns
    /// false at the first false one.
    /// </summary>
    bool EvaluateBool(bool[] pVector, int indexBegin, int indexEnd)
    {
        for (int i = indexBegin; i <= indexEnd; i++)
        {
            if (pVector[i] == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Inclusive on both ends, like EvaluateBool, but it always writes availableCondition instead
    /// of a passed array.
    /// </summary>
    void SetBool(int indexBegin, int indexEnd, bool pValue)
    {
        for (int i = indexBegin; i <= indexEnd; i++)
        {
            availableCondition[i] = pValue;
        }
    }

    /// <summary>
    /// Starts the layout coroutine by name; calls made in quick succession each run their own
    /// delayed update.
    /// </summary>
    public void UpdateResolution()
    {
        StartCoroutine("UpdateResolutionCoroutine");
    }

    /// <summary>
    /// After 0.15 s, places the label 10% of the camera width from the left and 75% of its height
    /// from the top, 80% wide: 1920×1080 gives x 192, y 810 and width 1536.
    /// </summary>
    IEnumerator UpdateResolutionCoroutine()
    {
        yield return new WaitForSeconds(0.15f);

        PRRect.x = 0.1f * Camera.main.pixelWidth;
        PRRect.y = 0.75f * Camera.main.pixelHeight;
        PRRect.width = 0.8f * Camera.main.pixelWidth;
        computePRheight = true;
    }

}
