// Stand-in for the maker's CAD math library DotCAD.Math, which can't be had.
// Only the members the project calls, written from its callers: curves in 3D.
namespace DotCAD.Math
{
    /// <summary>A line segment from S to E.</summary>
    public class Line
    {
        public Line(Point s, Point e)
        {
            S = s;
            E = e;
        }

        public Point S { get; private set; }
        public Point E { get; private set; }

        /// <summary>From S to E.</summary>
        public Point Vector
        {
            get { return E - S; }
        }
    }

    /// <summary>A circular arc about Center in the plane of Vector (angle 0) and YVector (angle 90); angles in degrees.</summary>
    public class Arc
    {
        public Arc(Point center, Point vector, Point yVector, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Vector = vector;
            YVector = yVector;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Point Center { get; private set; }
        public Point Vector { get; private set; }
        public Point YVector { get; private set; }
        public double Radius { get; private set; }
        public double StartAngle { get; private set; }
        public double EndAngle { get; private set; }
    }

    /// <summary>An elliptical arc: RadiusX along Vector, RadiusY along YVector; angles in degrees.</summary>
    public class EllipseArc
    {
        public EllipseArc(Point center, Point vector, Point yVector, double radiusX, double radiusY, double startAngle, double endAngle)
        {
            Center = center;
            Vector = vector;
            YVector = yVector;
            RadiusX = radiusX;
            RadiusY = radiusY;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Point Center { get; private set; }
        public Point Vector { get; private set; }
        public Point YVector { get; private set; }
        public double RadiusX { get; private set; }
        public double RadiusY { get; private set; }
        public double StartAngle { get; private set; }
        public double EndAngle { get; private set; }
    }
}
