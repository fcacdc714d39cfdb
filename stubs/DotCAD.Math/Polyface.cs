// Stand-in for the maker's CAD math library DotCAD.Math, which can't be had.
// Only the members the project calls, written from its callers: a plane polygon with openings, triangulated.
using System.Collections.Generic;

namespace DotCAD.Math
{
    /// <summary>Points in the plane of a Polyface: X and Y along its axes, Z = 0.</summary>
    public class Point2DArray : List<Point>
    {
        // the 3D points they were made from, given back as they were
        internal PointArray Source;
    }

    /// <summary>The openings of a Polyface.</summary>
    public class Point2DArrayArray : List<Point2DArray>
    {
    }

    /// <summary>A plane polygon with openings. Point is a point of its plane, Normal its normal and Vector its X axis.</summary>
    public class Polyface
    {
        private const double Epsilon = 1e-9;

        private PointArray points = new PointArray();
        private Point2DArrayArray openings = new Point2DArrayArray();

        public Point Point { get; set; }
        public Point Normal { get; set; }
        public Point Vector { get; set; }

        public void SetPoints(PointArray points)
        {
            this.points = points;
        }

        /// <summary>The outline, then the points of each opening (the 3D points it was made from, else back from the plane).</summary>
        public PointArray GetPoints()
        {
            PointArray all = new PointArray();
            all.AddRange(points);
            foreach (Point2DArray opening in openings)
            {
                if (opening.Source != null)
                {
                    all.AddRange(opening.Source);
                    continue;
                }
                foreach (Point p in opening)
                {
                    all.Add(Point + XAxis * p.X + YAxis * p.Y);
                }
            }
            return all;
        }

        /// <summary>Puts 3D points into the plane of the polyface.</summary>
        public Point2DArray CreateOpeningPoints(PointArray points)
        {
            Point2DArray plane = new Point2DArray();
            plane.Source = points;
            foreach (Point p in points)
            {
                plane.Add(ToPlane(p));
            }
            return plane;
        }

        public void Opening(Point2DArrayArray openings)
        {
            this.openings.AddRange(openings);
        }

        /// <summary>A moved copy (the openings stay where they are in its plane).</summary>
        public Polyface Transform(Matrix matrix)
        {
            Polyface copy = new Polyface();
            copy.Point = matrix.Apply(Point);
            copy.Normal = matrix.ApplyVector(Normal);
            copy.Vector = matrix.ApplyVector(Vector);
            foreach (Point p in points)
            {
                copy.points.Add(matrix.Apply(p));
            }
            copy.openings.AddRange(openings);
            return copy;
        }

        /// <summary>
        /// Triangulates the outline with its openings: index triples into GetPoints(),
        /// each turning counter-clockwise about Normal.
        /// </summary>
        public List<short> DivideTriangle()
        {
            List<Point> plane = new List<Point>();
            foreach (Point p in points)
            {
                plane.Add(ToPlane(p));
            }
            List<int> polygon = Ring(plane, 0, points.Count, true);
            List<List<int>> holes = new List<List<int>>();
            foreach (Point2DArray opening in openings)
            {
                int start = plane.Count;
                plane.AddRange(opening);
                holes.Add(Ring(plane, start, opening.Count, false));
            }

            // join each opening to the outline by a bridge, the rightmost opening first
            holes.Sort((a, b) => plane[Rightmost(plane, b)].X.CompareTo(plane[Rightmost(plane, a)].X));
            for (int h = 0; h < holes.Count; h++)
            {
                List<int> hole = holes[h];
                int from = hole.IndexOf(Rightmost(plane, hole));
                Point a = plane[hole[from]];
                int best = -1;
                for (int j = 0; j < polygon.Count; j++)
                {
                    Point b = plane[polygon[j]];
                    if (best >= 0 && (b - a).Length >= (plane[polygon[best]] - a).Length
                        || !IsLocallyInside(plane[polygon[(j + polygon.Count - 1) % polygon.Count]], b, plane[polygon[(j + 1) % polygon.Count]], a))
                    {
                        continue;
                    }
                    bool crosses = Crosses(plane, a, b, polygon);
                    for (int k = h; k < holes.Count && !crosses; k++)
                    {
                        crosses = Crosses(plane, a, b, holes[k]);
                    }
                    if (!crosses)
                    {
                        best = j;
                    }
                }
                best = System.Math.Max(best, 0);
                List<int> bridged = new List<int>();
                for (int k = 0; k <= hole.Count; k++)
                {
                    bridged.Add(hole[(from + k) % hole.Count]);
                }
                bridged.Add(polygon[best]);
                polygon.InsertRange(best + 1, bridged);
            }
            return Clip(plane, polygon);
        }

        private Point XAxis
        {
            get { return Vector.Unit(); }
        }

        private Point YAxis
        {
            get { return Normal.Unit().Cross(Vector.Unit()); }
        }

        private Point ToPlane(Point p)
        {
            Point d = p - Point;
            return new Point(d.Dot(XAxis), d.Dot(YAxis), 0);
        }

        // the indices start .. start + count - 1, turned counter-clockwise (or clockwise)
        private static List<int> Ring(List<Point> plane, int start, int count, bool counterClockwise)
        {
            List<int> ring = new List<int>();
            double area = 0;
            for (int i = 0; i < count; i++)
            {
                ring.Add(start + i);
                Point p = plane[start + i], q = plane[start + (i + 1) % count];
                area += p.X * q.Y - q.X * p.Y;
            }
            if (area > 0 != counterClockwise)
            {
                ring.Reverse();
            }
            return ring;
        }

        private static int Rightmost(List<Point> plane, List<int> ring)
        {
            int rightmost = ring[0];
            foreach (int i in ring)
            {
                if (plane[i].X > plane[rightmost].X)
                {
                    rightmost = i;
                }
            }
            return rightmost;
        }

        // > 0 when p is left of the line a -> b
        private static double Side(Point a, Point b, Point p)
        {
            return (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
        }

        // whether p lies inside the ring at its corner prev - v - next (counter-clockwise); a vertex of a bridge stands
        // twice in the ring, and only one of its corners faces p
        private static bool IsLocallyInside(Point prev, Point v, Point next, Point p)
        {
            if (Side(prev, v, next) > 0)
            {
                return Side(prev, v, p) >= 0 && Side(v, next, p) >= 0;
            }
            return Side(prev, v, p) >= 0 || Side(v, next, p) >= 0;
        }

        // whether the segment a - b passes through a vertex of the ring or crosses an edge that does not end at a or b
        private static bool Crosses(List<Point> plane, Point a, Point b, List<int> ring)
        {
            for (int i = 0; i < ring.Count; i++)
            {
                Point c = plane[ring[i]], d = plane[ring[(i + 1) % ring.Count]];
                if (!c.IsNear(a) && !c.IsNear(b) && System.Math.Abs(Side(a, b, c)) <= Epsilon && (c - a).Dot(c - b) < 0)
                {
                    return true;
                }
                if (c.IsNear(a) || c.IsNear(b) || d.IsNear(a) || d.IsNear(b))
                {
                    continue;
                }
                if (Side(a, b, c) * Side(a, b, d) < 0 && Side(c, d, a) * Side(c, d, b) < 0)
                {
                    return true;
                }
            }
            return false;
        }

        // cuts ears off the counter-clockwise ring until one triangle is left
        private static List<short> Clip(List<Point> plane, List<int> ring)
        {
            List<short> triangles = new List<short>();
            int i = 0;
            int misses = 0;
            while (ring.Count > 3 && misses < ring.Count)
            {
                int prev = ring[(i + ring.Count - 1) % ring.Count], cur = ring[i], next = ring[(i + 1) % ring.Count];
                if (IsEar(plane, ring, prev, cur, next))
                {
                    triangles.AddRange(new short[] { (short)prev, (short)cur, (short)next });
                    ring.RemoveAt(i);
                    misses = 0;
                }
                else
                {
                    i++;
                    misses++;
                }
                i %= ring.Count;
            }
            if (ring.Count == 3 && Side(plane[ring[0]], plane[ring[1]], plane[ring[2]]) > Epsilon)
            {
                triangles.AddRange(new short[] { (short)ring[0], (short)ring[1], (short)ring[2] });
            }
            return triangles;
        }

        private static bool IsEar(List<Point> plane, List<int> ring, int prev, int cur, int next)
        {
            Point a = plane[prev], b = plane[cur], c = plane[next];
            if (Side(a, b, c) <= Epsilon)
            {
                return false;
            }
            foreach (int i in ring)
            {
                Point p = plane[i];
                if (p.IsNear(a) || p.IsNear(b) || p.IsNear(c))
                {
                    continue;
                }
                if (Side(a, b, p) >= -Epsilon && Side(b, c, p) >= -Epsilon && Side(c, a, p) >= -Epsilon)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
