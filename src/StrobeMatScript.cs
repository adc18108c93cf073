using UnityEngine;

/// <summary>
/// Picks one of two shared strobe materials so blocks flash on or off the beat.
/// </summary>
public class StrobeMatScript : MonoBehaviour
{
    public bool offBeat = true;

    // Start is called before the first frame update
    void Start()
    {
        // Assigning .material gives this renderer its own instance, not the shared asset.
        if (offBeat)
            GetComponent<Renderer>().material = MusicStrobe.strobeMat;
        else
            GetComponent<Renderer>().material = MusicStrobe.strobeMat2;
    }
}
