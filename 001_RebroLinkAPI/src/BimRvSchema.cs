/*
 * Lets managed code add string fields to a native schema builder, and declares a delegate type
 * that hands such a schema to a callback for adding fields.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Policy;
using DotCAD.Math;
using RebroLinkForRevit.Geometries;

namespace RebroLinkBimRvCore {
    public class BimRvSchema {
        string schemaGuid;

        unsafe OdBmESSchemaBuilder* schemaBuilder;

        // 文字列のフィールドを追加します。
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AddSimpleField(string fieldName) {
            bool isOk = BimRvBmUtils.IsOk(Module1.addSimpleField(schemaBuilder, fieldName));
            // Keeps this object from being collected until the native call has finished with its
            // builder pointer.
            System.GC.KeepAlive(this);
            return isOk;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool SchemaAddFieldCallBack(BimRvSchema schema);
}
