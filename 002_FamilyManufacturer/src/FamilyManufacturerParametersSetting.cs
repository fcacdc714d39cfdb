/*
 * Holds per-key parameter settings, each a parameter group and a GUID, read from an XML file, plus
 * a Prefix flag from its header. Keys are dotted strings whose text before the first '.' also
 * drives defaults: GetParameterSettingGroup falls back to a group chosen by that prefix when a key
 * has no stored setting, and the static helpers classify keys by it. Load fills the dictionary,
 * and the indexer and GetParameterSetting read from it.
 */
using DotCAD.Math;
using RebroLinkBimRvCore.RevitEnum;
using RebroLinkForRevit.Elements;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RebroLinkBimRv
{
	public class FamilyManufacturerParametersSetting
	{
		private Dictionary<string, FamilyManufacturerParametersSetting.ParameterSettingItem> parameterSettings;

		public bool Prefix;

		/// <summary>
		/// Returns the live dictionary, not a copy, so callers can add or remove settings directly.
		/// </summary>
		public Dictionary<string, FamilyManufacturerParametersSetting.ParameterSettingItem> ParameterSettings
		{
			get
			{
				return this.parameterSettings;
			}
		}

		/// <summary>
		/// Gives Guid.Empty when the key has no setting, and also when a loaded setting had no Guid
		/// element.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("ParameterSettingGuid")]
		public Guid this[string key]
		{
			get
			{
				FamilyManufacturerParametersSetting.ParameterSettingItem parameterSettingItem = this.GetParameterSetting(key);
				if (parameterSettingItem != null)
				{
					return parameterSettingItem.Guid;
				}
				return Guid.Empty;
			}
		}

		public FamilyManufacturerParametersSetting()
		{
			this.parameterSettings = new Dictionary<string, FamilyManufacturerParametersSetting.ParameterSettingItem>();
			this.Prefix = true;
		}

		/// <summary>
		/// A key reaching the fallback must contain a '.'; with none, IndexOf returns -1 and
		/// Substring throws. Example: "Parametric.Length" with no stored setting gives PG_DATA, and
		/// "Other.X" gives PG_TEXT.
		/// </summary>
		public BuiltInParameterGroup GetParameterSettingGroup(string key)
		{
			string prefix;
			FamilyManufacturerParametersSetting.ParameterSettingItem parameterSetting = this.GetParameterSetting(key);
			if (parameterSetting == null)
			{
				prefix = key.Substring(0, key.IndexOf('.'));
				if (prefix == "Parts")
				{
					return BuiltInParameterGroup.PG_MECHANICAL;
				}
				if (prefix == "Parametric")
				{
					return BuiltInParameterGroup.PG_DATA;
				}
				if (prefix == "IfcInformation")
				{
					return BuiltInParameterGroup.PG_IFC;
				}
				return BuiltInParameterGroup.PG_TEXT;
			}
			return parameterSetting.Group;
		}

		/// <summary>
		/// True only when the text before the first '.' is exactly Parts; the same '.' requirement
		/// applies.
		/// </summary>
		public static bool IsFamilyParameter(string key)
		{
			return key.Substring(0, key.IndexOf('.')) == "Parts";
		}

		public ParameterSettingItem GetParameterSetting(string key)
		{
			FamilyManufacturerParametersSetting.ParameterSettingItem parameterSettingItem = null;
			if (!this.parameterSettings.TryGetValue(key, out parameterSettingItem))
			{
				return null;
			}
			return parameterSettingItem;
		}

		/// <summary>
		/// Keys prefixed HyperLink become URL parameters and all others Text; the key must contain
		/// a '.'.
		/// </summary>
		public static ParameterType GetParameterSettingType(string key)
		{
			if (key.Substring(0, key.IndexOf('.')) == "HyperLink")
			{
				return ParameterType.URL;
			}
			return ParameterType.Text;
		}

		/// <summary>
		/// Merges settings from fileName into the existing ones without clearing them, a later
		/// entry with the same Key overwriting an earlier one. Any exception while reading, such as
		/// a malformed Guid text, makes it return false, and entries read before the error stay in
		/// the dictionary.
		/// </summary>
		public bool Load(string fileName)
		{
			XmlElement childElement;
			IEnumerator enumerator;
			IEnumerator rootEnumerator;
			XmlElement itemElement;
			IDisposable disposable;
			IDisposable rootDisposable;
			FamilyManufacturerParametersSetting.ParameterSettingItem parameterSettingItem;
			string key;
			IDisposable headerDisposable;
			string innerText;
			XmlElement rootElement;
			XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.Load(fileName);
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
						childElement = rootEnumerator.Current as XmlElement;
						if (childElement == null)
						{
							continue;
						}
						if (childElement.Name == "Header")
						{
							enumerator = childElement.ChildNodes.GetEnumerator();
							try
							{
								while (enumerator.MoveNext())
								{
									itemElement = enumerator.Current as XmlElement;
									if (itemElement == null)
									{
										continue;
									}
									innerText = itemElement.InnerText;
									if (string.IsNullOrEmpty(innerText))
									{
										continue;
									}
									// Prefix changes only when a non-empty Prefix element is
									// present, so otherwise it keeps its current value (true after
									// construction).
									if (itemElement.Name == "Prefix")
									{
										this.Prefix = StringConvert.ToBoolean(innerText);
									}
								}
							}
							finally
							{
								headerDisposable = enumerator as IDisposable;
								if (headerDisposable != null)
								{
									headerDisposable.Dispose();
								}
							}
						}
						else if (childElement.Name == "ParameterSettings")
						{
							enumerator = childElement.ChildNodes.GetEnumerator();
							try
							{
								while (enumerator.MoveNext())
								{
									itemElement = enumerator.Current as XmlElement;
									if (itemElement == null)
									{
										continue;
									}
									if (itemElement.Name != "ParameterSetting")
									{
										continue;
									}
									// Entries without a Key attribute are skipped, since the key
									// is the dictionary index.
									key = itemElement.GetAttribute("Key");
									if (string.IsNullOrEmpty(key))
									{
										continue;
									}
									parameterSettingItem = new FamilyManufacturerParametersSetting.ParameterSettingItem();
									if (!parameterSettingItem.Load(itemElement))
									{
										continue;
									}
									this.parameterSettings[key] = parameterSettingItem;
								}
							}
							finally
							{
								disposable = enumerator as IDisposable;
								if (disposable != null)
								{
									disposable.Dispose();
								}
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
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public class ParameterSettingItem
		{
			public BuiltInParameterGroup Group;

			public Guid Guid;

			public ParameterSettingItem()
			{
			}

			public FamilyManufacturerParametersSetting.ParameterSettingItem Clone()
			{
				FamilyManufacturerParametersSetting.ParameterSettingItem parameterSettingItem = new FamilyManufacturerParametersSetting.ParameterSettingItem();
				parameterSettingItem.Copy(this);
				return parameterSettingItem;
			}

			public void Copy(FamilyManufacturerParametersSetting.ParameterSettingItem source)
			{
				this.Group = source.Group;
				this.Guid = source.Guid;
			}

			/// <summary>
			/// Reads the Group and Guid child elements, ignoring empty ones and any other names, so
			/// a missing element leaves that field unchanged. new Guid throws FormatException on
			/// bad text, which propagates to the caller.
			/// </summary>
			public bool Load(XmlElement xmlParameterElement)
			{
				string item;
				IEnumerator enumerator = xmlParameterElement.ChildNodes.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						XmlElement current = enumerator.Current as XmlElement;
						if (current == null)
						{
							continue;
						}
						item = current.InnerText;
						if (string.IsNullOrEmpty(item))
						{
							continue;
						}
						if (current.Name == "Group")
						{
							this.Group = StringConvert.ToEnum<BuiltInParameterGroup>(item);
						}
						else if (current.Name == "Guid")
						{
							this.Guid = new Guid(item);
						}
					}
				}
				finally
				{
					if (enumerator is IDisposable)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
				return true;
			}

			/// <summary>
			/// Writes the same Group and Guid elements that Load reads, in the parent's namespace,
			/// so Save output can be read back by Load.
			/// </summary>
			public void Save(XmlDocument doc, XmlElement xmlParameterElement)
			{
				XmlElement xmlElement = doc.CreateElement("Group", xmlParameterElement.NamespaceURI);
				xmlElement.InnerText = this.Group.ToString();
				xmlParameterElement.AppendChild(xmlElement);
				xmlElement = doc.CreateElement("Guid", xmlParameterElement.NamespaceURI);
				xmlElement.InnerText = this.Guid.ToString();
				xmlParameterElement.AppendChild(xmlElement);
			}
		}
	}
}
