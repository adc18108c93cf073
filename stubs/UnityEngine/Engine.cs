// A stand-in for the Unity engine, made only so that the scripts of src/ build and run:
// the frame loop that a host drives, time, input, scenes and the screen.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the engine does between frames; the host calls it.</summary>
    public static class Host
    {
        /// <summary>
        /// One frame: a pending scene load completes, new behaviours start, then FixedUpdate, the
        /// physics step, Update, the animators, coroutines and LateUpdate; sounds advance and
        /// destroyed objects leave.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = Time.fixedDeltaTime = deltaTime;
            Input.NextFrame();
            SceneManager.CompletePendingLoad();
            Time.timeSinceLevelLoad += deltaTime;
            StartNew();
            Send("FixedUpdate");
            Physics2D.Step(deltaTime);
            Send("Update");
            foreach (Animator anim in Live<Animator>())
                anim.Step();
            foreach (Coroutine co in MonoBehaviour.coroutines.ToArray())
            {
                if (co.owner.gameObject.pendingDestroy || co.owner.Dead || !co.routine.MoveNext())
                    MonoBehaviour.coroutines.Remove(co);
            }
            Send("LateUpdate");
            foreach (AudioSource source in Live<AudioSource>())
                source.Advance(deltaTime);
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.pendingDestroy) Remove(go);
        }

        /// <summary>Removes every object and pending load, for a fresh start.</summary>
        public static void Clear()
        {
            foreach (GameObject go in GameObject.all.ToArray())
                Remove(go);
            MonoBehaviour.coroutines.Clear();
            SceneManager.pending = null;
            Time.timeSinceLevelLoad = 0;
            Input.Clear();
        }

        internal static void Remove(GameObject go)
        {
            go.destroyed = true;
            GameObject.all.Remove(go);
        }

        /// <summary>The components of type T on active objects that are not being destroyed.</summary>
        internal static List<T> Live<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.activeInHierarchy && !go.pendingDestroy)
                    foreach (Component c in go.components)
                        if (c is T t && (!(c is Behaviour b) || b.enabled)) list.Add(t);
            return list;
        }

        static void StartNew()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                {
                    if (!mb.started)
                    {
                        mb.started = any = true;
                        mb.Call("Start", new object[0]);
                    }
                }
            }
        }

        internal static void Send(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                if (mb.started && !mb.gameObject.pendingDestroy)
                    mb.Call(method, args);
        }
    }

    public static class Time
    {
        public static float deltaTime, fixedDeltaTime, timeSinceLevelLoad;
    }

    /// <summary>The host holds buttons and sets axes; a button is down on the frame it is first held.</summary>
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), heldLastFrame = new HashSet<string>(), down = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetButton(string name, bool pressed)
        {
            if (pressed) held.Add(name);
            else held.Remove(name);
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        /// <summary>Releases every button and sets every axis to 0.</summary>
        public static void Clear()
        {
            held.Clear();
            axes.Clear();
        }

        internal static void NextFrame()
        {
            down = new HashSet<string>(held);
            down.ExceptWith(heldLastFrame);
            heldLastFrame = new HashSet<string>(held);
        }

        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float v) ? v : 0;
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public enum FullScreenMode
    {
        FullScreenWindow, Windowed
    }

    public struct Resolution
    {
        public int width, height;
    }

    /// <summary>A window of 1200x675 on a display of 1920x1080 until SetResolution changes it.</summary>
    public static class Screen
    {
        public static int width = 1200, height = 675;
        public static FullScreenMode fullScreenMode = FullScreenMode.Windowed;
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>The host registers a builder per build index; loading one runs it in place of the last scene.</summary>
    public static class SceneManager
    {
        static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int active;
        internal static (int index, AsyncOperation operation)? pending;

        public static void AddScene(int buildIndex, Action build)
        {
            builders[buildIndex] = build;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (!go.transform.Root().gameObject.keep) Host.Remove(go);
            active = buildIndex;
            Time.timeSinceLevelLoad = 0;
            builders[buildIndex]();
        }

        /// <summary>The load completes at the start of a later frame.</summary>
        public static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            pending = (buildIndex, new AsyncOperation());
            return pending.Value.operation;
        }

        internal static void CompletePendingLoad()
        {
            if (pending == null) return;
            var (index, operation) = pending.Value;
            pending = null;
            LoadScene(index);
            Host.Send("OnLevelWasLoaded", index);
            operation.isDone = true;
        }
    }
}
