/*
 * Shows a sequence of textures as an animation inside a GUI rectangle. Play starts a background
 * thread that steps the shared gifFrame index through the frames at the given rate. Display,
 * called from GUI code, reads that index to pick the texture it draws. Stop clears the playing
 * flag and the thread reference, and that ends the thread's loop.
 */
using UnityEngine;
using System.Threading;

public class GIFPlayer
{
    private GUIStyle gifGUIStyle;

    private Texture2D[] gifFrames;
    private bool gifPlaying = false;
    private volatile int gifFrame = 0; // Frame to show, set by the thread

    private Thread gifThread;

    /// <summary>
    /// The constructor replaces this value. The frame thread divides 1 by it, so it must be
    /// positive.
    /// </summary>
    private float gifFrameRate = 3.0f;

    //---------------------------------------------------------------------------------
    public GIFPlayer(Texture2D[] passedGIFFrames, float passedFrameRate)
    {
        gifFrames = passedGIFFrames;

        gifFrameRate = passedFrameRate;

        gifGUIStyle = new GUIStyle();
    }

    //---------------------------------------------------------------------------------
    public void Display(Rect passedRect)
    {
        if (gifPlaying)
        {
            // The style is set here, on the GUI's thread: the frame thread only picks the frame
            gifGUIStyle.normal.background = gifFrames[gifFrame];
            gifGUIStyle.hover.background = gifFrames[gifFrame];
            gifGUIStyle.active.background = gifFrames[gifFrame];

            GUI.Label(passedRect, string.Empty, gifGUIStyle);
        }
    }

    //---------------------------------------------------------------------------------
    public void Play()
    {
        gifPlaying = true;

        if (gifThread == null)
        {
            gifThread = new Thread(FrameRate);
            gifThread.IsBackground = true;
            gifThread.Start();

            while (!gifThread.IsAlive) ;
        }
    }

    //---------------------------------------------------------------------------------
    public void Stop()
    {
        if (gifPlaying)
        {
            gifPlaying = false;

            // The frame thread keeps running only while gifThread is itself, so dropping the
            // reference lets it exit after its current pass and lets a later Play start a fresh
            // thread.
            gifThread = null;
        }
    }

    //---------------------------------------------------------------------------------
    private void FrameRate()
    {
        int frameIndex = 0;
        int lengthFrames = gifFrames.Length;

        // Seconds per frame: at 4 frames per second this is 0.25, so each frame is held for 250
        // ms.
        float sleepTime = 1.0f / gifFrameRate;

        while (gifPlaying && gifThread == Thread.CurrentThread)
        {
            for (frameIndex = 0 ; frameIndex < lengthFrames; frameIndex++)
            {
                // Once Stop clears the flag, the rest of this pass only sleeps and leaves the
                // shown frame unchanged.
                if (gifPlaying)
                    gifFrame = frameIndex;

                Thread.Sleep((int)(sleepTime * 1000.0f));
            }

            Thread.Sleep(2);
        }
    }
}
