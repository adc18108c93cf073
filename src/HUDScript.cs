using UnityEngine;

/// <summary>
/// The screen transition and the restart and exit circles. The transition closes while
/// StartTransition keeps being called or once a load has started, and opens otherwise. Each scene
/// has its own HUD, which starts closed. The static HUD holds the last instance started.
/// </summary>
public class HUDScript : MonoBehaviour
{
    public static HUDScript HUD;
    public Transform transition, restartCircle, exitCircle;
    public float transitionSpeed = 2;

    // How far the transition covers the screen, from 0 (open) to 1 (closed).
    float cover = 1;
    bool closing, loading;

    // Start is called before the first frame update
    void Start()
    {
        HUD = this;
    }

    // Update is called once per frame
    void Update()
    {
        // StartTransition has to be called every frame to keep the transition closing.
        cover = Mathf.MoveTowards(cover, closing || loading ? 1 : 0, Time.deltaTime * transitionSpeed);
        closing = false;
        transition.localScale = Vector3.one * cover;
    }

    public void StartTransition()
    {
        closing = true;
    }

    public void StartLoad()
    {
        loading = true;
    }

    /// <summary>
    /// True once the transition fully covers the screen.
    /// </summary>
    public bool CanRespawn()
    {
        return cover >= 1;
    }

    public void SetRestartCircle(float size)
    {
        restartCircle.localScale = Vector3.one * size;
    }

    public void SetExitCircle(float size)
    {
        exitCircle.localScale = Vector3.one * size;
    }

    /// <summary>
    /// Eases both circles back to nothing.
    /// </summary>
    public void ShrinkRestartCircle()
    {
        restartCircle.localScale = Vector3.Lerp(restartCircle.localScale, Vector3.zero, Time.deltaTime * 10);
        exitCircle.localScale = Vector3.Lerp(exitCircle.localScale, Vector3.zero, Time.deltaTime * 10);
    }
}
