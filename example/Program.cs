// The host: loads scene 0, then reads one line a step from standard input,
// "FRAMES [BUTTON...] [AXIS=VALUE...]", holds the buttons named for that many frames of 1/60 s,
// and prints one line of state after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Names match exactly and case-sensitively. A word that names no button and no axis below
    /// causes the whole input line to be skipped.
    /// </summary>
    static readonly string[] buttons = { "Jump", "Fire1", "Restart", "ExitLevel", "FullScreen" };
    static readonly string[] axes = { "Horizontal" };

    public static void Main()
    {
        Scenes.Register();
        // Register has to run first: LoadScene runs the builder stored for index 0, and if none is
        // stored the dictionary lookup throws.
        SceneManager.LoadScene(0);
        // Holds the simulated seconds over all input lines. It is never reset, even when a scene
        // loads.
        float time = 0;
        int lineNumber = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Counted before the blank and # checks, so an error message gives the line's true
            // place in the input.
            lineNumber++;
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            List<string> held = new List<string>();
            Dictionary<string, float> values = new Dictionary<string, float>();
            // The trimmed line is not empty here, so words has at least one entry. "0 Jump" and
            // "x" both fail this check.
            string error = int.TryParse(words[0], out int frames) && frames > 0 ? null : "FRAMES must be a positive whole number";
            for (int i = 1; i < words.Length && error == null; i++)
            {
                // "Jump" splits into one part and is a button. "Horizontal=-1" splits into two
                // parts and is an axis. "Horizontal=1=2" splits into three parts and is an error.
                // If an axis is repeated, its last value wins.
                string[] pair = words[i].Split('=');
                if (pair.Length == 1 && Array.IndexOf(buttons, words[i]) >= 0)
                    held.Add(words[i]);
                else if (pair.Length == 2 && Array.IndexOf(axes, pair[0]) >= 0 && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                    values[pair[0]] = value;
                else
                    error = "unknown button or axis '" + words[i] + "'";
            }
            if (error != null)
            {
                Console.Error.WriteLine($"line {lineNumber} skipped: {error}");
                continue;
            }
            // This releases the previous line's buttons, but Input keeps last frame's held set. So
            // after "5 Jump", a second "5 Jump" leaves Jump held with no new press on its first
            // frame.
            Input.Clear();
            foreach (string button in held)
                Input.SetButton(button, true);
            foreach (KeyValuePair<string, float> axis in values)
                Input.SetAxis(axis.Key, axis.Value);
            for (int i = 0; i < frames; i++)
            {
                Host.Step(1 / 60f);
                time += 1 / 60f;
            }
            Console.WriteLine(State(time));
        }
    }

    static string State(float time)
    {
        // The title scene has no LevelClearButton, so clear prints as "-" there.
        PlayerScript player = PlayerScript.player;
        MusicLooper looper = MusicLooper.looper;
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:0.00} scene={1} player={2} at {3} checkpoint={4} hud={5:0.00} levelTime={6:0.00} music={7}@{8} beat={9} clear={10} screen={11} {12}x{13}",
            time, SceneManager.GetActiveScene().buildIndex, player.currentState, (Vector2)player.transform.position, player.checkpoint.name,
            HUDScript.HUD.transition.localScale.x, MainScript.main.levelTime, looper.currentTrack, looper.currentPosition,
            looper.GetComponent<CycleManager>().currentNode, UnityEngine.Object.FindObjectOfType<LevelClearButton>()?.timeText.text ?? "-", Screen.fullScreenMode, Screen.width, Screen.height);
    }
}
