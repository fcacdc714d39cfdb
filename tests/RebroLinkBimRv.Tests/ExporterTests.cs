/*
 * Runs the exporter program on copied example files and reads the saved project back as XML,
 * checking its parameters, materials, levels and the shapes made from solids. Export is the common
 * path: it copies the examples into a fresh folder, runs with -ip plus the given options, requires
 * exit code 0 and loads Sample.rvt, so no two runs share output. Content strips handles and sorts
 * the elements, which lets two projects be compared even when their shapes were made in another
 * order. Pause, resume and cancel are checked through the lines the task manager receives, and the
 * task queue engine and pause dictionary are called in process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using RebroLinkBimRvCore;
using Xunit;

namespace RebroLinkBimRv.Tests
{
    // Program 2, the exporter: its runs on the example as the README gives them, and the task queue its shapes rest on.
    public class ExporterTests
    {
        /// <summary>
        /// Programs.Start combines this name with the test base directory and runs it under mono.
        /// </summary>
        private const string Program = "RebroLinkBimRvExporter.exe";

        /// <summary>
        /// Quotes each path so a folder with spaces stays one argument; with folder /tmp/a and
        /// options -ip the result is -i "/tmp/a/Sample.RebroLinkToRevit" "/tmp/a/Sample.rvt" -ip.
        /// </summary>
        private static string Arguments(string folder, string options)
        {
            return "-i \"" + folder + "/Sample.RebroLinkToRevit\" \"" + folder + "/Sample.rvt\" " + options;
        }

        private static XElement Export(string options)
        {
            string folder = Programs.CopyExamples();
            Assert.Equal(0, Programs.Run(Program, Arguments(folder, "-ip " + options)));
            return XElement.Load(Path.Combine(folder, "Sample.rvt"));
        }

        /// <summary>
        /// A missing attribute gives a null entry, since the string cast of a null attribute is
        /// null, so the array keeps one entry per element.
        /// </summary>
        private static string[] Values(IEnumerable<XElement> elements, string name)
        {
            return elements.Select(element => (string)element.Attribute(name)).ToArray();
        }

        // the elements without their handles (shapes made in another order take other handles), in one order
        private static string[] Content(XElement project)
        {
            // Removes the handles from the given element itself, so the project passed in is
            // changed; the sort keeps duplicates, so a repeated element still makes two arrays
            // differ.
            project.Elements().Attributes("Handle").Remove();
            return project.Elements().Select(element => element.ToString()).OrderBy(text => text).ToArray();
        }

        // the shapes by their RebroGUID, each as its nodes' names
        private static Dictionary<string, string> Shapes(XElement project)
        {
            // ToDictionary throws on two shapes with the same first Param, and First throws on a
            // shape with none; a shape with two extrusions and a mesh reads "Extrusion Extrusion
            // PolyMesh", and one with only Params gives an empty string.
            return TestFiles.Elements(project, "DirectShape").ToDictionary(shape => (string)shape.Elements("Param").First(),
                shape => string.Join(" ", shape.Elements().Where(node => node.Name != "Param").Select(node => node.Name.LocalName)));
        }

        [Fact]
        public void TheExampleGivesParametersMaterialsLevelsAndShapesWithTheirValues()
        {
            // The prefix goes on every parameter name except RebroGUID, as the next assertion
            // shows.
            XElement project = Export("-prefix RL_");

            XElement[] parameters = TestFiles.Elements(project, "ProjectParameter");
            Assert.Equal(new[] { "RebroGUID", "RL_System", "RL_Layer", "RL_Catalog", "RL_Note", "RL_Maker", "RL_Model" }, Values(parameters, "Name"));
            Assert.Equal(new[] { "-2008000 -2001140 -2008016", "-2008000", "-2008000", "-2008000", "-2001140", "-2001140", "-2001140" }, Values(parameters, "Categories"));
            Assert.Equal("ab30e356-772b-4614-b206-b608fe0f05ca", (string)parameters[0].Attribute("Guid"));
            // Index 3 is RL_Catalog, the one parameter checked for the URL spec type.
            Assert.Equal("autodesk.spec.string:url-2.0.0", (string)parameters[3].Attribute("SpecTypeId"));
            Assert.Equal(new[] { "65280", "255", "16711680", "8421504", "0" }, Values(TestFiles.Elements(project, "Material"), "Color"));
            Assert.Equal(new[] { "1FL", "2FL" }, Values(TestFiles.Elements(project, "Level"), "Name"));

            // Single also proves the example holds exactly one shape in this category.
            XElement duct = TestFiles.Elements(project, "DirectShape").Single(shape => (string)shape.Attribute("Category") == "-2008000");
            Assert.Equal(new[] { "{3C1A8F2E-6B7D-4E0A-9C51-2D4F6A8B0C13}", "SA-1", "Duct-SA", "https://example.com/duct" }, duct.Elements("Param").Select(value => (string)value));
            // Each Param's Id is the Handle of its parameter, so the duct's four values follow the
            // first four parameters in order.
            Assert.Equal(Values(parameters.Take(4), "Handle"), Values(duct.Elements("Param"), "Id"));
            XElement fanCoilPlate = TestFiles.Elements(project, "DirectShape").Single(shape => (string)shape.Elements("Param").First() == "{9E2B4C6D-1F3A-4B5C-8D7E-6F0A1B2C3D4E}").Element("PolyMesh");
            // The fan coil's mesh has a face with a hole over vertices 4 to 7.
            Assert.Equal("4 5 6 7", (string)fanCoilPlate.Element("Face").Element("Hole").Attribute("Indexes"));
        }

        [Fact]
        public void SolidsBecomeFormsOrWithMeshTheirMeshesAndSolidsWithVoidsTheirMeshes()
        {
            // Without options the fan coil keeps two extrusions beside its mesh, the duct becomes
            // one extrusion and the third shape stays a mesh.
            Dictionary<string, string> forms = Shapes(Export(""));
            Assert.Equal("Extrusion Extrusion PolyMesh", forms["{9E2B4C6D-1F3A-4B5C-8D7E-6F0A1B2C3D4E}"]);
            Assert.Equal("Extrusion", forms["{3C1A8F2E-6B7D-4E0A-9C51-2D4F6A8B0C13}"]);
            Assert.Equal("PolyMesh", forms["{6D4E2C1B-9A8F-4E7D-B6C5-A4B3C2D1E0F9}"]);

            // With -mesh the fan coil gives two meshes and the duct keeps no geometry node at all,
            // only its Params, hence the empty string.
            Dictionary<string, string> meshes = Shapes(Export("-mesh"));
            Assert.Equal("PolyMesh PolyMesh", meshes["{9E2B4C6D-1F3A-4B5C-8D7E-6F0A1B2C3D4E}"]);
            Assert.Equal("", meshes["{3C1A8F2E-6B7D-4E0A-9C51-2D4F6A8B0C13}"]);
        }

        [Fact]
        public void ASolidOfSolidsThatCannotAllBeFormsBecomesItsMeshAlone()
        {
            // the second extrusion has no profile
            string folder = TestFiles.NewFolder();
            // One element holding a 200 by 200 extrusion, a second extrusion with no profile and a
            // one-triangle mesh; the expected shape keeps only the mesh, not the good extrusion.
            TestFiles.RebroLinkFile(folder, "Solids.RebroLinkToRevit", "<Element ID='1' CategoryID='-2001140' RebroGuid='{00000000-0000-0000-0000-000000000001}'><Solids>" +
                "<Extrusion Vector='0,0,10'><Rectangle Center='0,0,0' Vector='1,0,0' YVector='0,1,0' Width='200' Height='200'/></Extrusion><Extrusion Vector='0,0,10'/>" +
                "<PolygonMesh><Mesh Vertexs='0,0,0 100,0,0 0,100,0'><Face Indexes='0 1 2'/></Mesh></PolygonMesh></Solids></Element>");
            // Run directly rather than through Export, since the input is this file and not the
            // example.
            Assert.Equal(0, Programs.Run(Program, "-i \"" + folder + "/Solids.RebroLinkToRevit\" \"" + folder + "/Solids.rvt\" -ip"));
            Assert.Equal("PolyMesh", Shapes(XElement.Load(Path.Combine(folder, "Solids.rvt")))["{00000000-0000-0000-0000-000000000001}"]);
        }

        [Fact]
        public void ALinkFileThatCannotBeReadEndsInAnErrorAndWritesNothing()
        {
            // RvtSave is called in process here, so the core and task manager are set up first and
            // the template folder is given with a trailing separator.
            BimRvCore.Initialize();
            TaskMgrProcess.Initialize();
            BimRvSetting.ProjectTemplatesFolder = Path.Combine(TestFiles.BaseDirectory, "Templates") + "/";
            string folder = TestFiles.NewFolder();
            File.WriteAllText(Path.Combine(folder, "Sample.RebroLinkToRevit"), "not a RebroLink file");
            // An unreadable file is reported as TaskMgrResult.Error rather than thrown, and no
            // output file is created.
            Assert.Equal(TaskMgrResult.Error, new RvtExportFile(new RvtExportSettings()).RvtSave(Path.Combine(folder, "Sample.RebroLinkToRevit"), Path.Combine(folder, "Sample.rvt")));
            Assert.False(File.Exists(Path.Combine(folder, "Sample.rvt")));
        }

        [Fact]
        public void SerialModeGivesTheSameProjectAsParallel()
        {
            Assert.Equal(Content(Export("")), Content(Export("-serial")));
        }

        [Fact]
        public void APauseLeavesAPartialProjectThatTheNextRunFinishesWithoutRepeats()
        {
            string folder = Programs.CopyExamples();
            // the 31st request is the step of the second shape
            string lines = Programs.RunWithTaskManager("Sample", "Pause 31", Program, Arguments(folder, ""));
            // The run registers four sections, the first titled in English when no language option
            // is given.
            Assert.Contains("RegisterSectionInfos|4\nSectionInfo|Reading the RebroLink file|%|0|False|True\n", lines);
            Assert.Contains("SetProgressSection|1|17\n", lines);
            Assert.EndsWith("End|Pause\n", lines);
            // The pause writes Sample.pause beside the output and saves a project holding the two
            // shapes made so far.
            Assert.True(File.Exists(Path.Combine(folder, "Sample.pause")));
            Assert.Equal(2, TestFiles.Elements(XElement.Load(Path.Combine(folder, "Sample.rvt")), "DirectShape").Length);

            // The second run, in the same folder and with no answer, picks up the pause file and
            // finishes sections 2 and 3.
            lines = Programs.RunWithTaskManager("Sample", "", Program, Arguments(folder, ""));
            Assert.EndsWith("SetProgressSection|2|100\nSetProgressSection|3|100\nEnd|OK\n", lines);
            // Matching a fresh export element for element shows the resumed run added no shape
            // twice.
            Assert.Equal(Content(Export("")), Content(XElement.Load(Path.Combine(folder, "Sample.rvt"))));
        }

        [Fact]
        public void ACancelStopsTheRunAndSavesNothing()
        {
            string folder = Programs.CopyExamples();
            // /CN makes the section titles Chinese, as the next assertion shows; the task manager
            // answers Cancel at request 25.
            string lines = Programs.RunWithTaskManager("Sample", "Cancel 25", Program, Arguments(folder, "/CN"));
            Assert.Contains("SectionInfo|正在读取 RebroLink 文件|%|0|False|True\n", lines);
            Assert.EndsWith("ProgressPerformStep\nEnd|Cancel\n", lines);
            // A cancel, unlike a pause, leaves neither the project nor a pause file.
            Assert.False(File.Exists(Path.Combine(folder, "Sample.rvt")));
            Assert.False(File.Exists(Path.Combine(folder, "Sample.pause")));
        }

        [Fact]
        public void BadArgumentsEndWithExitCode1()
        {
            // No arguments, an input without an output path, and -prefix without its value each
            // give exit code 1.
            Assert.Equal(1, Programs.Run(Program, ""));
            Assert.Equal(1, Programs.Run(Program, "-i Sample.RebroLinkToRevit"));
            Assert.Equal(1, Programs.Run(Program, "-i Sample.RebroLinkToRevit Sample.rvt -prefix"));
        }

        [Fact]
        public void TheTaskQueueDropsNullResultsAndRunsInSerialModeOnTheCallersThread()
        {
            List<int> args = Enumerable.Range(0, 40).ToList();
            // Outside serial mode the loop gathers every result until PopAtQueue returns false;
            // odd arguments give null, which the queue drops, so the 40 inputs give 20 results, #0
            // to #38, each built from the exTag "#".
            ParallelTaskQueueEngine<int, string> parallel = new ParallelTaskQueueEngine<int, string>(4, 2, new CancellationTokenSource(), false);
            parallel.Start((arg, exTag) => arg % 2 == 0 ? (string)exTag + arg : null, args, "#");
            List<string> items = new List<string>();
            string item = null;
            bool isAbort = false;
            while (parallel.ExecuteTaskForSerialDebugMode() && parallel.PopAtQueue(ref item, ref isAbort))
            {
                items.Add(item);
            }
            parallel.WaitComplete();
            // Workers may finish in any order, so results are sorted by their number before
            // comparing.
            Assert.Equal(args.Where(arg => arg % 2 == 0).Select(arg => "#" + arg), items.OrderBy(text => int.Parse(text.Substring(1))));
            Assert.False(isAbort);

            int caller = Thread.CurrentThread.ManagedThreadId;
            // In serial mode the task returns null when run off the caller's thread, so getting 0
            // and 2 back proves the tasks run on it.
            ParallelTaskQueueEngine<int, string> serial = new ParallelTaskQueueEngine<int, string>(4, 2, new CancellationTokenSource(), true);
            serial.Start((arg, exTag) => Thread.CurrentThread.ManagedThreadId == caller && arg != 1 ? arg.ToString() : null, args.Take(3).ToList(), null);
            // Each call runs one task: argument 0 gives "0" and true, argument 1 gives null and
            // false with nothing queued, argument 2 gives "2" and true.
            Assert.True(serial.ExecuteTaskForSerialDebugMode());
            Assert.True(serial.PopAtQueue(ref item, ref isAbort));
            Assert.Equal("0", item);
            Assert.False(serial.ExecuteTaskForSerialDebugMode());
            Assert.True(serial.ExecuteTaskForSerialDebugMode());
            Assert.True(serial.PopAtQueue(ref item, ref isAbort));
            Assert.Equal("2", item);

            CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
            // Cancelling after one result makes the next PopAtQueue return false and set isAbort.
            ParallelTaskQueueEngine<int, string> cancelled = new ParallelTaskQueueEngine<int, string>(2, 1, cancelTokenSource, false);
            cancelled.Start((arg, exTag) => arg.ToString(), args, null);
            Assert.True(cancelled.PopAtQueue(ref item, ref isAbort));
            cancelled.Cancel();
            Assert.False(cancelled.PopAtQueue(ref item, ref isAbort));
            Assert.True(isAbort);
        }

        [Fact]
        public void ABrokenPauseFileLoadsNothing()
        {
            string fileName = Path.Combine(TestFiles.NewFolder(), "Sample.pause");
            // Load returns false for this file and keeps nothing: not even the Parameter entry
            // listed before the Element is kept, and IsPauseLoaded stays false.
            File.WriteAllText(fileName, "<RvtExportDictionary><Parameter Key='RebroGUID' Id='1'/><Element Key='x' Id='2'/></RvtExportDictionary>");
            RvtExportDictionary dictionary = new RvtExportDictionary();
            Assert.False(dictionary.Load(fileName));
            Assert.False(dictionary.IsPauseLoaded);
            Assert.False(dictionary.ContainsParameter("RebroGUID"));
        }
    }
}
