#region Using Directives

using System;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;

#endregion

// ReSharper disable once CheckNamespace
namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    /// <summary>
    /// Wraps a Broadcast Header (BC) structure.
    /// </summary>
    public class BchWrapper : StructWrapper<BchBlock>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        internal BchWrapper() { }

        /// <summary>
        /// No length check is made; the bytes must match the size of the header structure.
        /// </summary>
        public BchWrapper(byte[] bytes) : base(bytes) { }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        public UInt64 Timestamp
        {
            // Reads the timestamp from the CRC field inside the header content.
            get { return Content.CrcField.Timestamp; }
        }
    }
}
