// Stand-in for the maker's CAD math library DotCAD.Math, which can't be had.
// Only the members the project calls, written from its callers: curves and plane shapes in 3D.
// Transform gives a moved copy; GetPoints divides a curve into points (16 segments a full turn).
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

        public Line Transform(Matrix matrix)
        {
            return new Line(matrix.Apply(S), matrix.Apply(E));
        }

        public PointArray GetPoints()
        {
            return new PointArray { S, E };
        }
    }

    /// <summary>An elliptical arc about Center: RadiusX along Vector (angle 0), RadiusY along YVector (angle 90); angles in degrees.</summary>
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

        public Point GetPoint(double angle)
        {
            double radian = angle * System.Math.PI / 180;
            return Center + Vector.Unit() * (RadiusX * System.Math.Cos(radian)) + YVector.Unit() * (RadiusY * System.Math.Sin(radian));
        }

        public PointArray GetPoints()
        {
            int count = System.Math.Max(2, (int)System.Math.Ceiling(System.Math.Abs(EndAngle - StartAngle) / 22.5));
            PointArray points = new PointArray();
            for (int i = 0; i <= count; i++)
            {
                points.Add(GetPoint(StartAngle + (EndAngle - StartAngle) * i / count));
            }
            return points;
        }

        /// <summary>A moved copy, of the same kind.</summary>
        public EllipseArc Transform(Matrix matrix)
        {
            EllipseArc copy = (EllipseArc)MemberwiseClone();
            copy.Center = matrix.Apply(Center);
            copy.Vector = matrix.ApplyVector(Vector);
            copy.YVector = matrix.ApplyVector(YVector);
            return copy;
        }
    }

    /// <summary>A circular arc: an elliptical arc whose two radii are Radius.</summary>
    public class Arc : EllipseArc
    {
        public Arc(Point center, Point vector, Point yVector, double radius, double startAngle, double endAngle)
            : base(center, vector, yVector, radius, radius, startAngle, endAngle)
        {
        }

        public double Radius
        {
            get { return RadiusX; }
        }
    }

    /// <summary>A whole circle.</summary>
    public class Circle : Arc
    {
        public Circle(Point center, Point vector, Point yVector, double radius)
            : base(center, vector, yVector, radius, 0, 360)
        {
        }
    }

    /// <summary>A whole ellipse.</summary>
    public class Ellipse : EllipseArc
    {
        public Ellipse(Point center, Point vector, Point yVector, double radiusX, double radiusY)
            : base(center, vector, yVector, radiusX, radiusY, 0, 360)
        {
        }
    }

    /// <summary>A rectangle about Center: Width along Vector, Height along YVector.</summary>
    public class Rectangle
    {
        public Rectangle(Point center, Point vector, Point yVector, double width, double height)
        {
            Center = center;
            Vector = vector;
            YVector = yVector;
            Width = width;
            Height = height;
        }

        public Point Center { get; private set; }
        public Point Vector { get; private set; }
        public Point YVector { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }

        /// <summary>The four corners, counter-clockwise from Vector to YVector.</summary>
        public PointArray GetPoints()
        {
            Point x = Vector.Unit() * (Width / 2), y = YVector.Unit() * (Height / 2);
            return new PointArray { Center - x - y, Center + x - y, Center + x + y, Center - x + y };
        }

        public Rectangle Transform(Matrix matrix)
        {
            return new Rectangle(matrix.Apply(Center), matrix.ApplyVector(Vector), matrix.ApplyVector(YVector), Width, Height);
        }
    }
}
