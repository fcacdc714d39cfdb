/*
 * Wraps a native object id pointer, opens the element it refers to as a typed wrapper, reads its
 * numeric handle, and frees the pointer on dispose. The wrapper owns the pointer from construction
 * until ReleaseObjectId deletes it and clears the field.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Elements;
    using System;
    using System.Runtime.InteropServices;

    public class BimRvBmObjectId : IDisposable
    {
        private unsafe OdBmObjectId* objectId;

        /// <summary>
        /// Keeps the given pointer itself rather than a copy, so the caller must not free it.
        /// </summary>
        internal unsafe BimRvBmObjectId(OdBmObjectId* objectId)
        {
            this.objectId = objectId;
        }

        // 要素を開きます。要素のクラスに応じたラッパーを返します（要素がなければ null）。
        public unsafe BimRvBmElement OpenObject()
        {
            BimRvBmElement element = null;
            OdBmElement* elementPtr = Module1.openObject(this.objectId);
            if (elementPtr != null)
            {
                // The class name from isA picks the wrapper: for example, "Extrusion" yields
                // BimRvBmExtrusionElem, and any name not listed falls back to a plain
                // BimRvBmElement.
                switch (Module1.isA(elementPtr))
                {
                    case "Family":
                        element = new BimRvBmFamily(elementPtr);
                        break;
                    case "FamilySymbol":
                        element = new BimRvBmFamilySymbol(elementPtr);
                        break;
                    case "Extrusion":
                        element = new BimRvBmExtrusionElem(elementPtr);
                        break;
                    case "GenSweep":
                        element = new BimRvBmGenSweep(elementPtr);
                        break;
                    default:
                        element = new BimRvBmElement(elementPtr);
                        break;
                }
            }
            GC.KeepAlive(this);
            return element;
        }

        private unsafe void ReleaseObjectId()
        {
            OdBmObjectId* objectIdPtr = this.objectId;
            if (objectIdPtr != null)
            {
                Module1.delete(objectIdPtr, 8UL);
                // Clearing the field makes a second release, such as a repeated Dispose, skip the
                // delete.
                this.objectId = null;
            }
        }

        public unsafe ulong GetHandle()
        {
            // Dereferences the pointer returned by getHandle and returns the value as an unsigned
            // 64-bit integer.
            ulong handle = *Module1.getHandle(this.objectId);
            GC.KeepAlive(this);
            return handle;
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
