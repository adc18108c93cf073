using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from an empty world and steps it as the example's host does.</summary>
public abstract class World
{
    protected World()
    {
        Host.Clear();
        MainScript.victory = MainScript.reset = MainScript.loading = false;
    }

    protected static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
            Host.Step(1 / 60f);
    }

    /// <summary>Holds the buttons named, and no others, for that many frames.</summary>
    protected static void Hold(int frames, params string[] buttons)
    {
        Walk(frames, 0, buttons);
    }

    protected static void Walk(int frames, float horizontal, params string[] buttons)
    {
        Input.Clear();
        Input.SetAxis("Horizontal", horizontal);
        foreach (string button in buttons)
            Input.SetButton(button, true);
        Step(frames);
    }

    protected static void LoadExample(int scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Step();
    }

    protected static T Add<T>(float x = 0, float y = 0) where T : Component, new()
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }
}
