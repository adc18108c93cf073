using UnityEngine;

/// <summary>
/// Turns the music source's playback time into a beat index that loops over numNotes, and writes it
/// to the CycleManager.
/// </summary>
public class MusicCycleScript : MonoBehaviour
{
    public int numNotes = 8;
    public int samplesPerBeat = 15395;
    public float bpm = 120f;
    public AudioSource musicSource;
    float timePerBeat;
    CycleManager cm;

    // Start is called before the first frame update
    void Start()
    {
        cm = GetComponent<CycleManager>();
        // Seconds per beat. 120 bpm gives 0.5 s.
        timePerBeat = 1f / (bpm / 60f);
    }

    // Update is called once per frame
    void Update()
    {
        // Example: 3.7 s at 0.5 s per beat is beat 7, and 7 % 8 keeps it 7.
        int beatNum = Mathf.FloorToInt(musicSource.time / timePerBeat);
        beatNum %= numNotes;
        cm.currentNode = beatNum;
    }
}
