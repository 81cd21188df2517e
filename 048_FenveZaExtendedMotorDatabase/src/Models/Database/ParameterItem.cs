using System;
using System.Globalization;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Additional info numeric item with extra parameter properties
    /// </summary>
    [Serializable]
    public class ParameterItem : InfoNumericItem, IParameterItem
    {
        /// <summary>
        /// Logs under this class's own name, separate from the base class logger.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Initializes a new instance of the ParameterItem class.
        /// </summary>
        public ParameterItem() {}

        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        public new static string NodeIdentifier => "Parameter";

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        public PValue PValue
        {
            get
            {
                try
                {
                    // Same parse as InfoNumericItem.Value, but failure yields PValue.Unknown
                    // rather than decimal.MinValue, so the two views of one item disagree on
                    // error.
                    PValue v = new PValue(decimal.Parse(RawValue.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                    if (v.StatusOk)
                        return v;
                    else
                        Log.Error("Failed to read value for " + Name + ": bad PValue Status");
                }
                catch(Exception e)
                {
                    Log.Error("Failed to read value for " + Name + ":" + e.Message);
                }
                return PValue.Unknown;
            }
        }
    }
}
