using System;
using System.Globalization;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Class to represent the Additional Info numerical entry in the extended database. 
    /// </summary>
    [Serializable]
    public class InfoNumericItem : DatabaseEntryItem, IInfoNumericItem
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the InfoNumericItem class.
        /// </summary>
        public InfoNumericItem() {}

        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        public static string NodeIdentifier => "InfoNumeric";

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the numerical value for the item.
        /// </summary>
        public decimal Value
        {
            get
            {
                try
                {
                    // An empty raw value makes the parse throw, so a value cleared to null by the
                    // modifier reads back as decimal.MinValue, not zero.
                    PValue v = new PValue(decimal.Parse(RawValue.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                    if (v.StatusOk)
                        return v.AsDecimal;
                    else
                        Log.Error($"Failed to read value for {Name}: bad PValue Status");
                }
                catch (Exception e)
                {
                    Log.Error($"Failed to read value for {Name}:{e.Message}");
                }
                // decimal.MinValue is the failure marker; callers must test for it, as no
                // exception escapes.
                return decimal.MinValue;
            }

            // Stored in invariant culture so the getter can parse it back on any locale.
            set {  RawValue = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Creates a string representation of this object.
        /// </summary>
        /// <returns>a string representation of this object</returns>
        public override string ToString()
        {
            return $"{Name} : {Value}";
        }
    }
}
