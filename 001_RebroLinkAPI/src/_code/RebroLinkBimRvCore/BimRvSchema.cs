using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Policy;
using DotCAD.Math;
using RebroLinkBimRvAPI.Api;
using RebroLinkBimRvAPI.Component;
using RebroLinkBimRvAPI.Db;
using RebroLinkBimRvAPI.Db.ExtensibleStorage;
using RebroLinkForRevit.Geometries;

namespace RebroLinkBimRvCore {
    public class BimRvSchema {
        string schemaGuid;

        unsafe OdBmESSchemaBuilder* schemaBuilder;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool SchemaAddFieldCallBack(BimRvSchema schema);
}
