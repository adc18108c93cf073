/*
 * Single-instance scene loader. LoadLevel records a request only while none is pending (level
 * below zero). Update starts the async load once the HUD reports it can respawn, sets
 * MainScript.loading, and asks the music to fade. When the scene finishes, the coroutine sets
 * level back to -1 and clears the loading flag, which opens LoadLevel for the next request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public static LevelLoader loader;
    public static int level;
    private Vector2 startPos;
    private Rigidbody2D rb;
    private bool startLoad;
    private Coroutine loadCo;

    // Start is called before the first frame update
    void Start()
    {
        // A second loader destroys itself, so the static reference keeps pointing at the first
        // one.
        if(loader != null && loader != this)
        {
            Destroy(gameObject);
        }
        else
        {
            level = -1;
            loader = this;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (startLoad){
            if(loadCo == null && HUDScript.HUD.CanRespawn()){
                loadCo = StartCoroutine(LoadYourAsyncScene());
                startLoad = false;
                MainScript.loading = true;
            }
            // The fade is requested every frame while a load waits, including the frame it starts.
            MusicLooper.looper.fadeOut = true;
        }
    }

    public void RestartLevel()
    {
        LoadLevel(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadLevel(int l)
    {
        // A request that arrives while another is pending is dropped.
        if (level < 0)
        {
            level = l;
            startLoad = true;
            HUDScript.HUD.StartLoad();
        }
    }

    IEnumerator LoadYourAsyncScene()
    {
        if (level >= 0)
        {
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(level);

            // Wait until the asynchronous scene fully loads
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
            level = -1;
            MainScript.loading = false;
            loadCo = null;
        }

    }
}
