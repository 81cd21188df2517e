using System;
using System.Collections.ObjectModel;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums
{
    /// <summary>
    /// Represents a collection of <see cref="EnumMember{TEnum}"/>.
    /// </summary>
    /// <typeparam name="TEnum">Type of the parent enum</typeparam>
    public class EnumMemberCollection<TEnum> : ObservableCollection<EnumMember<TEnum>> where TEnum : struct, IConvertible, IComparable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumMemberCollection{TEnum}"/> class.
        /// </summary>
        internal EnumMemberCollection()
        {
            // We cannot use compiled Search conditions with
            // an enum, it must be generic. Therefore must ensure that
            // TEnum is actually an enum.
            EnumTypeManager.ValidateEnumType<TEnum>();
        }
    }
}
