namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Elements;
    using System;
    using System.Runtime.InteropServices;

    public class BimRvBmObjectId : IDisposable
    {
        private unsafe OdBmObjectId* objectId;

        private unsafe void ReleaseObjectId()
        {
            OdBmObjectId* id;
            OdBmObjectId* objPtr = this.objectId;
            if (objPtr != null)
            {
                id = objPtr;
                Module1.delete((void*) id, 8UL);
                this.objectId = null;
            }
        }

        public unsafe ulong GetHandle()
        {
            ulong num = (ulong) *((long*) Module1.aus(this.objectId));
            GC.KeepAlive(this);
            return num;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseObjectId();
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
