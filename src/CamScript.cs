using UnityEngine;

/// <summary>
/// The rig follows targetPos and keeps the camera aimed at targetLook. The static camScript holds
/// the last instance started.
/// </summary>
public class CamScript : MonoBehaviour
{
    public static CamScript camScript;
    public Transform cam;
    public Transform targetPos;
    public Transform targetLook;

    // Start is called before the first frame update
    void Start()
    {
        camScript = this;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        transform.position = targetPos.position;
        cam.LookAt(targetLook);
    }

    public void ResetCam()
    {

    }
}
