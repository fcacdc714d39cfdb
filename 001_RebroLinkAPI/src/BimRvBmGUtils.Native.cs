/*
 * Converts solid and mesh descriptions into native geometry nodes. Each Create method starts a
 * node of one kind, with an optional material. It then appends loops, points, angles or faces
 * while the status stays eOk. It ends with ToGNode, which either wraps the node or, after a
 * failing step, disposes it and returns null. Coordinates pass through SetPoint and AppendPoints,
 * which convert to feet except where a direction vector is written. The caller owns the returned
 * wrapper.
 */
namespace RebroLinkBimRvCore
{
    using System.Collections.Generic;
    using System.Linq;
    using DotCAD.Math;
    using RebroLinkForRevit.Geometries;

    public partial class BimRvBmGUtils
    {
        // 押し出し: プロファイル、原点（プロファイルの最初の点）、押し出しベクトル
        public static unsafe BimRvBmGNode CreateExtrusionGeometry(RevitExtrusion revitExtrusion, BimRvBmObjectId materialId)
        {
            ExportLogger.WriteLine("BimRvBmGUtils::CreateExtrusionGeometry");
            OdBmGNode* gNode = NewGNode("Extrusion", materialId);
            OdResult result = AppendLoops(gNode, "Profile", revitExtrusion.Loops);
            if (result == OdResult.eOk)
            {
                // The extrusion vector carries a length, so it is scaled to feet instead of being
                // normalised like an axis.
                result = SetPoint(gNode, "Vector", revitExtrusion.Vector, true);
            }
            return ToGNode(gNode, result);
        }

        // 回転: プロファイル、原点、回転軸、開始角度と終了角度（度）
        public static unsafe BimRvBmGNode CreateRevolutionGeometry(RevitRevolution revitRevolution, BimRvBmObjectId materialId)
        {
            ExportLogger.WriteLine("BimRvBmGUtils::CreateRevolutionGeometry");
            OdBmGNode* gNode = NewGNode("Revolution", materialId);
            OdResult result = AppendLoops(gNode, "Profile", revitRevolution.Loops);
            if (result == OdResult.eOk)
            {
                // Only the EndAngle status becomes the result; the axis and StartAngle calls do
                // not affect it.
                SetPoint(gNode, "AxisOrigin", revitRevolution.Axis.S, true);
                SetPoint(gNode, "AxisVector", revitRevolution.Axis.Vector.Unit(), false);
                // Angles are written as given, in XmlConvert's culture-independent text.
                Module1.setValue(gNode, "StartAngle", System.Xml.XmlConvert.ToString(revitRevolution.StartAngle));
                result = Module1.setValue(gNode, "EndAngle", System.Xml.XmlConvert.ToString(revitRevolution.EndAngle));
            }
            return ToGNode(gNode, result);
        }

        // ブレンド: 下のループと上のループ
        public static unsafe BimRvBmGNode CreateBlendGeometry(RevitBlend revitBlend, BimRvBmObjectId materialId)
        {
            ExportLogger.WriteLine("BimRvBmGUtils::CreateBlendGeometry");
            OdBmGNode* gNode = NewGNode("Blend", materialId);
            // Each loop is wrapped in a one-element list; the "Top" name makes AppendLoops skip
            // Origin, so the blend keeps the bottom loop's origin.
            OdResult result = AppendLoops(gNode, "Bottom", new List<RevitLoop> { revitBlend.BottomLoop });
            if (result == OdResult.eOk)
            {
                result = AppendLoops(gNode, "Top", new List<RevitLoop> { revitBlend.TopLoop });
            }
            return ToGNode(gNode, result);
        }

        // スイープ: プロファイルとパス
        public static unsafe BimRvBmGNode CreateSweepGeometry(RevitSweep revitSweep, BimRvBmObjectId materialId)
        {
            ExportLogger.WriteLine("BimRvBmGUtils::CreateSweepGeometry");
            OdBmGNode* gNode = NewGNode("Sweep", materialId);
            OdResult result = AppendLoops(gNode, "Profile", revitSweep.Loops);
            if (result == OdResult.eOk)
            {
                // The path curves are flattened into one open point list.
                result = AppendPoints(gNode, "Path", GetPathPoints(revitSweep.Path), false);
            }
            return ToGNode(gNode, result);
        }

        // スイープブレンド: 下のループ、上のループとパス
        public static unsafe BimRvBmGNode CreateSweptBlendGeometry(RevitSweptBlend revitSweptBlend, BimRvBmObjectId materialId)
        {
            ExportLogger.WriteLine("BimRvBmGUtils::CreateSweptBlendGeometry");
            OdBmGNode* gNode = NewGNode("SweptBlend", materialId);
            OdResult result = AppendLoops(gNode, "Bottom", new List<RevitLoop> { revitSweptBlend.BottomLoop });
            if (result == OdResult.eOk)
            {
                result = AppendLoops(gNode, "Top", new List<RevitLoop> { revitSweptBlend.TopLoop });
            }
            if (result == OdResult.eOk)
            {
                result = AppendPoints(gNode, "Path", GetPathPoints(new List<RevitCurve> { revitSweptBlend.Path }), false);
            }
            return ToGNode(gNode, result);
        }

        // ポリメッシュ: 頂点と、面ごとの頂点インデックスとエッジフラグ、面の穴
        public static unsafe BimRvBmGPolyMesh CreatePolyMeshUseFacedTopology8(RevitPolygonMesh.Mesh revitMesh)
        {
            ExportLogger.WriteLine("BimRvBmGUtils::CreatePolyMeshUseFacedTopology8");
            OdBmGNode* gNode = Module1.newGNode("PolyMesh");
            // Vertices form an open list that the face indexes below refer to.
            OdResult result = AppendPoints(gNode, "Vertices", revitMesh.Vertexs, false);
            foreach (RevitPolygonMesh.Mesh.Face revitFace in revitMesh.Faces)
            {
                if (result != OdResult.eOk)
                {
                    break;
                }
                // A face with Count 3 yields indexes GetIndex(0), GetIndex(1) and GetIndex(2), and
                // its edge flags are cast to bytes.
                result = AppendFace(gNode, Enumerable.Range(0, revitFace.Count).Select(revitFace.GetIndex).ToArray(), revitFace.EdgeFlags.Select(edgeFlag => (byte)edgeFlag).ToArray(), false);
                for (int i = 0; i < revitFace.CountOfInside && result == OdResult.eOk; i++)
                {
                    // Each hole is appended right after its face, with isHole true and no edge
                    // flags.
                    result = AppendFace(gNode, revitFace.GetIndexesOfInside(i).ToArray(), new byte[0], true);
                }
            }
            // On failure the node is freed through a temporary wrapper and null is returned, so
            // the caller skips this mesh.
            if (!BimRvBmUtils.IsOk(result))
            {
                new BimRvBmGNode(gNode).Dispose();
                return null;
            }
            return new BimRvBmGPolyMesh(gNode);
        }

        private static unsafe OdResult AppendFace(OdBmGNode* gNode, int[] indexes, byte[] edgeFlags, bool isHole)
        {
            // fixed pins both arrays so they cannot move during the native call; an empty array
            // pins as a null pointer, and its length of 0 is passed along.
            fixed (int* indexesPtr = indexes)
            fixed (byte* edgeFlagsPtr = edgeFlags)
            {
                return Module1.appendFace(gNode, indexesPtr, indexes.Length, edgeFlagsPtr, edgeFlags.Length, isHole);
            }
        }

        internal static unsafe OdBmGNode* NewGNode(string kind, BimRvBmObjectId materialId)
        {
            OdBmGNode* gNode = Module1.newGNode(kind);
            // With a null material, the node is created without a "Material" value.
            if (materialId != null)
            {
                Module1.setValue(gNode, "Material", materialId.GetHandle().ToString());
            }
            return gNode;
        }

        // ノードを返します（失敗時はログに残して解放し、null）
        internal static unsafe BimRvBmGNode ToGNode(OdBmGNode* gNode, OdResult result)
        {
            // The node is wrapped before the check so that a failed node is freed through the
            // wrapper's Dispose.
            BimRvBmGNode bimRvGNode = new BimRvBmGNode(gNode);
            if (!BimRvBmUtils.IsOk(result))
            {
                bimRvGNode.Dispose();
                return null;
            }
            return bimRvGNode;
        }

        internal static unsafe OdResult SetPoint(OdBmGNode* gNode, string name, Point point, bool toFeet)
        {
            // The point is built in a stack local whose address is passed, so it only needs to
            // live for this call.
            OdGePoint3d gePoint3d;
            return Module1.setPoint(gNode, name, BimRvGeUtils.CreateGePoint3d(&gePoint3d, point, toFeet));
        }

        // 点の列を追加します（ミリメートルからフィートへ）
        internal static unsafe OdResult AppendPoints(OdBmGNode* gNode, string name, PointArray points, bool closed)
        {
            // The buffer holds exactly points.Count entries and stays pinned until appendPoints
            // returns.
            OdGePoint3d[] gePoint3ds = new OdGePoint3d[points.Count];
            fixed (OdGePoint3d* gePoint3dsPtr = gePoint3ds)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    BimRvGeUtils.CreateGePoint3d(gePoint3dsPtr + i, points[i]);
                }
                return Module1.appendPoints(gNode, name, gePoint3dsPtr, points.Count, closed);
            }
        }

        // ループを追加します（ループがなければ失敗）。原点は最初のループの最初の点（スケッチ平面の原点）
        private static unsafe OdResult AppendLoops(OdBmGNode* gNode, string name, List<RevitLoop> revitLoops)
        {
            // An empty loop list returns eInvalidInput, which makes the calling Create method
            // return null.
            if (revitLoops.Count == 0)
            {
                return OdResult.eInvalidInput;
            }
            OdResult result = OdResult.eOk;
            // Only "Profile" and "Bottom" loops set Origin, from the first point of the first
            // loop; "Top" loops keep the origin already set.
            if (name != "Top")
            {
                result = SetPoint(gNode, "Origin", BimRvGeUtils.GetFirstPoint(revitLoops[0]), true);
            }
            foreach (RevitLoop revitLoop in revitLoops)
            {
                if (result == OdResult.eOk)
                {
                    // Every loop is appended as closed.
                    result = AppendPoints(gNode, name, revitLoop.GetPoints(), true);
                }
            }
            return result;
        }

        // パスの曲線を点の列にします
        private static PointArray GetPathPoints(List<RevitCurve> revitCurves)
        {
            PointArray points = new PointArray();
            foreach (RevitCurve revitCurve in revitCurves)
            {
                foreach (Point point in revitCurve.GetPoints())
                {
                    // Near-duplicate consecutive points are dropped: if curve A ends at P and
                    // curve B starts at P, P appears once. Only the last kept point is compared.
                    if (points.Count == 0 || !point.IsNear(points[points.Count - 1]))
                    {
                        points.Add(point);
                    }
                }
            }
            return points;
        }
    }
}
