/*
 * Turns the parts placed in a loaded link file into family files. RfaSave loads the file through
 * RevitFile and groups each parts instance by a GUID string made in GetLoadFamilyName. For each
 * group it either reports the group as skipped or calls RfaSave_CreateFamilies. That method builds
 * one family per distinct MEP family ID: GetFamilyCategory picks a category and part type,
 * GetFamilyTemplateName picks a template, and the parameter settings give the parameter list.
 * CreateFamily then copies the template into the cache folder, fills it and returns the database
 * for saving. A cache XML next to each family records the static Composer and Manufacturer
 * strings, which RfaSave sets before any family is built, and a non-OK answer from TaskMgrProcess
 * to the read, skip or finish report ends RfaSave early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using RebroLinkBimRvCore;

using RebroLinkForRevit;
using RebroLinkForRevit.Elements;
using RebroLinkForRevit.Geometries;

namespace RebroLinkBimRv
{
    public partial class FamilyManufacturer
    {
        /// <summary>
        /// Shared by every instance: RfaSave sets it from the loaded file's build string and
        /// RfaSave_CreateFamilies writes it into each cache XML, so it holds the value of the
        /// latest RfaSave call.
        /// </summary>
        public static string Composer;
        /// <summary>
        /// Also shared by all instances; RfaSave fills it from this assembly's file version before
        /// any family is built.
        /// </summary>
        public static string Manufacturer;

        /// <summary>
        /// Holds the file loaded by the most recent RfaSave; RfaSave_CreateFamilies reads its
        /// LoadFileFormatVersion, so RfaSave must have run on the same instance first.
        /// </summary>
        private RebroLinkForRevit.Documents.RevitFile revitFile;

        private System.Diagnostics.Stopwatch stopWatch;

        public FamilyManufacturer()
        {
            stopWatch = new System.Diagnostics.Stopwatch();
        }

        /// <summary>
        /// Progress callback registered on revitFile: it forwards the position to TaskMgrProcess
        /// and returns true only when that call answers anything but OK. U1 marshals the bool as a
        /// single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool OnUpdateProgress(int progressPosition)
        {
            if (TaskMgrProcess.SetProgressValue(progressPosition) != TaskMgrResult.OK)
            {
                // GC.KeepAlive keeps this instance from being collected before the method returns,
                // while revitFile still holds a delegate bound to it; the same call comes before
                // the other returns below.
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns OK once every grouped part has been reported as skipped or finished. It returns
        /// Cancel when loading was cancelled and Error when a settings file or the link file fails
        /// to load; otherwise it passes on the first non-OK answer from TaskMgrProcess. Passing
        /// true for isNotSkipCreate turns off the skip test, so every group gets its families
        /// built.
        /// </summary>
        public TaskMgrResult RfaSave
        (
            string rebroLinkFileName,
            string manufacturerSettingFileName,
            string manufacturerMappingSettingsFilePath,
            string manufacturerParameterSettingsFilePath,
            [MarshalAs(UnmanagedType.U1)] bool isNotSkipCreate
        )
        {
            string appVersion;

            FamilyManufacturerTargets familyManufacturerTargets = null;
            // The literal "All" means no target filter: the object stays null and every parts GUID
            // passes the check in the grouping loop.
            if (manufacturerSettingFileName != "All")
            {
                familyManufacturerTargets = new FamilyManufacturerTargets();
                if (!familyManufacturerTargets.Load(manufacturerSettingFileName))
                {
                    GC.KeepAlive(this);
                    return TaskMgrResult.Error;
                }
            }

            FamilyManufacturerMapping familyManufacturerMapping = null;
            // "All" leaves the mapping null, so RfaSave_CreateFamilies looks up no mapping item
            // and takes categories from the MEP family data alone.
            if (manufacturerMappingSettingsFilePath != "All")
            {
                familyManufacturerMapping = new FamilyManufacturerMapping();
                if (!familyManufacturerMapping.OpenXMLFile(manufacturerMappingSettingsFilePath))
                {
                    GC.KeepAlive(this);
                    return TaskMgrResult.Error;
                }
            }

            FamilyManufacturerParametersSetting familyManufacturerParametersSetting = null;
            // "All" leaves the settings null; the null-conditional lookup in
            // RfaSave_CreateFamilies then yields null for every key, so no family parameters are
            // added.
            if (manufacturerParameterSettingsFilePath != "All")
            {
                familyManufacturerParametersSetting = new FamilyManufacturerParametersSetting();
                if (!familyManufacturerParametersSetting.Load(manufacturerParameterSettingsFilePath))
                {
                    GC.KeepAlive(this);
                    return TaskMgrResult.Error;
                }
            }

            string workFolder;

            // The scratch folder is a new ID under the input file's folder. RevitFile is built on
            // it, and the folder is deleted with all its contents as soon as Load returns, before
            // the load result is checked.
            workFolder = Path.GetDirectoryName(rebroLinkFileName);
            workFolder += "\\" + DotCAD.Math.GUID.NewID;

            System.IO.Directory.CreateDirectory(workFolder);
            revitFile = new RebroLinkForRevit.Documents.RevitFile(workFolder);
            // The handler is registered before Load so that progress made during loading reaches
            // TaskMgrProcess.
            revitFile.UpdateProgress += new RebroLinkForRevit.Documents.RevitContentsUpdateProgressHandler(OnUpdateProgress);

            RebroLinkForRevit.Documents.RevitFileLoadErrorNo ecode; ecode = revitFile.Load(rebroLinkFileName, RebroLinkForRevit.Documents.RevitFileType.RebroLink);
            Directory.Delete(workFolder, true);

            // A Cancel from the loader maps to Cancel; every other load error maps to Error.
            if (ecode != RebroLinkForRevit.Documents.RevitFileLoadErrorNo.NoError)
            {
                if (ecode == RebroLinkForRevit.Documents.RevitFileLoadErrorNo.Cancel)
                {
                    GC.KeepAlive(this);
                    return TaskMgrResult.Cancel;
                }
                return TaskMgrResult.Error;
            }

            TaskMgrResult taskMgrResult;

            // The read phase is reported finished before any grouping; a non-OK answer stops here
            // and is returned unchanged.
            taskMgrResult = TaskMgrProcess.SetFinishedReadLinkFile();
            if (taskMgrResult != TaskMgrResult.OK)
            {
                GC.KeepAlive(this);
                return taskMgrResult;
            }

            System.Diagnostics.FileVersionInfo fileVersionInfo;

            fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(this.GetType().Assembly.Location);
            if (fileVersionInfo != null)
            {
                Manufacturer = "RebroLinkBimRv " + fileVersionInfo.FileMajorPart.ToString() + "." + fileVersionInfo.FileMinorPart.ToString() + "." + fileVersionInfo.FileBuildPart.ToString() + "." + fileVersionInfo.FilePrivatePart.ToString();
            }
            else
            {
                Manufacturer = "Unknown";
            }
            appVersion = revitFile.AppVersionBuild;
            if (string.IsNullOrEmpty(appVersion))
            {
                appVersion = "Unknown";
            }
            // Only the text before the first underscore is kept, e.g. "12.3_45" becomes "12.3"; a
            // missing build string has already become "Unknown", which has no underscore.
            if (appVersion.IndexOf('_') >= 0)
            {
                appVersion = appVersion.Substring(0, appVersion.IndexOf('_'));
            }
            // Composer is that text after a fixed prefix, so "12.3" yields the prefix followed by
            // "12.3".
            Composer = "Rebro_" + appVersion;

            RebroLinkForRevit.Documents.RevitContents revitContents;
            // Only the first contents entry is read; elements of any other entry are not
            // considered.
            revitContents = revitFile.GetContents(0);

            Dictionary<string, List<RebroLinkForRevit.Elements.RevitPartsInstance>> targetPartsInstances;
            RebroLinkForRevit.Elements.RevitPartsInstance revitPartsInstance;
            List<RebroLinkForRevit.Elements.RevitPartsInstance> targetPartsInstanceList = null;

            // Maps each parts GUID string to all instances using those parts, in the order met;
            // skipPartsGuids gathers the GUIDs whose families will not be built.
            targetPartsInstances = new Dictionary<string, List<RebroLinkForRevit.Elements.RevitPartsInstance>>();
            HashSet<string> skipPartsGuids;
            skipPartsGuids = new HashSet<string>();
            foreach (RebroLinkForRevit.Documents.RevitElement revitElement in revitContents.Elements)
            {
                revitPartsInstance = revitElement as RebroLinkForRevit.Elements.RevitPartsInstance;
                if (revitPartsInstance == null) continue;

                RebroLinkForRevit.Documents.RevitParts partsInfo;
                partsInfo = revitContents.GetParts(revitPartsInstance.PartsID);
                string familyName = FamilyManufacturer.GetFamilyName(revitContents, revitPartsInstance);

                string partsGuid = null;
                // GetLoadFamilyName fills partsGuid from the parts UniqueID. That string is both
                // the grouping key and the value checked against the target list.
                string loadFamilyName; loadFamilyName = FamilyManufacturer.GetLoadFamilyName(familyName, partsInfo, ref partsGuid);

                if (familyManufacturerTargets != null)
                {
                    // Targets are matched by exact string, so the settings file must hold GUIDs in
                    // the same form that GetLoadFamilyName writes.
                    if (!familyManufacturerTargets.Contains(partsGuid)) continue;
                }

                targetPartsInstanceList = null;
                if (!targetPartsInstances.TryGetValue(partsGuid, out targetPartsInstanceList))
                {
                    targetPartsInstanceList = new List<RebroLinkForRevit.Elements.RevitPartsInstance>();
                    targetPartsInstances[partsGuid] = targetPartsInstanceList;
                }
                targetPartsInstanceList.Add(revitPartsInstance);

                // The skip test runs only while isNotSkipCreate is false, and for a GUID only
                // until one of its instances passes it. After that the whole GUID stays skipped,
                // whatever later instances would give.
                if (!isNotSkipCreate)
                {
                    if (!skipPartsGuids.Contains(partsGuid))
                    {
                        if (RfaSave_IsNeedSkipFamily(revitContents, revitPartsInstance, partsInfo))
                        {
                            skipPartsGuids.Add(partsGuid);
                        }
                    }
                }
            }

            TaskMgrResult result = TaskMgrResult.OK;
            // Each group is handled once: a skipped group is only reported, while any other group
            // has its families built and is then reported finished. The first non-OK report stops
            // the loop and becomes the result.
            foreach (string partsGuid in targetPartsInstances.Keys)
            {
                if (skipPartsGuids.Contains(partsGuid))
                {
                    if ((result = TaskMgrProcess.SetSkippedManufacturer(partsGuid)) != TaskMgrResult.OK)
                    {
                        break;
                    }
                }
                else
                {
                    // This call returns nothing, so the finish report follows whether or not any
                    // family file was written.
                    RfaSave_CreateFamilies(revitContents, partsGuid, targetPartsInstances, familyManufacturerMapping, familyManufacturerParametersSetting);
               
                    if ((taskMgrResult = TaskMgrProcess.SetFinishedManufacturer(partsGuid)) != TaskMgrResult.OK)
                    {
                        result = taskMgrResult;
                        break;
                    }
                }
            }

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns true when the instance's part type, found with no mapping item, is "Damper". It
        /// also returns true when any geometry of the parts is a polygon mesh hidden at coarse,
        /// medium or fine detail; geometry without visibility data never causes a skip. Only the
        /// part type from GetFamilyCategory is used here, not its category.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RfaSave_IsNeedSkipFamily(RebroLinkForRevit.Documents.RevitContents revitContents, RebroLinkForRevit.Elements.RevitPartsInstance revitPartsInstance, RebroLinkForRevit.Documents.RevitParts revitParts)
        {
            string partType = "Normal";
            FamilyManufacturer.GetFamilyCategory(revitContents, revitPartsInstance, null, ref partType);

            if (partType == "Damper")
            {
                GC.KeepAlive(this);
                return true;
            }

            RebroLinkForRevit.Geometries.RevitGeometryVisibility revitGeometryVisibility;
            foreach (RebroLinkForRevit.Geometries.RevitGeometry revitGeometry in revitParts.Geometries)
            {
                revitGeometryVisibility = revitGeometry.GetVisibility();
                if (revitGeometryVisibility != null)
                {
                    // Example: a polygon mesh shown at coarse and medium but not at fine returns
                    // true and the whole parts GUID is skipped; any other geometry type with the
                    // same visibility does not.
                    if (!revitGeometryVisibility.IsShownInCoarse || !revitGeometryVisibility.IsShownInMedium || !revitGeometryVisibility.IsShownInFine)
                    {
                        if (revitGeometry is RebroLinkForRevit.Geometries.RevitPolygonMesh)
                        {
                            GC.KeepAlive(this);
                            return true;

                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return false;
        }
        
        // ファミリの作成
        public void RfaSave_CreateFamilies
        (
            RebroLinkForRevit.Documents.RevitContents revitContents,
            string partsGuid,
            Dictionary<string, List<RebroLinkForRevit.Elements.RevitPartsInstance>> targetPartsInstances,
            FamilyManufacturerMapping familyManufacturerMapping,
            FamilyManufacturerParametersSetting familyManufacturerParametersSetting
        )
        {
            // Builds at most one family per distinct MEP family ID among the instances grouped
            // under partsGuid. Instances that are not MEP parts instances are passed over. A later
            // instance of an MEP family ID already handled is also passed over, even when its type
            // differs.
            RebroLinkForRevit.Documents.RevitMEPFamily revitFamily;
            RebroLinkForRevit.Elements.RevitMEPPartsInstance revitMEPPartsInstance;
            string typeName = null;
            RebroLinkBimRvCore.BimRvBmFamilyDatabase rfaFile;
            string parameterName;
            RebroLinkBimRv.FamilyManufacturerParametersSetting.ParameterSettingItem parameterSettingItem;
            List<RebroLinkBimRvCore.BimRvParameterInfo> parameterInfos  = null;
            RebroLinkForRevit.Documents.RevitParts revitParts = null;

            RebroLinkBimRv.FamilyManufacturerMappingPartsItem mappingItem = null;

            string partType = null;
            RebroLinkBimRvCore.RevitEnum.BuiltInCategory category;

            Dictionary<string, string> paramDictionary;

            HashSet<uint> mepFamilyIDSet;
            // Local to this call, so the same MEP family ID met under another partsGuid is built
            // again, with a name that carries that other GUID.
            mepFamilyIDSet = new HashSet<uint>();

            string familyGuid = null;

            string loadFamilyName = null;

            foreach (RebroLinkForRevit.Elements.RevitPartsInstance partsInstance in targetPartsInstances[partsGuid])
            {
                revitMEPPartsInstance = partsInstance as RebroLinkForRevit.Elements.RevitMEPPartsInstance;
                if (revitMEPPartsInstance == null) continue;

                uint mepFamilyID = (uint)revitMEPPartsInstance.MEPFamilyID;

                revitFamily = revitContents.MEPFamilies[(int)mepFamilyID];
                if (mepFamilyIDSet.Contains(mepFamilyID)) continue;

                mappingItem = null;
                if (familyManufacturerMapping != null)
                {
                    // With a mapping, the lookup also uses the type name and the instance
                    // parameters when the instance's MEPTypeID has a type name. Otherwise it uses
                    // only BunruiGroupKey, the full name and mirroring.
                    typeName = "";
                    if (revitFamily.TypeNames.TryGetValue(revitMEPPartsInstance.MEPTypeID, out typeName))
                    {
                        paramDictionary = new Dictionary<string, string>();
                        foreach (RebroLinkForRevit.Documents.RevitParameter revitParameter in partsInstance.Parameters)
                        {
                            // Keys join group and name with a dot, e.g. group "Dim" and name
                            // "Width" give "Dim.Width"; when a key repeats, the last value wins.
                            paramDictionary[revitParameter.Group + "." + revitParameter.Name] = revitParameter.Value;

                        }
                        mappingItem = familyManufacturerMapping.GetPartsMappingItem(revitFamily.BunruiGroupKey, revitFamily.FullName, revitMEPPartsInstance.Mirrored, typeName, paramDictionary);
                    }
                    else
                    {
                        mappingItem = familyManufacturerMapping.GetPartsMappingItem(revitFamily.BunruiGroupKey, revitFamily.FullName, revitMEPPartsInstance.Mirrored);
                    }

                }

                revitParts = revitContents.GetParts(partsInstance.PartsID);

                string familyName = FamilyManufacturer.GetFamilyName(revitContents, partsInstance);

                FamilyManufacturer.GetTypeName(revitContents, partsInstance);

                partType = "Normal";
                // When a mapping item is found, it decides the category ahead of the MEP family
                // data; partType comes back through the ref argument and selects the template.
                category = FamilyManufacturer.GetFamilyCategory(revitContents, partsInstance, mappingItem, ref partType);

                familyGuid = null;
                // familyGuid receives the converted GUID. The returned name, which is the family
                // name plus the GUID in parentheses, names both the .rfa file and its cache XML.
                loadFamilyName = FamilyManufacturer.GetLoadFamilyName(familyName, revitParts, ref familyGuid);

                // The ID is recorded before the family is built, so a failed build is not tried
                // again for a later instance of the same family.
                mepFamilyIDSet.Add(mepFamilyID);

                // パラメータ情報の入れ物を初期化
                parameterInfos = new List<RebroLinkBimRvCore.BimRvParameterInfo>();
                // パラメータ情報を配列に格納

                foreach (RebroLinkForRevit.Documents.RevitParameter revitFamilyParameter in revitFamily.Parameters)
                {
                    // ファミリパラメータ固有取得キーかどうか
                    if (!FamilyManufacturerParametersSetting.IsFamilyParameter(revitFamilyParameter.ParameterKey)) continue;
                    // 設定情報を探す
                    parameterSettingItem = familyManufacturerParametersSetting?.GetParameterSetting(revitFamilyParameter.ParameterKey);
                    // Only keys that IsFamilyParameter accepts and that have a setting entry are
                    // kept. With no settings object, the null-conditional call gives null and
                    // every key is dropped here, so the settings object is non-null on the lines
                    // below.
                    if (parameterSettingItem == null) continue;
                    parameterName = revitFamilyParameter.Name;
                    
                    if (familyManufacturerParametersSetting.Prefix)
                    {
                        parameterName = "TALDEVIA_" + parameterName;
                    }

                    // The type comes from the key through the static GetParameterSettingType,
                    // while the group and the GUID come from the setting entry.
                    RebroLinkBimRvCore.BimRvParameterInfo parameterInfo = new RebroLinkBimRvCore.BimRvParameterInfo(revitFamilyParameter.ParameterKey, parameterName, FamilyManufacturerParametersSetting.GetParameterSettingType(revitFamilyParameter.ParameterKey), parameterSettingItem.Group, parameterSettingItem.Guid);
                    
                    parameterInfos.Add(parameterInfo);
                }

                string fullFileName;
                fullFileName = null;
                // fullFileName is filled with the cache path as soon as the template is copied,
                // even when CreateFamily then returns null.
                rfaFile = CreateFamily(revitFile.LoadFileFormatVersion, loadFamilyName, category, partType, revitParts.Geometries, false, revitParts.Connectors, parameterInfos, ref fullFileName);

                // The database is saved over the copied file's path and then disposed; a null
                // result leaves the copied template untouched.
                if (rfaFile != null)
                {
                    rfaFile.SaveFile(fullFileName);
                    rfaFile.Dispose();
                }

                // The cache XML keeps the .rfa path with the extension swapped, e.g. cache\Pump
                // (g).rfa gives cache\Pump (g).xml. It is written whether or not rfaFile was null.
                new FamilyManufacturerCacheInfo(Composer, Manufacturer, category, parameterInfos).Save(Path.GetDirectoryName(fullFileName) + "\\" + Path.GetFileNameWithoutExtension(fullFileName) + ".xml");
            }
            GC.KeepAlive(this);

        }

        /// <summary>
        /// Builds one visibility object from the geometry's visibility data and applies it to each
        /// listed element found in the database; IDs with no element are passed over, and the
        /// result is true in every case.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool CreateFamily_CreateGeometryElements_SetFamilyElementVisibility(RebroLinkBimRvCore.BimRvBmFamilyDatabase familyDatabase, RebroLinkForRevit.Geometries.RevitGeometry revitGeometry, List<ulong> elementIds)
        {
            RebroLinkBimRvCore.BimRvBmFamilyElementVisibility elementVisibility = new RebroLinkBimRvCore.BimRvBmFamilyElementVisibility(revitGeometry.GetVisibility());

            RebroLinkBimRvCore.BimRvBmElement coreElement;
            foreach (ulong elementID in elementIds)
            {
                coreElement = familyDatabase.GetElement(elementID);
                if (coreElement == null) continue;
                coreElement.SetFamilyElementVisibility(elementVisibility);
            }
            return true;
        }

        private static RebroLinkBimRvCore.BimRvBmFamilyDatabase CreateFamily(uint rebroLinkFileVersion, string familyName, RebroLinkBimRvCore.RevitEnum.BuiltInCategory builtInCategory, string partType, RebroLinkForRevit.Geometries.RevitGeometries revitGeometries, RebroLinkForRevit.Documents.RevitConnectors revitConnectors, List<RebroLinkBimRvCore.BimRvParameterInfo> parameterInfos, ref string fullFileName)
        {
            // Forwards to the full overload with isPolymeshFamily set to false.
            return CreateFamily(rebroLinkFileVersion, familyName, builtInCategory, partType, revitGeometries, false, revitConnectors, parameterInfos, ref fullFileName);
        }

        /// <summary>
        /// Copies the chosen template into the family cache folder under familyName, loads the copy
        /// and has the six-argument CreateFamily fill it. It returns the loaded database, or null
        /// when loading or filling fails. The logger section entered here is left on every return
        /// path.
        /// </summary>
        private static RebroLinkBimRvCore.BimRvBmFamilyDatabase CreateFamily(uint rebroLinkFileVersion, string familyName, RebroLinkBimRvCore.RevitEnum.BuiltInCategory builtInCategory, string partType, RebroLinkForRevit.Geometries.RevitGeometries revitGeometries, [MarshalAs(UnmanagedType.U1)] bool isPolymeshFamily, RebroLinkForRevit.Documents.RevitConnectors revitConnectors, List<RebroLinkBimRvCore.BimRvParameterInfo> parameterInfos, ref string fullFileName)
        {
            ExportLogger.WriteLine("FamilyManufacturer::CreateFamily [" + familyName + "]");
            ExportLogger.EnterSection();

            string templateName = FamilyManufacturer.GetFamilyTemplateName(builtInCategory, partType);
            string templateFileName;
            templateFileName = RebroLinkBimRvCore.BimRvSetting.ProjectTemplatesFolder;
            templateFileName += templateName;
            templateFileName += ".rfa";

            string saveFileName;
            saveFileName = RebroLinkBimRvCore.BimRvSetting.FamilyCacheFolder + @"\";
            saveFileName += familyName;
            saveFileName += ".rfa";

            // When no template exists for this category and part type, the mechanical equipment
            // normal template is used.
            if (!File.Exists(templateFileName))
            {
                // MechanicalEquipment-Normal.rfa
                templateFileName = RebroLinkBimRvCore.BimRvSetting.ProjectTemplatesFolder + @"\MechanicalEquipment-Normal.rfa";
            }

            // Overwrite is on, so a family of the same name from an earlier run is replaced by a
            // fresh template copy.
            File.Copy(templateFileName, saveFileName, true);
            fullFileName = saveFileName;

            RebroLinkBimRvCore.BimRvBmFamilyDatabase rfaFile;
            rfaFile = new RebroLinkBimRvCore.BimRvBmFamilyDatabase();
            if (!rfaFile.LoadFile(saveFileName))
            {
                ExportLogger.LeaveSection();
                return null;
            }

            if (!FamilyManufacturer.CreateFamily(rfaFile, rebroLinkFileVersion, revitGeometries, isPolymeshFamily, revitConnectors, parameterInfos))
            {
                // A failed fill disposes the database; the caller then gets null, but the template
                // copy stays on disk.
                if (rfaFile != null) rfaFile.Dispose();
                rfaFile = null;
            }

            ExportLogger.LeaveSection();

            return rfaFile;
        }

        // 族のファイル名を生成
        //   カテゴリ(OST_Xxxx)とタイプからテンプレートファイル名を生成する
        private static string GetFamilyTemplateName(RebroLinkBimRvCore.RevitEnum.BuiltInCategory builtInCategory, string partType)
        {
            // Drops the first four characters of the enum name, e.g. OST_MechanicalEquipment with
            // "Normal" gives "MechanicalEquipment-Normal", the name of the fallback template.
            return builtInCategory.ToString().Substring(4) + "-" + partType;
        }

        // 族のファイル名を生成
        //   族からテンプレートファイル名を取得
        private static string GetFamilyTemplateName(RebroLinkForRevit.Documents.RevitMEPFamily revitFamily)
        {
            // Uses the MEP family's category ID cast to the enum and the family's single PartType,
            // not a per-type value.
            int builtInCategory = revitFamily.CategoryID;
            string partType = revitFamily.PartType;
            return FamilyManufacturer.GetFamilyTemplateName((RebroLinkBimRvCore.RevitEnum.BuiltInCategory)builtInCategory,partType );
        }

        // 読み込み用の族名を生成
        private static string GetLoadFamilyName(string familyName, RebroLinkForRevit.Documents.RevitParts revitParts, ref string partsGuid)
        {
            // Parses the parts UniqueID as a GUID and converts it with UuidToGuid into partsGuid.
            // It returns the family name followed by that text in parentheses, e.g. "Pump" gives
            // "Pump (<guid>)". If the conversion reports failure, the Guid's own ToString text is
            // used instead.
            string uniqueID = revitParts.UniqueID;
            Guid guid;
            guid = new Guid();
            try
            {
                guid = new Guid(uniqueID);
            }
            catch (System.Exception)
            {
                // This random GUID differs on every call, so two calls with the same unparsable
                // UniqueID give different results.
                guid = Guid.NewGuid();
            }

            if (DotCAD.Math.StringConvert.UuidToGuid(guid, ref partsGuid))
            {
                return familyName + " (" + partsGuid + ")";
            }
            else
            {
                return familyName + " (" + guid + ")";
            }
        }

        private static string GetLoadFamilyName(string familyName, RebroLinkForRevit.Documents.RevitParts revitParts)
        {
            // For callers that need only the name; the converted GUID is dropped.
            string partsGuid = null;
            return GetLoadFamilyName(familyName, revitParts, ref partsGuid);
        }

        private static string GetFamilyName(RebroLinkForRevit.Documents.RevitContents contents, RebroLinkForRevit.Elements.RevitPartsInstance partsInstance)
        {
            // For MEP instances the name comes from the MEP family. For other instances, or when
            // that family entry is null, the parts Name is used, but only when the parts
            // FamilyName is non-empty.
            string familyName;
            RebroLinkForRevit.Documents.RevitParts revitParts = contents.GetParts(partsInstance.PartsID);

            familyName = "";
            RebroLinkForRevit.Elements.RevitMEPPartsInstance revitMEPPartsInstance = partsInstance as RebroLinkForRevit.Elements.RevitMEPPartsInstance;

            if (revitMEPPartsInstance != null)
            {
                RebroLinkForRevit.Documents.RevitMEPFamily revitMEPFamily = contents.MEPFamilies[revitMEPPartsInstance.MEPFamilyID];
                if (revitMEPFamily != null)
                {
                    familyName = revitMEPFamily.Name;
                }
                else
                {
                    if (!string.IsNullOrEmpty(revitParts.FamilyName)) familyName = revitParts.Name;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(revitParts.FamilyName)) familyName = revitParts.Name;
            }
            if (!string.IsNullOrEmpty(familyName))
            {
                familyName = familyName.Trim();
            }
            if (!string.IsNullOrEmpty(familyName))
            {
                familyName = RebroLinkForRevit.StringUtils.NormalizationFileName(familyName);
            }
            // A name that is empty, or that trims to empty such as all spaces, becomes "_", so a
            // file name always has at least one character.
            if (string.IsNullOrEmpty(familyName)) familyName = "_";
            return familyName;
        }

        private static string GetTypeName(RebroLinkForRevit.Documents.RevitContents contents, RebroLinkForRevit.Elements.RevitPartsInstance partsInstance)
        {
            // Returns "" when the parts are not found. Otherwise it takes the type name the MEP
            // family lists for the instance's MEPTypeID, falling back to the parts Name. The
            // result is trimmed, normalized with NormalizationRevitName and replaced by "_" when
            // empty.
            string typeName = null;
            // 部品
            RebroLinkForRevit.Documents.RevitParts revitParts = contents.GetParts(partsInstance.PartsID);
            if (revitParts == null) return "";

            typeName = "";
            RebroLinkForRevit.Elements.RevitMEPPartsInstance revitMEPPartsInstance = partsInstance as RebroLinkForRevit.Elements.RevitMEPPartsInstance;

            bool ret = false;
            if (revitMEPPartsInstance != null)
            {
                RebroLinkForRevit.Documents.RevitMEPFamily revitMEPFamily = contents.MEPFamilies[revitMEPPartsInstance.MEPFamilyID];

                if (revitMEPFamily != null)
                {
                    ret = revitMEPFamily.TypeNames.TryGetValue(revitMEPPartsInstance.MEPTypeID, out typeName);
                }
            }

            if (!ret)
            {
                if (!string.IsNullOrEmpty(revitParts.Name)) typeName = revitParts.Name;
            }

            if (!string.IsNullOrEmpty(typeName)) typeName = typeName.Trim();
            if (!string.IsNullOrEmpty(typeName)) 
            {
                typeName = RebroLinkForRevit.StringUtils.NormalizationRevitName(typeName);
            }
            if (string.IsNullOrEmpty(typeName)) typeName = "_";
            return typeName;
        }

        private static RebroLinkBimRvCore.RevitEnum.BuiltInCategory GetFamilyCategory(RebroLinkForRevit.Documents.RevitContents contents, RebroLinkForRevit.Elements.RevitPartsInstance partsInstance, RebroLinkBimRv.FamilyManufacturerMappingPartsItem mappingItem, ref string partType)
        {
            // Resolves the category in three steps: a mapping item's category if it is not
            // INVALID, then the MEP family's category, then mechanical equipment. partType is
            // reset to "Normal" on entry and becomes "OtherPanel" for a mapped electrical
            // equipment category; otherwise it takes the MEP family's per-type value when one
            // exists.
            string tempPartType = null;
            partType = "Normal";
            if (mappingItem != null)
            {
                RebroLinkBimRvCore.RevitEnum.BuiltInCategory category;
                category = mappingItem.FamilyCategory;
                if (category == RebroLinkBimRvCore.RevitEnum.BuiltInCategory.OST_ElectricalEquipment)
                {
                    partType = "OtherPanel";
                    return category;
                }
                if (category != RebroLinkBimRvCore.RevitEnum.BuiltInCategory.INVALID)
                {
                    return category;
                }
            }


            RebroLinkForRevit.Elements.RevitMEPPartsInstance revitMEPPartsInstance = partsInstance as RebroLinkForRevit.Elements.RevitMEPPartsInstance;
            if (revitMEPPartsInstance != null)
            {
                RebroLinkForRevit.Documents.RevitMEPFamily revitMEPFamily = contents.MEPFamilies[revitMEPPartsInstance.MEPFamilyID];
                if (revitMEPFamily != null)
                {
                    RebroLinkBimRvCore.RevitEnum.BuiltInCategory category = (RebroLinkBimRvCore.RevitEnum.BuiltInCategory)revitMEPFamily.CategoryID;
                    tempPartType = null;
                    if (revitMEPFamily.PartTypes.TryGetValue(revitMEPPartsInstance.MEPTypeID, out tempPartType))
                    {
                        partType = tempPartType;
                    }
                    else
                    {
                        partType = "Normal";
                    }
                    // An INVALID family category falls through to mechanical equipment but keeps
                    // the partType found above.
                    if (category != RebroLinkBimRvCore.RevitEnum.BuiltInCategory.INVALID)
                    {
                        return category;
                    }
                }
            }
            return RebroLinkBimRvCore.RevitEnum.BuiltInCategory.OST_MechanicalEquipment;
        }
    }
}
