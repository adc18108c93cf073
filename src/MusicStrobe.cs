/*
 * Flashes two materials in turn on the beat from a CycleManager. Entering an even beat flashes
 * mat2, entering an odd beat flashes mat, and both fade back to startColor at rate 4. The
 * canStrobe flags limit each flash to the first frame of a beat, not every frame of it. The
 * materials are also published in static fields.
 */
using UnityEngine;

public class MusicStrobe : MonoBehaviour
{
    public static Material strobeMat, strobeMat2;
    public Renderer sampleObject;
    public Material mat, mat2;
    public Color startColor, flashColor;
    bool canStrobe, canStrobe2;
    CycleManager cm;

    // Start is called before the first frame update
    void Start()
    {
        cm = GetComponent<CycleManager>();
        strobeMat = mat;
        strobeMat2 = mat2;
    }

    void Update()
    {
        float speed = 4;
        // The fade runs before the flash, so a flash set this frame is shown at full flashColor.
        mat.SetColor("_Color", Color.Lerp(mat.GetColor("_Color"), startColor, Time.deltaTime * speed));
        mat2.SetColor("_Color", Color.Lerp(mat2.GetColor("_Color"), startColor, Time.deltaTime * speed));
        if(cm.currentNode%2 == 0)
        {
            if (canStrobe2)
            {
                mat2.SetColor("_Color", flashColor);
            }
            canStrobe = true;
            canStrobe2 = false;
        }
        else
        {
            if (canStrobe)
            {
                mat.SetColor("_Color", flashColor);
            }
            canStrobe = false;
            canStrobe2 = true;
        }
    }
}
