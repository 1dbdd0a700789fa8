// Stand-in for Vectrosity's VectorLine, written from the game's calls: a named line of 2D points
// with its segment colours, material and width, on its own GameObject. It draws nothing.
using UnityEngine;

public class VectorLine
{
    public string name;
    /// <summary>The caller's own array, so later changes to it are seen by the line.</summary>
    public Vector2[] points2;
    /// <summary>One colour per segment.</summary>
    public Color[] colors;
    public Material material;
    public float lineWidth;
    public GameObject vectorObject;
    public Mesh mesh;
    public MeshFilter meshFilter;
    /// <summary>The transform given to the last Vector.DrawLine.</summary>
    public Transform drawTransform;

    public VectorLine(string name, Vector2[] points, Color color, Material material, float width)
        : this(name, points, SameColors(points, color), material, width)
    {
    }

    public VectorLine(string name, Vector2[] points, Color[] colors, Material material, float width)
    {
        this.name = name;
        points2 = points;
        this.colors = colors;
        this.material = material;
        lineWidth = width;
        vectorObject = new GameObject("Vector " + name);
        meshFilter = vectorObject.AddComponent<MeshFilter>();
        mesh = new Mesh();
        meshFilter.mesh = mesh;
    }

    private static Color[] SameColors(Vector2[] points, Color color)
    {
        Color[] colors = new Color[Mathf.Max(points.Length - 1, 0)];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = color;
        }
        return colors;
    }
}
