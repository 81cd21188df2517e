using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters
{
    /// <summary>
    /// Represents a single parameter used in a view or wizard.
    /// There should be no behavior built into this object.
    /// </summary>
    public class TuningParameter : CachedToolParameter
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <param name="data">Reference to all parameters</param>
        public TuningParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
        }

        #endregion Constructors
    }
}
