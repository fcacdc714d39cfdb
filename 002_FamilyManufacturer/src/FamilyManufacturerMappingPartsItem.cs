/*
 * Describes one mapping entry that ties a category, family name and type name to placement
 * settings, free-form property keys, and two sets of named parameters, one for the type and one
 * for the instance. ReadXML fills an entry from an XML element: attributes give the names and
 * keys, a PlacementSetting child gives alignment, angle, offset and reverse values, and other
 * children give parameters. The parameter sets are keyed by parameter name, so a repeated name
 * replaces the earlier value. Copy and Clone on all three classes make deep copies, so a clone
 * shares no dictionaries or parameter objects with its source.
 */
using System;
using System.Xml;
using RebroLinkBimRvCore.RevitEnum;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DotCAD.Math;

namespace RebroLinkBimRv
{

    /// <summary>
    /// One name/value pair; the owning collection uses Name as its dictionary key, so Name must be
    /// non-null before the pair is added.
    /// </summary>
    public class ImportMappingPartsItemParameter
    {
        public string Name;
        public string Value;

        /// <summary>
        /// Writes into an element the caller has already created and named; Name becomes an
        /// attribute and Value the inner text, the same shape ReadXML reads back from
        /// InstanceParameter and TypeParameter children.
        /// </summary>
        public void SetAttributeToXmlElement(XmlElement xmlElement)
        {
            xmlElement.SetAttribute("Name", this.Name);
            xmlElement.InnerText = this.Value;
            GC.KeepAlive(this);
        }

        public void Copy(ImportMappingPartsItemParameter source)
        {
            this.Name = source.Name;
            this.Value = source.Value;
        }

        /// <summary>
        /// Because both fields are strings, the copy made through Copy is fully independent of this
        /// instance.
        /// </summary>
        public ImportMappingPartsItemParameter Clone()
        {
            ImportMappingPartsItemParameter itemNew = new ImportMappingPartsItemParameter();
            itemNew.Copy(this);
            return itemNew;
        }
    }

    /// <summary>
    /// Enumerating yields the parameter objects themselves, not name/value pairs.
    /// </summary>
    public class ImportMappingPartsItemParameters:System.Collections.IEnumerable
    {
        private System.Collections.Generic.Dictionary<string, ImportMappingPartsItemParameter> dictionary;

        public ImportMappingPartsItemParameters()
        {
            this.dictionary = new Dictionary<string, ImportMappingPartsItemParameter>();
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            System.Collections.IEnumerator returnValue = this.dictionary.Values.GetEnumerator();
            GC.KeepAlive(this);
            return returnValue;
        }

        /// <summary>
        /// Indexer assignment rather than Dictionary.Add, so a second parameter with an existing
        /// Name replaces the first instead of throwing; a null Name makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public void Add(ImportMappingPartsItemParameter parameter)
        {
            this.dictionary[parameter.Name] = parameter;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clears first and then adds a clone of each source parameter, so this collection never
        /// shares parameter objects with the source; passing this collection as its own source
        /// leaves it empty, because the clear runs before the enumeration.
        /// </summary>
        public void Copy(ImportMappingPartsItemParameters source)
        {
            this.dictionary.Clear();
            System.Collections.IEnumerator enumerator = source.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ImportMappingPartsItemParameter parameter = (ImportMappingPartsItemParameter)enumerator.Current;
                    this.Add(parameter.Clone());
                }
            }
            finally
            {
                // The non-generic IEnumerator does not itself extend IDisposable, so the pattern
                // check is the only way to release the dictionary's value enumerator.
                if (enumerator is System.IDisposable disposable) disposable.Dispose();
            }
            GC.KeepAlive(this);
        }

        public ImportMappingPartsItemParameters Clone()
        {
            ImportMappingPartsItemParameters itemNew = new ImportMappingPartsItemParameters();
            itemNew.Copy(this);
            return itemNew;
        }
    }
    public class FamilyManufacturerMappingPartsItem
    {
        public RebroLinkBimRvCore.RevitEnum.BuiltInCategory FamilyCategory;
        public string FamilyName;
        public string TypeName;
        /// <summary>
        /// Created once in each constructor and only cleared or filled afterwards, so a reference
        /// obtained from PropertyKeys stays attached to this item after Copy or ReadXML.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> propertyKeys;
        private ImportMappingPartsItemParameters typeParameters;
        private ImportMappingPartsItemParameters instanceParameters;
        public bool Mirrored;
        public AlignmentZ AlignZ;
        public AlignmentX AlignX;
        public AlignmentY AlignY;
        public double AngleZ;
        public double AngleX;
        public double AngleY;
        public double OffsetZ;
        public double OffsetX;
        public double OffsetY;
        public bool Reverse;

        /// <summary>
        /// Copies the caller's entries into a new dictionary, so later changes to the caller's
        /// dictionary do not reach this item; a null dictionary gives an empty set of keys.
        /// </summary>
        public FamilyManufacturerMappingPartsItem(RebroLinkBimRvCore.RevitEnum.BuiltInCategory familyCategory, string familyName, string typeName, System.Collections.Generic.Dictionary<string, string> propertyKeys)
        {
            this.FamilyCategory = familyCategory;
            this.FamilyName = familyName;
            this.TypeName = typeName;
            this.propertyKeys = new Dictionary<string, string>();
            this.typeParameters = new ImportMappingPartsItemParameters();
            this.instanceParameters = new ImportMappingPartsItemParameters();

            if (propertyKeys != null)
            {
                foreach (string key in propertyKeys.Keys)
                {
                    this.propertyKeys[key] = propertyKeys[key];
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Leaves the names null, the alignments at None, the angles and offsets at zero and both
        /// flags false; Clone and Create start from this state.
        /// </summary>
        public FamilyManufacturerMappingPartsItem()
        {
            this.propertyKeys = new Dictionary<string, string>();
            this.typeParameters = new ImportMappingPartsItemParameters();
            this.instanceParameters = new ImportMappingPartsItemParameters();
        }

        /// <summary>
        /// Returns the live collection, not a copy, so adding to it changes this item.
        /// </summary>
        public ImportMappingPartsItemParameters TypeParameters
        {
            get { return typeParameters; }
        }

        public ImportMappingPartsItemParameters InstanceParameters
        {
            get { return instanceParameters; }
        }

        public Dictionary<string, string> PropertyKeys
        {
            get { return propertyKeys; }
        }

        /// <summary>
        /// Deep copy: value fields are assigned and the three collections are refilled in place
        /// rather than replaced, so outside references to them stay valid; copying an item onto
        /// itself empties its keys and parameters.
        /// </summary>
        public void Copy(FamilyManufacturerMappingPartsItem source)
        {
            this.FamilyCategory = source.FamilyCategory;
            this.FamilyName = source.FamilyName;
            this.TypeName = source.TypeName;
            this.Mirrored = source.Mirrored;
            this.AlignZ = source.AlignZ;
            this.AlignX = source.AlignX;
            this.AlignY = source.AlignY;
            this.AngleZ = source.AngleZ;
            this.AngleX = source.AngleX;
            this.AngleY = source.AngleY;
            this.OffsetZ = source.OffsetZ;
            this.OffsetX = source.OffsetX;
            this.OffsetY = source.OffsetY;
            this.Reverse = source.Reverse;
            this.propertyKeys.Clear();
            foreach (string key in source.propertyKeys.Keys)
            {
                this.propertyKeys[key] = source.propertyKeys[key];
            }
            this.typeParameters.Copy(source.typeParameters);
            this.instanceParameters.Copy(source.instanceParameters);
            GC.KeepAlive(this);
        }

        public FamilyManufacturerMappingPartsItem Clone()
        {
            FamilyManufacturerMappingPartsItem itemNew = new FamilyManufacturerMappingPartsItem();
            itemNew.Copy(this);
            return itemNew;
        }

        /// <summary>
        /// Marshals the return value as a one-byte boolean when it crosses into unmanaged code.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ReadXML(XmlNode xmlNode)
        {
            XmlElement xmlElement = xmlNode as XmlElement;

            if (xmlElement == null)
            {
                return false;
            }

            string text;
            text = xmlElement.GetAttribute("FamilyName");
            // The name is stored before the empty check, so a false return leaves FamilyName
            // empty, or TypeName empty on the next check, and the item partly updated.
            this.FamilyName = text;
            if (string.IsNullOrEmpty(text))
            {
                GC.KeepAlive(this);
                return false;
            }
            text = xmlElement.GetAttribute("TypeName");
            this.TypeName = text;
            if (string.IsNullOrEmpty(text))
            {
                GC.KeepAlive(this);
                return false;
            }
            text = xmlElement.GetAttribute("PropertyKeys");
            if (!string.IsNullOrEmpty(text))
            {
                // Entries are split at the first colon only, so "A:1|B:2:3|C" stores A as "1" and
                // B as "2:3", and skips C because it has no colon.
                var strings = text.Split(new[] { '|' });
                for (int index = 0; index < strings.Length; index += 1)
                {
                    var line = strings[index];
                    var indexInLine = line.IndexOf(':');
                    if (indexInLine >= 0)
                    {
                        propertyKeys[line.Substring(0, indexInLine)] = line.Substring(indexInLine + 1);
                    }
                }
            }
            // Only element children are considered; text and comment nodes are skipped by the cast
            // below.
            foreach (XmlNode xmlNodeChild in xmlElement.ChildNodes)
            {
                XmlElement xmlElementChild = xmlNodeChild as XmlElement;

                if (xmlElementChild == null)
                {
                    continue;
                }
                if (xmlElementChild.Name == "PlacementSetting")
                {
                    foreach (XmlNode xmlPlacementNode in
                             xmlElementChild.ChildNodes)
                    {
                        XmlElement xmlPlacementElement = xmlPlacementNode as XmlElement;

                        if (xmlPlacementElement == null)
                        {
                            continue;
                        }
                        // Unknown element names are ignored, and a repeated name overwrites the
                        // earlier value because the elements are read in document order.
                        if (xmlPlacementElement.Name == "AlignmentZ")
                        {
                            this.AlignZ = DotCAD.Math.StringConvert.ToEnum<FamilyManufacturerMappingPartsItem.AlignmentZ>(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "AlignmentX")
                        {
                            this.AlignX = DotCAD.Math.StringConvert.ToEnum<FamilyManufacturerMappingPartsItem.AlignmentX>(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "AlignmentY")
                        {
                            this.AlignY = DotCAD.Math.StringConvert.ToEnum<FamilyManufacturerMappingPartsItem.AlignmentY>(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "AngleZ")
                        {
                            this.AngleZ = DotCAD.Math.StringConvert.ToDouble(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "AngleX")
                        {
                            this.AngleX = DotCAD.Math.StringConvert.ToDouble(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "AngleY")
                        {
                            this.AngleY = DotCAD.Math.StringConvert.ToDouble(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "OffsetZ")
                        {
                            this.OffsetZ = DotCAD.Math.StringConvert.ToDouble(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "OffsetX")
                        {
                            this.OffsetX = DotCAD.Math.StringConvert.ToDouble(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "OffsetY")
                        {
                            this.OffsetY = DotCAD.Math.StringConvert.ToDouble(xmlPlacementElement.InnerText);
                        }
                        else if (xmlPlacementElement.Name == "Reverse")
                        {
                            this.Reverse = DotCAD.Math.StringConvert.ToBoolean(xmlPlacementElement.InnerText);
                        }
                    }
                }
                else
                {
                    // A parameter child needs both a non-empty Name attribute and non-empty text;
                    // otherwise it is skipped without making the method return false.
                    string name = xmlElementChild.GetAttribute("Name");
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }
                    string value = xmlElementChild.InnerText;
                    if (string.IsNullOrEmpty(value))
                    {
                        continue;
                    }
                    ImportMappingPartsItemParameter parameter = new ImportMappingPartsItemParameter();
                    parameter.Name = name;
                    parameter.Value = value;

                    // A child with a Name and text but any element name other than these two is
                    // built and then discarded.
                    if (xmlElementChild.Name == "InstanceParameter")
                    {
                        this.instanceParameters.Add(parameter);
                    }
                    else if (xmlElementChild.Name == "TypeParameter")
                    {
                        this.typeParameters.Add(parameter);
                    }
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Only the category is set; FamilyName and TypeName stay null until ReadXML or direct
        /// assignment fills them.
        /// </summary>
        public static FamilyManufacturerMappingPartsItem Create(RebroLinkBimRvCore.RevitEnum.BuiltInCategory category)
        {
            FamilyManufacturerMappingPartsItem itemNew = new FamilyManufacturerMappingPartsItem();
            itemNew.FamilyCategory = category;
            return itemNew;
        }

        /// <summary>
        /// Members run from None (0) through Left (1) to Center (6) and on to Right (11), so the
        /// steps between the two edges are mirror images of each other around Center.
        /// </summary>
        public enum AlignmentX
        {
            None,
            Left,
            Left10,
            Left20,
            Left30,
            Left40,
            Center,
            Right40,
            Right30,
            Right20,
            Right10,
            Right
        }

        /// <summary>
        /// Same layout as AlignmentX: None is 0, Bottom is 1, Center is 6 and Top is 11.
        /// </summary>
        public enum AlignmentY
        {
            None,
            Bottom,
            Bottom10,
            Bottom20,
            Bottom30,
            Bottom40,
            Center,
            Top40,
            Top30,
            Top20,
            Top10,
            Top
        }

        /// <summary>
        /// Same layout again: None is 0, Lower is 1, Center is 6 and Upper is 11.
        /// </summary>
        public enum AlignmentZ
        {
            None,
            Lower,
            Lower10,
            Lower20,
            Lower30,
            Lower40,
            Center,
            Upper40,
            Upper30,
            Upper20,
            Upper10,
            Upper
        }
    }
}
