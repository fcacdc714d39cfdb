// Stand-in for the maker's RebroLink document library RebroLinkForRevit, which can't be had.
// Its file format is the maker's; this stand-in reads one plain XML form of a RebroLink file:
//
// <RebroLink AppVersionBuild="text" FileFormatVersion="number">
//   <Contents ID="0">
//     <Level ID Name Elevation/>
//     <ParameterOrder Key Order/>                          the order of the project parameters
//     <Parts ID UniqueID Name FamilyName> geometries </Parts>
//     <MEPFamily ID Name FullName BunruiGroupKey CategoryID PartType>
//       <Type ID Name PartType/>                           type names and part types by MEP type ID
//       <Parameter Key Name Value Group/>
//     </MEPFamily>
//     <Element ID CategoryID MaterialColor RebroEntityID RebroExternalID RebroGuid ClassName>
//       <Parameter Key Name Value Group/> geometries
//     </Element>
//     <PartsInstance ... PartsID Point Normal Vector>      an element that places a part
//     <MEPPartsInstance ... MEPFamilyID MEPTypeID Mirrored> a part placed as a type of an MEP family
//   </Contents>
// </RebroLink>
//
// Lengths are millimetres, angles degrees, colours and IDs numbers, flags true/false. A point is
// "x,y,z"; a list of points or of numbers is split by spaces. Each geometry may have a MaterialColor
// and a child <Visibility PlanRCPCut FrontBack LeftRight TopBottom OnlyWhenCut Coarse Medium Fine/>.
//   <PolygonMesh> <Mesh MaterialColor Vertexs="points"> <Face Indexes> <Inside Indexes/> </Face> </Mesh> </PolygonMesh>
//   solids, each with an optional child <PolygonMesh> (the same solid as a mesh; else an empty one):
//     <Extrusion Vector> loops </Extrusion>                <Blend> bottom loop, top loop </Blend>
//     <Revolution AxisS AxisE StartAngle EndAngle> loops </Revolution>
//     <Sweep> loops <Path> curves </Path> </Sweep>         <SweptBlend> bottom loop, top loop <Path> curve </Path> </SweptBlend>
//     <Solids> solids; Void="true" on a solid makes it a void </Solids>
//   curves: <Line S E/>  <Arc Center Vector YVector Radius StartAngle EndAngle/>
//           <EllipseArc Center Vector YVector RadiusX RadiusY StartAngle EndAngle/>  <NurbSpline Points Weights/>
//   <PolyLine Points/>
//   loops: <Rectangle Center Vector YVector Width Height/>  <Circle Center Vector YVector Radius/>
//          <Ellipse Center Vector YVector RadiusX RadiusY/>  <Polyface Point Normal Vector Points/>  <CurveLoop> curves </CurveLoop>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DotCAD.Math;
using RebroLinkForRevit.Elements;
using RebroLinkForRevit.Geometries;

namespace RebroLinkForRevit.Documents
{
    public partial class RevitFile
    {
        private int lastProgress;

        /// <summary>Reads the file. A missing or malformed file gives an error number; Cancel when a progress handler returns true.</summary>
        public RevitFileLoadErrorNo Load(string fileName, RevitFileType fileType)
        {
            contents.Clear();
            if (!File.Exists(fileName))
            {
                return RevitFileLoadErrorNo.FileNotFound;
            }
            lastProgress = -1;
            if (RaiseProgress(0))
            {
                return RevitFileLoadErrorNo.Cancel;
            }
            try
            {
                XElement root = XDocument.Load(fileName).Root;
                AppVersionBuild = (string)root.Attribute("AppVersionBuild");
                LoadFileFormatVersion = (uint?)root.Attribute("FileFormatVersion") ?? 0;
                int count = root.Elements("Contents").Elements().Count(), done = 0;
                foreach (XElement xmlContents in root.Elements("Contents"))
                {
                    RevitContents revitContents = new RevitContents { ContentsID = (int)xmlContents.Attribute("ID") };
                    foreach (XElement item in xmlContents.Elements())
                    {
                        ReadItem(revitContents, item);
                        if (RaiseProgress(100 * ++done / count))
                        {
                            contents.Clear();
                            return RevitFileLoadErrorNo.Cancel;
                        }
                    }
                    contents[revitContents.ContentsID] = revitContents;
                }
            }
            catch (Exception)
            {
                contents.Clear();
                return RevitFileLoadErrorNo.InvalidFormat;
            }
            return RaiseProgress(100) ? RevitFileLoadErrorNo.Cancel : RevitFileLoadErrorNo.NoError;
        }

        // raises UpdateProgress when the percentage changes; true to stop
        private bool RaiseProgress(int progressPosition)
        {
            if (progressPosition == lastProgress || UpdateProgress == null)
            {
                return false;
            }
            lastProgress = progressPosition;
            return UpdateProgress(progressPosition);
        }

        private static void ReadItem(RevitContents revitContents, XElement item)
        {
            switch (item.Name.LocalName)
            {
                case "Level":
                    RevitLevel level = new RevitLevel { ID = (int)item.Attribute("ID"), Name = (string)item.Attribute("Name"), Elevation = (double)item.Attribute("Elevation") };
                    revitContents.Levels.Add(level.ID, level);
                    break;
                case "ParameterOrder":
                    if (revitContents.ParameterOrders == null)
                    {
                        revitContents.ParameterOrders = new Dictionary<string, int>();
                    }
                    revitContents.ParameterOrders[(string)item.Attribute("Key")] = (int)item.Attribute("Order");
                    break;
                case "Parts":
                    RevitParts parts = new RevitParts { ID = (int)item.Attribute("ID"), UniqueID = (string)item.Attribute("UniqueID"), Name = (string)item.Attribute("Name"), FamilyName = (string)item.Attribute("FamilyName") };
                    parts.Geometries.AddRange(Children<RevitGeometry>(item.Elements()));
                    revitContents.PartsCollection.Add(parts.ID, parts);
                    break;
                case "MEPFamily":
                    RevitMEPFamily family = new RevitMEPFamily { ID = (int)item.Attribute("ID"), Name = (string)item.Attribute("Name"), FullName = (string)item.Attribute("FullName"), BunruiGroupKey = (string)item.Attribute("BunruiGroupKey"), CategoryID = (int)item.Attribute("CategoryID"), PartType = (string)item.Attribute("PartType") };
                    foreach (XElement type in item.Elements("Type"))
                    {
                        family.TypeNames[(int)type.Attribute("ID")] = (string)type.Attribute("Name");
                        family.PartTypes[(int)type.Attribute("ID")] = (string)type.Attribute("PartType");
                    }
                    family.Parameters.AddRange(ReadParameters(item));
                    revitContents.MEPFamilies.Add(family.ID, family);
                    break;
                case "Element":
                case "PartsInstance":
                case "MEPPartsInstance":
                    ReadElement(revitContents, item);
                    break;
            }
        }

        private static void ReadElement(RevitContents revitContents, XElement item)
        {
            ElementTypes elementType = (ElementTypes)Enum.Parse(typeof(ElementTypes), item.Name.LocalName);
            RevitElement element = elementType == ElementTypes.Element ? new RevitElement() : elementType == ElementTypes.PartsInstance ? new RevitPartsInstance() : new RevitMEPPartsInstance();
            element.ID = (int)item.Attribute("ID");
            element.ElementType = elementType;
            element.CategoryID = (int?)item.Attribute("CategoryID") ?? 0;
            element.MaterialColor = (uint?)item.Attribute("MaterialColor") ?? 0;
            element.RebroEntityID = (int?)item.Attribute("RebroEntityID") ?? 0;
            element.RebroExternalID = (int?)item.Attribute("RebroExternalID") ?? 0;
            element.RebroGuid = (string)item.Attribute("RebroGuid");
            element.ElementClassName = (string)item.Attribute("ClassName");
            element.Parameters.AddRange(ReadParameters(item));
            element.Geometries.AddRange(Children<RevitGeometry>(item.Elements()));
            RevitPartsInstance partsInstance = element as RevitPartsInstance;
            if (partsInstance != null)
            {
                partsInstance.PartsID = (int)item.Attribute("PartsID");
                partsInstance.Point = ToPoint((string)item.Attribute("Point") ?? "0,0,0");
                partsInstance.Normal = ToPoint((string)item.Attribute("Normal") ?? "0,0,1");
                partsInstance.Vector = ToPoint((string)item.Attribute("Vector") ?? "1,0,0");
            }
            RevitMEPPartsInstance mepPartsInstance = element as RevitMEPPartsInstance;
            if (mepPartsInstance != null)
            {
                mepPartsInstance.MEPFamilyID = (int)item.Attribute("MEPFamilyID");
                mepPartsInstance.MEPTypeID = (int)item.Attribute("MEPTypeID");
                mepPartsInstance.Mirrored = (bool?)item.Attribute("Mirrored") ?? false;
            }
            revitContents.Elements.Add(element.ID, element);
        }

        private static IEnumerable<RevitParameter> ReadParameters(XElement item)
        {
            return item.Elements("Parameter").Select(p => new RevitParameter { ParameterKey = (string)p.Attribute("Key"), Name = (string)p.Attribute("Name"), Value = (string)p.Attribute("Value"), Group = (string)p.Attribute("Group") });
        }

        // the geometries among the items, each of the type asked
        private static List<T> Children<T>(IEnumerable<XElement> items) where T : RevitGeometry
        {
            return items.Select(ReadGeometry).OfType<T>().ToList();
        }

        // a geometry, or null for an item that is none
        private static RevitGeometry ReadGeometry(XElement item)
        {
            RevitGeometry geometry;
            List<RevitLoop> loops = null;
            if (new[] { "Extrusion", "Blend", "Revolution", "Sweep", "SweptBlend" }.Contains(item.Name.LocalName))
            {
                loops = Children<RevitLoop>(item.Elements());
            }
            switch (item.Name.LocalName)
            {
                case "PolygonMesh":
                    geometry = ReadPolygonMesh(item);
                    break;
                case "Extrusion":
                    geometry = new RevitExtrusion { Loops = loops, Vector = GetPoint(item, "Vector") };
                    break;
                case "Blend":
                    geometry = new RevitBlend { BottomLoop = loops[0], TopLoop = loops[1] };
                    break;
                case "Revolution":
                    geometry = new RevitRevolution { Loops = loops, Axis = new Line(GetPoint(item, "AxisS"), GetPoint(item, "AxisE")), StartAngle = (double)item.Attribute("StartAngle"), EndAngle = (double)item.Attribute("EndAngle") };
                    break;
                case "Sweep":
                    geometry = new RevitSweep { Loops = loops, Path = Children<RevitCurve>(item.Element("Path").Elements()) };
                    break;
                case "SweptBlend":
                    geometry = new RevitSweptBlend { BottomLoop = loops[0], TopLoop = loops[1], Path = Children<RevitCurve>(item.Element("Path").Elements())[0] };
                    break;
                case "Solids":
                    geometry = new RevitSolids
                    {
                        Solids = Children<RevitSolid>(item.Elements().Where(e => (bool?)e.Attribute("Void") != true)),
                        Voids = Children<RevitSolid>(item.Elements().Where(e => (bool?)e.Attribute("Void") == true))
                    };
                    break;
                case "Line":
                    geometry = new RevitLine { Shape = new Line(GetPoint(item, "S"), GetPoint(item, "E")) };
                    break;
                case "Arc":
                    geometry = new RevitArc { Shape = new Arc(GetPoint(item, "Center"), GetPoint(item, "Vector"), GetPoint(item, "YVector"), (double)item.Attribute("Radius"), (double)item.Attribute("StartAngle"), (double)item.Attribute("EndAngle")) };
                    break;
                case "EllipseArc":
                    geometry = new RevitEllipseArc { Shape = new EllipseArc(GetPoint(item, "Center"), GetPoint(item, "Vector"), GetPoint(item, "YVector"), (double)item.Attribute("RadiusX"), (double)item.Attribute("RadiusY"), (double)item.Attribute("StartAngle"), (double)item.Attribute("EndAngle")) };
                    break;
                case "NurbSpline":
                    geometry = new RevitNurbSpline { Points = GetPoints(item, "Points"), Weights = Split(item, "Weights").Select(XmlConvert.ToDouble).ToList() };
                    break;
                case "PolyLine":
                    geometry = new RevitPolyLine(GetPoints(item, "Points"));
                    break;
                case "Rectangle":
                    geometry = new RevitRectangle { Shape = new Rectangle(GetPoint(item, "Center"), GetPoint(item, "Vector"), GetPoint(item, "YVector"), (double)item.Attribute("Width"), (double)item.Attribute("Height")) };
                    break;
                case "Circle":
                    geometry = new RevitCircle { Shape = new Circle(GetPoint(item, "Center"), GetPoint(item, "Vector"), GetPoint(item, "YVector"), (double)item.Attribute("Radius")) };
                    break;
                case "Ellipse":
                    geometry = new RevitEllipse { Shape = new Ellipse(GetPoint(item, "Center"), GetPoint(item, "Vector"), GetPoint(item, "YVector"), (double)item.Attribute("RadiusX"), (double)item.Attribute("RadiusY")) };
                    break;
                case "Polyface":
                    Polyface polyface = new Polyface { Point = GetPoint(item, "Point"), Normal = GetPoint(item, "Normal"), Vector = GetPoint(item, "Vector") };
                    polyface.SetPoints(GetPoints(item, "Points"));
                    geometry = new RevitPolyface { Shape = polyface };
                    break;
                case "CurveLoop":
                    geometry = new RevitCurveLoop { Curves = Children<RevitCurve>(item.Elements()) };
                    break;
                default:
                    return null;
            }
            geometry.MaterialColor = (uint?)item.Attribute("MaterialColor") ?? 0;
            XElement visibility = item.Element("Visibility");
            if (visibility != null)
            {
                geometry.SetVisibility(new RevitGeometryVisibility
                {
                    IsShownInPlanRCPCut = (bool?)visibility.Attribute("PlanRCPCut") ?? true,
                    IsShownInFrontBack = (bool?)visibility.Attribute("FrontBack") ?? true,
                    IsShownInLeftRight = (bool?)visibility.Attribute("LeftRight") ?? true,
                    IsShownInTopBottom = (bool?)visibility.Attribute("TopBottom") ?? true,
                    IsShownOnlyWhenCut = (bool?)visibility.Attribute("OnlyWhenCut") ?? false,
                    IsShownInCoarse = (bool?)visibility.Attribute("Coarse") ?? true,
                    IsShownInMedium = (bool?)visibility.Attribute("Medium") ?? true,
                    IsShownInFine = (bool?)visibility.Attribute("Fine") ?? true
                });
            }
            RevitSolid solid = geometry as RevitSolid;
            if (solid != null)
            {
                solid.OriginalMesh = Children<RevitPolygonMesh>(item.Elements("PolygonMesh")).FirstOrDefault() ?? new RevitPolygonMesh();
            }
            return geometry;
        }

        private static RevitPolygonMesh ReadPolygonMesh(XElement item)
        {
            RevitPolygonMesh polygonMesh = new RevitPolygonMesh();
            foreach (XElement xmlMesh in item.Elements("Mesh"))
            {
                RevitPolygonMesh.Mesh mesh = new RevitPolygonMesh.Mesh { MaterialColor = (uint?)xmlMesh.Attribute("MaterialColor") ?? 0 };
                mesh.Vertexs.AddRange(GetPoints(xmlMesh, "Vertexs"));
                foreach (XElement xmlFace in xmlMesh.Elements("Face"))
                {
                    RevitPolygonMesh.Mesh.Face face = new RevitPolygonMesh.Mesh.Face(mesh);
                    GetIndexes(xmlFace, mesh).ForEach(face.Add);
                    foreach (XElement inside in xmlFace.Elements("Inside"))
                    {
                        face.AddInside(GetIndexes(inside, mesh));
                    }
                    mesh.Faces.Add(face);
                }
                polygonMesh.Meshes.Add(mesh);
            }
            return polygonMesh;
        }

        private static List<int> GetIndexes(XElement item, RevitPolygonMesh.Mesh mesh)
        {
            List<int> indexes = Split(item, "Indexes").Select(XmlConvert.ToInt32).ToList();
            if (indexes.Any(index => index < 0 || index >= mesh.Vertexs.Count))
            {
                throw new FormatException("A face index is out of the vertices.");
            }
            return indexes;
        }

        private static string[] Split(XElement item, string name)
        {
            return ((string)item.Attribute(name) ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static Point ToPoint(string text)
        {
            string[] xyz = text.Split(',');
            return new Point(XmlConvert.ToDouble(xyz[0]), XmlConvert.ToDouble(xyz[1]), XmlConvert.ToDouble(xyz[2]));
        }

        private static Point GetPoint(XElement item, string name)
        {
            return ToPoint((string)item.Attribute(name));
        }

        private static PointArray GetPoints(XElement item, string name)
        {
            PointArray points = new PointArray();
            points.AddRange(Split(item, name).Select(ToPoint));
            return points;
        }
    }
}
