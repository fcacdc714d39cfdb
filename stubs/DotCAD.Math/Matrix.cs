// Stand-in for the maker's CAD math library DotCAD.Math, which can't be had.
// Only the members the project calls, written from its callers: a placement in 3D.
namespace DotCAD.Math
{
    /// <summary>Takes local coordinates to world ones: local X, Y and Z go to XAxis, YAxis and ZAxis, then the point moves by Origin.</summary>
    public class Matrix
    {
        public Point XAxis { get; private set; }
        public Point YAxis { get; private set; }
        public Point ZAxis { get; private set; }
        public Point Origin { get; private set; }

        /// <summary>The rotation whose Z axis is the normal and whose X axis is the vector.</summary>
        public static Matrix FromPlane(Point normal, Point vector)
        {
            Matrix matrix = new Matrix();
            matrix.ZAxis = normal.Unit();
            matrix.XAxis = vector.Unit();
            matrix.YAxis = matrix.ZAxis.Cross(matrix.XAxis);
            return matrix;
        }

        /// <summary>The move by a vector (no turn).</summary>
        public static Matrix Translation(Point vector)
        {
            Matrix matrix = FromPlane(new Point(0, 0, 1), new Point(1, 0, 0));
            matrix.Origin = vector;
            return matrix;
        }

        public Point Apply(Point point)
        {
            return Origin + ApplyVector(point);
        }

        /// <summary>A vector only turns.</summary>
        public Point ApplyVector(Point vector)
        {
            return XAxis * vector.X + YAxis * vector.Y + ZAxis * vector.Z;
        }
    }
}
