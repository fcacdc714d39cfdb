// Stand-in for the ODA BimRv native engine (the Revit database), which can't be had: a plain stand-in, not a rebuilt Revit.
// Module1 holds the native functions the core calls, each named after the ODA operation it stands for.
//
// A database is a plain in-memory Revit database kept as XML, which is also its file (the .rvt/.rfa of this stand-in):
//   <BimRvDatabase NextHandle="n">
//     <Element Handle="h" Class="DirectShape" values...>        values and visibility as attributes
//       <Param Id="parameter handle">value</Param>
//       geometry nodes: <Extrusion Origin Vector Material><Profile Count="n">x,y,z x,y,z ...</Profile></Extrusion>,
//       <PolyMesh><Vertices Count="n">...</Vertices><Face Indexes="0 1 2 3" EdgeFlags="1 1 0 1"><Hole Indexes/></Face></PolyMesh>, ...
//     </Element>
//   </BimRvDatabase>
// Points are in feet. A database is changed only inside a transaction, which snapshots it at start and
// restores it on rollback; a lock makes each call safe from other threads. The sizes the core hands to
// delete are not needed: memory comes from AllocHGlobal.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

internal static unsafe class Module1
{
    private sealed class Database
    {
        public readonly object Sync = new object();
        public XElement Root;
        public Transaction Transaction;

        public XElement Find(ulong handle)
        {
            return Root.Elements("Element").FirstOrDefault(e => (ulong)e.Attribute("Handle") == handle);
        }
    }

    private sealed class Element
    {
        public Database Database;
        public ulong Handle;
    }

    private sealed class Transaction
    {
        public Database Database;
        public XElement Snapshot;
    }

    internal static void* @new(ulong size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal((IntPtr)(long)size);
        for (ulong i = 0; i < size; i++)
        {
            p[i] = 0;
        }
        return p;
    }

    internal static void delete(void* p, ulong size)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }

    /// <summary>OdRxObject::release: frees the managed state behind the first field.</summary>
    internal static void release(void* p)
    {
        IntPtr* state = (IntPtr*)p;
        if (*state != IntPtr.Zero)
        {
            GCHandle.FromIntPtr(*state).Free();
            *state = IntPtr.Zero;
        }
    }

    private static T* Create<T>(object state) where T : unmanaged
    {
        T* p = (T*)@new((ulong)sizeof(T));
        *(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(state));
        return p;
    }

    private static T State<T>(void* p) where T : class
    {
        return p == null || *(IntPtr*)p == IntPtr.Zero ? null : (T)GCHandle.FromIntPtr(*(IntPtr*)p).Target;
    }

    // --- services and files

    internal static OdBmHostAppServices* odrxInitialize()
    {
        return Create<OdBmHostAppServices>("OdExBimSystemServices");
    }

    internal static void odrxUninitialize(OdBmHostAppServices* services)
    {
        release(services);
        delete(services, (ulong)sizeof(OdBmHostAppServices));
    }

    /// <summary>OdExBimSystemServices::readFile: the database in the file, or null when it can't be read.</summary>
    internal static OdBmDatabase* readFile(OdBmHostAppServices* services, string fileName)
    {
        if (State<string>(services) == null)
        {
            return null;
        }
        try
        {
            XElement root;
            using (Stream stream = File.OpenRead(fileName))
            {
                root = XElement.Load(stream);
            }
            return root.Name == "BimRvDatabase" ? Create<OdBmDatabase>(new Database { Root = root }) : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>OdBmDatabase::writeFile.</summary>
    internal static OdResult writeFile(OdBmDatabase* database, string fileName)
    {
        Database db = State<Database>(database);
        if (db == null)
        {
            return OdResult.eNoDatabase;
        }
        try
        {
            lock (db.Sync)
            {
                using (Stream stream = File.Create(fileName))
                {
                    db.Root.Save(stream);
                }
            }
            return OdResult.eOk;
        }
        catch (Exception)
        {
            return OdResult.eCantOpenFile;
        }
    }

    // --- object ids and elements

    /// <summary>OdBmDatabase::getObjectId: the id of the element with that handle, or null.</summary>
    internal static OdBmObjectId* getObjectId(OdBmDatabase* database, ulong handle)
    {
        Database db = State<Database>(database);
        if (db == null)
        {
            return null;
        }
        lock (db.Sync)
        {
            if (db.Find(handle) == null)
            {
                return null;
            }
        }
        OdBmObjectId* id = (OdBmObjectId*)@new((ulong)sizeof(OdBmObjectId));
        id->database = database->state;
        id->handle = handle;
        return id;
    }

    /// <summary>OdBmObjectId::getHandle.</summary>
    internal static ulong* getHandle(OdBmObjectId* id)
    {
        return &id->handle;
    }

    /// <summary>OdBmObjectId::openObject: the element, or null when it is not in the database.</summary>
    internal static OdBmElement* openObject(OdBmObjectId* id)
    {
        Database db = (Database)GCHandle.FromIntPtr(id->database).Target;
        lock (db.Sync)
        {
            return db.Find(id->handle) == null ? null : Create<OdBmElement>(new Element { Database = db, Handle = id->handle });
        }
    }

    /// <summary>OdBmDatabase::addElement: a new element of that class, open, inside the open transaction.</summary>
    internal static OdResult addElement(OdBmDatabase* database, string className, OdBmElement** element)
    {
        Database db = State<Database>(database);
        if (db == null)
        {
            return OdResult.eNoDatabase;
        }
        lock (db.Sync)
        {
            if (db.Transaction == null)
            {
                return OdResult.eNotOpenForWrite;
            }
            ulong handle = (ulong)db.Root.Attribute("NextHandle");
            db.Root.SetAttributeValue("NextHandle", handle + 1);
            db.Root.Add(new XElement("Element", new XAttribute("Handle", handle), new XAttribute("Class", className)));
            *element = Create<OdBmElement>(new Element { Database = db, Handle = handle });
            return OdResult.eOk;
        }
    }

    internal static string isA(OdBmElement* element)
    {
        Element e = State<Element>(element);
        lock (e.Database.Sync)
        {
            return (string)e.Database.Find(e.Handle).Attribute("Class");
        }
    }

    internal static ulong getHandle(OdBmElement* element)
    {
        return State<Element>(element).Handle;
    }

    // changes the element inside the open transaction
    private static OdResult Change(OdBmElement* element, Action<XElement> change)
    {
        Element e = State<Element>(element);
        if (e == null)
        {
            return OdResult.eNullObjectPointer;
        }
        lock (e.Database.Sync)
        {
            XElement xmlElement = e.Database.Find(e.Handle);
            if (xmlElement == null)
            {
                return OdResult.eKeyNotFound;
            }
            if (e.Database.Transaction == null)
            {
                return OdResult.eNotOpenForWrite;
            }
            change(xmlElement);
            return OdResult.eOk;
        }
    }

    internal static OdResult setValue(OdBmElement* element, string name, string value)
    {
        return Change(element, e => e.SetAttributeValue(name, value));
    }

    /// <summary>OdBmGeometryElement::appendGeometry: puts a copy of the node into the element.</summary>
    internal static OdResult appendGeometry(OdBmElement* element, OdBmGNode* node)
    {
        XElement xmlNode = State<XElement>(node);
        return xmlNode == null ? OdResult.eNullObjectPointer : Change(element, e => e.Add(new XElement(xmlNode)));
    }

    /// <summary>OdBmElement::setParam: the value of a parameter (by the parameter element's handle).</summary>
    internal static OdResult setParam(OdBmElement* element, ulong parameter, string value)
    {
        if (parameter == 0)
        {
            return OdResult.eNullObjectId;
        }
        Element e = State<Element>(element);
        lock (e.Database.Sync)
        {
            if (e.Database.Find(parameter) == null)
            {
                return OdResult.eKeyNotFound;
            }
        }
        return Change(element, xmlElement =>
        {
            xmlElement.Elements("Param").Where(p => (ulong)p.Attribute("Id") == parameter).Remove();
            xmlElement.Add(new XElement("Param", new XAttribute("Id", parameter), value));
        });
    }

    /// <summary>OdBmFamilyElementVisibility: where a family element shows.</summary>
    internal static OdResult setVisibility(OdBmElement* element, bool planRCPCut, bool frontBack, bool leftRight, bool topBottom, bool onlyWhenCut, bool coarse, bool medium, bool fine)
    {
        return Change(element, e =>
        {
            e.SetAttributeValue("IsShownInPlanRCPCut", planRCPCut);
            e.SetAttributeValue("IsShownInFrontBack", frontBack);
            e.SetAttributeValue("IsShownInLeftRight", leftRight);
            e.SetAttributeValue("IsShownInTopBottom", topBottom);
            e.SetAttributeValue("IsShownOnlyWhenCut", onlyWhenCut);
            e.SetAttributeValue("IsShownInCoarse", coarse);
            e.SetAttributeValue("IsShownInMedium", medium);
            e.SetAttributeValue("IsShownInFine", fine);
        });
    }

    // --- geometry nodes

    /// <summary>A new geometry node of that kind (Extrusion, Blend, Revolution, Sweep, SweptBlend, PolyMesh, Plane, Line, Arc, ...).</summary>
    internal static OdBmGNode* newGNode(string kind)
    {
        return Create<OdBmGNode>(new XElement(kind));
    }

    internal static string isA(OdBmGNode* node)
    {
        return State<XElement>(node).Name.LocalName;
    }

    internal static OdResult setValue(OdBmGNode* node, string name, string value)
    {
        State<XElement>(node).SetAttributeValue(name, value);
        return OdResult.eOk;
    }

    internal static OdResult setPoint(OdBmGNode* node, string name, OdGePoint3d* point)
    {
        return setValue(node, name, ToString(point));
    }

    /// <summary>Appends a list of points: a closed loop (3 points at least) or an open path (2 at least).</summary>
    internal static OdResult appendPoints(OdBmGNode* node, string name, OdGePoint3d* points, int count, bool closed)
    {
        if (count < (closed ? 3 : 2))
        {
            return OdResult.eInvalidInput;
        }
        string[] texts = new string[count];
        for (int i = 0; i < count; i++)
        {
            texts[i] = ToString(points + i);
        }
        State<XElement>(node).Add(new XElement(name, new XAttribute("Count", count), string.Join(" ", texts)));
        return OdResult.eOk;
    }

    /// <summary>Appends a face of a polymesh (indexes into its Vertices, and a flag for each edge or none), or a hole of its last face.</summary>
    internal static OdResult appendFace(OdBmGNode* node, int* indexes, int count, byte* edgeFlags, int flagCount, bool isHole)
    {
        XElement xmlNode = State<XElement>(node);
        int vertexCount = (int?)xmlNode.Element("Vertices")?.Attribute("Count") ?? 0;
        XElement lastFace = xmlNode.Elements("Face").LastOrDefault();
        if (count < 3 || isHole && lastFace == null)
        {
            return OdResult.eInvalidInput;
        }
        string[] indexTexts = new string[count], flagTexts = new string[flagCount];
        for (int i = 0; i < count; i++)
        {
            if (indexes[i] < 0 || indexes[i] >= vertexCount)
            {
                return OdResult.eInvalidIndex;
            }
            indexTexts[i] = indexes[i].ToString();
        }
        for (int i = 0; i < flagCount; i++)
        {
            flagTexts[i] = edgeFlags[i].ToString();
        }
        XElement face = new XElement(isHole ? "Hole" : "Face", new XAttribute("Indexes", string.Join(" ", indexTexts)));
        if (flagCount > 0)
        {
            face.SetAttributeValue("EdgeFlags", string.Join(" ", flagTexts));
        }
        (isHole ? lastFace : xmlNode).Add(face);
        return OdResult.eOk;
    }

    private static string ToString(OdGePoint3d* point)
    {
        // + 0.0 writes -0 as 0
        return XmlConvert.ToString(point->x + 0.0) + "," + XmlConvert.ToString(point->y + 0.0) + "," + XmlConvert.ToString(point->z + 0.0);
    }

    // --- transactions

    internal static OdBmTransaction* newTransaction(OdBmDatabase* database)
    {
        return Create<OdBmTransaction>(new Transaction { Database = State<Database>(database) });
    }

    /// <summary>OdBmTransaction::start: snapshots the database; one transaction at a time.</summary>
    internal static OdResult startTransaction(OdBmTransaction* transaction)
    {
        Transaction t = State<Transaction>(transaction);
        if (t.Database == null)
        {
            return OdResult.eNoDatabase;
        }
        lock (t.Database.Sync)
        {
            if (t.Database.Transaction != null)
            {
                return OdResult.eInvalidOpenState;
            }
            t.Snapshot = new XElement(t.Database.Root);
            t.Database.Transaction = t;
            return OdResult.eOk;
        }
    }

    /// <summary>OdBmTransaction::commit.</summary>
    internal static OdResult commitTransaction(OdBmTransaction* transaction)
    {
        return End(State<Transaction>(transaction), false);
    }

    /// <summary>OdBmTransaction::rollback: the database as it was at start.</summary>
    internal static OdResult rollbackTransaction(OdBmTransaction* transaction)
    {
        return End(State<Transaction>(transaction), true);
    }

    /// <summary>~OdBmTransaction: rolls back what is not committed.</summary>
    internal static void destroyTransaction(OdBmTransaction* transaction)
    {
        End(State<Transaction>(transaction), true);
        release(transaction);
    }

    private static OdResult End(Transaction t, bool rollBack)
    {
        if (t == null || t.Database == null)
        {
            return OdResult.eInvalidOpenState;
        }
        lock (t.Database.Sync)
        {
            if (t.Database.Transaction != t)
            {
                return OdResult.eInvalidOpenState;
            }
            if (rollBack)
            {
                t.Database.Root = t.Snapshot;
            }
            t.Database.Transaction = null;
            t.Snapshot = null;
            return OdResult.eOk;
        }
    }

    // --- extensible storage

    /// <summary>OdBmESSchemaBuilder::addSimpleField: a text field of the schema.</summary>
    internal static OdResult addSimpleField(OdBmESSchemaBuilder* builder, string fieldName)
    {
        XElement schema = State<XElement>(builder);
        if (schema == null)
        {
            return OdResult.eNullObjectPointer;
        }
        schema.Add(new XElement("Field", new XAttribute("Name", fieldName)));
        return OdResult.eOk;
    }
}
