/*
 * Fires UnityEvents at set points in the music and, when activated, shifts a light's hue on each
 * odd beat from its CycleManager. A trigger fires once when the looper's current track matches its
 * clip number and playback has passed its sample timestamp. It re-arms as soon as either condition
 * stops holding, so it fires again on the next play of that track.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightColorRandomizer : MonoBehaviour
{

    public static LightColorRandomizer lcm;

    public bool activated;
    public CycleManager cm;
    public Color startColor;
    public List<MusicTrigger> musicTriggers;

    float h, s, v;
    int lastBeat;
    Light l;

    // Start is called before the first frame update
    void Start()
    {
        l = GetComponent<Light>();
        cm = GetComponent<CycleManager>();
        lcm = this;
        Color.RGBToHSV(startColor, out h, out s, out v);
    }

    // Update is called once per frame
    void Update()
    {
        foreach(MusicTrigger mt in musicTriggers)
        {
            if(mt.clipNum == MusicLooper.looper.currentTrack && mt.timeStamp < MusicLooper.looper.currentPosition)
            {
                if (!mt.triggered)
                {
                    mt.triggered = true;
                    mt.actions.Invoke();
                }
            }
            else
            {
                mt.triggered = false;
            }
        }

        // lastBeat makes the hue change happen only once per beat, not every frame of it.
        if (activated && cm.currentNode % 2 == 1 && lastBeat != cm.currentNode)
        {
            lastBeat = cm.currentNode;
            // Hue moves 0.2 to 0.5 per odd beat and wraps past 1, so 0.9 + 0.3 becomes 0.2.
            h += Random.Range(0.2f, 0.5f);
            if (h > 1) h -= 1;
            l.color = Color.HSVToRGB(h, s, v);
        }
    }

    public void SetActivated(bool _activated)
    {
        activated = _activated;
        // Applies the current hue at once, whether the light is being turned on or off.
        l.color = Color.HSVToRGB(h, s, v);
    }

}
