/*
 * Wraps a native engine database. The constructor copies the engine service pointer that
 * BimRvCore.Initialize sets, and the database pointer starts null until other code assigns it.
 * IsValidDatabase reads through that pointer, GetElement resolves an element id to an opened
 * element wrapper, and the mesh helper re-triangulates a polygon mesh and decides edge visibility
 * from the normals of neighbouring faces. Methods that touch native memory end with GC.KeepAlive
 * so the instance stays reachable until the native work is done. Disposal follows the standard
 * pattern and releases managed objects only on an explicit Dispose call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RebroLinkForRevit.Geometries;
using RebroLinkForRevit.Elements;
using RebroLinkForRevit.Documents;

using DotCAD.Math;

namespace RebroLinkBimRvCore
{
    public abstract partial class BimRvBmDatabase : IDisposable
    {
        /// <summary>
        /// Engine services shared by every database. The value is copied once at construction, so
        /// an instance created before BimRvCore.Initialize, or after Uninitialize, holds null.
        /// </summary>
        protected unsafe OdBmHostAppServices* services;

        /// <summary>
        /// プロジェクトデータベース
        /// </summary>
        private unsafe OdBmDatabase* databasePtr;

        // BimRvBmDatabase のデフォルトコンストラクタ
        public unsafe BimRvBmDatabase()
        {
            services = BimRvCore.SVCS;

            // No database is attached yet, so IsValidDatabase reports false until the pointer is
            // assigned.
            databasePtr = null;
        }

        public unsafe bool IsValidDatabase
        {
            get
            {
                bool isValid = false;

                // The database is valid only when the pointer is set and the first 64-bit word it
                // points to is non-zero. A null pointer short-circuits before any memory is read.
                if (databasePtr != null 
                    && *(long*)databasePtr != 0
                    )
                {
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }

                // Keeps this instance reachable until after the native read, so the collector
                // cannot reclaim it while the pointer is in use.
                GC.KeepAlive(this);

                return isValid;
            }
        }

        /// <summary>
        ///  要素 ID に対応する要素を取得します。
        /// </summary>
        /// <param name="elementId"></param>
        /// <returns></returns>
        public BimRvBmElement GetElement(ulong elementId)
        {
            // ルートから要素 ID を検索
            BimRvBmObjectId bmObjectId = this.GetObjectId(elementId);
            // An id that resolves to no object id yields null rather than an exception.
            if (bmObjectId == null) return null;

            BimRvBmElement bimRvElement = bmObjectId.OpenObject();

            GC.KeepAlive(this);
            return bimRvElement;
        }
        #region Collectionメソッド

        /// <summary>
        /// Rebuilds a mesh as triangles only. In the first pass, each source face and its holes are
        /// triangulated through Polyface, and every directed triangle edge, keyed by source vertex
        /// indices, records the face normal. In the second pass, the triangles go into a new mesh
        /// with shared vertices and per-edge visibility flags derived from those normals. The
        /// material colour is copied; everything else comes from the triangles.
        /// </summary>
        private RevitPolygonMesh.Mesh CreateDirectShapeElementForCompatibleRebroLinkFile_CreateRevisedRevitMesh(RevitPolygonMesh.Mesh revitMesh)
        {
            List<System.Tuple<PointArray, int[]>> trianglePoints = new List<System.Tuple<PointArray, int[]>>();

            //フェイスに含まれるすべてのエッジについて面の法線を記録
            Dictionary<System.Tuple<int, int>, Point> sideVector = new Dictionary<System.Tuple<int, int>, Point>();

            // Holds the first source index seen for each vertex position. Later duplicates keep
            // the earlier index, so coincident vertices map to one index.
            Dictionary<Point, int> indexofVertex = new Dictionary<Point, int>();
            foreach (RevitPolygonMesh.Mesh.Face revitMesh_face in revitMesh.Faces)
            {
                Polyface polyFace = new Polyface();
                // The polyface plane is anchored at the face's first vertex and oriented by the
                // face normal.
                polyFace.Point = revitMesh.Vertexs[revitMesh_face.GetIndex(0)];
                polyFace.Normal = revitMesh_face.Normal; //面の法線ベクトル
                polyFace.Vector = revitMesh_face.Normal.Vertical();

                PointArray vertexs = new PointArray();
                for (int i = 0; i < revitMesh_face.Count; i += 1)
                {
                    int vertexIndex = revitMesh_face.GetIndex(i);
                    Point vertex = revitMesh.Vertexs[vertexIndex];

                    if (indexofVertex.ContainsKey(vertex) == false)
                    {
                        indexofVertex[vertex] = vertexIndex;
                    }
                    
                    vertexs.Add(vertex);
                    
                }

                polyFace.SetPoints(vertexs);

                Point2DArrayArray holeArray = new Point2DArrayArray();
                for (int i = 0; i < revitMesh_face.CountOfInside; i += 1)
                {
                    PointArray holePoints = new PointArray();
                    for (int j = 0; j < revitMesh_face.GetIndexesOfInside(i).Count; j += 1)
                    {
                        int vertexIndex = revitMesh_face.GetIndexesOfInside(i)[j];
                        Point vertex = revitMesh.Vertexs[vertexIndex];

                        if (indexofVertex.ContainsKey(vertex) == false)
                        {
                            indexofVertex[vertex] = vertexIndex;
                        }

                        holePoints.Add(vertex);
                    }
                    // Hole loops are converted through the face's own polyface before being
                    // applied. Opening is called only when at least one hole exists.
                    holeArray.Add(polyFace.CreateOpeningPoints(holePoints));
                }
                if (holeArray.Count > 0)
                {
                    polyFace.Opening(holeArray);
                }

                // DivideTriangle returns indices into GetPoints(), which are read three at a time.
                // With 6 indices the loop visits offsets 0 and 3, giving two triangles.
                List<short> tri_index = polyFace.DivideTriangle();

                PointArray tri_point_s = polyFace.GetPoints();
                short triangleCount = 0;
                if (0 < (tri_index.Count - 2))
                {
                    for (int triangleIndex = 0; triangleIndex < (tri_index.Count - 2); triangleIndex += 3)
                    {
                        PointArray tri_point = new PointArray();
                        int[] triIndexOfVertex = new int[3];
                        for (int j = 0; j < 3; j += 1)
                        {
                            Point v = tri_point_s[tri_index[triangleIndex + j]];

                            tri_point.Add(v);
                            int tempTriIndexOfVertex = -1;
                            // Triangulated points are matched back to source indices by IsNear
                            // tolerance rather than exact equality. The first near key wins, a
                            // point with no match gets -1, and the scan is linear in the number of
                            // distinct vertices for every triangle corner.
                            foreach (Point tempV in indexofVertex.Keys)
                            {
                                if (tempV.IsNear(v) == true)
                                {
                                    tempTriIndexOfVertex = indexofVertex[tempV];
                                    break;
                                }
                            }
                            triIndexOfVertex[j] = tempTriIndexOfVertex;
                        }

                        // Records the face normal for each directed edge a to b, and a later
                        // triangle with the same directed edge overwrites it. Keys containing -1
                        // are stored but never read, because the second pass looks edges up only
                        // when both ends are known.
                        for (int k = 0; k < 3; k += 1)
                        {
                            int kNext = k + 1;
                            if ((k + 1) == 3)
                            {
                                kNext = 0;
                            }
                            int triangleV1 = triIndexOfVertex[k];
                            int triangleV2 = triIndexOfVertex[kNext];
                            Tuple<int, int> indexSet = new Tuple<int, int>(triangleV1, triangleV2);

                            sideVector[indexSet] = revitMesh_face.Normal;
                        }
                        trianglePoints.Add(new System.Tuple<PointArray, int[]>(tri_point, triIndexOfVertex));

                        triangleCount += 3;
                    }
                }
            }

            // Output vertices are deduplicated by exact Point equality and numbered in first-seen
            // order, so the first triangle's corners become 0, 1 and 2.
            Dictionary<Point, int> verticesContainDic = new Dictionary<Point, int>();

            RevitPolygonMesh.Mesh revisedRevitMesh = new RevitPolygonMesh.Mesh();
            int verticesContainIndex = 0;

            foreach (System.Tuple<PointArray, int[]> triangle in trianglePoints)
            {
                RevitPolygonMesh.Mesh.Face revisedRevitMeshFace = new RevitPolygonMesh.Mesh.Face(revisedRevitMesh);

                for (int k = 0; k < triangle.Item1.Count; k += 1)
                {
                    Point vertex = triangle.Item1[k];

                    int getVertexIndex = -1;
                    if (verticesContainDic.TryGetValue(vertex, out getVertexIndex) == false)
                    {
                        getVertexIndex = verticesContainIndex;
                        revisedRevitMesh.Vertexs.Add(vertex);
                        verticesContainDic[vertex] = getVertexIndex;
                        verticesContainIndex += 1;
                    }

                    revisedRevitMeshFace.Add(getVertexIndex);

                    // One edge flag is added per corner, so flag k describes the edge from corner
                    // k to corner k+1, with the last corner wrapping back to 0.
                    int kNext = k + 1;
                    if ((k + 1) == triangle.Item1.Count)
                    {
                        kNext = 0;
                    }

                    int triangleV1 = triangle.Item2[k];
                    int triangleV2 = triangle.Item2[kNext];

                    if (triangleV1 != -1 && triangleV2 != -1)
                    {
                        Tuple<int, int> indexSet = new Tuple<int, int>(triangleV1, triangleV2);
                        Tuple<int, int> indexSetInvert = new Tuple<int, int>(triangleV2, triangleV1);

                        Point vector1;
                        Point vector2;
                        // When both directions of an edge exist, two triangles share it. Triangles
                        // from the same source face share one normal, which gives an angle of 0
                        // and a NormalVisible flag. A shared edge whose normals differ by 30 or
                        // more, as measured by Point.Angle, becomes Invisible.
                        if (sideVector.TryGetValue(indexSet, out vector1) == true
                            &&
                            sideVector.TryGetValue(indexSetInvert, out vector2) == true
                            )
                        {
                            if (vector1.Angle(vector2) < 30)
                            {
                                revisedRevitMeshFace.AddEdgeFlag(DotCAD.Math.Mesh.FaceEdgeFlags.NormalVisible);
                            }
                            else
                            {
                                revisedRevitMeshFace.AddEdgeFlag(DotCAD.Math.Mesh.FaceEdgeFlags.Invisible);
                            }
                        }
                        else
                        {
                            // An edge recorded in only one direction, such as an outer boundary
                            // edge, stays visible.
                            revisedRevitMeshFace.AddEdgeFlag(DotCAD.Math.Mesh.FaceEdgeFlags.NormalVisible);
                        }
                    }
                    else
                    {
                        // An edge with an end that could not be matched to a source vertex is made
                        // Invisible.
                        revisedRevitMeshFace.AddEdgeFlag(DotCAD.Math.Mesh.FaceEdgeFlags.Invisible);
                    }
                }
                revisedRevitMesh.Faces.Add(revisedRevitMeshFace);
            }
            revisedRevitMesh.MaterialColor = revitMesh.MaterialColor;
            GC.KeepAlive(this);
            return revisedRevitMesh;
        }

        #endregion

        #region IDisposableメンバー

        /// <summary>
        /// Managed objects are released only on an explicit Dispose; with disposing false this
        /// level does nothing. Subclasses override this method and chain to it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.ReleaseManagedObjects();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Cleanup has already run, so finalization is suppressed.
            GC.SuppressFinalize(this);

            GC.KeepAlive(this);
        }

        #endregion
    }

}
