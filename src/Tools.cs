/*
 * Static vector helpers for zeroing y, projecting onto a plane, 2D/3D conversion and frame-rate
 * independent damping.
 */
using UnityEngine;

public class Tools
{
    public static Vector2 FlattenV2(Vector2 v2)
    {
        v2.y = 0;

        return v2;
    }

    /// <summary>
    /// For a plane through the origin, this drops the vector's component along the normal, with z
    /// taken as 0.
    /// </summary>
    public static Vector2 FlattenV2toPlane(Vector2 v2, Plane p)
    {
        return p.ClosestPointOnPlane(v2);
    }

    public static Vector3 FlattenV3(Vector3 v3)
    {
        v3.y = 0;

        return v3;
    }

    public static Vector2 V3toV2(Vector3 v3)
    {
        return v3;
    }

    public static Vector3 V2toV3(Vector3 v3)
    {
        return v3;
    }

    //smoothing based on this unity talk: http://youtu.be/LSNQuFEDOyQ?t=1396
    //smoothing should be between 1 and 0
    public static float Damp(float source, float target, float smoothing, float dt)
    {
        // Lerping by 1 - smoothing^dt makes split steps agree: smoothing 0.5 moves half way in dt
        // 1 and 0.75 in dt 2, the same as two half steps.
        return Mathf.Lerp(source, target, 1 - Mathf.Pow(smoothing, dt));
    }

    public static Vector3 Damp(Vector3 source, Vector3 target, float smoothing, float dt)
    {
        return Vector3.Lerp(source, target, 1 - Mathf.Pow(smoothing, dt));
    }
}
