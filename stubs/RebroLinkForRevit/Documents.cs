// Stand-in for the maker's RebroLink document library RebroLinkForRevit, which can't be had.
// Only the members the project calls, written from its callers: the document model of a RebroLink file.
// RevitFile.Load (RevitFileReader.cs) fills it from the file.
using System.Collections;
using System.Collections.Generic;
using RebroLinkForRevit.Elements;
using RebroLinkForRevit.Geometries;

namespace RebroLinkForRevit.Documents
{
    /// <summary>Raised as the file is read, with 0 to 100; returning true stops the reading.</summary>
    public delegate bool RevitContentsUpdateProgressHandler(int progressPosition);

    public enum RevitFileType
    {
        RebroLink,
        FileLink
    }

    public enum RevitFileLoadErrorNo
    {
        NoError,
        Cancel,
        FileNotFound,
        InvalidFormat
    }

    /// <summary>Items by their ID; an unknown ID gives null.</summary>
    public class RevitCollection<T> : IEnumerable<T> where T : class
    {
        private readonly Dictionary<int, T> items = new Dictionary<int, T>();

        public T this[int id]
        {
            get
            {
                T item;
                items.TryGetValue(id, out item);
                return item;
            }
        }

        public IEnumerable<T> Values
        {
            get { return items.Values; }
        }

        internal void Add(int id, T item)
        {
            items[id] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class RevitFile
    {
        private readonly Dictionary<int, RevitContents> contents = new Dictionary<int, RevitContents>();

        /// <summary>The maker's library unpacks the file into the work folder; this plain-XML stand-in has nothing to unpack.</summary>
        public RevitFile(string workFolder)
        {
        }

        public event RevitContentsUpdateProgressHandler UpdateProgress;

        public string AppVersionBuild { get; private set; }

        public uint LoadFileFormatVersion { get; private set; }

        public IEnumerable<RevitContents> Values
        {
            get { return contents.Values; }
        }

        /// <summary>The contents of that index, or null.</summary>
        public RevitContents GetContents(int index)
        {
            RevitContents revitContents;
            contents.TryGetValue(index, out revitContents);
            return revitContents;
        }
    }

    public class RevitContents
    {
        public int ContentsID { get; internal set; }
        public RevitCollection<RevitElement> Elements { get; } = new RevitCollection<RevitElement>();
        public RevitCollection<RevitParts> PartsCollection { get; } = new RevitCollection<RevitParts>();
        public RevitCollection<RevitMEPFamily> MEPFamilies { get; } = new RevitCollection<RevitMEPFamily>();
        public RevitCollection<RevitLevel> Levels { get; } = new RevitCollection<RevitLevel>();

        /// <summary>The order of the project parameters by parameter key, or null where the file gives none.</summary>
        public Dictionary<string, int> ParameterOrders { get; internal set; }

        public RevitParts GetParts(int partsID)
        {
            return PartsCollection[partsID];
        }
    }

    public class RevitElement
    {
        public int ID { get; internal set; }
        public int CategoryID { get; internal set; }
        public uint MaterialColor { get; internal set; }
        public List<RevitParameter> Parameters { get; } = new List<RevitParameter>();
        public RevitGeometries Geometries { get; } = new RevitGeometries();
        public int RebroEntityID { get; internal set; }
        public int RebroExternalID { get; internal set; }
        public ElementTypes ElementType { get; internal set; }
        public string ElementClassName { get; internal set; }
        public string RebroGuid { get; internal set; }
    }

    public class RevitParameter
    {
        public string ParameterKey { get; internal set; }
        public string Name { get; internal set; }
        public string Value { get; internal set; }
        public string Group { get; internal set; }
    }

    public class RevitParts
    {
        public int ID { get; internal set; }
        public string UniqueID { get; internal set; }
        public string Name { get; internal set; }
        public string FamilyName { get; internal set; }
        public RevitGeometries Geometries { get; } = new RevitGeometries();
        public RevitConnectors Connectors { get; } = new RevitConnectors();
    }

    /// <summary>The connectors of a part; the project only hands them on.</summary>
    public class RevitConnectors
    {
    }

    public class RevitMEPFamily
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }
        public string FullName { get; internal set; }
        public string BunruiGroupKey { get; internal set; }
        public int CategoryID { get; internal set; }
        public string PartType { get; internal set; }

        /// <summary>Type names by MEP type ID.</summary>
        public Dictionary<int, string> TypeNames { get; } = new Dictionary<int, string>();

        /// <summary>Part types by MEP type ID.</summary>
        public Dictionary<int, string> PartTypes { get; } = new Dictionary<int, string>();

        public List<RevitParameter> Parameters { get; } = new List<RevitParameter>();
    }

    public class RevitLevel
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }
        public double Elevation { get; internal set; }
    }
}
