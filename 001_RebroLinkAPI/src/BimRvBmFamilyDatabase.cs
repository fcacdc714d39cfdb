/*
 * Creates family content in the native database. CreateCurveElement chooses a construction path
 * from the curve's runtime type and builds a sketch plane first for arcs, ellipse arcs and lines.
 * CreatePolylineElements splits a polyline into line elements using the same plane-then-curve
 * sequence. Each entry point brackets its work with ExportLogger sections so that nested log lines
 * are indented. LoadFamilyCollection holds a database reference and GUID-keyed lists of ids, plus
 * the callback that defines its schema.
 */
using System;
using System.Collections.Generic;
using System.Runtime;

using RebroLinkForRevit.Geometries;
using RebroLinkForRevit.Elements;
using RebroLinkForRevit.Documents;
using DotCAD.Math;
using RebroLinkBimRvCore.RevitEnum;

namespace RebroLinkBimRvCore
{
    public partial class BimRvBmFamilyDatabase : BimRvBmDatabase
    {
        // BimRvBmFamilyDatabase のデフォルトコンストラクタ
        public BimRvBmFamilyDatabase() { }

        /// <summary>
        /// Returns true only when both the sketch plane and the curve are created; an unrecognised
        /// curve type or any failed step falls through to false. Type tests run in the order arc,
        /// ellipse arc, NURBS, line, and the first match decides the path even if creation then
        /// fails.
        /// </summary>
        public bool CreateCurveElement(RevitCurve revitCurve, ref ulong elementId)
        {
            ExportLogger.WriteLine("BimRvBmFamilyDatabase::CreateCurveElement(RevitCurve)");
            ExportLogger.EnterSection();
            // 円弧を作成する
            if (typeof(RevitArc).IsInstanceOfType(revitCurve) == true)
            {
                Arc arc = ((RevitArc)revitCurve).Shape;
                ulong sketchPlaneId = 0;
                // The arc's center and its two axis vectors define the sketch plane. Because &&
                // short-circuits, the curve overload runs only when the plane was created.
                if (this.CreateSketchPlane(arc.Center, arc.Vector, arc.YVector, ref sketchPlaneId) == true && this.CreateCurveElement(arc, sketchPlaneId, ref elementId))
                {
                    ExportLogger.LeaveSection();
                    GC.KeepAlive(this);
                    return true;
                }
            }
            else
            {
                // 楕円弧を作成する
                if (typeof(RevitEllipseArc).IsInstanceOfType(revitCurve) == true)
                {
                    EllipseArc ellipseArc = ((RevitEllipseArc)revitCurve).Shape;
                    ulong sketchPlaneId = 0;
                    if (this.CreateSketchPlane(ellipseArc.Center, ellipseArc.Vector, ellipseArc.YVector, ref sketchPlaneId) == true && this.CreateCurveElement(ellipseArc, sketchPlaneId, ref elementId))
                    {
                        ExportLogger.LeaveSection();
                        GC.KeepAlive(this);
                        return true;
                    }
                }
                else
                {
                    // NURBS曲線を作成する
                    if (typeof(RevitNurbSpline).IsInstanceOfType(revitCurve) == true)
                    {
                        RevitNurbSpline revitNurbSpline = (RevitNurbSpline)revitCurve;
                        // NURBS curves take no sketch plane; the control points and weights go
                        // straight to the curve overload.
                        if (this.CreateCurveElement(revitNurbSpline.Points, revitNurbSpline.Weights, ref elementId) == true)
                        {
                            ExportLogger.LeaveSection();
                            GC.KeepAlive(this);
                            return true;
                        }
                    }
                    else
                    {
                        // 直線を作成する
                        if (typeof(RevitLine).IsInstanceOfType(revitCurve) == true)
                        {
                            Line line = ((RevitLine)revitCurve).Shape;
                            ulong sketchPlaneId = 0;
                            // A line has only one direction, so the plane's second axis comes from
                            // Line.Vector.Vertical().
                            if (this.CreateSketchPlane(line.S, line.Vector, line.Vector.Vertical(), ref sketchPlaneId) == true && this.CreateCurveElement(line, sketchPlaneId, ref elementId))
                            {
                                ExportLogger.LeaveSection();
                                GC.KeepAlive(this);
                                return true;
                            }
                        }
                    }
                }
            }
            // Every exit leaves the log section it entered, which keeps indentation balanced for
            // later lines.
            ExportLogger.LeaveSection();
            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Turns n points into n-1 line segments, each on its own sketch plane, and a polyline with
        /// fewer than two points yields an empty list. Segments that fail are skipped without
        /// notice and the method still returns true, so a gap shows only as a list shorter than
        /// Count - 1.
        /// </summary>
        public bool CreatePolylineElements(RevitPolyLine revitPolyline, ref List<ulong> elementIds)
        {
            ExportLogger.WriteLine("BimRvBmFamilyDatabase::CreatePolylineElements");
            ExportLogger.EnterSection();
            // The caller's list is replaced, not appended to.
            elementIds = new List<ulong>();
            for (int i = 0; i < revitPolyline.Count - 1; i++)
            {
                Line line = new Line(revitPolyline.GetPoint(i), revitPolyline.GetPoint(i + 1));
                ulong elementId = 0;
                ulong sketchPlaneId = 0;
                if (this.CreateSketchPlane(line.S, line.Vector, line.Vector.Vertical(), ref sketchPlaneId) &&
                    this.CreateCurveElement(line, sketchPlaneId, ref elementId))
                {
                    elementIds.Add(elementId);
                }
            }
            ExportLogger.LeaveSection();
            GC.KeepAlive(this);
            return true;
        }

        #region パラメータ作成メソッド

        /// <summary>
        /// パラメータを作成します。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="parameterType"></param>
        /// <param name="parameterGroup"></param>
        /// <param name="parameterId"></param>
        /// <returns></returns>
        public bool CreateFamilyParameter(string name, string description, ParameterType parameterType, BuiltInParameterGroup parameterGroup, ref ulong parameterId)
        {
            // Passes Guid.Empty as the GUID argument of the full overload.
            return this.CreateFamilyParameter(name, description, parameterType, parameterGroup, System.Guid.Empty, ref parameterId);
        }

        #endregion
    }

    /// <summary>
    /// ファミリーデータベースに読み込んだファミリーの読み込みデータです。
    /// </summary>
    public class LoadFamilyCollection
    {
        // ファミリー読み込みを管理するファミリーベース
        private BimRvBmDatabase database;

        // ロードファミリーシンボルGUIDマップ
        private Dictionary<string, List<ulong>> loadFamilySymbolsOfGuid;

        /// <summary>
        /// ファミリーGUIDスキーマ定義の作成関数。
        /// </summary>
        /// <param name="schema">定義するスキーマ。</param>
        /// <returns>常に true。</returns>
        private static bool OnFamilyGuidSchemaAddFieldCallBack(BimRvSchema schema)
        {
            // Defines the schema with one simple field named FamilyGuid and always reports
            // success.
            schema.AddSimpleField("FamilyGuid");

            return true;
        }
    }

}
