/*
 * Wraps a native transaction created on a database and forwards Start, Commit and RollBack to it.
 * The native transaction lives from construction until disposal, when it is destroyed and its
 * memory freed.
 */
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
            // The database is used only to create the transaction, and this object keeps no
            // reference to it.
            this.transaction = Module1.newTransaction(database.ToOdBmDatabase());
        }

        private unsafe void ReleaseTransaction()
        {
            OdBmTransaction* transactionPtr = this.transaction;
            if (transactionPtr != null)
            {
                // Destroys the transaction before deleting its memory, then clears the field so a
                // repeated Dispose does nothing.
                Module1.destroyTransaction(transactionPtr);
                Module1.delete(transactionPtr, 240UL);
                this.transaction = null;
            }
        }

        public unsafe void Start()
        {
            Module1.startTransaction(this.transaction);
            GC.KeepAlive(this);
        }

        public unsafe void Commit()
        {
            Module1.commitTransaction(this.transaction);
            GC.KeepAlive(this);
        }

        public unsafe void RollBack()
        {
            Module1.rollbackTransaction(this.transaction);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the raw pointer without passing ownership, so the pointer is valid only until
        /// this wrapper is disposed.
        /// </summary>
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
