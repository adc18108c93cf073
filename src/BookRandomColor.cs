using UnityEngine;

/// <summary>
/// Gives each object a random hue on start and keeps the material's saturation and brightness.
/// </summary>
public class BookRandomColor : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Reading .material gives this renderer its own copy, so each object can get a different
        // colour.
        Material mat = GetComponent<Renderer>().material;
        Color cur = mat.GetColor("_Color");
        float h, s, v;
        Color.RGBToHSV(cur, out h, out s, out v);
        // Only the hue changes. S and V come from the original colour.
        h = Random.Range(0f, 1f);
        cur = Color.HSVToRGB(h, s, v);
        mat.SetColor("_Color", cur);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
