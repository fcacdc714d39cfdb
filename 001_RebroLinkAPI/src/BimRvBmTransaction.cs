namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Elements;
    using System;
    using System.Runtime.InteropServices;

    public class BimRvBmTransaction : IDisposable
    {
        private unsafe OdBmTransaction* transaction;

        public unsafe BimRvBmTransaction(BimRvBmDatabase database)
        {
            this.transaction = Module1.newTransaction(database.ToOdBmDatabase());
        }

        private unsafe void ReleaseTransaction()
        {
            OdBmTransaction* transactionPtr;
            OdBmTransaction* transactionPtr2 = this.transaction;
            if (transactionPtr2 != null)
            {
                transactionPtr = transactionPtr2;
                Module1.auw(transactionPtr);
                Module1.delete((void*) transactionPtr, 240UL);
                this.transaction = null;
            }
        }

        public unsafe void Start()
        {
            Module1.auv(this.transaction);
            GC.KeepAlive(this);
        }

        public unsafe void Commit()
        {
            Module1.auu(this.transaction);
            GC.KeepAlive(this);
        }

        public unsafe void RollBack()
        {
            Module1.aut(this.transaction);
            GC.KeepAlive(this);
        }

        public unsafe OdBmTransaction* ToOdBmTransaction()
        {
            return this.transaction;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseTransaction();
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
