/*
 * Keeps the Revit IDs created for parameters, material colors, levels and elements in four maps
 * keyed by source values, and round-trips them through an XML file. Save writes one element per
 * map entry with Key and Id attributes. Load clears everything first and rejects the whole file if
 * any entry fails to parse. IsPauseLoaded is true only after a successful Load and is reset by
 * Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace RebroLinkBimRv
{
	//--------------------------------------------------------------------------------
	// 出力管理用辞書
	// 作成したパラメータ、マテリアル、レベル、要素の ID。中断用ファイルに保存し、再開時に読み込む
	//   <RvtExportDictionary>
	//     <Parameter Key="パラメータキー" Id="ID"/> <Material Key="色" Id="ID"/> <Level Key="レベル ID" Id="ID"/> <Element Key="要素 ID" Id="ID"/>
	//   </RvtExportDictionary>
	// 図形の作業スレッドはマテリアルを読むだけで、マテリアルは図形の作成前にすべて追加される
	public class RvtExportDictionary
	{
		private Dictionary<string, ulong> parameterIds = new Dictionary<string, ulong>();
		private Dictionary<uint, ulong> materialIds = new Dictionary<uint, ulong>();
		private Dictionary<int, ulong> levelIds = new Dictionary<int, ulong>();
		private Dictionary<int, ulong> elementIds = new Dictionary<int, ulong>();

		// 中断用ファイルを読み込んだか
		public bool IsPauseLoaded { get; private set; }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsParameter(string key) { return parameterIds.ContainsKey(key); }
		public ulong GetParameterId(string key) { return GetId(parameterIds, key); }
		/// <summary>
		/// The indexer overwrites, so adding a key twice keeps the later ID; the other Add methods
		/// behave the same.
		/// </summary>
		public void AddParameterId(string key, ulong id) { parameterIds[key] = id; }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsMaterial(uint color) { return materialIds.ContainsKey(color); }
		public ulong GetMaterialId(uint color) { return GetId(materialIds, color); }
		public void AddMaterialId(uint color, ulong id) { materialIds[color] = id; }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsLevel(int levelId) { return levelIds.ContainsKey(levelId); }
		public void AddLevelId(int levelId, ulong id) { levelIds[levelId] = id; }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsElement(int elementId) { return elementIds.ContainsKey(elementId); }
		public void AddElementId(int elementId, ulong id) { elementIds[elementId] = id; }

		public void Clear()
		{
			parameterIds.Clear();
			materialIds.Clear();
			levelIds.Clear();
			elementIds.Clear();
			IsPauseLoaded = false;
		}

		// 中断用ファイルを保存する
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Save(string fileName)
		{
			// Keys are written as text, so a material color 123 with ID 456 becomes <Material
			// Key="123" Id="456"/>.
			XElement root = new XElement("RvtExportDictionary",
				Entries("Parameter", parameterIds), Entries("Material", materialIds), Entries("Level", levelIds), Entries("Element", elementIds));
			try
			{
				root.Save(fileName);
			}
			catch (Exception)
			{
				// Any write failure, such as a missing folder, is reported as false rather than
				// thrown.
				return false;
			}
			return true;
		}

		// 中断用ファイルを読み込む（読めなければ空のまま false）
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Load(string fileName)
		{
			Clear();
			try
			{
				foreach (XElement entry in XElement.Load(fileName).Elements())
				{
					string key = (string)entry.Attribute("Key");
					// A missing Key or Id attribute, or a non-numeric key for the numeric maps,
					// throws here or in Parse and lands in the catch.
					ulong id = (ulong)entry.Attribute("Id");
					// Elements with any other name are ignored.
					switch (entry.Name.LocalName)
					{
						case "Parameter": parameterIds[key] = id; break;
						case "Material": materialIds[uint.Parse(key)] = id; break;
						case "Level": levelIds[int.Parse(key)] = id; break;
						case "Element": elementIds[int.Parse(key)] = id; break;
					}
				}
			}
			catch (Exception)
			{
				// Clears again so a half-read file leaves no partial entries.
				Clear();
				return false;
			}
			IsPauseLoaded = true;
			return true;
		}

		// 登録がなければ 0
		private static ulong GetId<TKey>(Dictionary<TKey, ulong> ids, TKey key)
		{
			ulong id;
			// TryGetValue leaves id at the default 0 when the key is missing, so an unregistered
			// key yields 0.
			ids.TryGetValue(key, out id);
			return id;
		}

		private static IEnumerable<XElement> Entries<TKey>(string name, Dictionary<TKey, ulong> ids)
		{
			return ids.Select(pair => new XElement(name, new XAttribute("Key", pair.Key), new XAttribute("Id", pair.Value)));
		}
	}
}
