/*
 * Creates three cached parameters for variable gains transitions from the parameter factory by
 * name: a speed threshold, an acceleration transition time and a deceleration transition time.
 */
#region Using

using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters;

using NLog;

#endregion

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ViewModels
{
    public class TransitionViewModel : ViewModelBase
    {
        #region Properties

        #region VariableGainsTransitionSpeedThresholdParameter
        /// <summary>
        /// All three properties are null until Initialise runs, and only Initialise assigns them.
        /// Reading them earlier yields null.
        /// </summary>
        public ICachedToolParameter VariableGainsTransitionSpeedThresholdParameter { get; private set; }
        #endregion VariableGainsTransitionSpeedThresholdParameter
        
        #region VariableGainsAccelTransitionTimeParameter
        public ICachedToolParameter VariableGainsAccelTransitionTimeParameter { get; private set; }
        #endregion VariableGainsAccelTransitionTimeParameter

        #region VariableGainsDecelTransitionTimeParameter
        public ICachedToolParameter VariableGainsDecelTransitionTimeParameter { get; private set; }
        #endregion VariableGainsDecelTransitionTimeParameter

        #endregion Properties

        #region Methods

        internal void Initialise(ParameterFactory parameterFactory)
        {
            Logger.Info("Initialising transition parameters");
            
            // The three parameters are created independently of one another, so their order here
            // carries no dependency. Each name is passed to the factory unchanged.
            VariableGainsTransitionSpeedThresholdParameter = parameterFactory.CreateParameter("Ex00VariableGainsTransitionSpeedThreshold");
            VariableGainsAccelTransitionTimeParameter = parameterFactory.CreateParameter("Ex00VariableGainsAccelTransitionTime");
            VariableGainsDecelTransitionTimeParameter = parameterFactory.CreateParameter("Ex00VariableGainsDecelTransitionTime");
            
            Logger.Info("Initialised transition parameters");
        }

        #endregion Methods

        #region Fields
        
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Fields
    }
}
