/*
 * Describes a parameter by key, name, type, group and GUID. Equality compares all five fields, and
 * values can be copied into an existing instance or a new one.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using System;
    using System.Runtime.InteropServices;

    public partial class BimRvParameterInfo
    {
        public string ParameterKey;
        public string Name;
        public RevitEnum.ParameterType Type;
        public RevitEnum.BuiltInParameterGroup Group;
        public Guid Guid;

        public BimRvParameterInfo(string parameterKey, string name, RevitEnum.ParameterType type, RevitEnum.BuiltInParameterGroup group, Guid guid)
        {
            this.ParameterKey = parameterKey;
            this.Name = name;
            this.Type = type;
            this.Group = group;
            this.Guid = guid;
        }

        public BimRvParameterInfo()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object @object)
        {
            // A null argument or an object of another type makes the result false.
            BimRvParameterInfo info = @object as BimRvParameterInfo;
            if (info == null)
            {
                return false;
            }
            // Strings are compared with ordinal rules, so names that differ only in case are
            // unequal.
            if (this.ParameterKey != info.ParameterKey)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (this.Name != info.Name)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (this.Type != info.Type)
            {
                return false;
            }
            if (this.Group != info.Group)
            {
                return false;
            }
            if (this.Guid != info.Guid)
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Strings need no deep copy because they are immutable, and Guid is a value type; a null
        /// info throws on the first field read.
        /// </summary>
        public void Copy(BimRvParameterInfo info)
        {
            this.ParameterKey = info.ParameterKey;
            this.Name = info.Name;
            this.Type = info.Type;
            this.Group = info.Group;
            this.Guid = info.Guid;
        }

        /// <summary>
        /// Builds an empty instance and fills it through Copy, so the clone equals the original
        /// under Equals.
        /// </summary>
        public BimRvParameterInfo Clone()
        {
            BimRvParameterInfo info = new BimRvParameterInfo();
            info.Copy(this);
            return info;
        }
    }
}
