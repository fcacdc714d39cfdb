/*
 * Keeps a lookup of manufacturer family mapping items, grouped under a backslash-joined key made
 * of classification group, parts name, mirrored flag and an optional model name. Each key holds a
 * list of items told apart by their PropertyKeys dictionaries. Items come in either from
 * OpenXMLFile, which clears the lookup and refills it from XML, or through the Add methods and
 * AddPartsMappingItems, which merge another mapping. Add, Contains and Remove treat two items as
 * the same only when their PropertyKeys hold exactly the same pairs, while GetPartsMappingItem
 * takes the first item whose pairs all appear in the query and otherwise falls back to a default
 * item.
 */
using DotCAD.Math;
using RebroLinkBimRvCore.RevitEnum;
using RebroLinkForRevit.Documents;
using RebroLinkForRevit.Elements;
using RebroLinkForRevit.Geometries;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace RebroLinkBimRv
{
	public class FamilyManufacturerMapping
	{
		public const string DefaultTypeName = "<default>";

		/// <summary>
		/// Maps a full key such as "G\P\False" or "G\P\False\M1" to its items;
		/// RemovePartsMappingItem drops a key once its list becomes empty.
		/// </summary>
		private Dictionary<string, List<FamilyManufacturerMappingPartsItem>> partsDictionary;

		/// <summary>
		/// Defaults to true; OpenXMLFile sets it only when a non-empty Settings/DamperNote element
		/// is present, so otherwise it keeps its current value.
		/// </summary>
		public bool DamperNote;

		public FamilyManufacturerMapping()
		{
			this.partsDictionary = new Dictionary<string, List<FamilyManufacturerMappingPartsItem>>();
			this.DamperNote = true;
		}

		/// <summary>
		/// Adds mappingItem under an already built full key unless an item with identical
		/// PropertyKeys is there, returning true only when it was added. A duplicate leaves the
		/// existing item in place, so replacing needs RemovePartsMappingItem first, as
		/// AddPartsMappingItems does.
		/// </summary>
		private bool AddPartsMappingItem(string fullPartsKey, FamilyManufacturerMappingPartsItem mappingItem)
		{
			List<FamilyManufacturerMappingPartsItem> items;
			bool contains;
			Dictionary<string, string> propertyKeys;
			FamilyManufacturerMappingPartsItem containsItem = null;
			items = null;
			if (!this.partsDictionary.TryGetValue(fullPartsKey, out items))
			{
				items = new List<FamilyManufacturerMappingPartsItem>();
				this.partsDictionary[fullPartsKey] = items;
			}
			propertyKeys = mappingItem.PropertyKeys;
			containsItem = null;
			contains = this.ContainsPartsMappingItem(fullPartsKey, propertyKeys, ref containsItem);
			if (!contains)
			{
				items.Add(mappingItem);
			}
			return !contains;
		}

		public bool AddPartsMappingItem(string bunruiGroupKey, string partsName, bool mirrored, FamilyManufacturerMappingPartsItem mappingItem)
		{
			return this.AddPartsMappingItem(bunruiGroupKey, partsName, mirrored, null, mappingItem);
		}

		/// <summary>
		/// Key text is group\parts\True or False from bool.ToString, the same form
		/// OpenXMLFile_LoadPartsMappings builds; an empty modelName leaves the model segment off,
		/// storing the item under the base key that lookups fall back to.
		/// </summary>
		public bool AddPartsMappingItem(string bunruiGroupKey, string partsName, bool mirrored, string modelName, FamilyManufacturerMappingPartsItem mappingItem)
		{
			string partsKey;
			partsKey = string.Concat(new string[] { bunruiGroupKey, "\\", partsName, "\\", mirrored.ToString() });
			if (!string.IsNullOrEmpty(modelName))
			{
				partsKey = string.Concat(partsKey, string.Concat("\\", modelName));
			}
			return this.AddPartsMappingItem(partsKey, mappingItem);
		}

		/// <summary>
		/// Merges importMapping into this one, key by key: an item whose PropertyKeys exactly match
		/// an existing one replaces it, otherwise it is appended. Clones are stored so the two
		/// mappings share no item objects. DamperNote is not taken over.
		/// </summary>
		public void AddPartsMappingItems(FamilyManufacturerMapping importMapping)
		{
			FamilyManufacturerMappingPartsItem importItem;
			Dictionary<string, string> propertyKeys;
			List<FamilyManufacturerMappingPartsItem>.Enumerator enumerator;
			FamilyManufacturerMappingPartsItem containsItem = null;
			foreach (string key in importMapping.partsDictionary.Keys)
			{
				enumerator = importMapping.partsDictionary[key].GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						importItem = enumerator.Current;
						propertyKeys = importItem.PropertyKeys;
						containsItem = null;
						if (this.ContainsPartsMappingItem(key, propertyKeys, ref containsItem))
						{
							// Removal must come first because AddPartsMappingItem refuses exact
							// duplicates; without it the imported item would be dropped and the
							// old one kept.
							this.RemovePartsMappingItem(key, importItem.PropertyKeys);
						}
						this.AddPartsMappingItem(key, importItem.Clone());
					}
				}
				finally
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}

		/// <summary>
		/// Drops every key and list; DamperNote is left as it is.
		/// </summary>
		public void ClearPartsMappingItems()
		{
			this.partsDictionary.Clear();
		}

		/// <summary>
		/// Exact match test: an item matches only when it has the same number of pairs and every
		/// query key is present with an equal value. For example, query {A=1} matches {A=1} but not
		/// {A=1,B=2} (count differs) or {A=2}. On success containsItem is the first match;
		/// otherwise it is set to null, including when the key is missing.
		/// </summary>
		private bool ContainsPartsMappingItem(string fullPartsKey, Dictionary<string, string> propertyKeys, ref FamilyManufacturerMappingPartsItem containsItem)
		{
			int matchCount;
			FamilyManufacturerMappingPartsItem current;
			Dictionary<string, string>.KeyCollection.Enumerator keyEnumerator;
			string key;
			string itemValue = null;
			string value;
			List<FamilyManufacturerMappingPartsItem> items = null;
			if (this.partsDictionary.TryGetValue(fullPartsKey, out items))
			{
				List<FamilyManufacturerMappingPartsItem>.Enumerator itemEnumerator = items.GetEnumerator();
				try
				{
					while (itemEnumerator.MoveNext())
					{
						current = itemEnumerator.Current;
						if (propertyKeys.Count != current.PropertyKeys.Count)
						{
							continue;
						}
						matchCount = 0;
						keyEnumerator = propertyKeys.Keys.GetEnumerator();
						try
						{
							while (keyEnumerator.MoveNext())
							{
								key = keyEnumerator.Current;
								value = propertyKeys[key];
								itemValue = null;
								if (!current.PropertyKeys.TryGetValue(key, out itemValue) || !(value == itemValue))
								{
									continue;
								}
								matchCount++;
							}
						}
						finally
						{
							((IDisposable)keyEnumerator).Dispose();
						}
						// Equal counts plus every query key matched means the two pair sets are
						// identical.
						if (matchCount != propertyKeys.Count)
						{
							continue;
						}
						containsItem = current;
						return true;
					}
				}
				finally
				{
					((IDisposable)itemEnumerator).Dispose();
				}
			}
			containsItem = null;
			return false;
		}

		private bool ContainsPartsMappingItem(string fullPartsKey, Dictionary<string, string> propertyKeys)
		{
			FamilyManufacturerMappingPartsItem containsItem = null;
			return this.ContainsPartsMappingItem(fullPartsKey, propertyKeys, ref containsItem);
		}

		public bool ContainsPartsMappingItem(string bunruiGroupKey, string partsName, bool mirrored, string modelName, Dictionary<string, string> propertyKeys)
		{
			FamilyManufacturerMappingPartsItem containsItem = null;
			return this.ContainsPartsMappingItem(bunruiGroupKey, partsName, mirrored, modelName, propertyKeys, ref containsItem);
		}

		public bool ContainsPartsMappingItem(string bunruiGroupKey, string partsName, bool mirrored, string modelName, Dictionary<string, string> propertyKeys, ref FamilyManufacturerMappingPartsItem containsItem)
		{
			string partsKey;
			partsKey = string.Concat(new string[] { bunruiGroupKey, "\\", partsName, "\\", mirrored.ToString() });
			if (!string.IsNullOrEmpty(modelName))
			{
				partsKey = string.Concat(partsKey, string.Concat("\\", modelName));
			}
			return this.ContainsPartsMappingItem(partsKey, propertyKeys, ref containsItem);
		}

		/// <summary>
		/// Deep copy, because Copy clones each item into fresh lists.
		/// </summary>
		public FamilyManufacturerMapping Clone()
		{
			FamilyManufacturerMapping familyManufacturerMapping = new FamilyManufacturerMapping();
			familyManufacturerMapping.Copy(this);
			return familyManufacturerMapping;
		}

		/// <summary>
		/// Replaces all content with clones of the source's items, so later edits to either mapping
		/// do not show in the other.
		/// </summary>
		public void Copy(FamilyManufacturerMapping source)
		{
			string current;
			this.DamperNote = source.DamperNote;
			this.partsDictionary.Clear();
			Dictionary<string, List<FamilyManufacturerMappingPartsItem>>.KeyCollection.Enumerator enumerator = source.partsDictionary.Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					current = enumerator.Current;
					this.partsDictionary[current] = new List<FamilyManufacturerMappingPartsItem>();
					this.partsDictionary[current].AddRange(source.partsDictionary[current].ConvertAll(item => item.Clone()));
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
		}

		/// <summary>
		/// Uses no model name and an empty query, so non-empty PropertyKeys never match and only an
		/// item with no pairs, or the first item of the base list, can come back.
		/// </summary>
		public FamilyManufacturerMappingPartsItem GetPartsMappingItem(string bunruiGroupKey, string partsName, bool mirrored)
		{
			return this.GetPartsMappingItem(bunruiGroupKey, partsName, mirrored, null, new Dictionary<string, string>());
		}

		public FamilyManufacturerMappingPartsItem GetPartsMappingItem(string bunruiGroupKey, string partsName, bool mirrored, string modelName)
		{
			return this.GetPartsMappingItem(bunruiGroupKey, partsName, mirrored, modelName, new Dictionary<string, string>());
		}

		/// <summary>
		/// Resolves the item for a part in two stages. The model-specific list is used when
		/// present, otherwise the base list, and null is returned only when neither exists. In the
		/// chosen list the first item with non-empty PropertyKeys whose every pair appears in
		/// propertyKeys wins; this is a subset match, so item {Size=100} fits query {Size=100,
		/// Type=X}. Items with no pairs are remembered as the default, the last one seen winning.
		/// </summary>
		public FamilyManufacturerMappingPartsItem GetPartsMappingItem(string bunruiGroupKey, string partsName, bool mirrored, string modelName, Dictionary<string, string> propertyKeys)
		{
			string partsKey;
			FamilyManufacturerMappingPartsItem current;
			string itemValue;
			bool allMatched;
			bool found;
			List<FamilyManufacturerMappingPartsItem> items = null;
			string modelKey;
			partsKey = string.Concat(new string[] { bunruiGroupKey, "\\", partsName, "\\", mirrored.ToString() });
			modelKey = partsKey;
			if (!string.IsNullOrEmpty(modelName))
			{
				modelKey = string.Concat(partsKey, string.Concat("\\", modelName));
			}
			// The second TryGetValue runs only when the model key is missing; with an empty
			// modelName both keys are the same string.
			if (!this.partsDictionary.TryGetValue(modelKey, out items) && !this.partsDictionary.TryGetValue(partsKey, out items))
			{
				return null;
			}
			FamilyManufacturerMappingPartsItem defaultItem = null;
			List<FamilyManufacturerMappingPartsItem>.Enumerator itemEnumerator = items.GetEnumerator();
			try
			{
				while (itemEnumerator.MoveNext())
				{
					current = itemEnumerator.Current;
					if (current.PropertyKeys.Count == 0)
					{
						defaultItem = current;
					}
					else
					{
						allMatched = true;
						foreach (string itemKey in current.PropertyKeys.Keys)
						{
							itemValue = current.PropertyKeys[itemKey];
							found = false;
							foreach (string searchKey in propertyKeys.Keys)
							{
								if (searchKey == itemKey && propertyKeys[searchKey] == itemValue)
								{
									found = true;
									break;
								}
							}
							if (!found)
							{
								allMatched = false;
								break;
							}
						}
						if (allMatched)
						{
							return current;
						}
					}
				}
			}
			finally
			{
				((IDisposable)itemEnumerator).Dispose();
			}
			// With no match and no default in the chosen list, the first item of the base list is
			// returned, even when a model-specific list was searched above; null if that base list
			// is missing or empty.
			if (defaultItem == null && this.partsDictionary.TryGetValue(partsKey, out items) && items.Count != 0)
			{
				defaultItem = items[0];
			}
			return defaultItem;
		}

		/// <summary>
		/// Returns the first item under the base key, ignoring model names and PropertyKeys.
		/// </summary>
		public FamilyManufacturerMappingPartsItem GetPartsMappingItemForSetting(string bunruiGroupKey, string partsName, bool mirrored)
		{
			List<FamilyManufacturerMappingPartsItem> items = null;
			string partsKey = null;
			partsKey = string.Concat(new string[] { bunruiGroupKey, "\\", partsName, "\\", mirrored.ToString() });
			items = null;
			if (!this.partsDictionary.TryGetValue(partsKey, out items))
			{
				return null;
			}
			if (items.Count == 0)
			{
				return null;
			}
			return items[0];
		}

		/// <summary>
		/// Builds the key with the model segment always added and returns the stored list itself,
		/// not a copy, so changes to it change this mapping; null when the key is absent.
		/// </summary>
		public List<FamilyManufacturerMappingPartsItem> GetPartsMappingItemsForSetting(string bunruiGroupKey, string partsName, bool mirrored, string modelName)
		{
			string partsKey;
			List<FamilyManufacturerMappingPartsItem> items = null;
			partsKey = string.Concat(new string[] { bunruiGroupKey, "\\", partsName, "\\", mirrored.ToString(), "\\", modelName });
			items = null;
			if (!this.partsDictionary.TryGetValue(partsKey, out items))
			{
				return null;
			}
			return items;
		}

		/// <summary>
		/// Only builds a fixed path under the user's local application data folder; nothing here
		/// checks that the file exists.
		/// </summary>
		public static string GetImportMappingFileName()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\TALDEVIA Systems\\RebroLinkForRevit\\FamilyManufacturerMapping.xml";
		}

		/// <summary>
		/// Replaces the mapping with the contents of fileName, returning false when the XML cannot
		/// be loaded or has no root element. Expected shape: root, then group elements, then
		/// Settings and BunruiGroup children, then part elements, then model elements handled by
		/// OpenXMLFile_LoadPartsMappings.
		/// </summary>
		public bool OpenXMLFile(string fileName)
		{
			XmlElement childElement;
			IEnumerator partsEnumerator;
			IEnumerator settingsEnumerator;
			IEnumerator childEnumerator;
			XmlElement groupElement;
			IEnumerator rootEnumerator;
			IDisposable childDisposable;
			IDisposable partsDisposable;
			IDisposable rootDisposable;
			bool mirrored;
			string partsName;
			string bunruiGroupKey;
			XmlNode partsNode;
			string settingText;
			IDisposable settingsDisposable;
			string mirroredText;
			XmlNode childNode;
			bool isPartsMappings;
			XmlElement settingElement;
			XmlNode groupNode;
			XmlElement rootElement;
			// Cleared before loading, so after a failed load the lookup is empty rather than a mix
			// of old and new items.
			this.partsDictionary.Clear();
			XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.Load(fileName);
			}
			catch (Exception)
			{
				return false;
			}
			rootElement = xmlDocument.DocumentElement;
			if (rootElement == null)
			{
				return false;
			}
			rootEnumerator = rootElement.ChildNodes.GetEnumerator();
			try
			{
				while (rootEnumerator.MoveNext())
				{
					groupNode = (XmlNode)rootEnumerator.Current;
					groupElement = groupNode as XmlElement;
					if (groupElement == null)
					{
						continue;
					}
					// Only a group named PartsMappings contributes; children of other groups are
					// walked, but their Settings are skipped and their parts are not loaded.
					isPartsMappings = groupElement.Name == "PartsMappings";
					childEnumerator = groupNode.ChildNodes.GetEnumerator();
					try
					{
						while (childEnumerator.MoveNext())
						{
							childNode = (XmlNode)childEnumerator.Current;
							childElement = childNode as XmlElement;
							if (childElement == null)
							{
								continue;
							}
							if (childElement.Name == "Settings")
							{
								if (!isPartsMappings)
								{
									continue;
								}
								settingsEnumerator = childElement.ChildNodes.GetEnumerator();
								try
								{
									while (settingsEnumerator.MoveNext())
									{
										settingElement = settingsEnumerator.Current as XmlElement;
										if (settingElement == null)
										{
											continue;
										}
										settingText = settingElement.InnerText;
										if (string.IsNullOrEmpty(settingText))
										{
											continue;
										}
										if (settingElement.Name == "DamperNote")
										{
											this.DamperNote = StringConvert.ToBoolean(settingText);
										}
									}
								}
								finally
								{
									settingsDisposable = settingsEnumerator as IDisposable;
									if (settingsDisposable != null)
									{
										settingsDisposable.Dispose();
									}
								}
							}
							else if (childElement.Name == "BunruiGroup")
							{
								bunruiGroupKey = childElement.GetAttribute("Name");
								if (string.IsNullOrEmpty(bunruiGroupKey))
								{
									continue;
								}
								partsEnumerator = childNode.ChildNodes.GetEnumerator();
								try
								{
									while (partsEnumerator.MoveNext())
									{
										partsNode = (XmlNode)partsEnumerator.Current;
										// childElement is reused for the part element; the
										// BunruiGroup element is not needed further because its
										// children come from childNode.
										childElement = partsNode as XmlElement;
										if (childElement == null)
										{
											continue;
										}
										partsName = childElement.GetAttribute("Name");
										if (string.IsNullOrEmpty(partsName))
										{
											continue;
										}
										if (isPartsMappings)
										{
											// A missing or empty Mirrored attribute counts as not
											// mirrored.
											mirroredText = childElement.GetAttribute("Mirrored");
											mirrored = false;
											if (!string.IsNullOrEmpty(mirroredText))
											{
												mirrored = StringConvert.ToBoolean(mirroredText);
											}
											this.OpenXMLFile_LoadPartsMappings(bunruiGroupKey, partsName, mirrored, partsNode);
										}
									}
								}
								finally
								{
									partsDisposable = partsEnumerator as IDisposable;
									if (partsDisposable != null)
									{
										partsDisposable.Dispose();
									}
								}
							}
						}
					}
					finally
					{
						childDisposable = childEnumerator as IDisposable;
						if (childDisposable != null)
						{
							childDisposable.Dispose();
						}
					}
				}
			}
			finally
			{
				rootDisposable = rootEnumerator as IDisposable;
				if (rootDisposable != null)
				{
					rootDisposable.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Reads each model element under one part element into a new item. Elements lacking a Name
		/// or FamilyCategory attribute are skipped. The category text is converted to
		/// BuiltInCategory to pick the item through FamilyManufacturerMappingPartsItem.Create, and
		/// then ReadXML fills it. Unlike AddPartsMappingItem, no duplicate check is made, so
		/// repeated entries in the file all end up in the list.
		/// </summary>
		private void OpenXMLFile_LoadPartsMappings(string bunruiGroupKey, string partsName, bool mirrored, XmlNode xmlPartsNode)
		{
			string partsKey;
			List<FamilyManufacturerMappingPartsItem> items = null;
			if (!(xmlPartsNode is XmlElement))
			{
				return;
			}
			IEnumerator enumerator = xmlPartsNode.ChildNodes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					XmlNode current = (XmlNode)enumerator.Current;
					XmlElement xmlElement = current as XmlElement;
					if (xmlElement == null)
					{
						continue;
					}
					string modelName = xmlElement.GetAttribute("Name");
					if (string.IsNullOrEmpty(modelName))
					{
						continue;
					}
					string familyCategory = xmlElement.GetAttribute("FamilyCategory");
					if (string.IsNullOrEmpty(familyCategory))
					{
						continue;
					}
					FamilyManufacturerMappingPartsItem mappingItem = FamilyManufacturerMappingPartsItem.Create(StringConvert.ToEnum<BuiltInCategory>(familyCategory));
					mappingItem.ReadXML(current);
					// Set after ReadXML so the item keeps the part's Mirrored attribute, matching
					// the key it is stored under.
					mappingItem.Mirrored = mirrored;
					partsKey = string.Concat(new string[] { bunruiGroupKey, "\\", partsName, "\\", mirrored.ToString() });
					// The model name {default} stores the item under the base key, the list
					// GetPartsMappingItem falls back to.
					if (modelName != "{default}")
					{
						partsKey = string.Concat(partsKey, string.Concat("\\", modelName));
					}
					items = null;
					if (!this.partsDictionary.TryGetValue(partsKey, out items))
					{
						items = new List<FamilyManufacturerMappingPartsItem>();
						this.partsDictionary[partsKey] = items;
					}
					items.Add(mappingItem);
				}
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}

		/// <summary>
		/// Removes only the first item whose PropertyKeys exactly equal propertyKeys, using the
		/// same test as ContainsPartsMappingItem, and drops the key once its list is empty. Nothing
		/// happens when the key or a match is missing.
		/// </summary>
		private void RemovePartsMappingItem(string fullPartsKey, Dictionary<string, string> propertyKeys)
		{
			int index;
			int matchCount;
			Dictionary<string, string>.KeyCollection.Enumerator enumerator;
			string key;
			string value;
			FamilyManufacturerMappingPartsItem item;
			string itemValue = null;
			List<FamilyManufacturerMappingPartsItem> items = null;
			if (this.partsDictionary.TryGetValue(fullPartsKey, out items))
			{
				index = 0;
				if (0 >= items.Count)
				{
					return;
				}
				while (true)
				{
					item = items[index];
					if (propertyKeys.Count == item.PropertyKeys.Count)
					{
						matchCount = 0;
						enumerator = propertyKeys.Keys.GetEnumerator();
						try
						{
							while (enumerator.MoveNext())
							{
								key = enumerator.Current;
								value = propertyKeys[key];
								itemValue = null;
								if (!item.PropertyKeys.TryGetValue(key, out itemValue) || !(value == itemValue))
								{
									continue;
								}
								matchCount++;
							}
						}
						finally
						{
							((IDisposable)enumerator).Dispose();
						}
						if (matchCount == propertyKeys.Count)
						{
							break;
						}
					}
					index++;
					if (index >= items.Count)
					{
						return;
					}
				}
				if (index != -1)
				{
					items.RemoveAt(index);
					if (items.Count == 0)
					{
						this.partsDictionary.Remove(fullPartsKey);
					}
				}
			}
		}

		/// <summary>
		/// Removes the whole list for the key, adding the model segment only for a non-empty
		/// modelName; a missing key is ignored.
		/// </summary>
		public void RemovePartsMappingItems(string bunruiGroupKey, string partsName, bool mirrored, string modelName)
		{
			string partsKey;
			partsKey = string.Concat(new string[] { bunruiGroupKey, "\\", partsName, "\\", mirrored.ToString() });
			if (!string.IsNullOrEmpty(modelName))
			{
				partsKey = string.Concat(partsKey, string.Concat("\\", modelName));
			}
			this.partsDictionary.Remove(partsKey);
		}

		private void RemovePartsMappingItems(string fullPartsKey)
		{
			this.partsDictionary.Remove(fullPartsKey);
		}
	}
}
