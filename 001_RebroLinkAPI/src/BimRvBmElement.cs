/*
 * Wraps a native element pointer and frees it through the dispose pattern: the public Dispose
 * calls the virtual overload with true, which releases the element.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Elements;
    using System;
    using System.Runtime.InteropServices;

    public partial class BimRvBmElement : IDisposable
    {
        protected unsafe OdBmElement* pElement;

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseElement();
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
