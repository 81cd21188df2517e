/*
 * Builds the speed loop gain for one profile part by looking up its proportional and integral gain
 * parameters through the ParameterFactory when Initialise is called. It has no filter parameter,
 * and unlike the current loop gain its constructor is public.
 */
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Gains
{
    public class SpeedLoopGain : LoopGain
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Fields

        #region Constructors

        public SpeedLoopGain(ProfilePart profilePart, string caption) :
            base(profilePart, caption)
        {
        }

        #endregion Constructors

        #region Overrides

        internal override void Initialise(ParameterFactory parameterFactory)
        {
            Logger.Info("Initialising {0} speed loop gains", ProfilePart);
            // Run maps to the fixed names SpeedCtlKp2 and SpeedCtlKi2. Any other part gets Ex00,
            // then its name, then SpeedLoopKp or SpeedLoopKi.
            string kpParameterName = ProfilePart == ProfilePart.Run ? "SpeedCtlKp2" :
                string.Format("Ex00{0}SpeedLoopKp", ProfilePart);

            ProportionalGainParameter = parameterFactory.CreateParameter(kpParameterName);

            string kiParameterName = ProfilePart == ProfilePart.Run ?
                "SpeedCtlKi2" : string.Format("Ex00{0}SpeedLoopKi", ProfilePart);
            IntegralGainParameter = parameterFactory.CreateParameter(kiParameterName);
            Logger.Info("Initialised {0} speed loop gains", ProfilePart);
        }

        #endregion Overrides
    }
}
