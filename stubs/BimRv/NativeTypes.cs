// Stand-in for the ODA BimRv native engine (the Revit database), which can't be had: a plain stand-in, not a rebuilt Revit.
// The native structs the core holds pointers to. Each is unmanaged and lives in unmanaged memory
// (Module1.@new / delete); each but OdGePoint3d reaches its managed state through a GCHandle held as
// its first field. They stand in the global namespace, as the native types do.
using System;

/// <summary>The engine's services (odrxInitialize).</summary>
public struct OdBmHostAppServices
{
    internal IntPtr state;
}

/// <summary>A database: a project (.rvt) or a family (.rfa). Its first 8 bytes are not 0 while it is there.</summary>
public struct OdBmDatabase
{
    internal IntPtr state;
}

/// <summary>An open element.</summary>
public struct OdBmElement
{
    internal IntPtr state;
}

/// <summary>A geometry node: a solid form, a curve, a plane or a polymesh, not yet in any element.</summary>
public struct OdBmGNode
{
    internal IntPtr state;
}

public struct OdBmTransaction
{
    internal IntPtr state;
}

/// <summary>An object id: the GCHandle of its database and the element's 64-bit handle.</summary>
public struct OdBmObjectId
{
    internal IntPtr database;
    internal ulong handle;
}

/// <summary>The builder of an extensible-storage schema.</summary>
public struct OdBmESSchemaBuilder
{
    internal IntPtr state;
}

/// <summary>A point in the engine's units (feet).</summary>
public struct OdGePoint3d
{
    public double x;
    public double y;
    public double z;
}

/// <summary>The engine's result codes, with the numbers BimRvEnumUtils names.</summary>
public enum OdResult
{
    eOk = 0,
    eInvalidInput = 5,
    eInvalidOpenState = 12,
    eNullObjectPointer = 20,
    eNullObjectId = 21,
    eKeyNotFound = 26,
    eInvalidIndex = 28,
    eCantOpenFile = 48,
    eNotOpenForWrite = 62,
    eNoDatabase = 122
}
