/*
 * Global render switch for MusicRender objects, driven by UnityEvents timed to the music. A
 * trigger fires once when the looper's current track matches its clip number and playback has
 * passed its sample timestamp. It re-arms when that stops being true. SetRender and
 * SetAffectStarting are public so those events can set the shared flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicRenderTrigger : MonoBehaviour
{
    public static MusicRenderTrigger mrt;
    public bool testingOn;
    public bool rendering;
    public bool affectStarting = true;
    public List<MusicTrigger> musicTriggers;

    // Start is called before the first frame update
    void Start()
    {
        mrt = this;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (MusicTrigger mt in musicTriggers)
        {
            // The timestamp test is strict, so a trigger at sample 0 fires once playback moves
            // past the first sample.
            if (mt.clipNum == MusicLooper.looper.currentTrack && mt.timeStamp < MusicLooper.looper.currentPosition)
            {
                if (!mt.triggered)
                {
                    mt.triggered = true;
                    mt.actions.Invoke();
                }
            }
            else
            {
                // A trigger re-arms on a track change or on a restart before its timestamp, so
                // each play of the clip fires it again.
                mt.triggered = false;
            }
        }
    }

    public void SetRender(bool render)
    {
        rendering = render;
    }

    public void SetAffectStarting(bool _affectStarting)
    {
        affectStarting = _affectStarting;
    }
}
