/*
 * Builds the current loop gain for one profile part by looking up three drive parameters through
 * the shared ParameterFactory: proportional gain, integral gain and filter. The constructor stores
 * only the part and caption. All three parameters stay null until Initialise runs, so it must be
 * called before anything reads them.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Gains
{
    public class CurrentLoopGain : LoopGain
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Fields

        #region Constructors

        internal CurrentLoopGain(ProfilePart profilePart, string caption) :
            base(profilePart, caption)
        {
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Filter parameter, set only in Initialise and null before that call.
        /// </summary>
        public ICachedToolParameter FilterParameter { get; private set; }

        #endregion Properties

        #region Overrides

        internal override void Initialise(ParameterFactory parameterFactory)
        {
            Logger.Info("Initialising {0} current loop gains", ProfilePart);
            string kpParameterName = string.Format("Ex00{0}CurrentLoopKp", ProfilePart);
            ProportionalGainParameter = parameterFactory.CreateParameter(kpParameterName);

            string kiParameterName = string.Format("Ex00{0}CurrentLoopKi", ProfilePart);
            IntegralGainParameter = parameterFactory.CreateParameter(kiParameterName);

            // The Run part uses one fixed parameter name. Every other part gets a built name:
            // Ex00, then the part name, then CurrentLoopFilter.
            string filterParameterName = (ProfilePart == ProfilePart.Run) ? "CurrentRefFilter2Tc" : 
                string.Format("Ex00{0}CurrentLoopFilter", ProfilePart);
            FilterParameter = parameterFactory.CreateParameter(filterParameterName);
            Logger.Info("Initialised {0} current loop gains", ProfilePart);

        }

        #endregion Overrides
    }
}
