/*
 * Helpers shared by the tests: each folder is new under the temp path and named by a GUID, so no
 * test sees another's files. RebroLinkFile wraps the given items in one fixed root and Contents
 * element; Geometries loads such a file and returns part 1's geometries, and Save writes a
 * database and reads it back so Element and Elements can pick its Element children by Handle or
 * Class.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RebroLinkBimRvCore;
using RebroLinkForRevit.Documents;
using RebroLinkForRevit.Geometries;
using Xunit;

namespace RebroLinkBimRv.Tests
{
    // Files for the tests: a new folder for each, RebroLink files from XML, saved databases as XML.
    internal static class TestFiles
    {
        public static string BaseDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string FamilyTemplate
        {
            get { return Path.Combine(BaseDirectory, "Templates", "MechanicalEquipment-Normal.rfa"); }
        }

        public static string ProjectTemplate
        {
            get { return Path.Combine(BaseDirectory, "Templates", "DefaultTemplate.rvt"); }
        }

        public static string NewFolder()
        {
            // The N format gives 32 hex digits with no hyphens.
            string folder = Path.Combine(Path.GetTempPath(), "RebroLinkBimRvTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // a RebroLink file with these items in its contents
        public static string RebroLinkFile(string folder, string name, string items)
        {
            string fileName = Path.Combine(folder, name);
            // Items go in verbatim, so they must be a well-formed XML fragment.
            File.WriteAllText(fileName, "<RebroLink AppVersionBuild=\"26.0.1_1503\" FileFormatVersion=\"5\"><Contents ID=\"0\">" + items + "</Contents></RebroLink>");
            return fileName;
        }

        // the geometries of a part made of these items
        public static RevitGeometries Geometries(string items)
        {
            RevitFile revitFile = new RevitFile(Path.GetTempPath());
            string fileName = RebroLinkFile(NewFolder(), "part.RebroLinkToRevit", "<Parts ID=\"1\">" + items + "</Parts>");
            Assert.Equal(RevitFileLoadErrorNo.NoError, revitFile.Load(fileName, RevitFileType.RebroLink));
            // Contents 0 and part 1 are the IDs this method writes, so a load error fails the test
            // before they are read.
            return revitFile.GetContents(0).GetParts(1).Geometries;
        }

        public static XElement Save(BimRvBmDatabase database)
        {
            string fileName = Path.Combine(NewFolder(), "saved.xml");
            Assert.True(database.SaveFile(fileName));
            return XElement.Load(fileName);
        }

        public static XElement Element(XElement database, ulong handle)
        {
            // Single fails on no match or several, and casting a missing Handle to ulong throws.
            return database.Elements("Element").Single(e => (ulong)e.Attribute("Handle") == handle);
        }

        public static XElement[] Elements(XElement database, string className)
        {
            return database.Elements("Element").Where(e => (string)e.Attribute("Class") == className).ToArray();
        }
    }
}
