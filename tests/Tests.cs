using System;
using System.Linq;
using TALBELIO;
using UnityEngine;
using Xunit;

public class Tests
{
    // The area covered, each triangle clockwise.
    private static float Area(Vector2[] p, int[] indices) => indices.Chunk(3).Sum(t =>
    {
        Vector2 a = p[t[0]], b = p[t[1]], c = p[t[2]];
        float twice = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        Assert.True(twice < 0);
        return -twice / 2;
    });

    [Fact]
    public void CircleMeshIsAFlatDiscFacingUpBuiltOnce()
    {
        Mesh mesh = TALBELIO.Graphics.CircleMesh;
        Assert.Equal((92, 92, 0f), (mesh.vertices.Length, mesh.uv.Length, mesh.vertices.Max(v => Math.Abs(v.y))));
        Assert.Equal(3.139, Area(mesh.vertices.Select(v => new Vector2(v.x, v.z)).ToArray(), mesh.triangles), 3);
        Assert.Same(mesh, TALBELIO.Graphics.CircleMesh);
    }

    [Fact]
    public void TriangulatorCoversAConcavePolygonEitherWay()
    {
        // An L of area 3, counter-clockwise, then clockwise.
        Vector2[] l = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        foreach (Vector2[] points in new[] { l, l.Reverse().ToArray() })
        {
            int[] indices = new Triangulator(points).Triangulate();
            Assert.Equal((12, 3f), (indices.Length, Area(points, indices)));
        }
    }
}
