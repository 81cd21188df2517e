/*
 * Base for address prefixes that rewrite a CommsAddress. Subclasses supply the display text,
 * cloning and conversion, and ToString returns the display text.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Addresses
{
    using System;
    using FenveZa.Connection;

    public abstract class AddressPrefix : ICloneable
    {
        public abstract string DisplayText { get; }

        public abstract object Clone();

        internal abstract CommsAddress ConvertAddress(CommsAddress oldAddress);

        public override string ToString()
        {
            return this.DisplayText;
        }
    }
}
