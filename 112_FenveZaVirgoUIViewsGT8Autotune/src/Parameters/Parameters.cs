using System.Linq;
using NLog;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters
{
    /// <summary>
    /// A parameter that is modifiable in Config mode.
    /// </summary>
    class TunableParameter : LiveToolParameter
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="data"></param>
        public TunableParameter(string parameterName, IParameters data) : base(parameterName, data) { }

        /// <summary>
        /// Original value of this tunable parameter when the drive was read.
        /// </summary>
        public PValue OriginalTunableValue { get; private set; }

        /// <summary>
        /// Is this parameter value different from its original value?
        /// </summary>
        public bool IsDifferent
        {
            get
            {
                // The comparison uses PValue's != operator, so the result depends on how PValue
                // defines equality. Until SaveOriginalTunableValue runs, the original is null and
                // any non-null value counts as different.
                return OriginalTunableValue != this.Value;
            }
        }

        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Saves the original value of the parameter.
        /// </summary>
        internal void SaveOriginalTunableValue()
        {
            Logger.Debug("Saving original value {0} of tunable parameter {1} ({2})", this.Value, this.Identifier, this.Caption);
            // Call this after the drive is read. Each later call replaces the snapshot that
            // IsDifferent and RestoreOriginalTunableValue use.
            OriginalTunableValue = this.Value;
        }

        /// <summary>
        /// Writes the saved snapshot back to Value. If nothing was saved, the original is still
        /// null and null is assigned.
        /// </summary>
        internal void RestoreOriginalTunableValue()
        {
            Logger.Debug("Restoring parameter {0} ({1}) from {2} to its original value {3}", this.Identifier, this.Caption, this.Value, OriginalTunableValue);
            this.Value = OriginalTunableValue;
        }
    }

    /// <summary>
    /// A configuration setting with no saved original and no change tracking.
    /// </summary>
    internal class ConfigParameter : LiveToolParameter
    {
        public ConfigParameter(string parameterName, IParameters data) : base(parameterName, data)
        {
        }
    }
}
