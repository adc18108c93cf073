/*
 * Shows or hides this object's renderer each frame from the shared MusicRenderTrigger state.
 * Objects marked startVisible stay shown while affectStarting is off, and testing mode shows every
 * such object.
 */
using UnityEngine;

[System.Serializable]
public class RenderTrigger
{
    public bool render = true;
    public bool duringLooping;
    public bool affectStarting = true;
    public int timeStamp;
    public bool triggered;
}

public class MusicRender : MonoBehaviour
{
    public bool startVisible;
    bool canTrigger;
    Renderer rend;

    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
        // This sets the state until the first Update, which then takes over from the shared flags.
        if (startVisible)
        {
            rend.enabled = true;
        }
        else
        {
            rend.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Later assignments win. testingOn overrides everything, then the startVisible exemption,
        // then the rendering flag.
        rend.enabled = MusicRenderTrigger.mrt.rendering;
        if(startVisible && !MusicRenderTrigger.mrt.affectStarting)
        {
            rend.enabled = true;
        }
        
        if (MusicRenderTrigger.mrt.testingOn)
        {
            rend.enabled = true;
        }
    }
}
