/*
 * Wraps a native element pointer. The constructor stores the pointer and ReleaseElement frees it
 * once. The setters forward visibility flags and parameter values to the native element and turn
 * its status into a bool.
 */
namespace RebroLinkBimRvCore
{
    using System;
    using System.Runtime.InteropServices;

    public partial class BimRvBmElement
    {
        public unsafe BimRvBmElement(OdBmElement* sourceElementPtr)
        {
            this.pElement = sourceElementPtr;
        }

        // 要素を解放します。
        private unsafe void ReleaseElement()
        {
            OdBmElement* elementPtr = this.pElement;
            if (elementPtr != null)
            {
                // release comes before delete, and nulling the field makes a second call a no-op.
                Module1.release(elementPtr);
                Module1.delete(elementPtr, (ulong)sizeof(OdBmElement));
                this.pElement = null;
            }
        }

        // ファミリ要素の表示設定
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetFamilyElementVisibility(BimRvBmFamilyElementVisibility visibility)
        {
            // The eight flags are passed by position, so changing their order would change which
            // view setting each flag drives.
            bool isOk = BimRvBmUtils.IsOk(Module1.setVisibility(this.pElement,
                visibility.IsShownInPlanRCPCut, visibility.IsShownInFrontBack, visibility.IsShownInLeftRight, visibility.IsShownInTopBottom,
                visibility.IsShownOnlyWhenCut, visibility.IsShownInCoarse, visibility.IsShownInMedium, visibility.IsShownInFine));
            GC.KeepAlive(this);
            return isOk;
        }

        // パラメータの値を設定します（パラメータ ID が null のときは失敗）。
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AddParameter(BimRvBmObjectId parameterId, string value)
        {
            // A null parameter id is sent as handle 0 rather than causing a null dereference.
            bool isOk = BimRvBmUtils.IsOk(Module1.setParam(this.pElement, parameterId == null ? 0UL : parameterId.GetHandle(), value));
            GC.KeepAlive(this);
            return isOk;
        }
    }
}
