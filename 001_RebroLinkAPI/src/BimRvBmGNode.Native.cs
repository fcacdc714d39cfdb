namespace RebroLinkBimRvCore
{
    using System;

    public partial class BimRvBmGNode
    {
        public unsafe BimRvBmGNode(VertexHandle* pGNode)
        {
            this.pGNode = pGNode;
        }

        // ノードを解放します。
        private unsafe void ayy()
        {
            VertexHandle* gNodePtr = this.pGNode;
            if (gNodePtr != null)
            {
                Module1.release(gNodePtr);
                Module1.delete(gNodePtr, (ulong)sizeof(VertexHandle));
                this.pGNode = null;
            }
        }

        public unsafe void SetMaterialId(BimRvBmObjectId materialId)
        {
            Module1.setValue(this.pGNode, "Material", materialId.GetHandle().ToString());
            GC.KeepAlive(this);
        }

        public unsafe VertexHandle* ToOdBmGNode()
        {
            return this.pGNode;
        }
    }
}
