using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TALBELIO
{
    // Clips ears off a polygon: three indices into the points a triangle, each clockwise.
    public class Triangulator
    {
        private readonly Vector2[] points;

        public Triangulator(Vector2[] points)
        {
            this.points = points;
        }

        public int[] Triangulate()
        {
            List<int> left = new List<int>();
            List<int> triangles = new List<int>();
            float area = 0f;
            for (int i = 0; i < points.Length; i++)
            {
                left.Add(i);
                area += Cross(0, i, (i + 1) % points.Length);
            }
            // A round with no ear ends it.
            for (int i = 0, misses = 0; left.Count > 2 && misses < left.Count; i %= left.Count)
            {
                int a = left[(i + left.Count - 1) % left.Count], b = left[i], c = left[(i + 1) % left.Count];
                // Taken backwards, a counter-clockwise polygon's ears are clockwise.
                if (area > 0)
                    (a, c) = (c, a);
                if (IsEar(a, b, c, left))
                {
                    triangles.AddRange(new[] { a, b, c });
                    left.RemoveAt(i);
                    misses = 0;
                }
                else
                {
                    i++;
                    misses++;
                }
            }
            return triangles.ToArray();
        }

        // No other corner may lie in an ear or on its edges, but one at the place of its own corners
        // may: the circle's rim ends where it starts.
        private bool IsEar(int a, int b, int c, List<int> left)
        {
            return Cross(a, b, c) < 0 && !left.Any(p => !Same(p, a) && !Same(p, b) && !Same(p, c)
                && Cross(a, b, p) <= 0 && Cross(b, c, p) <= 0 && Cross(c, a, p) <= 0);
        }

        private bool Same(int p, int q)
        {
            return points[p].x == points[q].x && points[p].y == points[q].y;
        }

        // Twice the signed area of a, b, c: negative when clockwise.
        private float Cross(int a, int b, int c)
        {
            return (points[b].x - points[a].x) * (points[c].y - points[a].y) - (points[b].y - points[a].y) * (points[c].x - points[a].x);
        }
    }
}
