using System;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums
{
    /// <summary>
    /// Represents an attribute which marks an enumeration member as hidden.
    /// This means that the generics <see cref="EnumMemberFactory{TEnum}"/>
    /// will not create an enum member object for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumMemberHiddenAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumMemberHiddenAttribute"/> class.
        /// </summary>
        public EnumMemberHiddenAttribute()
        {
        }
    }
}
