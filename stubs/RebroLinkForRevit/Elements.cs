// Stand-in for the maker's RebroLink document library RebroLinkForRevit, which can't be had.
// Only the members the project calls, written from its callers: the elements that place parts.
using DotCAD.Math;
using RebroLinkForRevit.Documents;

namespace RebroLinkForRevit.Elements
{
    /// <summary>The kind of an element.</summary>
    public enum ElementTypes
    {
        Element,
        PartsInstance,
        MEPPartsInstance
    }

    /// <summary>A part placed at Point: the part's Z axis goes to Normal and its X axis to Vector.</summary>
    public class RevitPartsInstance : RevitElement
    {
        public int PartsID { get; internal set; }
        public Point Point { get; internal set; }
        public Point Normal { get; internal set; }
        public Point Vector { get; internal set; }
    }

    /// <summary>A part placed as a type of an MEP family.</summary>
    public class RevitMEPPartsInstance : RevitPartsInstance
    {
        public int MEPFamilyID { get; internal set; }
        public int MEPTypeID { get; internal set; }
        public bool Mirrored { get; internal set; }
    }
}
