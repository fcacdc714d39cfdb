/*
 * Holds one triangle as three vertex indices and three edge flags, kept in fixed-size arrays that
 * are returned by reference so callers set the entries in place.
 */
namespace RebroLinkBimRvCore
{
    public class BimRvTriangle
    {
        private int[] vertexIndexs;
        private int[] edgeFlags;

        public BimRvTriangle()
        {
            this.vertexIndexs = new int[3];
            this.edgeFlags = new int[3];
        }

        public int[] VertexIndexs
        {
            get
            {
                return this.vertexIndexs;
            }
        }

        public int[] EdgeFlags
        {
            get
            {
                return this.edgeFlags;
            }
        }
    }
}
