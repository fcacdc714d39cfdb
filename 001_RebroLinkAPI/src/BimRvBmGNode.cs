/*
 * Wraps a native geometry node pointer. Disposing with true calls ReleaseGNode, and the public
 * Dispose also suppresses finalization.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Elements;
    using System;
    using System.Runtime.InteropServices;

    public partial class BimRvBmGNode : IDisposable
    {
        protected unsafe OdBmGNode* pGNode;

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseGNode();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
