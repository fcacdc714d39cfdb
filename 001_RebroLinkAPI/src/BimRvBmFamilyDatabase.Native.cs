/*
 * Builds family elements from geometry. Each public method creates a native node of one kind and
 * fills its named values. Positions are converted to feet, while direction vectors are normalised
 * and left unscaled. The node then goes to CreateElement, or directly to AddElement, together with
 * name/value pairs such as the sketch plane id. Arcs and lines are tied to a sketch plane, so
 * CreateSketchPlane runs first and its id is passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using DotCAD.Math;
using RebroLinkBimRvCore.RevitEnum;

namespace RebroLinkBimRvCore
{
    public partial class BimRvBmFamilyDatabase
    {
        /// <summary>
        /// スケッチ平面を作成します（原点、X 軸、Y 軸）。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CreateSketchPlane(Point origin, Point xVector, Point yVector, ref ulong sketchPlaneId)
        {
            ExportLogger.WriteLine("BimRvBmFamilyDatabase::CreateSketchPlane");
            ExportLogger.EnterSection();
            // The origin is a position and is scaled to feet; the two axes are unit vectors and
            // are not scaled.
            OdBmGNode* gNode = Module1.newGNode("Plane");
            BimRvBmGUtils.SetPoint(gNode, "Origin", origin, true);
            BimRvBmGUtils.SetPoint(gNode, "XVector", xVector.Unit(), false);
            BimRvBmGUtils.SetPoint(gNode, "YVector", yVector.Unit(), false);
            // Passing eOk means ToGNode always wraps the node, so only AddElement can make this
            // fail.
            bool isOk = this.CreateElement("SketchPlane", BimRvBmGUtils.ToGNode(gNode, OdResult.eOk), ref sketchPlaneId);
            ExportLogger.LeaveSection();
            return isOk;
        }

        /// <summary>
        /// 円弧のモデル線分を作成します。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateCurveElement(Arc arc, ulong sketchPlaneId, ref ulong elementId)
        {
            // Arcs and elliptic arcs share one private builder, and only the node kind string
            // differs between them.
            return this.CreateCurveElement("Arc", arc, sketchPlaneId, ref elementId);
        }

        /// <summary>
        /// 楕円弧のモデル線分を作成します。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateCurveElement(EllipseArc ellipseArc, ulong sketchPlaneId, ref ulong elementId)
        {
            return this.CreateCurveElement("Ellipse", ellipseArc, sketchPlaneId, ref elementId);
        }

        /// <summary>
        /// 直線のモデル線分を作成します。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CreateCurveElement(Line line, ulong sketchPlaneId, ref ulong elementId)
        {
            ExportLogger.WriteLine("BimRvBmFamilyDatabase::CreateCurveElement(Line)");
            ExportLogger.EnterSection();
            OdBmGNode* gNode = Module1.newGNode("Line");
            BimRvBmGUtils.SetPoint(gNode, "Start", line.S, true);
            BimRvBmGUtils.SetPoint(gNode, "End", line.E, true);
            // The sketch plane id is written as decimal text in the "SketchPlane" pair.
            bool isOk = this.CreateElement("CurveElement", BimRvBmGUtils.ToGNode(gNode, OdResult.eOk), ref elementId, "SketchPlane", sketchPlaneId.ToString());
            ExportLogger.LeaveSection();
            return isOk;
        }

        /// <summary>
        /// NURBS 曲線のモデル線分を作成します（制御点と重み）。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CreateCurveElement(PointArray points, List<double> weights, ref ulong elementId)
        {
            ExportLogger.WriteLine("BimRvBmFamilyDatabase::CreateCurveElement(NurbSpline)");
            ExportLogger.EnterSection();
            OdBmGNode* gNode = Module1.newGNode("NurbSpline");
            // Control points form an open list, and no sketch plane is attached to NURBS curves.
            OdResult result = BimRvBmGUtils.AppendPoints(gNode, "ControlPoints", points, false);
            // Weights are joined with spaces in XmlConvert's culture-independent format, so
            // weights 1 and 0.5 become "1 0.5".
            Module1.setValue(gNode, "Weights", string.Join(" ", weights.Select(XmlConvert.ToString)));
            // The AppendPoints status decides the outcome: on failure ToGNode disposes the node
            // and returns null, and CreateElement then returns false.
            bool isOk = this.CreateElement("CurveElement", BimRvBmGUtils.ToGNode(gNode, result), ref elementId);
            ExportLogger.LeaveSection();
            return isOk;
        }

        /// <summary>
        /// パラメータを作成します（GUID 指定）。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateFamilyParameter(string name, string description, ParameterType parameterType, BuiltInParameterGroup parameterGroup, Guid guid, ref ulong parameterId)
        {
            ExportLogger.WriteLine("BimRvBmFamilyDatabase::CreateFamilyParameter [" + name + "]");
            ExportLogger.EnterSection();
            // Five name/value pairs are passed, and the Guid uses its default hyphenated text
            // form.
            bool isOk = this.AddElement("FamilyParameter", null, ref parameterId, "Name", name, "Description", description,
                "SpecTypeId", ParameterTypeUtils.GetSpecTypeId(parameterType), "GroupTypeId", BuiltInParameterGroupUtils.GetGroupTypeId(parameterGroup), "Guid", guid.ToString());
            ExportLogger.LeaveSection();
            return isOk;
        }

        /// <summary>
        /// BimRvBmGUtils のノードからフォーム要素を作成します（押し出しは Extrusion、ほかは GenSweep）。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CreateFormElement(BimRvBmGNode gNode, ref ulong elementId)
        {
            ExportLogger.WriteLine("BimRvBmFamilyDatabase::CreateFormElement");
            ExportLogger.EnterSection();
            // The class follows the node kind reported by isA: an Extrusion node gives
            // "Extrusion", and any other kind (revolution, blend, sweep, swept blend) gives
            // "GenSweep".
            string className = Module1.isA(gNode.ToOdBmGNode()) == "Extrusion" ? "Extrusion" : "GenSweep";
            // Unlike CreateElement, this method does not dispose the node, so the caller keeps
            // ownership of it.
            bool isOk = this.AddElement(className, new BimRvBmGNodes { gNode }, ref elementId);
            ExportLogger.LeaveSection();
            GC.KeepAlive(this);
            return isOk;
        }

        // 円弧と楕円弧
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool CreateCurveElement(string kind, EllipseArc ellipseArc, ulong sketchPlaneId, ref ulong elementId)
        {
            ExportLogger.WriteLine("BimRvBmFamilyDatabase::CreateCurveElement(" + kind + ")");
            ExportLogger.EnterSection();
            OdBmGNode* gNode = Module1.newGNode(kind);
            BimRvBmGUtils.SetPoint(gNode, "Center", ellipseArc.Center, true);
            BimRvBmGUtils.SetPoint(gNode, "XVector", ellipseArc.Vector.Unit(), false);
            BimRvBmGUtils.SetPoint(gNode, "YVector", ellipseArc.YVector.Unit(), false);
            // Radii are lengths, so they are scaled by ToFeetScale in the same way as points.
            Module1.setValue(gNode, "RadiusX", XmlConvert.ToString(ellipseArc.RadiusX * BimRvGeUtils.ToFeetScale));
            Module1.setValue(gNode, "RadiusY", XmlConvert.ToString(ellipseArc.RadiusY * BimRvGeUtils.ToFeetScale));
            // Angles are written as given, with no scaling.
            Module1.setValue(gNode, "StartAngle", XmlConvert.ToString(ellipseArc.StartAngle));
            Module1.setValue(gNode, "EndAngle", XmlConvert.ToString(ellipseArc.EndAngle));
            bool isOk = this.CreateElement("CurveElement", BimRvBmGUtils.ToGNode(gNode, OdResult.eOk), ref elementId, "SketchPlane", sketchPlaneId.ToString());
            ExportLogger.LeaveSection();
            return isOk;
        }

        // ノードひとつの要素を作成します（ノードがなければ失敗）
        [return: MarshalAs(UnmanagedType.U1)]
        private bool CreateElement(string className, BimRvBmGNode gNode, ref ulong elementId, params string[] values)
        {
            elementId = 0;
            // A null node comes from a failed ToGNode, so this returns false and the id stays 0.
            if (gNode == null)
            {
                return false;
            }
            bool isOk = this.AddElement(className, new BimRvBmGNodes { gNode }, ref elementId, values);
            // The node is disposed after AddElement whatever the result, because it is only needed
            // while it is being appended.
            gNode.Dispose();
            GC.KeepAlive(this);
            return isOk;
        }
    }
}
