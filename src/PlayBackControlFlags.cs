/*
 * Decides each frame whether media playback should stop, by checking the latest brainwave band
 * values against a timeline of threshold flags. A caller installs the flags with SetFlags, passes
 * the playback time through SetTime and new band values through SetBrainwavesValues. The next
 * Update moves to the flag whose time has been reached and, only if fresh values arrived, asks
 * that flag's Output to judge them. The verdict is kept as PlayBackState and the explanation as
 * Message.
 */
using System.Xml.Serialization;
using UnityEngine;


public class PlayBackControlFlags : MonoBehaviour {
    public const int STATE_STOP = 1;
    public const int STATE_PLAY = 2;
    public const int STATE_UNKNOWN = 3;
        
    public bool isEnabled = true;
    private PlayBackFlag[] playBackFlags;
    private int currentPlayBackFlagIndex;
    private int playbackState = STATE_UNKNOWN;
    private float currentTime = 0;
    private string stopMessage = string.Empty;
    /// <summary>
    /// Set by SetBrainwavesValues and cleared after one evaluation, so each batch of values is
    /// judged at most once.
    /// </summary>
    private bool compute = false;        

    //numbers of frequencies for a single flag is not dynamical, always 5
    private float[] bwFrequenciesValues = new float[5];
    private float[] bwAlgorithmValues = new float[10];


    public int PlayBackState
    {
        get
        {
            return playbackState;
        }
    }
    public string Message {
        get {
            return stopMessage;
        }
    }


    private void Update()
    {
        if (isEnabled)
        {
            if (playBackFlags != null)
            {
                if (playBackFlags.Length > 0)
                {
                    // Before the first flag's time no flag applies, so pending values are dropped
                    // instead of being judged by flag 0.
                    if (currentTime < playBackFlags[0].time)
                    {
                        compute = false;
                    }
                    // Moves forward at most one flag per frame and never back, so a jump past
                    // several flags takes that many frames to catch up; only SetFlags returns the
                    // index to 0.
                    if (
                        (currentPlayBackFlagIndex + 1 < playBackFlags.Length) &&
                        (currentTime >= playBackFlags[currentPlayBackFlagIndex + 1].time)
                    )
                    {
                        currentPlayBackFlagIndex++;
                    }
                    if (compute)
                    {
                        if (playBackFlags[currentPlayBackFlagIndex].Output(bwFrequenciesValues, out stopMessage))
                        {
                            playbackState = STATE_STOP;
                        }
                        else
                        {
                            playbackState = STATE_PLAY;
                        }
                        compute = false;
                    }
                }
            }            

        }
    }

    public void SetFlags(PlayBackFlag[] _playBackFlags)
    {
        playBackFlags = _playBackFlags;
        currentPlayBackFlagIndex = 0;
        // While disabled, the previous state is kept.
        if (isEnabled)
        {
            playbackState = STATE_PLAY;
        }
    }

    public void SetBrainwavesValues(float[] _frequencies, float[] _algorithms)
    {
        bwFrequenciesValues = _frequencies;
        bwAlgorithmValues = _algorithms;
        compute = true;
    }    

    public void SetTime(float _currentTime)
    {
        currentTime = _currentTime;
    }

}

/// <summary>
/// One timeline entry: from time onward, band i is compared as a percentage with
/// partialConditionFreqThreshold[i], in the direction given by partialConditionFreqSign[i].
/// </summary>
public class PlayBackFlag
{
    public float time;
    public bool[] partialConditionFreqSign = new bool[5];
    public int[] partialConditionFreqThreshold = new int[10];
    private byte[] partialConditionAlgSign = new byte[5];
    private int[] partialConditionAlgThreshold = new int[10];


    string[] freqNames = new string[]{Translation.getTr("algorithm_name.delta"), 
        Translation.getTr("algorithm_name.theta"), 
        Translation.getTr("algorithm_name.alpha"), 
        Translation.getTr("algorithm_name.beta"), 
        Translation.getTr("algorithm_name.gamma")};

    /// <summary>
    /// GT means the band must stay at or below its threshold, so going above it counts as a miss;
    /// LT is the reverse.
    /// </summary>
    const bool GT = true;
    const bool LT = false;

    /// <summary>
    /// Every one of the five bands gets GT with threshold 0, so any band value above zero asks for
    /// a stop.
    /// </summary>
    public PlayBackFlag() {
        for (int tt = 0; tt < 5; tt++)
        {
            partialConditionFreqSign[tt] = GT;
        }
    }
    public PlayBackFlag(bool[] _partialConditionFreqSign, int[] _partialConditionFreqThreshold) {
        partialConditionFreqSign = _partialConditionFreqSign;
        partialConditionFreqThreshold = _partialConditionFreqThreshold;
    }
    /// <summary>
    /// Returns true when playback should stop. Values are fractions scaled by 100; for example, GT
    /// with threshold 40 and value 0.45 gives 45 &gt; 40, a miss, and adds the line "Keep &lt;band
    /// name&gt; below 40%". Values, thresholds and the five names must cover every index of the
    /// sign array.
    /// </summary>
    public bool Output(float[] _freqValues, out string _messageWhyStop)
    {   
            // return true if Media should Stop
        _messageWhyStop = "For continue Playing you need to:";
            // Starting at true means a null or empty sign array stops playback, and the message is
            // only the heading line.
            bool result = true;
            if (partialConditionFreqSign != null && partialConditionFreqSign.Length > 0)
            {
                if (partialConditionFreqSign[0])
                {
                    result = _freqValues[0] * 100f > partialConditionFreqThreshold[0];
                }
                else
                {
                    result = _freqValues[0] * 100f < partialConditionFreqThreshold[0];
                }
                bool bandMissed;
                if (result)
                {
                    _messageWhyStop += "\nKeep " + freqNames[0] +
                        (partialConditionFreqSign[0] ? " below " : " above ") + 
                        partialConditionFreqThreshold[0].ToString() + "%";
                }
                for (int tt = 1; tt < partialConditionFreqSign.Length; tt++)
                {                              
                    if (partialConditionFreqSign[tt])
                    {
                        bandMissed = _freqValues[tt] * 100f > partialConditionFreqThreshold[tt];
                    }
                    else
                    {
                        bandMissed = _freqValues[tt] * 100f < partialConditionFreqThreshold[tt];
                    }
                    if (bandMissed)
                    {
                        _messageWhyStop += "\nKeep " + freqNames[tt] +
                            (partialConditionFreqSign[tt] ? " below " : " above ") +
                            partialConditionFreqThreshold[tt].ToString() + "%";
                    }
                    // One missed band is enough to stop, and each missed band adds its own line.
                    result |= bandMissed;
                }
            }
           return result;   
    }
}
