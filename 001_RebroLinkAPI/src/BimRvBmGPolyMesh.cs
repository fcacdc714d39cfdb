/*
 * Marks a geometry node as a polygon mesh and passes its native pointer unchanged to the base
 * wrapper.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Elements;

    public class BimRvBmGPolyMesh : BimRvBmGNode
    {
        public unsafe BimRvBmGPolyMesh(OdBmGNode* pGNode) : base(pGNode)
        {
        }
    }
}
