/*
 * Converts engine points to and from DotCAD points and finds a representative first point for each
 * kind of Revit loop. The unit constants convert between feet and millimetres, and the
 * one-argument point helpers forward to overloads with true as the flag.
 */
namespace RebroLinkBimRvCore
{
    using DotCAD.Math;
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Geometries;
    using System.Collections.Generic;

    public partial class BimRvGeUtils
    {
        /// <summary>
        /// One foot is 304.8 mm, so multiplying feet by this gives millimetres; for example, 2 ft
        /// becomes 609.6 mm.
        /// </summary>
        public const double ToMillimeterScale = 304.8;
        /// <summary>
        /// This is the reciprocal of 304.8 and turns millimetres into feet: 304.8 mm times this
        /// gives 1 ft.
        /// </summary>
        public const double ToFeetScale = 0.0032808398950131233;

        internal static Point GetGePoint3d(OdGePoint3d gePoint3d)
        {
            return GetGePoint3d(gePoint3d, true);
        }

        /// <summary>
        /// Writes into the caller's storage at p and returns the same pointer, so the result can be
        /// used inline.
        /// </summary>
        internal static unsafe OdGePoint3d* CreateGePoint3d(OdGePoint3d* p, Point point)
        {
            CreateGePoint3d(p, point, true);
            return p;
        }

        /// <summary>
        /// Rectangles, circles and ellipses yield their centre, a polyface yields its shape point,
        /// and a curve loop yields the start of its first curve. Any other loop type, null
        /// included, yields Point.Empty.
        /// </summary>
        internal static Point GetFirstPoint(RebroLinkForRevit.Geometries.RevitLoop revitLoop)
        {
            if (typeof(RebroLinkForRevit.Geometries.RevitRectangle).IsInstanceOfType(revitLoop))
            {
                return ((RebroLinkForRevit.Geometries.RevitRectangle)revitLoop).Shape.Center;
            }
            if (typeof(RebroLinkForRevit.Geometries.RevitCircle).IsInstanceOfType(revitLoop))
            {
                return ((RebroLinkForRevit.Geometries.RevitCircle)revitLoop).Shape.Center;
            }
            if (typeof(RebroLinkForRevit.Geometries.RevitEllipse).IsInstanceOfType(revitLoop))
            {
                return ((RebroLinkForRevit.Geometries.RevitEllipse)revitLoop).Shape.Center;
            }
            if (typeof(RebroLinkForRevit.Geometries.RevitPolyface).IsInstanceOfType(revitLoop))
            {
                return ((RebroLinkForRevit.Geometries.RevitPolyface)revitLoop).Shape.Point;
            }
            if (typeof(RebroLinkForRevit.Geometries.RevitCurveLoop).IsInstanceOfType(revitLoop))
            {
                // The cast makes this call bind to the RevitCurveLoop overload rather than back to
                // this method.
                return GetFirstPoint((RebroLinkForRevit.Geometries.RevitCurveLoop)revitLoop);
            }
            return Point.Empty;
        }

        private static Point GetFirstPoint(RebroLinkForRevit.Geometries.RevitCurveLoop revitCurveLoop)
        {
            List<RebroLinkForRevit.Geometries.RevitCurve>.Enumerator enumerator = revitCurveLoop.Curves.GetEnumerator();
            // An empty curve list gives Point.Empty.
            if (enumerator.MoveNext())
            {
                return enumerator.Current.PointS;
            }
            return Point.Empty;
        }

        private static Point GetFirstPoint(RebroLinkForRevit.Geometries.RevitPolyface revitPolyface)
        {
            return revitPolyface.Shape.Point;
        }

        private static Point GetFirstPoint(RebroLinkForRevit.Geometries.RevitEllipse revitEllipse)
        {
            return revitEllipse.Shape.Center;
        }

        private static Point GetFirstPoint(RebroLinkForRevit.Geometries.RevitCircle revitCircle)
        {
            return revitCircle.Shape.Center;
        }

        private static Point GetFirstPoint(RebroLinkForRevit.Geometries.RevitRectangle revitRectangle)
        {
            return revitRectangle.Shape.Center;
        }
    }
}
