/*
 * Exposes the string ids for the parameter's Type and Group through the same lookup helpers used
 * when family and project parameters are created.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkBimRvCore.RevitEnum;

    public partial class BimRvParameterInfo
    {
        // パラメータの種類の SpecTypeId
        public string SpecTypeId
        {
            get { return ParameterTypeUtils.GetSpecTypeId(this.Type); }
        }

        // パラメータグループの GroupTypeId
        public string GroupTypeId
        {
            get { return BuiltInParameterGroupUtils.GetGroupTypeId(this.Group); }
        }
    }
}
