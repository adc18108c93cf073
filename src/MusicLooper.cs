/*
 * Plays a chain of music clips in which each track names the one that follows it. It exposes the
 * current track and the playback sample position for timed triggers elsewhere. Update moves to
 * nextTrack whenever the source stops, and fades the volume while fadeOut is set. Once SetVictory
 * switches to the one-shot victory clip, Update stops doing both. MusicTrack and MusicTrigger are
 * serializable so that their lists can be edited in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MusicTrack
{
    public AudioClip clip;
    public int nextTrack;
}

[System.Serializable]
public class MusicTrigger
{
    public int clipNum;
    /// <summary>
    /// A position in samples, compared against currentPosition, which holds aSource.timeSamples.
    /// </summary>
    public int timeStamp;
    public bool triggered;
    public UnityEngine.Events.UnityEvent actions;
}

public class MusicLooper : MonoBehaviour
{
    public static MusicLooper looper;
    public List<MusicTrack> musicTracks;
    public int currentTrack;
    public AudioClip victoryMusic;
    bool victory;

    AudioSource aSource;
    public bool looping;

    public bool fadeOut;

    public int currentPosition;

    // Start is called before the first frame update
    void Start()
    {
        looper = this;
        aSource = GetComponent<AudioSource>();
        if(musicTracks.Count > 0)
        {
            aSource.clip = musicTracks[0].clip;
            aSource.Play();
            // With loop off, the source stops at the end of each clip, and that stop is what moves
            // the chain on.
            aSource.loop = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!victory)
        {
            if (!aSource.isPlaying)
            {
                currentTrack = musicTracks[currentTrack].nextTrack;
                aSource.clip = musicTracks[currentTrack].clip;
                aSource.Play();
            }
            currentPosition = aSource.timeSamples;

            if (fadeOut)
            {
                // A fade request in the first second after a scene load is cancelled instead.
                // Later, the Lerp at rate 5 removes about a 5·deltaTime fraction of the volume
                // each frame.
                if (Time.timeSinceLevelLoad > 1)
                {
                    aSource.volume = Mathf.Lerp(aSource.volume, 0, Time.deltaTime * 5f);
                }
                else
                {
                    fadeOut = false;
                }
            }
        }
    }

    public void SetVictory()
    {
        victory = true;
        aSource.Stop();
        // Resets the volume in case a fade had lowered it.
        aSource.volume = 0.4f;
        aSource.loop = false;
        aSource.clip = victoryMusic;
        aSource.Play();
    }

    public bool MusicPlaying()
    {
        return aSource.isPlaying;
    }
}
