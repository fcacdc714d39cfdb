/*
 * Adds project-level parameters, colour materials and levels. Each one calls the inherited
 * AddElement with no geometry and name/value string pairs, returns its status, and leaves the id
 * at 0 on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using RebroLinkBimRvCore.RevitEnum;

namespace RebroLinkBimRvCore
{
    public partial class BimRvBmProjectDatabase
    {
        /// <summary>
        /// プロジェクトパラメータを作成します（GUID 指定）。
        /// </summary>
        /// <param name="categories">パラメータを持つカテゴリ</param>
        /// <param name="parameterId">【出力】成功時は作成したパラメータの要素 ID、失敗時は 0。</param>
        /// <returns>成否（成功時はtrue）。</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateProjectParameter(string name, string description, ParameterType parameterType, BuiltInParameterGroup parameterGroup, List<BuiltInCategory> categories, bool isReadOnly, Guid guid, ref ulong parameterId)
        {
            ExportLogger.WriteLine("BimRvBmProjectDatabase::CreateProjectParameter [" + name + "]");
            ExportLogger.EnterSection();
            // Categories become their integer values joined by spaces, so values 3 and 7 give "3
            // 7" and an empty list gives "". isReadOnly becomes "True" or "False".
            bool isOk = this.AddElement("ProjectParameter", null, ref parameterId, "Name", name, "Description", description,
                "SpecTypeId", ParameterTypeUtils.GetSpecTypeId(parameterType), "GroupTypeId", BuiltInParameterGroupUtils.GetGroupTypeId(parameterGroup),
                "Categories", string.Join(" ", categories.Select(category => (int)category)), "IsReadOnly", isReadOnly.ToString(), "Guid", guid.ToString());
            ExportLogger.LeaveSection();
            return isOk;
        }

        /// <summary>
        /// 色のマテリアルを作成します。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateMatrialElement(uint materialColor, ref ulong materialId)
        {
            ExportLogger.WriteLine("BimRvBmProjectDatabase::CreateMatrialElement [" + materialColor + "]");
            ExportLogger.EnterSection();
            // The colour is written as decimal text of the uint.
            bool isOk = this.AddElement("Material", null, ref materialId, "Color", materialColor.ToString());
            ExportLogger.LeaveSection();
            return isOk;
        }

        /// <summary>
        /// レベルを作成します（高さはミリメートル）。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateLevel(string name, double elevation, ref ulong levelId)
        {
            ExportLogger.WriteLine("BimRvBmProjectDatabase::CreateLevel [" + name + "]");
            ExportLogger.EnterSection();
            // The elevation is converted from millimetres to feet and written in
            // culture-independent XmlConvert text.
            bool isOk = this.AddElement("Level", null, ref levelId, "Name", name, "Elevation", XmlConvert.ToString(elevation * BimRvGeUtils.ToFeetScale));
            ExportLogger.LeaveSection();
            return isOk;
        }
    }
}
