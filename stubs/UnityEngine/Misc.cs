// A stand-in for the Unity engine, made only so that the scripts of src/ build and run:
// animator parameters, sound that plays silently in time, and plain rendering state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds parameters. A trigger stays set until it is reset or consumed; the host attaches an
    /// action to a trigger, run when the animator consumes it in its frame step, in place of the
    /// animation events of a controller.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<string, Action> actions = new Dictionary<string, Action>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        public void OnTrigger(string name, Action action)
        {
            actions[name] = action;
        }

        internal void Step()
        {
            foreach (KeyValuePair<string, Action> pair in actions)
                if (triggers.Remove(pair.Key))
                    pair.Value();
        }
    }

    public class AudioClip : Object
    {
        public int frequency;
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>A playing source advances with time and pitch and stops at the clip's end unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public float pitch = 1, volume = 1, time;

        public int timeSamples => clip == null ? 0 : (int)(time * clip.frequency);

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            time = 0;
            isPlaying = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0);
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    /// <summary>Draws nothing; reading material the first time gives the renderer its own copy of the shared one.</summary>
    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName;
        bool ownMaterial;

        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                    sharedMaterial = new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
