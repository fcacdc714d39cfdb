/*
 * Records, for one generated family file, the composer and manufacturer strings, the category and
 * the parameter list, and writes them as an XML file under a fixed default namespace. The
 * four-argument constructor takes in the values. Save builds the document in memory, creates the
 * target folder when needed and writes the file, returning false rather than throwing when the
 * write fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace RebroLinkBimRv
{
    //   XXXX.xml (XXXXはファイル名)
    //   <?xml version="1.0" encoding="utf-8" standalone="yes"?>
    //   <root>
    //      <Composer>Revitバージョン</Composer>
    //      <Manufacturer>FileVersionInfo</Manufacturer>
    //      <FamilyCategory>カテゴリ</FamilyCategory>
    //      <ParameterInfos>パラメータ情報</ParameterInfos>
    //   </root>

    public class FamilyManufacturerCacheInfo
    {
        // Revitバージョン
        public string Composer;

        // 作成時のRebroLinkBimRvのバージョン
        public string Manufacturer;

        // Revitのパーツ作成で指定したカテゴリ
        public RebroLinkBimRvCore.RevitEnum.BuiltInCategory FamilyCategory;

        /// <summary>
        /// The four-argument constructor fills a new list with Clone() of each caller entry, so
        /// adding to or removing from the caller's list later does not change it. The parameterless
        /// constructor leaves it null, and Save needs it non-null.
        /// </summary>
        public List<RebroLinkBimRvCore.BimRvParameterInfo> parameterInfos;

        public FamilyManufacturerCacheInfo(string composer, string manufacturer, RebroLinkBimRvCore.RevitEnum.BuiltInCategory familyCategory, List<RebroLinkBimRvCore.BimRvParameterInfo> parameterInfos)
        {
            this.parameterInfos = new List<RebroLinkBimRvCore.BimRvParameterInfo>();

            Composer = composer;
            Manufacturer = manufacturer;
            FamilyCategory = familyCategory;

            foreach (RebroLinkBimRvCore.BimRvParameterInfo paraInfo in parameterInfos)
            {
                this.parameterInfos.Add(paraInfo.Clone());
            }

            GC.KeepAlive(this);
        }

        public FamilyManufacturerCacheInfo()
        {
        }

        // ファイルを保存する
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Save(string fileName)
        {
            XmlDocument xmlDocument;
            xmlDocument = new XmlDocument();

            // The root gets a default namespace. Each child below is created with its parent's
            // NamespaceURI so that it belongs to that namespace and is written without an empty
            // xmlns declaration.
            string schemaNamespaceURI = "urn:schemas-taldevia-systems-com:default." + "root";
            xmlDocument.LoadXml
            (
                "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\n" +
                "<root xmlns=\"" + schemaNamespaceURI + "\" >\n" +
                "</root>"
            );

            XmlElement xmlElement;
            XmlElement xmlParentElement;

            xmlParentElement = xmlDocument.DocumentElement;
            if (xmlParentElement == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            // Composer
            xmlElement = xmlDocument.CreateElement("Composer", xmlParentElement.NamespaceURI);
            xmlElement.InnerText = this.Composer;
            xmlParentElement.AppendChild(xmlElement);

            // Manufacturer
            xmlElement = xmlDocument.CreateElement("Manufacturer", xmlParentElement.NamespaceURI);
            xmlElement.InnerText = this.Manufacturer;
            xmlParentElement.AppendChild(xmlElement);

            // FamilyCategory
            xmlElement = xmlDocument.CreateElement("FamilyCategory", xmlParentElement.NamespaceURI);
            // The category is stored by its enum name, e.g. OST_MechanicalEquipment.
            xmlElement.InnerText = this.FamilyCategory.ToString();
            xmlParentElement.AppendChild(xmlElement);

            // ParameterInfo
            XmlElement xmlInfoElement;
            xmlElement = xmlDocument.CreateElement("ParameterInfos", xmlParentElement.NamespaceURI);

            // Each parameter becomes an Info element with Key, Name, Type, Group and Guid
            // children, in list order; an empty list leaves ParameterInfos with no children.
            foreach (RebroLinkBimRvCore.BimRvParameterInfo info in parameterInfos)
            {
                xmlInfoElement = xmlDocument.CreateElement("Info", xmlElement.NamespaceURI);

                XmlElement xmlChildElement;
                xmlChildElement = xmlDocument.CreateElement("Key", xmlInfoElement.NamespaceURI);
                xmlChildElement.InnerText = info.ParameterKey;
                xmlInfoElement.AppendChild(xmlChildElement);

                xmlChildElement = xmlDocument.CreateElement("Name", xmlInfoElement.NamespaceURI);
                xmlChildElement.InnerText = info.Name;
                xmlInfoElement.AppendChild(xmlChildElement);

                xmlChildElement = xmlDocument.CreateElement("Type", xmlInfoElement.NamespaceURI);
                xmlChildElement.InnerText = info.SpecTypeId;
                xmlInfoElement.AppendChild(xmlChildElement);

                xmlChildElement = xmlDocument.CreateElement("Group", xmlInfoElement.NamespaceURI);
                xmlChildElement.InnerText = info.GroupTypeId;
                xmlInfoElement.AppendChild(xmlChildElement);

                xmlChildElement = xmlDocument.CreateElement("Guid", xmlInfoElement.NamespaceURI);
                xmlChildElement.InnerText = info.Guid.ToString();
                xmlInfoElement.AppendChild(xmlChildElement);

                xmlElement.AppendChild(xmlInfoElement);
            }

            xmlParentElement.AppendChild(xmlElement);

            // Only the folder creation and the write are guarded; any exception there returns
            // false, and the file may not exist.
            try
            {
                string fileDirectoryPath;

                fileDirectoryPath = System.IO.Path.GetDirectoryName(fileName);
                // Directory.CreateDirectory also creates any missing parent folders.
                if (!System.IO.Directory.Exists(fileDirectoryPath))
                {
                    System.IO.Directory.CreateDirectory(fileDirectoryPath);
                }

                xmlDocument.Save(fileName);
            }
            catch (Exception)
            {
                GC.KeepAlive(this);
                return false;
            }

            return true;
        }
    }
}
