// Stand-in for the maker's RebroLink document library RebroLinkForRevit, which can't be had.
// Only the members the project calls, written from its callers: names made safe.
using System.Text.RegularExpressions;

namespace RebroLinkForRevit
{
    public static class StringUtils
    {
        /// <summary>Replaces with '_' each character that Windows forbids in a file name.</summary>
        public static string NormalizationFileName(string name)
        {
            return Regex.Replace(name, "[\\\\/:*?\"<>|\\x00-\\x1f]", "_");
        }

        /// <summary>Replaces with '_' each character that Revit forbids in a name.</summary>
        public static string NormalizationRevitName(string name)
        {
            return Regex.Replace(name, "[\\\\:{}\\[\\]|;<>?`~]", "_");
        }
    }
}
