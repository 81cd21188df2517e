using System;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Class to represent the Additional Info string entry in the extended database
    /// </summary>
    [Serializable]
    public class InfoStringItem : DatabaseEntryItem, IInfoStringItem
    {
        /// <summary>
        /// Initializes a new instance of the InfoStringItem class.
        /// </summary>
        public InfoStringItem() {}

        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        public static string NodeIdentifier => "InfoString";

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value
        {
            // Value and RawValue are the same storage; changing one changes the other.
            get { return RawValue; }
            set { RawValue = value; }
        }

        /// <summary>
        /// Creates a string representation of this object.
        /// </summary>
        /// <returns>a string representation of this object</returns>
        public override string ToString()
        {
            return Name + " : " + Value;
        }
    }
}
