/*
 * Level-end version of the level button. The first pound plays the victory animation and sets
 * MainScript.victory, which stops the level timer. It also switches the music to the victory clip.
 * After that the button shows the frozen level time, and once that music ends and no load is
 * running it loads its level.
 */
using System;
using UnityEngine;
using TMPro;

public class LevelClearButton : LevelButtonScript
{
    public TextMeshProUGUI timeText;
    bool victory;
    Animator anim;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        if(victory && !MusicLooper.looper.MusicPlaying() && !MainScript.loading)
        {
            LevelLoader.loader.LoadLevel(level);
        }
        if (victory)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(MainScript.main.levelTime);
            // Shows minutes:seconds.milliseconds, so 83.5 s becomes "01:23.500". Hours are not
            // shown.
            timeText.text = string.Format("{0:00}:{1:00}.{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
        }
    }

    public override void Pound()
    {
        // Later pounds are ignored, so the victory sequence starts only once.
        if (!victory)
        {
            anim.SetTrigger("Victory");
            victory = true;
            MainScript.victory = true;
            MusicLooper.looper.SetVictory();
        }
    }
}
