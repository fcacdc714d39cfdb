// Stand-in for the maker's CAD math library DotCAD.Math, which can't be had.
// Only the members the project calls, written from its callers: text conversions, GUIDs and mesh flags.
using System;
using System.Globalization;

namespace DotCAD.Math
{
    public static class StringConvert
    {
        /// <summary>"True"/"False" in any case, or "1".</summary>
        public static bool ToBoolean(string text)
        {
            bool value;
            return bool.TryParse(text.Trim(), out value) ? value : text.Trim() == "1";
        }

        public static double ToDouble(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>The member of the enum with that name.</summary>
        public static T ToEnum<T>(string text)
        {
            return (T)Enum.Parse(typeof(T), text.Trim());
        }

        /// <summary>The braced upper-case form {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}.</summary>
        public static bool UuidToGuid(Guid uuid, ref string guid)
        {
            guid = uuid.ToString("B").ToUpperInvariant();
            return true;
        }
    }

    public static class GUID
    {
        /// <summary>A new GUID, as text that a file name may hold.</summary>
        public static string NewID
        {
            get { return Guid.NewGuid().ToString("D").ToUpperInvariant(); }
        }
    }

    public static class Mesh
    {
        /// <summary>How an edge of a mesh face is drawn.</summary>
        public enum FaceEdgeFlags
        {
            Invisible = 0,
            NormalVisible = 1
        }
    }
}
