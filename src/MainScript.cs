/*
 * Persistent game manager that is kept across scene loads. The first instance survives and later
 * ones destroy themselves. It toggles between windowed and fullscreen-window modes and times the
 * level until victory. It turns ResetLevel requests into a one-frame static reset flag that other
 * scripts read in Update. It also stores collected moustache positions so a reset can respawn
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainScript : MonoBehaviour
{
    public static MainScript main;
    public static bool reset;
    bool doReset;

    public static bool loading, victory;

    int windowWidth = 1200;
    int windowHeight = 675;

    public GameObject moustachePrefab;
    List<Vector3> moustachePositions = new List<Vector3>();
    List<GameObject> moustaches = new List<GameObject>();

    public float levelTime;

    public bool showGPtut = true;

    // Start is called before the first frame update
    void Start()
    {
        // The first instance clears loading. A duplicate returns before it changes any shared
        // state.
        if (main == null)
        {
            loading = false;
        }
        else if (main != this)
        {
            Destroy(gameObject);
            return;
        }
        
        transform.parent = null;
        DontDestroyOnLoad(gameObject); 
        main = this;

        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("FullScreen"))
        {
            if (Screen.fullScreenMode == FullScreenMode.Windowed)
            {
                // The window size is saved before going fullscreen so that toggling back restores
                // it. Before the first toggle, 1200x675 is used.
                windowWidth = Screen.width;
                windowHeight = Screen.height;
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.FullScreenWindow);
            }
            else
            {
                Screen.SetResolution(windowWidth, windowHeight, FullScreenMode.Windowed);
            }
        }

        if (!MainScript.victory)
        {
            levelTime += Time.deltaTime;
        }
        
    }

    private void LateUpdate()
    {
        // The LateUpdate after ResetLevel sets reset to true. Update scripts see it true for the
        // whole next frame, and the following LateUpdate clears it because doReset is false by
        // then.
        if (doReset && !reset)
        {
            reset = true;
        }
        else
        {
            reset = false;
        }
        doReset = false;
    }

    private void OnLevelWasLoaded(int level)
    {
        MainScript.victory = false;
        levelTime = 0f;

        // Loading any scene with build index above 0 hides the GPtut object for the rest of the
        // session.
        if(level > 0)
        {
            showGPtut = false;
        }
    }

    public void AddMoustache(Vector3 v3)
    {
        moustachePositions.Add(v3);
    }

    public void ResetLevel()
    {
        ResetPickups();
        doReset = true;
    }

    /// <summary>
    /// Each stored position spawns one moustache. The list is then cleared so that the next reset
    /// does not spawn them again.
    /// </summary>
    void ResetPickups()
    {
        foreach (Vector3 v3 in moustachePositions)
        {
            Instantiate(moustachePrefab, v3, Quaternion.identity);
        }
        moustachePositions.Clear();
    }
}
