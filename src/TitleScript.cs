using UnityEngine;

public class TitleScript : MonoBehaviour
{
    public static TitleScript titleScript;
    public Transform camPos, camLook;
    float scaleSpeedMod;
    
    // Start is called before the first frame update
    void Start()
    {
        titleScript = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Shrinks the title as camSpeedMod rises toward 1; scaleSpeedMod ramps over four seconds
        // so the shrink starts gently.
        if (PlayerScript.player.camSpeedMod > 0)
        {
            scaleSpeedMod = Mathf.MoveTowards(scaleSpeedMod, 1, Time.deltaTime * 0.25f);
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * (1 - PlayerScript.player.camSpeedMod), Time.deltaTime * 5 * scaleSpeedMod);
        }
    }
}
