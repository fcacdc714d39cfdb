using System;
using System.Collections.Generic;
using System.Runtime;

using RebroLinkBimRvCore.RevitEnum;

namespace RebroLinkBimRvCore
{
    public partial class BimRvBmProjectDatabase : BimRvBmDatabase
    {
        // BimRvBmProjectDatabase のデフォルトコンストラクタ
        public BimRvBmProjectDatabase() { }

        /// <summary>
        /// プロジェクトパラメータを作成します（GUID 指定しない場合）。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="parameterType"></param>
        /// <param name="parameterGroup"></param>
        /// <param name="categories"></param>
        /// <param name="isReadOnly"></param>
        /// <param name="parameterId">【出力】成功時は作成したBuiltInParameter の値が入ります。</param>
        /// <returns>成否（成功時はtrue）。</returns>
        public bool CreateProjectParameter(string name, string description, ParameterType parameterType, BuiltInParameterGroup parameterGroup, List<BuiltInCategory> categories, bool isReadOnly, ref ulong parameterId)
        {
            // Forwards to the GUID-taking overload with System.Guid.Empty. parameterId goes by
            // ref, so whatever the callee writes reaches the caller, and its success flag is
            // returned unchanged.
            return this.CreateProjectParameter(name, description, parameterType, parameterGroup, categories, isReadOnly, System.Guid.Empty, ref parameterId);
        }
    }

}
