/*
 * Holds a triangle mesh as a vertex array plus a list of triangles. Both collections start empty
 * and are returned by reference, so callers fill them in place.
 */
namespace RebroLinkBimRvCore
{
    using DotCAD.Math;
    using System.Collections.Generic;

    public class BimRvGeTrMesh
    {
        private PointArray vertexs;
        private List<BimRvTriangle> trList;

        public BimRvGeTrMesh()
        {
            this.vertexs = new PointArray();
            this.trList = new List<BimRvTriangle>();
        }

        public PointArray Vertexs
        {
            get
            {
                return this.vertexs;
            }
        }

        public List<BimRvTriangle> TrList
        {
            get
            {
                return this.trList;
            }
        }
    }
}
