/*
 * Holds and frees a native geometry node pointer. ToOdBmGNode hands out the raw pointer while this
 * wrapper keeps ownership, and SetMaterialId writes a material handle onto the node as decimal
 * text.
 */
namespace RebroLinkBimRvCore
{
    using System;

    public partial class BimRvBmGNode
    {
        public unsafe BimRvBmGNode(OdBmGNode* pGNode)
        {
            this.pGNode = pGNode;
        }

        // ノードを解放します。
        private unsafe void ReleaseGNode()
        {
            OdBmGNode* gNodePtr = this.pGNode;
            if (gNodePtr != null)
            {
                Module1.release(gNodePtr);
                Module1.delete(gNodePtr, (ulong)sizeof(OdBmGNode));
                this.pGNode = null;
            }
        }

        public unsafe void SetMaterialId(BimRvBmObjectId materialId)
        {
            // materialId must not be null here, unlike NewGNode, which skips a null material.
            Module1.setValue(this.pGNode, "Material", materialId.GetHandle().ToString());
            GC.KeepAlive(this);
        }

        public unsafe OdBmGNode* ToOdBmGNode()
        {
            return this.pGNode;
        }
    }
}
