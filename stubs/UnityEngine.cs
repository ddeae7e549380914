// Stand-in for the engine's types that the mod calls; not the engine itself.
namespace UnityEngine;

public struct Vector2 { public float x, y; public Vector2(float x, float y) { this.x = x; this.y = y; } }

public struct Vector3 { public float x, y, z; public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; } }

public class Mesh
{
    public Vector3[] vertices;
    public Vector2[] uv;
    public int[] triangles;
    public void RecalculateNormals() { }
    public void RecalculateBounds() { }
}
