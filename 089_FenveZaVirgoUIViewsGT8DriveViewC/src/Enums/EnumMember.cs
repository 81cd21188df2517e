using System;
// ReSharper disable RedundantTypeArgumentsOfMethod

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums
{
    /// <summary>
    /// Represents an immutable enum member type.
    /// </summary>
    /// <typeparam name="TEnum">Type of the parent enum</typeparam>
    public class EnumMember<TEnum> where TEnum : struct, IConvertible, IComparable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumMember{TEnum}" /> class.
        /// </summary>
        /// <param name="enumValue">The enum value.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        internal EnumMember(TEnum enumValue, string displayName, bool isVisible)
        {
            // The values are fixed at construction; the private setters are never used elsewhere
            // in this class.
            this.Value = enumValue;
            this.DisplayName = displayName;
            this.IsVisible = isVisible;
        }

        /// <summary>
        ///  Gets the enum value.
        /// </summary>
        public TEnum Value { get; private set; }

        /// <summary>
        /// Gets the display name of the enum value. If none was given by an attribute, this is simply return of the enum values string representation.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is visible or not.
        /// </summary>
        internal bool IsVisible { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Example: a value 2 named Fast with display name "Fast mode" gives "2=Fast (Fast
            // mode)". Convert.ToInt32 throws if the underlying value does not fit in an int.
            return string.Format("{0}={1} ({2})", Convert.ToInt32(this.Value), this.Value, this.DisplayName);
        }
    }
}
