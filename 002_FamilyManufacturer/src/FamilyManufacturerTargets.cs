/*
 * Reads a list of target parts GUID strings from an XML file and answers whether a given GUID is
 * in it. Load keeps the PartsGuid attribute of each direct child element of the root named Family,
 * and Contains tests by exact string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace RebroLinkBimRv
{
    // 生成対象族の設定情報を取得する

    //   設定ファイル情報フォーマット
    //   <?xml version="1.0" encoding="utf-8" standalone="yes"?>
    //   <root>
    //     <Family PartsGuid="部品の{}付きのGUID"/>
    //     <Family PartsGuid="部品の{}付きのGUID"/>
    //     <Family PartsGuid="部品の{}付きのGUID"/>
    //   </root>

    public class FamilyManufacturerTargets
    {
        // 対象となる部品のGUIDリスト。　Hashセットになっているので、順序は未定
        private HashSet<string> targetPartsGuids;

        // コンストラクタ
        public FamilyManufacturerTargets()
        {
            targetPartsGuids = new HashSet<string>();
        }

        // ファミリ生成対象情報取得設定ファイルを読み込む
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Load(string fileName)
        {
            XmlDocument xmlDocument; xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.Load(fileName);

                XmlElement xmlParentElement; xmlParentElement = xmlDocument.DocumentElement;
                if (xmlParentElement == null) return false;
                foreach (XmlNode xmlChildNode in xmlParentElement.ChildNodes)
                {
                    XmlElement xmlChildElement;
                    xmlChildElement = xmlChildNode as XmlElement;
                    if (xmlChildElement == null) continue;
                    if (xmlChildElement.Name != "Family") continue;

                    string partsGuid;
                    partsGuid = xmlChildElement.GetAttribute("PartsGuid");

                    // GetAttribute gives an empty string when the attribute is missing, repeated
                    // GUIDs collapse in the set, and repeated Load calls add to the same set.
                    targetPartsGuids.Add(partsGuid);
                }
            }
            catch (Exception)
            {
                // Any read or parse error returns false.
                return false;
            }
            GC.KeepAlive(this);
            return true;
        }

        // 対象に含まれるか
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(string partsGuid)
        {
            // The default string comparer is case-sensitive, so upper- and lower-case spellings of
            // one GUID count as different entries.
            bool isContains = targetPartsGuids.Contains(partsGuid);
            GC.KeepAlive(this);
            return isContains;

        }
    }
}
