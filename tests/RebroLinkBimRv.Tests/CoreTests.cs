/*
 * These tests drive the core library the way the exporter programs do: load a template into a
 * family or project database, create elements between a transaction's Start and Commit, save, and
 * check the XML that TestFiles returns. The input geometry is in millimetres, and the expected
 * saved values are in feet, so 304.8 becomes 1 and 3048 becomes 10. Further tests check that
 * nothing changes without a transaction or after a rollback, and how opened elements are wrapped
 * by class. They also check triangulation of a mesh face with openings, the logger after a failed
 * write, and parameter-info equality and type-id tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using RebroLinkBimRvCore;
using RebroLinkBimRvCore.RevitEnum;
using RebroLinkForRevit.Geometries;
using Xunit;

namespace RebroLinkBimRv.Tests
{
    // The core as the programs call it: databases from the templates, changed in transactions, saved as XML.
    public class CoreTests
    {
        /// <summary>
        /// Shared by the family and project parameter tests; the saved Guid attribute is expected
        /// to equal its ToString form.
        /// </summary>
        private static readonly Guid Guid1 = new Guid("ab30e356-772b-4614-b206-b608fe0f05ca");

        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor runs BimRvCore.Initialize
        /// before every test.
        /// </summary>
        public CoreTests()
        {
            BimRvCore.Initialize();
        }

        [Fact]
        public void FamilyTakesCurvesAParameterAndAFormAndSavesThem()
        {
            // The casts below rely on the elements' order in this string: index 0 is the line, 1
            // the polyline, 2 the extrusion.
            RevitGeometries geometries = TestFiles.Geometries(
                "<Line S='0,0,0' E='304.8,0,0'/><PolyLine Points='0,0,0 0,304.8,0 304.8,304.8,0'/>" +
                "<Extrusion Vector='0,0,304.8'><Rectangle Center='304.8,0,0' Vector='1,0,0' YVector='0,1,0' Width='609.6' Height='304.8'/></Extrusion>");
            // The create methods fill these ids through ref; 0 is only a starting value.
            ulong lineId = 0, parameterId = 0, formId = 0;
            List<ulong> polylineIds = null;
            XElement saved;
            using (BimRvBmFamilyDatabase family = new BimRvBmFamilyDatabase())
            {
                Assert.True(family.LoadFile(TestFiles.FamilyTemplate));
                // The create calls sit between Start and Commit because without a started
                // transaction they return false, as the rollback test shows.
                using (BimRvBmTransaction transaction = new BimRvBmTransaction(family))
                {
                    transaction.Start();
                    Assert.True(family.CreateCurveElement((RevitCurve)geometries[0], ref lineId));
                    Assert.True(family.CreatePolylineElements((RevitPolyLine)geometries[1], ref polylineIds));
                    Assert.True(family.CreateFamilyParameter("Maker", "", ParameterType.Text, BuiltInParameterGroup.PG_MECHANICAL, Guid1, ref parameterId));
                    using (BimRvBmGNode gNode = BimRvBmGUtils.CreateExtrusionGeometry((RevitExtrusion)geometries[2]))
                    {
                        Assert.True(family.CreateFormElement(gNode, ref formId));
                    }
                    transaction.Commit();
                }
                // Saved after Commit and before the database is disposed, so the XML holds the
                // committed elements.
                saved = TestFiles.Save(family);
            }

            Assert.Single(TestFiles.Elements(saved, "Family"));
            XElement line = TestFiles.Element(saved, lineId);
            Assert.Equal("CurveElement", (string)line.Attribute("Class"));
            // The line ends at 304.8 mm on X, which is saved as 1 foot: "1,0,0".
            Assert.Equal("1,0,0", (string)line.Element("Line").Attribute("End"));
            // The line's SketchPlane attribute holds the id of another element; a line lying along
            // X in the XY plane gets a plane whose YVector is 0,1,0.
            XElement sketchPlane = TestFiles.Element(saved, (ulong)line.Attribute("SketchPlane"));
            Assert.Equal("0,1,0", (string)sketchPlane.Element("Plane").Attribute("YVector"));
            // A polyline through three points becomes two separate line elements; the first runs
            // from 0,0,0 to 0,304.8,0, so its End is "0,1,0".
            Assert.Equal(2, polylineIds.Count);
            Assert.Equal("0,1,0", (string)TestFiles.Element(saved, polylineIds[0]).Element("Line").Attribute("End"));

            XElement parameter = TestFiles.Element(saved, parameterId);
            // ParameterType.Text is saved as the string spec id and PG_MECHANICAL as the
            // mechanical group id.
            Assert.Equal(new[] { "FamilyParameter", "Maker", "autodesk.spec:spec.string-2.0.0", "autodesk.parameter.group:mechanical-1.0.0", Guid1.ToString() },
                new[] { "Class", "Name", "SpecTypeId", "GroupTypeId", "Guid" }.Select(name => (string)parameter.Attribute(name)));

            XElement extrusion = TestFiles.Element(saved, formId).Element("Extrusion");
            Assert.Equal("0,0,1", (string)extrusion.Attribute("Vector"));
            // The rectangle's center at x 304.8 mm is saved as Origin 1,0,0.
            Assert.Equal("1,0,0", (string)extrusion.Attribute("Origin"));
            // A width of 609.6 mm (2 ft) around x = 1 ft spans x from 0 to 2, and a height of
            // 304.8 mm (1 ft) spans y from -0.5 to 0.5.
            Assert.Equal("0,-0.5,0 2,-0.5,0 2,0.5,0 0,0.5,0", (string)extrusion.Element("Profile"));
        }

        [Fact]
        public void ProjectTakesAParameterAMaterialALevelAndADirectShapeWithAValue()
        {
            RevitPolygonMesh mesh = (RevitPolygonMesh)TestFiles.Geometries("<PolygonMesh><Mesh Vertexs='0,0,0 304.8,0,0 0,304.8,0'><Face Indexes='0 1 2'/></Mesh></PolygonMesh>")[0];
            ulong parameterId = 0, materialId = 0, levelId = 0, shapeId = 0;
            XElement saved;
            using (BimRvBmProjectDatabase project = new BimRvBmProjectDatabase())
            {
                Assert.True(project.LoadFile(TestFiles.ProjectTemplate));
                using (BimRvBmTransaction transaction = new BimRvBmTransaction(project))
                {
                    transaction.Start();
                    List<BuiltInCategory> categories = new List<BuiltInCategory> { BuiltInCategory.OST_MechanicalEquipment, BuiltInCategory.OST_ElectricalEquipment };
                    // The true argument is saved as IsReadOnly "True", and the categories keep the
                    // list's order in the saved Categories attribute.
                    Assert.True(project.CreateProjectParameter("RebroGUID", "", ParameterType.Text, BuiltInParameterGroup.PG_DATA, categories, true, Guid1, ref parameterId));
                    Assert.True(project.CreateMatrialElement(255, ref materialId));
                    // An elevation of 3048 mm is saved as 10 feet.
                    Assert.True(project.CreateLevel("2FL", 3048, ref levelId));
                    BimRvBmGPolyMesh polyMesh = BimRvBmGUtils.CreatePolyMeshUseFacedTopology8(mesh.Meshes[0]);
                    // The material reaches the mesh through the ObjectId of its element; the saved
                    // Material attribute must equal materialId.
                    using (BimRvBmObjectId materialObjectId = project.GetObjectId(materialId))
                    {
                        polyMesh.SetMaterialId(materialObjectId);
                    }
                    Assert.True(project.CreateDirectShapeElement(new BimRvBmGNodes { polyMesh }, (int)BuiltInCategory.OST_MechanicalEquipment, ref shapeId));
                    using (BimRvBmElement shape = project.GetElement(shapeId))
                    using (BimRvBmObjectId parameterObjectId = project.GetObjectId(parameterId))
                    {
                        // The value is saved as the text of a Param child whose Id is the
                        // parameter's id.
                        Assert.True(shape.AddParameter(parameterObjectId, "{GUID-1}"));
                    }
                    transaction.Commit();
                }
                saved = TestFiles.Save(project);
            }

            XElement parameter = TestFiles.Element(saved, parameterId);
            Assert.Equal(new[] { "RebroGUID", "-2001140 -2001040", "True", "autodesk.parameter.group:data-1.0.0", Guid1.ToString() },
                new[] { "Name", "Categories", "IsReadOnly", "GroupTypeId", "Guid" }.Select(name => (string)parameter.Attribute(name)));
            Assert.Equal("255", (string)TestFiles.Element(saved, materialId).Attribute("Color"));
            Assert.Equal("10", (string)TestFiles.Element(saved, levelId).Attribute("Elevation"));
            XElement shapeElement = TestFiles.Element(saved, shapeId);
            // The shape's category is the same number as the first entry of the parameter's
            // Categories, OST_MechanicalEquipment.
            Assert.Equal("-2001140", (string)shapeElement.Attribute("Category"));
            Assert.Equal(materialId.ToString(), (string)shapeElement.Element("PolyMesh").Attribute("Material"));
            Assert.Equal("0,0,0 1,0,0 0,1,0", (string)shapeElement.Element("PolyMesh").Element("Vertices"));
            Assert.Equal("{GUID-1}", (string)shapeElement.Elements("Param").Single(p => (ulong)p.Attribute("Id") == parameterId));
        }

        [Fact]
        public void NothingChangesOutsideATransactionOrAfterARollBack()
        {
            using (BimRvBmProjectDatabase project = new BimRvBmProjectDatabase())
            {
                Assert.True(project.LoadFile(TestFiles.ProjectTemplate));
                // Preset to 99 so the next assertion shows that a failed create resets the id to
                // 0.
                ulong levelId = 99;
                // No transaction has been started yet, so the create fails.
                Assert.False(project.CreateLevel("1FL", 0, ref levelId));
                Assert.Equal(0UL, levelId);

                using (BimRvBmTransaction transaction = new BimRvBmTransaction(project))
                {
                    transaction.Start();
                    Assert.True(project.CreateLevel("1FL", 0, ref levelId));
                    Assert.NotNull(project.GetObjectId(levelId));
                    transaction.RollBack();
                }
                // After RollBack the level's id no longer resolves, and an id that was never made
                // gives null in the same way.
                Assert.Null(project.GetObjectId(levelId));
                Assert.Null(project.GetElement(12345));
                // The saved root has no child elements, so neither the rolled-back level nor
                // anything else was written.
                Assert.Empty(TestFiles.Save(project).Elements());
            }
            // Loading a path that does not exist returns false rather than throwing.
            Assert.False(new BimRvBmProjectDatabase().LoadFile(TestFiles.NewFolder() + "/missing.rvt"));
        }

        [Fact]
        public void OpenObjectWrapsEachElementByItsClass()
        {
            RevitGeometries geometries = TestFiles.Geometries(
                "<Extrusion Vector='0,0,100'><Circle Center='0,0,0' Vector='1,0,0' YVector='0,1,0' Radius='50'/></Extrusion>" +
                "<Blend><Circle Center='0,0,0' Vector='1,0,0' YVector='0,1,0' Radius='50'/><Circle Center='0,0,100' Vector='1,0,0' YVector='0,1,0' Radius='30'/></Blend>" +
                "<Line S='0,0,0' E='100,0,0'/>");
            using (BimRvBmFamilyDatabase family = new BimRvBmFamilyDatabase())
            {
                Assert.True(family.LoadFile(TestFiles.FamilyTemplate));
                ulong extrusionId = 0, blendId = 0, lineId = 0;
                using (BimRvBmTransaction transaction = new BimRvBmTransaction(family))
                {
                    transaction.Start();
                    Assert.True(family.CreateFormElement(BimRvBmGUtils.CreateExtrusionGeometry((RevitExtrusion)geometries[0]), ref extrusionId));
                    Assert.True(family.CreateFormElement(BimRvBmGUtils.CreateBlendGeometry((RevitBlend)geometries[1]), ref blendId));
                    Assert.True(family.CreateCurveElement((RevitCurve)geometries[2], ref lineId));
                    transaction.Commit();
                }
                // In the family template, ids 1 and 2 hold the Family and its FamilySymbol.
                Assert.IsType<BimRvBmFamily>(family.GetElement(1));
                Assert.IsType<BimRvBmFamilySymbol>(family.GetElement(2));
                Assert.IsType<BimRvBmExtrusionElem>(family.GetElement(extrusionId));
                Assert.IsType<BimRvBmGenSweep>(family.GetElement(blendId));
                // IsType checks the exact type, so a plain curve element comes back as the base
                // BimRvBmElement and not as a subclass.
                Assert.IsType<BimRvBmElement>(family.GetElement(lineId));
            }
        }

        [Fact]
        public void AFormWithoutAProfileIsNotMade()
        {
            RevitGeometries geometries = TestFiles.Geometries(
                "<Extrusion Vector='0,0,100'/><Sweep><CurveLoop><Line S='0,0,0' E='100,0,0'/></CurveLoop><Path><Line S='0,0,0' E='0,0,100'/></Path></Sweep>");
            // An extrusion with no child profile yields null, and so does a sweep whose CurveLoop
            // is a single line.
            Assert.Null(BimRvBmGUtils.CreateExtrusionGeometry((RevitExtrusion)geometries[0]));
            Assert.Null(BimRvBmGUtils.CreateSweepGeometry((RevitSweep)geometries[1]));
        }

        [Fact]
        public void AMeshFaceWithOpeningsIsRevisedIntoTriangles()
        {
            // 100 by 100 mm, less two openings of 10 by 10 mm
            RevitPolygonMesh plate = (RevitPolygonMesh)TestFiles.Geometries(
                "<PolygonMesh><Mesh Vertexs='0,0,0 100,0,0 100,100,0 0,100,0 60,34,0 70,34,0 70,44,0 60,44,0 56,69,0 66,69,0 66,79,0 56,79,0'>" +
                "<Face Indexes='0 1 2 3'><Inside Indexes='4 5 6 7'/><Inside Indexes='8 9 10 11'/></Face></Mesh></PolygonMesh>")[0];
            XElement saved;
            ulong shapeId = 0;
            using (BimRvBmFamilyDatabase family = new BimRvBmFamilyDatabase())
            {
                Assert.True(family.LoadFile(TestFiles.FamilyTemplate));
                using (BimRvBmTransaction transaction = new BimRvBmTransaction(family))
                {
                    transaction.Start();
                    // The plate is 100 by 100 mm with two 10 by 10 mm openings.
                    Assert.True(family.CreateDirectShapeElementForCompatibleRebroLinkFile(plate, ref shapeId));
                    transaction.Commit();
                }
                saved = TestFiles.Save(family);
            }
            XElement polyMesh = TestFiles.Element(saved, shapeId).Element("PolyMesh");
            double[][] vertices = ((string)polyMesh.Element("Vertices")).Split(' ').Select(p => p.Split(',').Select(double.Parse).ToArray()).ToArray();
            int[][] triangles = polyMesh.Elements("Face").Select(face => ((string)face.Attribute("Indexes")).Split(' ').Select(int.Parse).ToArray()).ToArray();
            // Twelve vertices come from 4 outer and 4 for each opening, so the triangulation adds
            // none.
            Assert.Equal(12, vertices.Length);
            // A polygon with n vertices and h openings splits into n + 2h - 2 triangles: 12 + 4 -
            // 2 = 14.
            Assert.Equal(14, triangles.Length);
            Assert.All(triangles, triangle => Assert.Equal(3, triangle.Length));
            Assert.All(polyMesh.Elements("Face"), face => Assert.Equal("1 1 1", (string)face.Attribute("EdgeFlags")));
            // each triangle turns counter-clockwise about Z, and together they cover the face less its openings
            double[] areas = triangles.Select(t => ((vertices[t[1]][0] - vertices[t[0]][0]) * (vertices[t[2]][1] - vertices[t[0]][1]) - (vertices[t[2]][0] - vertices[t[0]][0]) * (vertices[t[1]][1] - vertices[t[0]][1])) / 2).ToArray();
            // A positive signed area means the triangle's vertices run counter-clockwise seen from
            // +Z.
            Assert.All(areas, area => Assert.True(area > 0));
            // The expected area is 100*100 - 2*10*10 = 9800 mm², divided by 304.8² to give square
            // feet, checked to 12 decimal places.
            Assert.Equal(9800 / (304.8 * 304.8), areas.Sum(), 12);
        }

        [Fact]
        public void ALogLineThatCannotBeWrittenLeavesTheLogToTheOtherThreads()
        {
            ExportLogger.Initialize("CoreTests");
            // The log path is read by reflection from the private static field so that the test
            // can block and then remove it.
            string logFilePath = (string)typeof(ExportLogger).GetField("logFilePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            try
            {
                // a folder stands where the log file goes
                Directory.CreateDirectory(logFilePath);
                // With a folder at the log path, the write throws.
                Assert.ThrowsAny<Exception>(() => ExportLogger.WriteLine("lost"));
                // Removing the folder lets the next write create the log file.
                Directory.Delete(logFilePath);
                // another thread, as the exporter's workers log, still writes
                Thread thread = new Thread(() => ExportLogger.WriteLine("written")) { IsBackground = true };
                thread.Start();
                // If the failed write on this thread had left the log unusable to other threads,
                // the join would time out and the test would fail.
                Assert.True(thread.Join(10000));
                // Only the second line appears, ended by CR LF; the line whose write threw was
                // never written.
                Assert.Equal("written\r\n", File.ReadAllText(logFilePath));
            }
            finally
            {
                // Uninitialize runs, and the file is deleted, even when an assertion fails.
                ExportLogger.Uninitialize();
                File.Delete(logFilePath);
            }
        }

        [Fact]
        public void ParameterInfosCompareCloneAndGiveTheirTypeIds()
        {
            // A Url parameter in the retired group, whose group type id is expected to be empty.
            BimRvParameterInfo info = new BimRvParameterInfo("HyperLink.Url", "Url", ParameterType.URL, BuiltInParameterGroup.PG_Retired, Guid1);
            BimRvParameterInfo clone = info.Clone();
            // Equals compares by value: the clone is equal until its Group changes, and comparing
            // with a string gives false.
            Assert.True(info.Equals(clone));
            clone.Group = BuiltInParameterGroup.PG_DATA;
            Assert.False(info.Equals(clone));
            Assert.False(info.Equals("Url"));
            Assert.Equal("autodesk.spec.string:url-2.0.0", info.SpecTypeId);
            Assert.Equal("", info.GroupTypeId);
            Assert.Equal("autodesk.parameter.group:data-1.0.0", clone.GroupTypeId);

            // each type's spec id is one that the table the other way knows
            Dictionary<string, string> parameterTypeOfSpecTypeId = (Dictionary<string, string>)typeof(ParameterTypeUtils).GetField("parameterTypeOfSpecTypeId", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // For every ParameterType value, the spec id is either empty or a key of the private
            // reverse table from spec id to parameter type.
            Assert.DoesNotContain(Enum.GetValues(typeof(ParameterType)).Cast<ParameterType>().Select(ParameterTypeUtils.GetSpecTypeId),
                specTypeId => specTypeId != "" && !parameterTypeOfSpecTypeId.ContainsKey(specTypeId));
        }
    }
}
