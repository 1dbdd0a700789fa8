// Stand-in for Vectrosity's Vector class, written from the game's calls: the line camera and the
// calls on lines. It keeps what it is given and draws nothing.
using UnityEngine;

public static class Vector
{
    public static Camera cam;

    /// <summary>Makes the camera the lines are drawn through, once.</summary>
    public static Camera SetCamera()
    {
        if (cam == null)
        {
            GameObject camObject = new GameObject("VectorCam");
            cam = camObject.AddComponent<Camera>();
        }
        return cam;
    }

    public static void DrawLine(VectorLine line, Transform transform)
    {
        line.drawTransform = transform;
    }

    public static void SetColors(VectorLine line, Color[] colors)
    {
        line.colors = colors;
    }

    public static void DestroyLine(VectorLine line)
    {
        if (line == null)
        {
            return;
        }
        Object.Destroy(line.vectorObject);
        Object.Destroy(line.mesh);
    }
}
