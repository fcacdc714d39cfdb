/*
 * Runs the family manufacturer on the copied examples and checks the family file and cache XML it
 * writes, the lines it sends the task manager and its exit codes. Manufacture then calls RfaSave
 * in process on small parts built from the Parts string: it writes targets and mapping files into
 * a fresh folder, which is also the family cache folder, and returns the names of the families
 * made. The tests on it show which parts are skipped or made, that one failed family does not stop
 * the rest and that the mapping sets the category. The mapping, parameter settings and default
 * font are checked last through their own classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using RebroLinkBimRvCore;
using RebroLinkBimRvCore.RevitEnum;
using Xunit;

namespace RebroLinkBimRv.Tests
{
    // Program 1, the family manufacturer: its runs as the README gives them, then the rules its families rest on.
    public class FamilyManufacturerTests
    {
        private const string Program = "RebroLinkBimRvFamilyManufacturer.exe";
        /// <summary>
        /// Output files are named by the family's name and its braced GUID, with .rfa for the
        /// family and .xml for its cache info.
        /// </summary>
        private const string FanCoilFamily = "Fan coil unit ({5F1C2E2A-8D1B-4C59-9A3E-0C6F3F1D2B7A})";
        private const string DamperFamily = "Volume damper ({8C0D7E3B-2A4F-4F61-B8E2-9D5A3C1B7E40})";

        private static string Arguments(string folder, string options)
        {
            // The four inputs in order are the .rebro file, the targets, the mapping and the
            // parameter settings, each quoted, then the options.
            return "-i \"" + folder + "/Sample.rebro\" \"" + folder + "/FamilyTargets.xml\" \"" + folder + "/FamilyMapping.xml\" \"" + folder + "/FamilyParameters.xml\" " + options;
        }

        [Fact]
        public void TheExampleGivesAFamilyWithFormsAMeshCurvesVisibilityAndParameters()
        {
            string folder = Programs.CopyExamples();
            Assert.Equal(0, Programs.Run(Program, Arguments(folder, "-ip")));

            XElement family = XElement.Load(Path.Combine(folder, FanCoilFamily + ".rfa"));
            XElement[] forms = TestFiles.Elements(family, "Extrusion");
            Assert.Equal(2, forms.Length);
            // Only the second extrusion carries IsShownInCoarse, set to false; the first has no
            // such attribute, hence the null.
            Assert.Equal(new[] { null, "false" }, forms.Select(form => (string)form.Attribute("IsShownInCoarse")));
            // The one DirectShape's mesh has eight faces.
            Assert.Equal(8, TestFiles.Elements(family, "DirectShape").Single().Element("PolyMesh").Elements("Face").Count());
            // Each curve element holds exactly one geometry node, in this order.
            Assert.Equal(new[] { "Line", "Arc", "Line", "Line" }, TestFiles.Elements(family, "CurveElement").Select(curve => curve.Elements().Single().Name.LocalName));
            // Only two family parameters are made, both with the prefix.
            Assert.Equal(new[] { "TALDEVIA_Maker", "TALDEVIA_Model" }, TestFiles.Elements(family, "FamilyParameter").Select(parameter => (string)parameter.Attribute("Name")));

            XNamespace ns = "urn:schemas-taldevia-systems-com:default.root";
            XElement cacheInfo = XElement.Load(Path.Combine(folder, FanCoilFamily + ".xml"));
            Assert.Equal("Rebro_26.0.1", (string)cacheInfo.Element(ns + "Composer"));
            Assert.Equal("OST_MechanicalEquipment", (string)cacheInfo.Element(ns + "FamilyCategory"));
            // The cache info keeps a group for each of the two parameters, mechanical then data.
            Assert.Equal(new[] { "autodesk.parameter.group:mechanical-1.0.0", "autodesk.parameter.group:data-1.0.0" },
                cacheInfo.Element(ns + "ParameterInfos").Elements().Select(info => (string)info.Element(ns + "Group")));
            // With these targets and options the damper gets no family.
            Assert.False(File.Exists(Path.Combine(folder, DamperFamily + ".rfa")));

            // with All targets every part's family is made, into the user's local application data
            string localApplicationData = TestFiles.NewFolder();
            // Replace swaps the quoted targets path, quotes included, for the bare word All; the
            // third argument to Run points the program's local application data at a new folder,
            // where the families land under RebroLinkBimRv/Working.
            Assert.Equal(0, Programs.Run(Program, Arguments(folder, "-ip -notskip").Replace("\"" + folder + "/FamilyTargets.xml\"", "All"), localApplicationData));
            // Sorted by name, the fan coil comes before the volume damper.
            Assert.Equal(new[] { FanCoilFamily + ".rfa", DamperFamily + ".rfa" },
                Directory.GetFiles(Path.Combine(localApplicationData, "RebroLinkBimRv", "Working"), "*.rfa").Select(Path.GetFileName).OrderBy(name => name));
        }

        [Fact]
        public void ItReportsToTheTaskManagerAndStopsWhenItCancels()
        {
            string folder = Programs.CopyExamples();
            // The task manager listens on the pipe named FamilyTargets.
            string lines = Programs.RunWithTaskManager("FamilyTargets", "", Program, Arguments(folder, "/JP"));
            // With progress values left out, the lines are reading done, the fan coil made, the
            // damper skipped and the end, in that order.
            Assert.Equal(new[] { "SetFinishedReadLinkFile", "ManufacturerFamily|{5F1C2E2A-8D1B-4C59-9A3E-0C6F3F1D2B7A}", "SkipFamily|{8C0D7E3B-2A4F-4F61-B8E2-9D5A3C1B7E40}", "End|OK" },
                lines.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0 && !line.StartsWith("SetProgressValue|")));
            // Progress runs from 0 to 100.
            Assert.Contains("SetProgressValue|0\n", lines);
            Assert.Contains("SetProgressValue|100\n", lines);

            folder = Programs.CopyExamples();
            // Cancel at the third request comes before any family is reported made, so no family
            // file exists.
            lines = Programs.RunWithTaskManager("FamilyTargets", "Cancel 3", Program, Arguments(folder, ""));
            Assert.EndsWith("End|Cancel\n", lines);
            Assert.DoesNotContain("ManufacturerFamily", lines);
            Assert.False(File.Exists(Path.Combine(folder, FanCoilFamily + ".rfa")));
        }

        [Fact]
        public void BadArgumentsEndWithExitCode1()
        {
            Assert.Equal(1, Programs.Run(Program, ""));
            // Three of the four paths are not enough either.
            Assert.Equal(1, Programs.Run(Program, "-i a.rebro targets.xml mapping.xml"));
        }

        // parts: A a fan, B a damper, C a panel whose mesh is hidden in coarse views
        private const string Parts =
            "<Parts ID='1' UniqueID='00000000-0000-0000-0000-00000000000a' Name='A'><Extrusion Vector='0,0,100'><Circle Center='0,0,0' Vector='1,0,0' YVector='0,1,0' Radius='50'/></Extrusion></Parts>" +
            "<Parts ID='2' UniqueID='00000000-0000-0000-0000-00000000000b' Name='B'><Line S='0,0,0' E='100,0,0'/></Parts>" +
            "<Parts ID='3' UniqueID='00000000-0000-0000-0000-00000000000c' Name='C'><PolygonMesh><Mesh Vertexs='0,0,0 100,0,0 0,100,0'><Face Indexes='0 1 2'/></Mesh><Visibility Coarse='false'/></PolygonMesh></Parts>" +
            "<MEPFamily ID='1' Name='Fan' FullName='Air\\Fan' BunruiGroupKey='Air' CategoryID='-2001140'><Type ID='1' Name='F-1' PartType='Normal'/><Parameter Key='Parts.Maker' Name='Maker' Value='ACME' Group='Parts'/></MEPFamily>" +
            "<MEPFamily ID='2' Name='Damper' FullName='Air\\Damper' BunruiGroupKey='Air' CategoryID='-2001140'><Type ID='1' Name='D-1' PartType='Damper'/></MEPFamily>" +
            "<MEPFamily ID='3' Name='Panel' FullName='Power\\Panel' BunruiGroupKey='Power' CategoryID='-2001040'><Type ID='1' Name='P-1' PartType='OtherPanel'/></MEPFamily>" +
            "<MEPPartsInstance ID='1' PartsID='1' MEPFamilyID='1' MEPTypeID='1'><Parameter Key='Parts.Maker' Name='Maker' Value='ACME' Group='Parts'/></MEPPartsInstance>" +
            "<MEPPartsInstance ID='2' PartsID='2' MEPFamilyID='2' MEPTypeID='1'/>" +
            "<MEPPartsInstance ID='3' PartsID='3' MEPFamilyID='3' MEPTypeID='1'/>";

        /// <summary>
        /// One parts entry with two models: {default}, mapped to mechanical equipment, and F-1,
        /// which maps to electrical equipment and a type named ACME fan only when Parts.Maker is
        /// ACME.
        /// </summary>
        private const string Mapping =
            "<root><PartsMappings><BunruiGroup Name='Air'><Parts Name='Air\\Fan' Mirrored='false'>" +
            "<Model Name='{default}' FamilyCategory='OST_MechanicalEquipment' FamilyName='Fan' TypeName='Fan'/>" +
            "<Model Name='F-1' FamilyCategory='OST_ElectricalEquipment' FamilyName='Fan' TypeName='ACME fan' PropertyKeys='Parts.Maker:ACME'/>" +
            "</Parts></BunruiGroup></PartsMappings></root>";

        // the families that RfaSave makes of the parts above, in the program's order, by the families' names
        private static string[] Manufacture(string folder, string targets, string mapping, bool isNotSkipCreate, string parts = Parts)
        {
            // RfaSave runs in process, so the core and task manager are initialized first; the
            // family cache folder is the test folder, so the families and their cache XML are
            // written there.
            BimRvCore.Initialize();
            TaskMgrProcess.Initialize();
            BimRvSetting.ProjectTemplatesFolder = Path.Combine(TestFiles.BaseDirectory, "Templates") + "/";
            BimRvSetting.FamilyCacheFolder = folder;
            if (targets != "All")
            {
                // Space-separated GUIDs become the targets file; "{A} {C}" gives <root><Family
                // PartsGuid='{A}'/><Family PartsGuid='{C}'/></root>.
                File.WriteAllText(Path.Combine(folder, "targets.xml"), "<root>" + string.Concat(targets.Split(' ').Select(guid => "<Family PartsGuid='" + guid + "'/>")) + "</root>");
                targets = Path.Combine(folder, "targets.xml");
            }
            // All is passed through as is; any other value is XML written to mapping.xml.
            if (mapping != "All")
            {
                File.WriteAllText(Path.Combine(folder, "mapping.xml"), mapping);
                mapping = Path.Combine(folder, "mapping.xml");
            }
            string rebroLinkFile = TestFiles.RebroLinkFile(folder, "parts.RebroLinkToRevit", parts);
            // The fourth argument is always All here, and every call must end in TaskMgrResult.OK.
            Assert.Equal(TaskMgrResult.OK, new FamilyManufacturer().RfaSave(rebroLinkFile, targets, mapping, "All", isNotSkipCreate));
            // Each name is the file name up to its first space, so a file named Fan followed by a
            // space and its GUID gives Fan; sorting makes the order independent of the file
            // system.
            return Directory.GetFiles(folder, "*.rfa").Select(file => Path.GetFileNameWithoutExtension(file).Split(' ')[0]).OrderBy(name => name).ToArray();
        }

        [Fact]
        public void DampersAndHiddenMeshesAreSkippedUnlessToldNotToAndOnlyTargetsAreMade()
        {
            // With isNotSkipCreate false, damper B and panel C, whose mesh is hidden in coarse
            // views, are skipped, leaving only the fan.
            Assert.Equal(new[] { "Fan" }, Manufacture(TestFiles.NewFolder(), "All", "All", false));
            // With skipping off, only the two targets are made; they are given upper case and
            // braced while the parts' UniqueIDs are lower case without braces, and they still
            // match.
            Assert.Equal(new[] { "Fan", "Panel" }, Manufacture(TestFiles.NewFolder(), "{00000000-0000-0000-0000-00000000000A} {00000000-0000-0000-0000-00000000000C}", "All", true));
        }

        /// <summary>
        /// RfaSave must still return OK, as Manufacture asserts, when one family in the run cannot
        /// be made.
        /// </summary>
        [Fact]
        public void AFamilyThatCannotBeMadeDoesNotStopTheOthers()
        {
            // B's spline has one point: its family can't be made, and C's is made after it
            Assert.Contains("Panel", Manufacture(TestFiles.NewFolder(), "All", "All", true, Parts.Replace("<Line S='0,0,0' E='100,0,0'/>", "<NurbSpline Points='0,0,0' Weights='1'/>")));
        }

        [Fact]
        public void TheMappingGivesTheCategoryAndSoTheTemplate()
        {
            string folder = TestFiles.NewFolder();
            // The Fan's instance carries Parts.Maker ACME, so its F-1 model matches the ACME
            // entry.
            Manufacture(folder, "All", Mapping, true);
            XNamespace ns = "urn:schemas-taldevia-systems-com:default.root";
            // Only mapping.xml needs excluding because targets are All, so no targets.xml is
            // written; sorting by file name gives Damper, Fan, Panel.
            string[] categories = Directory.GetFiles(folder, "*.xml").Where(file => !file.EndsWith("mapping.xml")).OrderBy(file => file)
                .Select(file => (string)XElement.Load(file).Element(ns + "FamilyCategory")).ToArray();
            // the fan maps to electrical equipment; the unmapped damper and panel keep their families' categories
            Assert.Equal(new[] { "OST_MechanicalEquipment", "OST_ElectricalEquipment", "OST_ElectricalEquipment" }, categories);
            // The family file's own category follows the same mapping: the fan's changes with it
            // and matches the panel's.
            Assert.Equal(new[] { "-2001140", "-2001040", "-2001040" }, Directory.GetFiles(folder, "*.rfa").OrderBy(file => file)
                .Select(file => (string)TestFiles.Elements(XElement.Load(file), "Family").Single().Attribute("Category")));
        }

        [Fact]
        public void MappingItemsAreFoundByPropertyKeysModelNameAndMirroredElseTheDefault()
        {
            string fileName = Path.Combine(TestFiles.NewFolder(), "mapping.xml");
            File.WriteAllText(fileName, Mapping);
            FamilyManufacturerMapping mapping = new FamilyManufacturerMapping();
            Assert.True(mapping.OpenXMLFile(fileName));
            Dictionary<string, string> acme = new Dictionary<string, string> { { "Parts.Maker", "ACME" } };
            // Arguments are the group, the parts name, whether mirrored, the model name and the
            // instance's properties; F-1 with Parts.Maker ACME finds the ACME fan model.
            Assert.Equal("ACME fan", mapping.GetPartsMappingItem("Air", "Air\\Fan", false, "F-1", acme).TypeName);
            // The same model with another maker falls back to the default, whose type name is Fan.
            Assert.Equal("Fan", mapping.GetPartsMappingItem("Air", "Air\\Fan", false, "F-1", new Dictionary<string, string> { { "Parts.Maker", "Other" } }).TypeName);
            // An unknown model name also falls back to the default.
            Assert.Equal(BuiltInCategory.OST_MechanicalEquipment, mapping.GetPartsMappingItem("Air", "Air\\Fan", false, "F-9", acme).FamilyCategory);
            // The mapping only has Mirrored='false', so a mirrored part finds nothing, not even
            // the default.
            Assert.Null(mapping.GetPartsMappingItem("Air", "Air\\Fan", true, "F-1", acme));

            // a clone is a copy of its own: editing its items leaves the original as it was
            mapping.DamperNote = false;
            FamilyManufacturerMapping clone = mapping.Clone();
            clone.GetPartsMappingItem("Air", "Air\\Fan", false, "F-1", acme).TypeName = "Edited";
            Assert.Equal("ACME fan", mapping.GetPartsMappingItem("Air", "Air\\Fan", false, "F-1", acme).TypeName);
            // DamperNote, set before cloning, is copied.
            Assert.False(clone.DamperNote);
            // A missing file gives false instead of an exception.
            Assert.False(mapping.OpenXMLFile(fileName + ".missing"));
        }

        [Fact]
        public void ParameterSettingsGiveGroupsTypesAndThePrefix()
        {
            string fileName = Path.Combine(TestFiles.NewFolder(), "parameters.xml");
            File.WriteAllText(fileName, "<root><Header><Prefix>false</Prefix></Header><ParameterSettings>" +
                "<ParameterSetting Key='Parts.Maker'><Group>PG_DATA</Group><Guid>4a6b2c1d-3e5f-4a7b-9c8d-0e1f2a3b4c5d</Guid></ParameterSetting></ParameterSettings></root>");
            FamilyManufacturerParametersSetting settings = new FamilyManufacturerParametersSetting();
            Assert.True(settings.Load(fileName));
            // Prefix false in the header turns the prefix off.
            Assert.False(settings.Prefix);
            Assert.Equal(new Guid("4a6b2c1d-3e5f-4a7b-9c8d-0e1f2a3b4c5d"), settings["Parts.Maker"]);
            // Parts.Maker takes its configured group; the four keys with no setting still get one
            // from the key: mechanical, data, IFC and text.
            Assert.Equal(new[] { BuiltInParameterGroup.PG_DATA, BuiltInParameterGroup.PG_MECHANICAL, BuiltInParameterGroup.PG_DATA, BuiltInParameterGroup.PG_IFC, BuiltInParameterGroup.PG_TEXT },
                new[] { "Parts.Maker", "Parts.Size", "Parametric.Length", "IfcInformation.Name", "Common.LayerName" }.Select(settings.GetParameterSettingGroup).ToArray());
            // The type and family-parameter checks are static and need no loaded file; only
            // HyperLink.Url is shown to give URL.
            Assert.Equal(ParameterType.URL, FamilyManufacturerParametersSetting.GetParameterSettingType("HyperLink.Url"));
            Assert.Equal(ParameterType.Text, FamilyManufacturerParametersSetting.GetParameterSettingType("Parts.Maker"));
            Assert.True(FamilyManufacturerParametersSetting.IsFamilyParameter("Parts.Maker"));
            Assert.False(FamilyManufacturerParametersSetting.IsFamilyParameter("Route.System"));
        }

        [Fact]
        public void TheDefaultFontFollowsTheLanguage()
        {
            LanguageText.CurrentLanguageType = LanguageType.JP;
            using (Form form = new Form())
            {
                form.AutoScaleMode = AutoScaleMode.Dpi;
                LanguageText.SetupDefaultFont(form);
                // In Japanese the default font is 9 points with GDI character set 128, and the
                // form's Dpi scaling is left as it was.
                Assert.Equal(9F, form.Font.Size);
                Assert.Equal(128, form.Font.GdiCharSet);
                Assert.Equal(AutoScaleMode.Dpi, form.AutoScaleMode);
            }
        }
    }
}
