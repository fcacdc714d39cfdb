// Stand-in for the maker's CAD math library DotCAD.Math, which can't be had.
// Only the members the project calls, written from its callers: points and vectors in 3D.
using System;
using System.Collections.Generic;

namespace DotCAD.Math
{
    /// <summary>A point or a vector in 3D. A value type with value equality (it is used as a Dictionary key).</summary>
    public struct Point : IEquatable<Point>
    {
        /// <summary>The distance under which two points are near.</summary>
        public const double Tolerance = 1e-6;

        public double X;
        public double Y;
        public double Z;

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Point Empty
        {
            get { return new Point(0, 0, 0); }
        }

        public double Length
        {
            get { return System.Math.Sqrt(Dot(this)); }
        }

        public static Point operator +(Point a, Point b) { return new Point(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Point operator -(Point a, Point b) { return new Point(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Point operator *(Point a, double s) { return new Point(a.X * s, a.Y * s, a.Z * s); }

        public double Dot(Point p) { return X * p.X + Y * p.Y + Z * p.Z; }

        public Point Cross(Point p) { return new Point(Y * p.Z - Z * p.Y, Z * p.X - X * p.Z, X * p.Y - Y * p.X); }

        /// <summary>The vector of length 1 in the same direction (a zero vector stays zero).</summary>
        public Point Unit()
        {
            double length = Length;
            return length == 0 ? this : this * (1 / length);
        }

        /// <summary>A unit vector perpendicular to this one: turned a quarter in the XY plane, or the X axis for a vector along Z.</summary>
        public Point Vertical()
        {
            if (System.Math.Abs(X) <= Tolerance && System.Math.Abs(Y) <= Tolerance)
            {
                return new Point(1, 0, 0);
            }
            return new Point(-Y, X, 0).Unit();
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsNear(Point p)
        {
            return (this - p).Length <= Tolerance;
        }

        /// <summary>The angle between two vectors, in degrees (0 to 180).</summary>
        public double Angle(Point p)
        {
            double lengths = Length * p.Length;
            if (lengths == 0)
            {
                return 0;
            }
            double cos = System.Math.Max(-1, System.Math.Min(1, Dot(p) / lengths));
            return System.Math.Acos(cos) * 180 / System.Math.PI;
        }

        public bool Equals(Point p) { return X == p.X && Y == p.Y && Z == p.Z; }

        public override bool Equals(object obj) { return obj is Point && Equals((Point)obj); }

        // + 0.0 turns -0.0 into 0.0, which Equals takes as the same
        public override int GetHashCode() { return ((X + 0.0).GetHashCode() * 397 ^ (Y + 0.0).GetHashCode()) * 397 ^ (Z + 0.0).GetHashCode(); }

        public override string ToString() { return "(" + X + ", " + Y + ", " + Z + ")"; }
    }

    /// <summary>A list of points.</summary>
    public class PointArray : List<Point>
    {
    }
}
