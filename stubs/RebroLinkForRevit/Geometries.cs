// Stand-in for the maker's RebroLink document library RebroLinkForRevit, which can't be had.
// Only the members the project calls, written from its callers: the geometries of elements and parts.
// Lengths are millimetres. Each geometry really copies, turns and moves all of its points and vectors.
using System.Collections.Generic;
using DotCAD.Math;

namespace RebroLinkForRevit.Geometries
{
    public abstract class RevitGeometry
    {
        private RevitGeometryVisibility visibility;

        public uint MaterialColor { get; internal set; }

        /// <summary>Where the geometry shows in a family, or null where the file gives none.</summary>
        public RevitGeometryVisibility GetVisibility()
        {
            return visibility;
        }

        internal void SetVisibility(RevitGeometryVisibility visibility)
        {
            this.visibility = visibility;
        }

        public RevitGeometry Clone()
        {
            return Transformed(this, Matrix.Translation(Point.Empty));
        }

        public void Rotate(Matrix matrix)
        {
            Transform(matrix);
        }

        public void Move(Point vector)
        {
            Transform(Matrix.Translation(vector));
        }

        /// <summary>Replaces each point, vector, shape, list and inner geometry by a transformed copy.</summary>
        protected abstract void Transform(Matrix matrix);

        protected static T Transformed<T>(T geometry, Matrix matrix) where T : RevitGeometry
        {
            if (geometry == null)
            {
                return null;
            }
            T copy = (T)((RevitGeometry)geometry).MemberwiseClone();
            copy.Transform(matrix);
            return copy;
        }

        protected static List<T> Transformed<T>(List<T> geometries, Matrix matrix) where T : RevitGeometry
        {
            return geometries.ConvertAll(geometry => Transformed(geometry, matrix));
        }
    }

    public class RevitGeometries : List<RevitGeometry>
    {
    }

    public class RevitGeometryVisibility
    {
        public bool IsShownInPlanRCPCut = true;
        public bool IsShownInFrontBack = true;
        public bool IsShownInLeftRight = true;
        public bool IsShownInTopBottom = true;
        public bool IsShownOnlyWhenCut;
        public bool IsShownInCoarse = true;
        public bool IsShownInMedium = true;
        public bool IsShownInFine = true;
    }

    public class RevitPolygonMesh : RevitGeometry
    {
        public List<Mesh> Meshes { get; internal set; } = new List<Mesh>();

        protected override void Transform(Matrix matrix)
        {
            Meshes = Meshes.ConvertAll(mesh => mesh.Transform(matrix));
        }

        public class Mesh
        {
            public PointArray Vertexs { get; } = new PointArray();
            public List<Face> Faces { get; } = new List<Face>();
            public uint MaterialColor { get; set; }

            internal Mesh Transform(Matrix matrix)
            {
                Mesh copy = new Mesh();
                copy.MaterialColor = MaterialColor;
                copy.Vertexs.AddRange(Vertexs.ConvertAll(matrix.Apply));
                copy.Faces.AddRange(Faces.ConvertAll(face => face.Copy(copy)));
                return copy;
            }

            /// <summary>A face: indexes of its outline into the mesh's vertices, the outlines of its openings, and a flag for each edge.</summary>
            public class Face
            {
                private readonly Mesh owner;
                private readonly List<int> indexes = new List<int>();
                private readonly List<List<int>> insides = new List<List<int>>();
                private readonly List<DotCAD.Math.Mesh.FaceEdgeFlags> edgeFlags = new List<DotCAD.Math.Mesh.FaceEdgeFlags>();

                public Face(Mesh owner)
                {
                    this.owner = owner;
                }

                internal Face Copy(Mesh owner)
                {
                    Face copy = new Face(owner);
                    copy.indexes.AddRange(indexes);
                    copy.insides.AddRange(insides);
                    copy.edgeFlags.AddRange(edgeFlags);
                    return copy;
                }

                public int Count
                {
                    get { return indexes.Count; }
                }

                public int GetIndex(int index)
                {
                    return indexes[index];
                }

                public void Add(int vertexIndex)
                {
                    indexes.Add(vertexIndex);
                }

                public int CountOfInside
                {
                    get { return insides.Count; }
                }

                public List<int> GetIndexesOfInside(int index)
                {
                    return insides[index];
                }

                public void AddInside(List<int> vertexIndexes)
                {
                    insides.Add(vertexIndexes);
                }

                public List<DotCAD.Math.Mesh.FaceEdgeFlags> EdgeFlags
                {
                    get { return edgeFlags; }
                }

                public void AddEdgeFlag(DotCAD.Math.Mesh.FaceEdgeFlags edgeFlag)
                {
                    edgeFlags.Add(edgeFlag);
                }

                /// <summary>The unit normal of the outline (Newell's method), counter-clockwise seen from its side.</summary>
                public Point Normal
                {
                    get
                    {
                        Point normal = Point.Empty;
                        for (int i = 0; i < indexes.Count; i++)
                        {
                            Point p = owner.Vertexs[indexes[i]], q = owner.Vertexs[indexes[(i + 1) % indexes.Count]];
                            normal = normal + new Point((p.Y - q.Y) * (p.Z + q.Z), (p.Z - q.Z) * (p.X + q.X), (p.X - q.X) * (p.Y + q.Y));
                        }
                        return normal.Unit();
                    }
                }
            }
        }
    }

    public class RevitSolid : RevitGeometry
    {
        /// <summary>The same solid as a polygon mesh (with no meshes where the file gives none).</summary>
        public RevitPolygonMesh OriginalMesh { get; internal set; }

        protected override void Transform(Matrix matrix)
        {
            OriginalMesh = Transformed(OriginalMesh, matrix);
        }
    }

    /// <summary>Solids joined, less the voids.</summary>
    public class RevitSolids : RevitSolid
    {
        public List<RevitSolid> Solids { get; internal set; } = new List<RevitSolid>();
        public List<RevitSolid> Voids { get; internal set; } = new List<RevitSolid>();

        protected override void Transform(Matrix matrix)
        {
            base.Transform(matrix);
            Solids = Transformed(Solids, matrix);
            Voids = Transformed(Voids, matrix);
        }
    }

    /// <summary>Profile loops pushed along a vector (whose length is the depth).</summary>
    public class RevitExtrusion : RevitSolid
    {
        public List<RevitLoop> Loops { get; internal set; } = new List<RevitLoop>();
        public Point Vector { get; internal set; }

        protected override void Transform(Matrix matrix)
        {
            base.Transform(matrix);
            Loops = Transformed(Loops, matrix);
            Vector = matrix.ApplyVector(Vector);
        }
    }

    /// <summary>A solid from a bottom loop to a top loop.</summary>
    public class RevitBlend : RevitSolid
    {
        public RevitLoop BottomLoop { get; internal set; }
        public RevitLoop TopLoop { get; internal set; }

        protected override void Transform(Matrix matrix)
        {
            base.Transform(matrix);
            BottomLoop = Transformed(BottomLoop, matrix);
            TopLoop = Transformed(TopLoop, matrix);
        }
    }

    /// <summary>Profile loops turned about an axis from StartAngle to EndAngle (degrees).</summary>
    public class RevitRevolution : RevitSolid
    {
        public List<RevitLoop> Loops { get; internal set; } = new List<RevitLoop>();
        public Line Axis { get; internal set; }
        public double StartAngle { get; internal set; }
        public double EndAngle { get; internal set; }

        protected override void Transform(Matrix matrix)
        {
            base.Transform(matrix);
            Loops = Transformed(Loops, matrix);
            Axis = Axis.Transform(matrix);
        }
    }

    /// <summary>Profile loops swept along a path of curves.</summary>
    public class RevitSweep : RevitSolid
    {
        public List<RevitLoop> Loops { get; internal set; } = new List<RevitLoop>();
        public List<RevitCurve> Path { get; internal set; } = new List<RevitCurve>();

        protected override void Transform(Matrix matrix)
        {
            base.Transform(matrix);
            Loops = Transformed(Loops, matrix);
            Path = Transformed(Path, matrix);
        }
    }

    /// <summary>A bottom loop swept along a path into a top loop.</summary>
    public class RevitSweptBlend : RevitSolid
    {
        public RevitLoop BottomLoop { get; internal set; }
        public RevitLoop TopLoop { get; internal set; }
        public RevitCurve Path { get; internal set; }

        protected override void Transform(Matrix matrix)
        {
            base.Transform(matrix);
            BottomLoop = Transformed(BottomLoop, matrix);
            TopLoop = Transformed(TopLoop, matrix);
            Path = Transformed(Path, matrix);
        }
    }

    public abstract class RevitCurve : RevitGeometry
    {
        public abstract Point PointS { get; }

        /// <summary>The curve divided into points, from its start to its end.</summary>
        public abstract PointArray GetPoints();
    }

    public class RevitLine : RevitCurve
    {
        public Line Shape { get; internal set; }
        public override Point PointS { get { return Shape.S; } }
        public override PointArray GetPoints() { return Shape.GetPoints(); }
        protected override void Transform(Matrix matrix) { Shape = Shape.Transform(matrix); }
    }

    public class RevitArc : RevitCurve
    {
        public Arc Shape { get; internal set; }
        public override Point PointS { get { return Shape.GetPoint(Shape.StartAngle); } }
        public override PointArray GetPoints() { return Shape.GetPoints(); }
        protected override void Transform(Matrix matrix) { Shape = (Arc)Shape.Transform(matrix); }
    }

    public class RevitEllipseArc : RevitCurve
    {
        public EllipseArc Shape { get; internal set; }
        public override Point PointS { get { return Shape.GetPoint(Shape.StartAngle); } }
        public override PointArray GetPoints() { return Shape.GetPoints(); }
        protected override void Transform(Matrix matrix) { Shape = Shape.Transform(matrix); }
    }

    /// <summary>A NURBS curve by its control points and their weights (divided into points, it follows its control points).</summary>
    public class RevitNurbSpline : RevitCurve
    {
        public PointArray Points { get; internal set; } = new PointArray();
        public List<double> Weights { get; internal set; } = new List<double>();
        public override Point PointS { get { return Points[0]; } }
        public override PointArray GetPoints() { return Points; }

        protected override void Transform(Matrix matrix)
        {
            PointArray points = new PointArray();
            points.AddRange(Points.ConvertAll(matrix.Apply));
            Points = points;
        }
    }

    public class RevitPolyLine : RevitGeometry
    {
        private PointArray points = new PointArray();

        internal RevitPolyLine(PointArray points)
        {
            this.points = points;
        }

        public int Count
        {
            get { return points.Count; }
        }

        public Point GetPoint(int index)
        {
            return points[index];
        }

        protected override void Transform(Matrix matrix)
        {
            PointArray moved = new PointArray();
            moved.AddRange(points.ConvertAll(matrix.Apply));
            points = moved;
        }
    }

    /// <summary>A closed loop: the profile of a solid.</summary>
    public abstract class RevitLoop : RevitGeometry
    {
        /// <summary>The points around the loop, each once (curves divided into points).</summary>
        public PointArray GetPoints()
        {
            PointArray points = new PointArray();
            foreach (Point p in GetOutline())
            {
                if (points.Count == 0 || !p.IsNear(points[points.Count - 1]))
                {
                    points.Add(p);
                }
            }
            if (points.Count > 1 && points[0].IsNear(points[points.Count - 1]))
            {
                points.RemoveAt(points.Count - 1);
            }
            return points;
        }

        protected abstract IEnumerable<Point> GetOutline();
    }

    public class RevitRectangle : RevitLoop
    {
        public Rectangle Shape { get; internal set; }
        protected override IEnumerable<Point> GetOutline() { return Shape.GetPoints(); }
        protected override void Transform(Matrix matrix) { Shape = Shape.Transform(matrix); }
    }

    public class RevitCircle : RevitLoop
    {
        public Circle Shape { get; internal set; }
        protected override IEnumerable<Point> GetOutline() { return Shape.GetPoints(); }
        protected override void Transform(Matrix matrix) { Shape = (Circle)Shape.Transform(matrix); }
    }

    public class RevitEllipse : RevitLoop
    {
        public Ellipse Shape { get; internal set; }
        protected override IEnumerable<Point> GetOutline() { return Shape.GetPoints(); }
        protected override void Transform(Matrix matrix) { Shape = (Ellipse)Shape.Transform(matrix); }
    }

    public class RevitPolyface : RevitLoop
    {
        public Polyface Shape { get; internal set; }
        protected override IEnumerable<Point> GetOutline() { return Shape.GetPoints(); }
        protected override void Transform(Matrix matrix) { Shape = Shape.Transform(matrix); }
    }

    public class RevitCurveLoop : RevitLoop
    {
        public List<RevitCurve> Curves { get; internal set; } = new List<RevitCurve>();

        protected override IEnumerable<Point> GetOutline()
        {
            foreach (RevitCurve curve in Curves)
            {
                foreach (Point p in curve.GetPoints())
                {
                    yield return p;
                }
            }
        }

        protected override void Transform(Matrix matrix) { Curves = Transformed(Curves, matrix); }
    }
}
