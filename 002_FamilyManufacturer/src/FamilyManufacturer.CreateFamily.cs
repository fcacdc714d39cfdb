/*
 * Fills a family database inside one transaction. Each geometry becomes one or more elements, and
 * then each parameter info becomes a family parameter. The transaction commits only if every
 * geometry and parameter was created, and rolls back otherwise. Solids become form elements when
 * every part maps to a supported shape and there are no voids. Otherwise, or for a polymesh
 * family, the solid's original mesh becomes a direct shape. Visibility is applied to the ids
 * collected for each geometry.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using RebroLinkBimRvCore;

using RebroLinkForRevit.Geometries;

namespace RebroLinkBimRv
{
    public partial class FamilyManufacturer
    {
        // 族の図形とパラメータを作成
        //   ソリッドはフォーム要素に（作れないソリッドとポリメッシュ族のソリッドは元のメッシュから）、
        //   メッシュはダイレクトシェイプに、曲線とポリラインはモデル線分にし、表示設定を付ける
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool CreateFamily(RebroLinkBimRvCore.BimRvBmFamilyDatabase familyDatabase, uint rebroLinkFileVersion, RebroLinkForRevit.Geometries.RevitGeometries revitGeometries, [MarshalAs(UnmanagedType.U1)] bool isPolymeshFamily, RebroLinkForRevit.Documents.RevitConnectors revitConnectors, List<RebroLinkBimRvCore.BimRvParameterInfo> parameterInfos)
        {
            ExportLogger.WriteLine("FamilyManufacturer::CreateFamily");
            ExportLogger.EnterSection();

            bool isCreated = true;
            // The using block disposes the transaction after it has been committed or rolled back.
            using (BimRvBmTransaction transaction = new BimRvBmTransaction(familyDatabase))
            {
                transaction.Start();
                foreach (RevitGeometry revitGeometry in revitGeometries)
                {
                    List<ulong> elementIds = new List<ulong>();
                    // Each geometry gets a fresh list, so visibility settings reach only the
                    // elements created from that geometry.
                    isCreated = CreateFamily_CreateGeometryElements(familyDatabase, revitGeometry, isPolymeshFamily, elementIds);
                    if (!isCreated) break;

                    if (revitGeometry.GetVisibility() != null)
                    {
                        CreateFamily_CreateGeometryElements_SetFamilyElementVisibility(familyDatabase, revitGeometry, elementIds);
                    }
                }

                foreach (BimRvParameterInfo parameterInfo in parameterInfos)
                {
                    ulong parameterId = 0;
                    // The check comes before creation, so a geometry failure skips all parameters;
                    // the description is always empty.
                    if (!isCreated) break;
                    isCreated = familyDatabase.CreateFamilyParameter(parameterInfo.Name, "", parameterInfo.Type, parameterInfo.Group, parameterInfo.Guid, ref parameterId);
                }

                if (isCreated)
                {
                    transaction.Commit();
                }
                else
                {
                    // Rollback discards the elements created before the failure.
                    transaction.RollBack();
                }
            }

            ExportLogger.LeaveSection();
            return isCreated;
        }

        // 図形の要素を作成し、その要素 ID を追加
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool CreateFamily_CreateGeometryElements(BimRvBmFamilyDatabase familyDatabase, RevitGeometry revitGeometry, bool isPolymeshFamily, List<ulong> elementIds)
        {
            bool isCreated = true;
            ulong elementId = 0;
            RevitPolygonMesh revitPolygonMesh = revitGeometry as RevitPolygonMesh;

            if (revitGeometry is RevitSolid)
            {
                RevitSolid revitSolid = (RevitSolid)revitGeometry;
                // Polymesh families never take the form path and go straight to the original mesh.
                List<BimRvBmGNode> gNodes = isPolymeshFamily ? null : CreateFamily_CreateFormGeometries(revitSolid);
                if (gNodes != null)
                {
                    foreach (BimRvBmGNode gNode in gNodes)
                    {
                        // The call is placed before "&& isCreated", so the remaining nodes are
                        // still created after a failure while the overall result stays false.
                        isCreated = familyDatabase.CreateFormElement(gNode, ref elementId) && isCreated;
                        elementIds.Add(elementId);
                        // CreateFormElement leaves node ownership with the caller, so each node is
                        // freed here.
                        gNode.Dispose();
                    }
                    return isCreated;
                }
                // フォームにならないソリッドは元のメッシュから
                revitPolygonMesh = revitSolid.OriginalMesh;
            }

            // This branch covers both mesh geometries and solids that fell back to their original
            // mesh.
            if (revitPolygonMesh != null)
            {
                isCreated = familyDatabase.CreateDirectShapeElementForCompatibleRebroLinkFile(revitPolygonMesh, ref elementId);
            }
            else if (revitGeometry is RevitCurve)
            {
                isCreated = familyDatabase.CreateCurveElement((RevitCurve)revitGeometry, ref elementId);
            }
            else if (revitGeometry is RevitPolyLine)
            {
                List<ulong> polylineIds = null;
                isCreated = familyDatabase.CreatePolylineElements((RevitPolyLine)revitGeometry, ref polylineIds);
                // Polyline ids are added directly; elementId stays 0, so the check below adds
                // nothing for them.
                elementIds.AddRange(polylineIds);
            }

            // 0 means no single element was created, so nothing is recorded.
            if (elementId != 0)
            {
                elementIds.Add(elementId);
            }
            return isCreated;
        }

        // ソリッドのフォームの図形（ひとつでも作れない、または空洞があれば null）
        private static List<BimRvBmGNode> CreateFamily_CreateFormGeometries(RevitSolid revitSolid)
        {
            List<BimRvBmGNode> gNodes = new List<BimRvBmGNode>();
            BimRvBmGNode gNode = null;
            if (revitSolid is RevitSolids)
            {
                RevitSolids revitSolids = (RevitSolids)revitSolid;
                // Any void sends the whole solid to the mesh fallback.
                if (revitSolids.Voids.Count != 0) return null;
                foreach (RevitSolid revitBaseSolid in revitSolids.Solids)
                {
                    List<BimRvBmGNode> baseGNodes = CreateFamily_CreateFormGeometries(revitBaseSolid);
                    if (baseGNodes == null)
                    {
                        // Nodes already built are freed before giving up, because the caller never
                        // receives them.
                        gNodes.ForEach(node => node.Dispose());
                        return null;
                    }
                    gNodes.AddRange(baseGNodes);
                }
                return gNodes;
            }
            else if (revitSolid is RevitExtrusion)
            {
                gNode = BimRvBmGUtils.CreateExtrusionGeometry((RevitExtrusion)revitSolid);
            }
            else if (revitSolid is RevitBlend)
            {
                gNode = BimRvBmGUtils.CreateBlendGeometry((RevitBlend)revitSolid);
            }
            else if (revitSolid is RevitRevolution)
            {
                gNode = BimRvBmGUtils.CreateRevolutionGeometry((RevitRevolution)revitSolid);
            }
            else if (revitSolid is RevitSweep)
            {
                gNode = BimRvBmGUtils.CreateSweepGeometry((RevitSweep)revitSolid);
            }
            else if (revitSolid is RevitSweptBlend)
            {
                gNode = BimRvBmGUtils.CreateSweptBlendGeometry((RevitSweptBlend)revitSolid);
            }

            // A solid type with no branch above, or a failed conversion, gives null and so the
            // mesh fallback.
            if (gNode == null) return null;
            gNodes.Add(gNode);
            return gNodes;
        }
    }
}
