/*
 * Converts a link file into an RVT project. RvtSave opens either the default template or, when
 * resuming, the earlier output plus a pause dictionary, and RvtSaveCore loads the source through
 * RevitFile and drives four progress sections. RvtSave_AddElements gathers the project parameters,
 * material colors, levels and element IDs to create, drops those the dictionary already records,
 * then creates them in that order, each in its own transaction. Direct shapes are built in two
 * stages: worker tasks turn each element's geometry into BimRvBmGNodes via
 * CreateBrepGeometryQueue, and the calling loop pops each result, creates the element and attaches
 * its parameters. exportDictionary maps each source key to the created database ID, so later steps
 * can look IDs up and a paused export can be saved and continued.
 */
using RebroLinkBimRvCore;
using RebroLinkBimRvCore.RevitEnum;
using RebroLinkForRevit.Documents;
using RebroLinkForRevit.Elements;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;

using System.IO;
using System.Runtime.InteropServices;
using RebroLinkForRevit.Geometries;
using DotCAD.Math;

namespace RebroLinkBimRv
{
	//--------------------------------------------------------------------------------
	// ファイル形式「rvt」出力機能
	public partial class RvtExportFile
	{
		//==========
		// メンバ
		//==========
		private static Guid ParameterGUIDOfRebroGUID = new Guid("ab30e356-772b-4614-b206-b608fe0f05ca");

		/// <summary>
		/// Source model loaded in RvtSaveCore; the lookups in this class read its contents, mostly
		/// the entry at index 0.
		/// </summary>
		private RevitFile revitFile;
		// 出力設定
		private RvtExportSettings exportSettings;

		private Stopwatch stopWatch;

		// 出力管理用辞書
		RvtExportDictionary exportDictionary;

		// RebroLink に保存されているパラメータを取得するため ID
		ulong rebroGuidParameterId;


		//==========
		// コンストラクタ
		//==========

		// コンストラクタ
		public RvtExportFile(RvtExportSettings exportSettings)
		{
			// 出力設定
			this.exportSettings = exportSettings;

			// 出力管理用辞書
			exportDictionary = new RvtExportDictionary();

			// 時間計測用変数
			stopWatch = new Stopwatch();
		}

		/// <summary>
		/// Contents at index 0 of revitFile, which holds the elements the export walks. It is
		/// fetched anew on each access, so revitFile must be loaded before any use.
		/// </summary>
		private RevitContents revitContents
		{
			get
			{
				var ret = revitFile.GetContents(0);
				GC.KeepAlive(this);
				return ret;
			}
		}

		//==========
		// 出力イベント
		//==========

		// UpdateProgress イベント
		// 進捗に合わせて呼び出される
		// 0 ～ 100
		// 戻り値で trueを返すと、Revit のロード処理を中断する
		[return: MarshalAs(UnmanagedType.U1)]
		private bool OnUpdateProgress(int progressPosition)
		{
			// Returns true, which asks the load to stop, whenever the task manager answers
			// anything other than OK, such as a cancel or pause request. MarshalAs U1 passes the
			// bool as a single byte to the native caller.
			return TaskMgrProcess.SetProgressValue(progressPosition) != TaskMgrResult.OK;
		}

		//==========
		// パブリックメソッド
		//==========

		// 中断用ファイルの保存
		// 中断用ファイルは、RVT の出力の途中で中断した場合に必要となる
		public void SavePauseFile(string pauseFileName)
		{
			// Writes the created-ID records so that a later RvtSave can find the pause file and
			// skip what already exists.
			exportDictionary.Save(pauseFileName);
			GC.KeepAlive(this);
		}

		//==========
		// スキーマファイルコールバック
		//==========

		// FamilyGuid フィールドの定義
		[return: MarshalAs(UnmanagedType.U1)]
		private static bool OnFamilyGuidSchemaAddFieldCallBack(BimRvSchema schema)
		{
			// キー名の文字列
			schema.AddSimpleField("FamilyGuid");
			return true;
		}

		//==========
		// パブリックメソッド
		//==========

		// RVT の出力
		public TaskMgrResult RvtSave(string rebroLinkFileName, string outputFileName)
		{
			// The pause file sits beside the source file with the same base name: a source named
			// model.ext gives model.pause in the same folder.
			string folder = Path.GetDirectoryName(rebroLinkFileName) + "\\";
			string name = Path.GetFileNameWithoutExtension(rebroLinkFileName);


			// 保存先ファイルを開く
			BimRvBmProjectDatabase projectDatabase = new BimRvBmProjectDatabase();

			// Resuming needs all three: the pause file, the earlier output file and a successful
			// dictionary load. If the output file then fails to load, the dictionary is cleared so
			// the fresh start from the template skips nothing.
			string pauseFileName = folder + name + ".pause";
			bool isLoaded = false;
			if (File.Exists(pauseFileName) && File.Exists(outputFileName) && exportDictionary.Load(pauseFileName))
			{
				if (projectDatabase.LoadFile(outputFileName))
				{
					isLoaded = true;
				}
				else
				{
					exportDictionary.Clear();
				}
			}
			if (!isLoaded)
			{
				// A fresh export starts from DefaultTemplate.rvt in the templates folder; without
				// it there is no database to add to, so the method returns Error.
				bool ret = projectDatabase.LoadFile(BimRvSetting.ProjectTemplatesFolder + "DefaultTemplate.rvt");
				if (!ret)
				{
					projectDatabase.Dispose();
					GC.KeepAlive(this);
					return TaskMgrResult.Error;
				}
			}

			// On Pause the partial state is kept: the dictionary goes to the pause file and the
			// database to the output path, so the next call resumes from them. On OK the output
			// was already saved inside RvtSaveCore.
			TaskMgrResult createRet = RvtSaveCore(projectDatabase, rebroLinkFileName, outputFileName);
			if (createRet == TaskMgrResult.Pause)
			{
				exportDictionary.Save(pauseFileName);
				projectDatabase.SaveFile(outputFileName);
			}

			// The database is disposed on every path after loading, including Error, Cancel and
			// Pause.
			projectDatabase?.Dispose();
			GC.KeepAlive(this);
			return createRet;
		}
		public TaskMgrResult RvtSaveCore(BimRvBmProjectDatabase projectDatabase, string rebroLinkFileName, string outputFileName)
		{
			// 進行管理オブジェクト
			List<TaskMgrSectionInfo> sectionInfos = new List<TaskMgrSectionInfo>();
			// Sections in order: 0 loads the source, 1 creates database items (its maximum of 1000
			// is reset later to the real step count), 2 sets up the database, 3 saves.
			sectionInfos.Add(new TaskMgrSectionInfo(LanguageText.RvtExportFile.TaskMessage01, LanguageText.RvtExportFile.TaskExtension01, 0, false, true));
			sectionInfos.Add(new TaskMgrSectionInfo(LanguageText.RvtExportFile.TaskMessage02, LanguageText.RvtExportFile.TaskExtension02, 1000, true, true));
			sectionInfos.Add(new TaskMgrSectionInfo(LanguageText.RvtExportFile.TaskMessage03, LanguageText.RvtExportFile.TaskExtension03, 0, false, false));
			sectionInfos.Add(new TaskMgrSectionInfo(LanguageText.RvtExportFile.TaskMessage04, LanguageText.RvtExportFile.TaskExtension03, 0, false, false));
			TaskMgrProcess.RegisterSectionInfos(sectionInfos);

			// 作業フォルダ
			string workFolder = Path.GetDirectoryName(rebroLinkFileName);
			// A new GUID-named subfolder of the source folder serves as RevitFile's work area and
			// is deleted recursively once Load returns, whatever the result.
			workFolder = workFolder + @"\" + DotCAD.Math.GUID.NewID;
			Directory.CreateDirectory(workFolder);

			// Section 0 spans 0 to 100, the same range OnUpdateProgress receives during the load.
			TaskMgrProcess.SetProgressSection(0, 100);

			// RebroLink
			revitFile = new RevitFile(workFolder);
			// Load reports progress through OnUpdateProgress, which is also how a cancel request
			// interrupts it.
			revitFile.UpdateProgress += OnUpdateProgress;
			RevitFileLoadErrorNo loadResult = revitFile.Load(rebroLinkFileName, RevitFileType.FileLink);
			Directory.Delete(workFolder, true);
			// A Cancel load result becomes TaskMgrResult.Cancel; every other load error becomes
			// Error.
			if (loadResult != RevitFileLoadErrorNo.NoError)
			{
				if (loadResult == RevitFileLoadErrorNo.Cancel)
				{
					GC.KeepAlive(this);
					return TaskMgrResult.Cancel;
				}
				return TaskMgrResult.Error;
			}

			// ルートパーツを追加する
			IList<int> exportElements = GetExportElements();

			// Any non-OK result from creation, such as Pause or Cancel, returns at once without
			// saving here; RvtSave saves only on Pause.
			TaskMgrResult ret = RvtSave_AddElements(projectDatabase, exportElements);
			if (ret != TaskMgrResult.OK)
			{
				return ret;
			}

			// データベースの設定
			ret = TaskMgrProcess.SetProgressSection(2, 100);
			if (ret != TaskMgrResult.OK)
			{
				GC.KeepAlive(this);
				return ret;
			}


			// データベースの保存
			projectDatabase.SaveFile(outputFileName);

			// The last section starts after the save, so a cancel at this point still leaves a
			// written file.
			ret = TaskMgrProcess.SetProgressSection(3, 100);
			if (ret != TaskMgrResult.OK)
			{
				GC.KeepAlive(this);
				return ret;
			}

			return TaskMgrResult.OK;
		}

		/// <summary>
		/// Builds one CreateProjectParameterItem per distinct pair of key prefix and display name.
		/// Only keys shaped prefix.rest with prefix Parts, Custom, Route or HyperLink, plus the
		/// exact key Common.LayerName, are used; Parts.W is taken, while Common.Color and keys
		/// without a dot are skipped. A key seen before reuses its item through findParameterItems.
		/// A new key joins an existing item with the same OriginalName and first-key prefix, so
		/// Parts.A and Parts.B both named Width share one parameter, while Custom.C named Width
		/// gets another.
		/// </summary>
		private List<CreateProjectParameterItem> RvtSave_AddElements_GetCreateProjectParameterItems(IList<int> exportElements)
		{
			List<CreateProjectParameterItem> projectParameterItems = new List<CreateProjectParameterItem>();

			Dictionary<string, CreateProjectParameterItem> findParameterItems = new Dictionary<string, CreateProjectParameterItem>();
			StringCollection existNames = new StringCollection();

			// プロジェクトパラメータを作成
			foreach (int elementID in exportElements)
			{
				RevitElement revitElement = revitContents.Elements[elementID];
				if (revitElement == null)
				{
					continue;
				}

				foreach (RevitParameter parameter in revitElement.Parameters)
				{
					int index = parameter.ParameterKey.IndexOf(".");
					if (index < 0)
					{
						continue;
					}

					string keyPrefix = parameter.ParameterKey.Substring(0, index);
					if (
						keyPrefix != "Parts" &&
						keyPrefix != "Custom" &&
						keyPrefix != "Route" &&
						keyPrefix != "HyperLink" &&
						parameter.ParameterKey != "Common.LayerName"
						)
					{
						continue;
					}

					// プロジェクトパラメータに必要なアイテムを検索する
					// アイテムが見つからない場合、新しいアイテムを追加する
					CreateProjectParameterItem item = null;
					if (!findParameterItems.TryGetValue(parameter.ParameterKey, out item))
					{
						foreach (CreateProjectParameterItem projectParameterItem in projectParameterItems)
						{
							if (projectParameterItem.OriginalName != parameter.Name)
							{
								continue;
							}

							string otherKey = projectParameterItem.ParameterKeys[0];
							int otherIndex = otherKey.IndexOf(".");
							if (otherIndex < 0)
							{
								continue;
							}
							string otherKeyPrefix = otherKey.Substring(0, otherIndex);
							if (keyPrefix != otherKeyPrefix)
							{
								continue;
							}

							item = projectParameterItem;
							break;
						}

						if (item == null)
						{
							// With prefix P_ and name Width, the first item is named P_Width, the
							// next P_Width (2), then P_Width (3); existNames holds every name
							// already issued.
							string prefixedName = exportSettings.ParameterPrefix + parameter.Name;

							// 他のパラメータと重複しない名前を生成する
							string name = prefixedName;
							int count = 2;
							while (existNames.Contains(name))
							{
								name = prefixedName + " (" + count + ")";
								++count;
							}
							existNames.Add(name);


							ParameterType parameterType = ParameterType.Text;
							BuiltInParameterGroup parameterGroup = BuiltInParameterGroup.PG_Invalid;

							// HyperLink keys become URL parameters in the hyperlinks group; every
							// other key becomes text with PG_Invalid as group.
							if (keyPrefix == "HyperLink")
							{
								parameterType = ParameterType.URL;
								parameterGroup = BuiltInParameterGroup.PG_Hyperlinks;
							}

							item = new CreateProjectParameterItem(name, parameter.Name, "", parameterType, parameterGroup);
							projectParameterItems.Add(item);
						}

						// プロジェクトパラメータに追加する
						item.ParameterKeys.Add(parameter.ParameterKey);
						findParameterItems[parameter.ParameterKey] = item;
					}

					// Each category in which an element carries one of the item's keys is added
					// once, so the parameter is bound to all of them.
					BuiltInCategory category = (BuiltInCategory)revitElement.CategoryID;
					if (!(item.Categories.Contains(category)))
					{
						item.Categories.Add(category);
					}
				}
			}

			// プロジェクトパラメータの並び順を設定する
			Dictionary<string, int> parameterOrders = null;
			// Only the first entry of revitFile.Values supplies the order table; if there is none,
			// the items stay in discovery order.
			foreach (RevitContents contents in revitFile.Values)
			{
				parameterOrders = contents.ParameterOrders;
				break;
			}
			if (parameterOrders != null)
			{
				projectParameterItems.Sort(new CreateProjectParameterItemComparer(parameterOrders));
			}
			GC.KeepAlive(this);
			return projectParameterItems;
		}
		/// <summary>
		/// Adds each nonzero material color reachable from one geometry to the set: the geometry's
		/// own color, every mesh color of a polygon mesh, and for a solid the colors of its
		/// OriginalMesh through recursion. Zero counts as no color and is not added.
		/// </summary>
		private void RvtSave_AddElements_AddMaterialColorsFromGeometry(RevitGeometry revitGeometry, HashSet<uint> createMaterialColorSets)
		{
			if (revitGeometry.MaterialColor != 0)
			{
				createMaterialColorSets.Add(revitGeometry.MaterialColor);
			}

			if (typeof(RevitPolygonMesh).IsInstanceOfType(revitGeometry))
			{
				RevitPolygonMesh revitPolygonMesh = (RevitPolygonMesh)revitGeometry;
				foreach (RevitPolygonMesh.Mesh mesh in revitPolygonMesh.Meshes)
				{
					uint materialColor = mesh.MaterialColor;
					if (materialColor != 0)
					{
						createMaterialColorSets.Add(materialColor);
					}
				}
				return;
			}
			if (typeof(RevitSolid).IsInstanceOfType(revitGeometry))
			{
				RevitSolid revitSolid = (RevitSolid)revitGeometry;
				RevitPolygonMesh revitPolygonMesh = revitSolid.OriginalMesh;
				RvtSave_AddElements_AddMaterialColorsFromGeometry(revitPolygonMesh, createMaterialColorSets);
			} 
		}
		/// <summary>
		/// Collects the set of material colors to create, so each color becomes exactly one
		/// material. The element's own color is added even when it is zero, while geometry colors
		/// pass through the helper's nonzero check. Parts geometry is visited once per parts ID
		/// through checkParts, however many instances share it. The result is the set copied into a
		/// list, in HashSet order.
		/// </summary>
		private List<uint> RvtSave_AddElements_GetCreateMaterialColors(IList<int> exportElements)
		{
			HashSet<int> checkParts = new HashSet<int>();
			HashSet<uint> createMaterialColorSets = new HashSet<uint>();
			List<CreateBrepGeometryTaskArg> createBrepGeometryTaskArgs = new List<CreateBrepGeometryTaskArg>();

			foreach (int elementID in exportElements)
			{
				RevitElement revitElement = revitContents.Elements[elementID];
				if (revitElement == null)
				{
					continue;
				}
				createMaterialColorSets.Add(revitElement.MaterialColor);

				// 図形のマテリアルを登録する
				foreach (RevitGeometry revitGeometry in revitElement.Geometries)
				{
					RvtSave_AddElements_AddMaterialColorsFromGeometry(revitGeometry, createMaterialColorSets);
				}

				if (typeof(RevitPartsInstance).IsInstanceOfType(revitElement))
				{
					RevitPartsInstance partsInstance = (RevitPartsInstance)revitElement;

					RevitParts revitParts = revitContents.GetParts(partsInstance.PartsID);
					if (revitParts != null && !checkParts.Contains(revitParts.ID))
					{
						// 図形のマテリアルを登録する
						foreach (RevitGeometry revitGeometry in revitParts.Geometries)
						{
							RvtSave_AddElements_AddMaterialColorsFromGeometry(revitGeometry, createMaterialColorSets);
						}
						checkParts.Add(revitParts.ID);
					}
				}
				createBrepGeometryTaskArgs.Add(new CreateBrepGeometryTaskArg(revitContents.ContentsID, revitElement.ID));
			}

			List<uint> returnMaterialColors = new List<uint>();
			foreach (uint materialColor in createMaterialColorSets)
			{
				returnMaterialColors.Add(materialColor);
			}
			GC.KeepAlive(this);
			return returnMaterialColors;
		}


		/// <summary>
		/// Every level in contents 0 is created, whether or not an exported element refers to it.
		/// </summary>
		private List<int> RvtSave_AddElements_GetCreateLevels()
		{
			List<int> levels = new List<int>();
			RevitContents contents = revitFile.GetContents(0);
			GC.KeepAlive(this);
			foreach (RevitLevel revitLevel in contents.Levels.Values)
			{
				levels.Add(revitLevel.ID);
			}
			GC.KeepAlive(this);
			return levels;
		}


		/// <summary>
		/// Parameters and materials are created before direct shapes because the shapes look up
		/// parameter and material IDs in exportDictionary; levels also come before shapes.
		/// Registering the GUID parameter is not a progress step.
		/// </summary>
		private TaskMgrResult RvtSave_AddElements(BimRvBmProjectDatabase projectDatabase, IList<int> exportElements)
		{
			// 作成に必要なパラメータを作成する
			List<CreateProjectParameterItem> createProjectParameterItems = RvtSave_AddElements_GetCreateProjectParameterItems(exportElements);
			// 作成に必要なマテリアルを作成する
			List<uint> createMaterialColors = RvtSave_AddElements_GetCreateMaterialColors(exportElements);
			// 作成に必要なレベルを作成する
			List<int> createLevels = RvtSave_AddElements_GetCreateLevels();

			// 作成に必要なブレップを作成する
			List<CreateBrepGeometryTaskArg> createBrepGeometryTaskArgs = new List<CreateBrepGeometryTaskArg>();
			foreach (int elementID in exportElements)
			{
				RevitElement revitElement = revitContents.Elements[elementID];
				if (revitElement == null)
				{
					continue;
				}
				createBrepGeometryTaskArgs.Add(new CreateBrepGeometryTaskArg(revitContents.ContentsID, revitElement.ID));
			}

			int directShapeCount = createBrepGeometryTaskArgs.Count;
			int levelCount = createLevels.Count;
			int elementCount = directShapeCount + levelCount;
			int materialCount = createMaterialColors.Count;
			int progressAllCount = materialCount + elementCount;

			// Section 1's maximum equals the total step count: 3 parameters, 5 materials, 2 levels
			// and 40 elements give 50, and each created item or skipped resumed item advances it
			// by one.
			TaskMgrProcess.SetProgressSection(1, createProjectParameterItems.Count + progressAllCount);



			// 中断後の再スタートの場合、出力済みのものを除外する
			if (exportDictionary.IsPauseLoaded)
			{
				// When resuming, the lists are trimmed in place, so the steps below create only
				// what is missing.
				TaskMgrResult ret = RvtSave_AddElements_GetContinue(createProjectParameterItems, createMaterialColors, createLevels, createBrepGeometryTaskArgs);
				if (ret != TaskMgrResult.OK)
				{
					return ret;
				}
			}


			// RebroGUID パラメータを登録する
			RvtSave_AddElements_RegisterGUIDParameter(projectDatabase, exportElements);


			// プロジェクトパラメータを登録する
			TaskMgrResult res = RvtSave_AddElements_Parameters(projectDatabase, createProjectParameterItems);
			if (res != TaskMgrResult.OK)
			{
				return res;
			}


			// マテリアルを登録する
			res = RvtSave_AddElements_Materials(projectDatabase, createMaterialColors);
			if (res != TaskMgrResult.OK)
			{
				return res;
			}

			// レベルの追加
			res = RvtSave_AddElements_Levels(projectDatabase, createLevels);
			if (res != TaskMgrResult.OK)
			{
				return res;
			}

			// BrepGeometry グループを登録する
			res = RvtSave_AddElements_DirectShapes(projectDatabase, createBrepGeometryTaskArgs);
			return res;
		}


		/// <summary>
		/// Removes from each list the entries exportDictionary already records, and advances
		/// progress by their count so the bar matches the total set for section 1. Parameters match
		/// by their first key, materials by color, levels by level ID and shapes by element ID.
		/// After RemoveAt, --i makes the loop re-examine the index that now holds the next entry;
		/// removing index 2 of [a,b,c,d] moves d to index 2, which is checked next.
		/// </summary>
		private TaskMgrResult RvtSave_AddElements_GetContinue(List<CreateProjectParameterItem> createProjectParameterItems, List<uint> createMaterialColors, List<int> createLevels, List<CreateBrepGeometryTaskArg> createBrepGeometryTaskArgs)
		{
			int progressValue = 0;

			// 既に作成したパラメータは除外する
			for (int i = 0; i < createProjectParameterItems.Count; i++)
			{
				if (exportDictionary.ContainsParameter(createProjectParameterItems[i].ParameterKeys[0]))
				{
					createProjectParameterItems.RemoveAt(i);
					++progressValue;
					--i;
				}
			}
			// 既に作成したマテリアルは除外する
			for (int i = 0; i < createMaterialColors.Count; i++)
			{
				if (exportDictionary.ContainsMaterial(createMaterialColors[i]))
				{
					createMaterialColors.RemoveAt(i);
					++progressValue;
					--i;
				}
			}
			// 既に作成したレベルは除外する
			for (int i = 0; i < createLevels.Count; i++)
			{
				if (exportDictionary.ContainsLevel(createLevels[i]))
				{
					createLevels.RemoveAt(i);
					++progressValue;
					--i;
				}
			}


			// 既に作成した図形は除外する
			for (int i = 0; i < createBrepGeometryTaskArgs.Count; i++)
			{
				if (exportDictionary.ContainsElement(createBrepGeometryTaskArgs[i].ElementID))
				{
					createBrepGeometryTaskArgs.RemoveAt(i);
					++progressValue;
					--i;
				}
			}

			// 進行状況を進める
			TaskMgrResult taskMgrResult = TaskMgrProcess.SetProgressValue(progressValue);
			if (taskMgrResult != TaskMgrResult.OK)
			{
				GC.KeepAlive(this);
				return taskMgrResult;
			}
			return TaskMgrResult.OK;
		}

		/// <summary>
		/// Creates the shared RebroGUID text parameter with the fixed ParameterGUIDOfRebroGUID and
		/// stores its ID in rebroGuidParameterId for the direct shape step. On resume, the ID
		/// recorded in the dictionary is reused instead. It is bound to each distinct category of
		/// the exported elements; with no valid elements nothing is created and the field keeps its
		/// value.
		/// </summary>
		private void RvtSave_AddElements_RegisterGUIDParameter(BimRvBmProjectDatabase projectDatabase, IList<int> exportElements)
		{
			// RebroGUID パラメータを登録する
			ulong parameterId = 0;
			if (exportDictionary.ContainsParameter("RebroGUID"))
			{
				rebroGuidParameterId = exportDictionary.GetParameterId("RebroGUID");
			}
			else
			{
				// Revitファイルから存在するカテゴリを取得する
				HashSet<BuiltInCategory> builtInCategorySet = new HashSet<BuiltInCategory>();
				foreach (int elementID in exportElements)
				{
					RevitElement revitElement = revitContents.Elements[elementID];
					if (revitElement == null)
					{
						continue;
					}
					BuiltInCategory category = (BuiltInCategory)revitElement.CategoryID;
					if (!(builtInCategorySet.Contains(category)))
					{
						builtInCategorySet.Add(category);
					}
				}

				List<BuiltInCategory> categories = new List<BuiltInCategory>();
				foreach (BuiltInCategory builtInCategory in builtInCategorySet)
				{
					categories.Add(builtInCategory);
				}

				if (categories.Count != 0)
				{
					using (BimRvBmTransaction transaction = new BimRvBmTransaction(projectDatabase))
					{
						transaction.Start();
						if (projectDatabase.CreateProjectParameter("RebroGUID", "", ParameterType.Text, BuiltInParameterGroup.PG_Retired, categories, true, ParameterGUIDOfRebroGUID, ref parameterId))
						{
							transaction.Commit();
						}
						else
						{
							transaction.RollBack();
						}
					}

					rebroGuidParameterId = parameterId;
					exportDictionary.AddParameterId("RebroGUID", parameterId);
				}
			}
			GC.KeepAlive(this);
		}



		/// <summary>
		/// One transaction per parameter, committed on success and rolled back on failure. Every
		/// key of the item is then mapped to the returned ID, so element parameters with any of
		/// those keys write to the same database parameter.
		/// </summary>
		private TaskMgrResult RvtSave_AddElements_Parameters(BimRvBmProjectDatabase projectDatabase, List<CreateProjectParameterItem> createProjectParameterItems)
		{
			ulong parameterId = 0;
			foreach (CreateProjectParameterItem item in createProjectParameterItems)
			{
				using (BimRvBmTransaction transaction = new BimRvBmTransaction(projectDatabase))
				{
					transaction.Start();
					if (projectDatabase.CreateProjectParameter(item.Name, item.Description, item.ParameterType, item.ParameterGroup, item.Categories, true, ref parameterId))
					{
						transaction.Commit();
					}
					else
					{
						transaction.RollBack();
					}
				}

				foreach (string key in item.ParameterKeys)
				{
					exportDictionary.AddParameterId(key, parameterId);
				}

				TaskMgrResult taskMgrResult = TaskMgrProcess.ProgressPerformStep();
				if (taskMgrResult != TaskMgrResult.OK)
				{
					GC.KeepAlive(this);
					return taskMgrResult;
				}
			}
			return TaskMgrResult.OK;
		}
		/// <summary>
		/// Each color is mapped to its created material ID, which the geometry stage later reads
		/// through GetMaterialId.
		/// </summary>
		private TaskMgrResult RvtSave_AddElements_Materials(BimRvBmProjectDatabase projectDatabase, List<uint> createMaterialColors)
		{
			ulong materialId = 0;
			foreach (uint materialColor in createMaterialColors)
			{
				using (BimRvBmTransaction transaction = new BimRvBmTransaction(projectDatabase))
				{
					transaction.Start();
					if (projectDatabase.CreateMatrialElement(materialColor, ref materialId))
					{
						transaction.Commit();
					}
					else
					{
						transaction.RollBack();
					}
				}

				exportDictionary.AddMaterialId(materialColor, materialId);

				TaskMgrResult taskMgrResult = TaskMgrProcess.ProgressPerformStep();
				if (taskMgrResult != TaskMgrResult.OK)
				{
					GC.KeepAlive(this);
					return taskMgrResult;
				}
			}
			return TaskMgrResult.OK;
		}


		private TaskMgrResult RvtSave_AddElements_Levels(BimRvBmProjectDatabase projectDatabase, List<int> createLevels)
		{
			ulong addID = 0;
			foreach (int levelID in createLevels)
			{
				RevitContents contents = revitFile.GetContents(0);
				GC.KeepAlive(this);
				// A level ID missing from contents is skipped without creating or recording
				// anything.
				RevitLevel revitLevel = contents.Levels[levelID];
				if (revitLevel == null)
				{
					continue;
				}

				using (BimRvBmTransaction transaction = new BimRvBmTransaction(projectDatabase))
				{
					transaction.Start();
					if (projectDatabase.CreateLevel(revitLevel.Name, revitLevel.Elevation, ref addID))
					{
						transaction.Commit();
					}
					else
					{
						transaction.RollBack();
					}
				}

				// Recorded so that a resumed run can skip this level through ContainsLevel.
				exportDictionary.AddLevelId(levelID, addID);

				TaskMgrResult taskMgrResult = TaskMgrProcess.ProgressPerformStep();
				if (taskMgrResult != TaskMgrResult.OK)
				{
					GC.KeepAlive(this);
					return taskMgrResult;
				}
			}
			return TaskMgrResult.OK;
		}

		/// <summary>
		/// Consumer side of the shape pipeline. Start hands each task argument, with
		/// projectDatabase as tag, to CreateBrepGeometryQueue on the engine's workers. This loop
		/// pops finished items one at a time and writes them into the database on the calling
		/// thread, so all transactions happen here. The loop runs at most once per task argument,
		/// and a false from PopAtQueue ends it early. A non-OK progress result sets isAbort, and
		/// the engine is then cancelled instead of awaited.
		/// </summary>
		private TaskMgrResult RvtSave_AddElements_DirectShapes(BimRvBmProjectDatabase projectDatabase, List<CreateBrepGeometryTaskArg> createBrepGeometryTaskArgs)
		{
			ulong addID = 0;

			ParallelTaskQueueEngine<CreateBrepGeometryTaskArg, CreateBrepGeometryItem> taskQueueEngine = new ParallelTaskQueueEngine<CreateBrepGeometryTaskArg, CreateBrepGeometryItem>(
				4, 
				16, 
				TaskMgrProcess.CancelTokenSource, 
				exportSettings.DebugSerialTask
				);


			taskQueueEngine.Start(CreateBrepGeometryQueue, createBrepGeometryTaskArgs, projectDatabase);

			// Resolved once for the whole loop and disposed after it.
			BimRvBmObjectId rebroGuidObjectId = projectDatabase.GetObjectId(rebroGuidParameterId);


			int index = 0;

			TaskMgrResult taskMgrResult = TaskMgrResult.OK;
			bool isAbort = false;
			while (index < createBrepGeometryTaskArgs.Count)
			{
				++index;

				// When this returns false, the iteration is used up without popping an item.
				if (!(taskQueueEngine.ExecuteTaskForSerialDebugMode()))
				{
					continue;
				}

				CreateBrepGeometryItem brepItem = null;
				if (!taskQueueEngine.PopAtQueue(ref brepItem, ref isAbort))
				{
					break;
				}

				RevitContents contents = revitFile.GetContents(brepItem.ContentID);

				if (contents == null)
				{
					continue; 
				}

				RevitElement revitElement = contents.Elements[brepItem.ElementID];

				if (revitElement == null)
				{
					continue;
				}
				string logLine = "CreateDirectShapeElement ID=#" + revitElement.RebroEntityID;
				if (revitElement.RebroExternalID != 0)
				{
					logLine = logLine + ":" + revitElement.RebroExternalID;
				}
				logLine = logLine + " [" + revitElement.ElementType.ToString() + "]";
				ExportLogger.WriteLine(logLine);
				ExportLogger.EnterSection();

				// The shape is created in one transaction and its parameters are added in a second
				// one, which runs only if the first committed.
				bool createResult = false;
				using (BimRvBmTransaction transaction = new BimRvBmTransaction(projectDatabase))
				{
					transaction.Start();
					createResult = projectDatabase.CreateDirectShapeElement(brepItem.Geometries, revitElement.CategoryID, ref addID);

					if (createResult)
					{
						transaction.Commit();
					}
					else
					{
						transaction.RollBack();
					}
				}

				if (createResult)
				{
					// パラメータを追加する
					BimRvBmElement element = null;
					using (BimRvBmTransaction transaction = new BimRvBmTransaction(projectDatabase))
					{
						transaction.Start();

						element = projectDatabase.GetElement(addID);
						if (element != null)
						{
							// ピースGUIDのパラメータを追加する
							element.AddParameter(rebroGuidObjectId, revitElement.RebroGuid);

							foreach (RevitParameter revitParameter in revitElement.Parameters)
							{
								// Keys with no registered parameter give ID 0 and are skipped, so
								// only keys chosen in
								// RvtSave_AddElements_GetCreateProjectParameterItems receive
								// values.
								ulong parameterId = exportDictionary.GetParameterId(revitParameter.ParameterKey);
								if (parameterId != 0)
								{
									using (BimRvBmObjectId objectId = projectDatabase.GetObjectId(parameterId))
									{
										if (objectId != null)
										{
											element.AddParameter(objectId, revitParameter.Value);
										}
									}
								}
							}
						}
						transaction.Commit();
					}
					element?.Dispose();
				}

				// The element is recorded whether or not creation succeeded, so a resumed run does
				// not process it again.
				exportDictionary.AddElementId(revitElement.ID, addID);
				ExportLogger.LeaveSection();

				(brepItem as IDisposable)?.Dispose();

				taskMgrResult = TaskMgrProcess.ProgressPerformStep();
				if (taskMgrResult != TaskMgrResult.OK)
				{
					isAbort = true;
					break;
				}
			}
			rebroGuidObjectId?.Dispose();

			// After an abort, Cancel stops the outstanding worker tasks; otherwise WaitComplete
			// blocks until the workers finish.
			if (isAbort)
			{
				taskQueueEngine.Cancel();
			}
			else
			{
				taskQueueEngine.WaitComplete();
			}

			GC.KeepAlive(this);
			return taskMgrResult;
		}



		// 出力要素の配列を取得する
		private IList<int> GetExportElements()
		{
			// Returns the ID of every element in contents 0, with duplicates removed through the
			// HashSet; the order is that of the set.
			HashSet<int> elementIDs = new HashSet<int>();

			// 「根」の要素を出力する
			RevitContents contents = revitFile.GetContents(0);
			GC.KeepAlive(this);
			foreach (RevitElement element in contents.Elements)
			{
				elementIDs.Add(element.ID);
			}

			List<int> ret = new List<int>();
			foreach (int elementID in elementIDs)
			{
				ret.Add(elementID);
			}
			GC.KeepAlive(this);
			return ret;
		}

		// ファミリ図形の出力の処理
		private CreateBrepGeometryItem CreateBrepGeometryQueue(CreateBrepGeometryTaskArg taskArg, object exTag)
		{
			// Producer side, run by the task engine: builds the geometry for one element into a
			// new CreateBrepGeometryItem without opening transactions. A missing contents or
			// element yields null. exTag is the project database passed to Start.
			RevitContents contents = revitFile.GetContents(taskArg.ContentID);
			if (contents == null)
			{
				GC.KeepAlive(this);
				return null;
			}
			RevitElement revitElement = contents.Elements[taskArg.ElementID];
			if (revitElement == null)
			{
				GC.KeepAlive(this);
				return null;
			}

			string logLine = "BimRvBmFamilyDatabase::CreateBrepGeometryQueue ID=#" + revitElement.RebroEntityID;
			if (revitElement.RebroExternalID != 0)
			{
				logLine = logLine + ":" + revitElement.RebroExternalID;
			}
			logLine = logLine + " [" + revitElement.ElementClassName + "]";
			ExportLogger.WriteLine(logLine);
			ExportLogger.EnterSection();

			BimRvBmProjectDatabase projectDatabase = (BimRvBmProjectDatabase)exTag;
			CreateBrepGeometryItem brepItem = new CreateBrepGeometryItem(taskArg.ContentID, taskArg.ElementID);

			// IsGeometryConvertToForm decides whether solids are first tried as parametric forms
			// before the mesh fallback.
			CreateBrepGeometryQueue_AddGeometry(exportSettings.IsGeometryConvertToForm, contents, revitElement, projectDatabase, brepItem.Geometries);
			ExportLogger.LeaveSection();
			GC.KeepAlive(this);
			return brepItem;
		}

		/// <summary>
		/// A parts instance has no geometry of its own. Each geometry of its parts definition is
		/// cloned, rotated by the matrix built from the instance's Normal and Vector, then moved to
		/// its Point, and the transforms act on the clone rather than on partsGeometry. Other
		/// elements use their own geometries unchanged. Both paths pass the element's material
		/// color down.
		/// </summary>
		private void CreateBrepGeometryQueue_AddGeometry([MarshalAs(UnmanagedType.U1)] bool isTryCreateForm, RevitContents revitContents, RevitElement revitElement, BimRvBmProjectDatabase projectDatabase, BimRvBmGNodes gNodes)
		{
			if (typeof(RevitPartsInstance).IsInstanceOfType(revitElement))
			{
				RevitPartsInstance revitPartsInstance = (RevitPartsInstance)revitElement;

				foreach (RevitGeometry partsGeometry in revitContents.PartsCollection[revitPartsInstance.PartsID].Geometries)
				{
					RevitGeometry revitGeometry = partsGeometry.Clone();
					DotCAD.Math.Matrix matrix = DotCAD.Math.Matrix.FromPlane(revitPartsInstance.Normal, revitPartsInstance.Vector);
					revitGeometry.Rotate(matrix);
					revitGeometry.Move(revitPartsInstance.Point);

					CreateBrepGeometryQueue_AddGeometryCore(isTryCreateForm, revitGeometry, revitElement.MaterialColor, projectDatabase, gNodes);
				}
			}
			else
			{
				foreach (RevitGeometry revitGeometry in revitElement.Geometries)
				{
					CreateBrepGeometryQueue_AddGeometryCore(isTryCreateForm, revitGeometry, revitElement.MaterialColor, projectDatabase, gNodes);
				}
			}
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Solids become forms when allowed and possible; otherwise their OriginalMesh is written
		/// as polygon meshes, and a solid without one adds nothing. Polygon meshes go straight to
		/// the mesh path, and any other geometry type adds nothing.
		/// </summary>
		private void CreateBrepGeometryQueue_AddGeometryCore([MarshalAs(UnmanagedType.U1)] bool isTryCreateForm, RevitGeometry revitGeometry, uint elementMaterialColor, BimRvBmProjectDatabase projectDatabase, BimRvBmGNodes gNodes)
		{
			if (typeof(RevitSolid).IsInstanceOfType(revitGeometry))
			{
				BimRvBmObjectId elementMaterialObjectId = null;
				// A color with no recorded material gives ID 0, and the form is then built with a
				// null material object ID.
				ulong materialId = exportDictionary.GetMaterialId(elementMaterialColor);
				if (materialId != 0)
				{
					elementMaterialObjectId = projectDatabase.GetObjectId(materialId);
				}

				RevitSolid revitSolid = (RevitSolid)revitGeometry;

				if (isTryCreateForm)
				{
					// 形状を作成する
					bool isCreate = CreateBrepGeometryQueue_AddGeometryCoreSolid(revitSolid, elementMaterialObjectId, gNodes);
					if (isCreate)
					{
						elementMaterialObjectId?.Dispose();
						GC.KeepAlive(this);
						return;
					}
				}

				RevitPolygonMesh revitPolygonMesh = revitSolid.OriginalMesh;
				if (revitPolygonMesh != null)
				{
					CreateBrepGeometryQueue_AddGeometryCorePolyMesh(revitPolygonMesh, elementMaterialColor, projectDatabase, gNodes);
				}
				elementMaterialObjectId?.Dispose();

				return;
			}
			if (typeof(RevitPolygonMesh).IsInstanceOfType(revitGeometry))
			{
				RevitPolygonMesh revitPolygonMesh = (RevitPolygonMesh)revitGeometry;
				CreateBrepGeometryQueue_AddGeometryCorePolyMesh(revitPolygonMesh, elementMaterialColor, projectDatabase, gNodes);
			}
		}
		/// <summary>
		/// Tries to build one parametric form node for the solid's kind, and returns false if none
		/// fits, which sends the caller to the mesh fallback. A recognised kind whose factory
		/// returns null falls through to the remaining checks. A compound RevitSolids is all or
		/// nothing: any void, or any part that cannot be built, returns false, and parts collect in
		/// solidGNodes first so a partial result never reaches gNodes.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool CreateBrepGeometryQueue_AddGeometryCoreSolid(RevitSolid revitSolid, BimRvBmObjectId elementMaterialObjectId, BimRvBmGNodes gNodes)
		{
			if (typeof(RevitSolids).IsInstanceOfType(revitSolid))
			{
				RevitSolids revitSolids = (RevitSolids)revitSolid;
				if (revitSolids.Voids.Count != 0)
				{
					GC.KeepAlive(this);
					return false;
				}
				// ひとつでも作れなければ、作った形状も加えない（元のメッシュにする）
				BimRvBmGNodes solidGNodes = new BimRvBmGNodes();
				foreach (RevitSolid revitBaseSolid in revitSolids.Solids)
				{
					if (!(CreateBrepGeometryQueue_AddGeometryCoreSolid(revitBaseSolid, elementMaterialObjectId, solidGNodes)))
					{
						GC.KeepAlive(this);
						return false;
					}
				}
				foreach (BimRvBmGNode gNode in solidGNodes)
				{
					gNodes.Add(gNode);
				}
				return true;
			}
			if (typeof(RevitExtrusion).IsInstanceOfType(revitSolid))
			{
				BimRvBmGNode gNode = BimRvBmGUtils.CreateExtrusionGeometry((RevitExtrusion)revitSolid, elementMaterialObjectId);
				if (gNode != null)
				{
					gNodes.Add(gNode);
					GC.KeepAlive(this);
					return true;
				}
			}
			if (typeof(RevitBlend).IsInstanceOfType(revitSolid))
			{
				BimRvBmGNode gNode = BimRvBmGUtils.CreateBlendGeometry((RevitBlend)revitSolid, elementMaterialObjectId);
				if (gNode != null)
				{
					gNodes.Add(gNode);
					GC.KeepAlive(this);
					return true;
				}
			}
			if (typeof(RevitRevolution).IsInstanceOfType(revitSolid))
			{
				BimRvBmGNode gNode = BimRvBmGUtils.CreateRevolutionGeometry((RevitRevolution)revitSolid, elementMaterialObjectId);
				if (gNode != null)
				{
					gNodes.Add(gNode);
					GC.KeepAlive(this);
					return true;
				}
			}
			if (typeof(RevitSweep).IsInstanceOfType(revitSolid))
			{
				BimRvBmGNode gNode = BimRvBmGUtils.CreateSweepGeometry((RevitSweep)revitSolid, elementMaterialObjectId);
				if (gNode != null)
				{
					gNodes.Add(gNode);
					GC.KeepAlive(this);
					return true;
				}
			}
			if (typeof(RevitSweptBlend).IsInstanceOfType(revitSolid))
			{
				BimRvBmGNode gNode = BimRvBmGUtils.CreateSweptBlendGeometry((RevitSweptBlend)revitSolid, elementMaterialObjectId);
				if (gNode != null)
				{
					gNodes.Add(gNode);
					GC.KeepAlive(this);
					return true;
				}
			}
			// 共通の処理へ進む
			return false;
		}
		/// <summary>
		/// Converts each sub-mesh to a poly mesh node. A mesh's own nonzero color wins when a
		/// material exists for it; otherwise the element's material is used, and if neither exists
		/// the node gets no material. Meshes that fail conversion are left out.
		/// </summary>
		private void CreateBrepGeometryQueue_AddGeometryCorePolyMesh(RevitPolygonMesh revitPolygonMesh, uint elementMaterialColor, BimRvBmProjectDatabase projectDatabase, BimRvBmGNodes gNodes)
		{
			BimRvBmObjectId elementMaterialObjectId = null;
			ulong elementMaterialId = exportDictionary.GetMaterialId(elementMaterialColor);
			if (elementMaterialId != 0)
			{
				elementMaterialObjectId = projectDatabase.GetObjectId(elementMaterialId);
			}

			foreach (RevitPolygonMesh.Mesh mesh in revitPolygonMesh.Meshes)
			{
				BimRvBmGPolyMesh polyMesh = BimRvBmGUtils.CreatePolyMeshUseFacedTopology8(mesh);

				if (polyMesh != null)
				{
					bool isMeshMaterialSet = false;
					uint materialColor = mesh.MaterialColor;
					if (materialColor != 0)
					{
						BimRvBmObjectId meshMaterialObjectId = null;
						ulong materialId = exportDictionary.GetMaterialId(materialColor);
						if (materialId != 0)
						{
							meshMaterialObjectId = projectDatabase.GetObjectId(materialId);
						}
						if (meshMaterialObjectId != null)
						{
							polyMesh.SetMaterialId(meshMaterialObjectId);
							meshMaterialObjectId.Dispose();
							isMeshMaterialSet = true;
						}
					}
					if (!isMeshMaterialSet)
					{
						// 要素のマテリアルの適用
						if (elementMaterialObjectId != null)
						{
							polyMesh.SetMaterialId(elementMaterialObjectId);
						}
					}

					gNodes.Add(polyMesh);
				}
			}
			elementMaterialObjectId?.Dispose();
			GC.KeepAlive(this);
		}

		//------------------------------
		// 内部クラス
		public class CreateBrepGeometryTaskArg
		{
			/// <summary>
			/// Identifies one element to export by contents index and element ID; both are looked
			/// up again on the worker side and on the consumer side.
			/// </summary>
			public int ContentID;
			public int ElementID;

			public CreateBrepGeometryTaskArg(int contentID, int elementID)
			{
				ContentID = contentID;
				ElementID = elementID;
			}
		}

		/// <summary>
		/// One project parameter to create. Name is the unique prefixed name, OriginalName the
		/// source name used to merge keys, ParameterKeys every source key that writes to it, and
		/// Categories the categories it binds to. The first key supplies the prefix for merging and
		/// the resume check.
		/// </summary>
		public class CreateProjectParameterItem
		{
			private List<string> parameterKeys;
			private List<BuiltInCategory> categories;

			public string Name;
			public string OriginalName;
			public string Description;
			public ParameterType ParameterType;
			public BuiltInParameterGroup ParameterGroup;

			public CreateProjectParameterItem(string name, string originalName, string description, ParameterType parameterType, BuiltInParameterGroup parameterGroup)
			{
				parameterKeys = new List<string>();
				categories = new List<BuiltInCategory>();

				Name = name;
				OriginalName = originalName;
				Description = description;
				ParameterType = parameterType;
				ParameterGroup = parameterGroup;
			}

			public List<String> ParameterKeys
			{
				get { return parameterKeys; }
			}


			public List<BuiltInCategory> Categories
			{
				get { return categories; }
			}
		}
		/// <summary>
		/// Sorts parameter items by the order table taken from the loaded contents.
		/// </summary>
		public class CreateProjectParameterItemComparer : IComparer<CreateProjectParameterItem>
		{
			private Dictionary<string, int> parameterOrders;

			public CreateProjectParameterItemComparer(Dictionary<string, int> parameterOrders)
			{
				this.parameterOrders = parameterOrders;
			}
			/// <summary>
			/// Orders items by the first of their keys found in parameterOrders; an item with no
			/// key found counts as 0. Orders 5 and 2 give 3, so y sorts first.
			/// </summary>
			public virtual int Compare(CreateProjectParameterItem x, CreateProjectParameterItem y)
			{
				int xOrder = 0;
				foreach (string xKey in x.ParameterKeys)
				{
					if (parameterOrders.TryGetValue(xKey, out xOrder))
					{
						break;
					}
				}
				int yOrder = 0;
				foreach (string yKey in y.ParameterKeys)
				{
					if (parameterOrders.TryGetValue(yKey, out yOrder))
					{
						break;
					}
				}
				GC.KeepAlive(this);
				return xOrder - yOrder;
			}
		}
		public partial class CreateBrepGeometryItem : CreateBrepGeometryTaskArg
		{
			/// <summary>
			/// Filled by CreateBrepGeometryQueue on a worker and passed to CreateDirectShapeElement
			/// in the consumer loop.
			/// </summary>
			public BimRvBmGNodes Geometries;
		}
	}
	//--------------------------------------------------------------------------------
}
