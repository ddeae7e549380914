/*
 * Builds a flat, unit-radius disc mesh in the XZ plane on first access and caches it, so every
 * later read returns the same Mesh instance.
 */
using UnityEngine;
using Verse;
using System.Collections.Generic;
namespace TALBELIO
{
    public static class Graphics
    {
        /// <summary>
        /// Stays null until the first CircleMesh read fills it.
        /// </summary>
        private static Mesh CircleMesh_cache;

        public static Mesh CircleMesh
        {
            get
            {
                if (CircleMesh_cache != null)
                    return CircleMesh_cache;
                double RADIUS = 1.0;
                List<Vector2> verts = new List<Vector2>();
                verts.Add(new Vector2(0, 0));
                // Steps 0, 4, …, 360 give 91 rim points, with 360 repeating the 0-degree point, so
                // with the center the mesh has 92 vertices.
                for (int i = 0; i <= 360; i += 4)
                {
                    double rad = i / 180f * System.Math.PI;
                    verts.Add(new Vector2(0, 0) { x = (float)(RADIUS * System.Math.Cos(rad)), y = (float)(RADIUS * System.Math.Sin(rad)) });
                }
                Vector3[] _3verts = new Vector3[verts.Count];
                for (int i = 0; i < _3verts.Length; i++)
                { _3verts[i] = new Vector3(x: verts[i].x, y: 0, z: verts[i].y); }
                Triangulator t = new Triangulator(verts.ToArray());
                int[] indices = t.Triangulate();

                CircleMesh_cache = new Mesh();

                CircleMesh_cache.vertices = _3verts;
                // Every UV is left at (0,0).
                CircleMesh_cache.uv = new Vector2[verts.Count];
                CircleMesh_cache.triangles = indices;
                CircleMesh_cache.RecalculateNormals();
                CircleMesh_cache.RecalculateBounds();
                return CircleMesh_cache;
            }
        }
    }
}
