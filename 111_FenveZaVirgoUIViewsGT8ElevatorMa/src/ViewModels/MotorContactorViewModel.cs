/*
 * View model for the motor contactor. The constructor sets up the terminal selection, while
 * Initialise fetches the control output and measured delay parameters from the factory and hands
 * the factory and the builder on to that selection. Both parameter properties are null until
 * Initialise has run.
 */
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels
{
    /// <summary>
    /// Contactor that controls the motor
    /// </summary>
    public class MotorContactorViewModel : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        //---------------------------------------------------------------------
        /// <summary>
        /// Create view model 
        /// </summary>
        internal MotorContactorViewModel()
        {
            // These are the four DIO source/destination parameters offered as choices for the
            // contactor output.
            var outputTerminalParameters = new []
            {
                "Dio01SourceDestination",
                "Dio02SourceDestination",
                "Dio03SourceDestination",
                "Dio08SourceDestination",
            };

            // The selection exists from construction onward, so bindings can reach it before
            // Initialise, but it gets its factory and builder only when Initialise is called.
            TerminalSelection = new TerminalSelectionViewModel(outputTerminalParameters, "Ex00MotorContactorControlOutput");
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Control output parameter (button)
        /// </summary>
        public ICachedToolParameter ControlOutputParameter { get; private set; }

        //---------------------------------------------------------------------
        /// <summary>
        /// Measured delay parameter  
        /// </summary>
        public ICachedToolParameter MeasuredDelayParameter { get; private set; }

        //---------------------------------------------------------------------
        /// <summary>
        /// View model for EnableTerminal selection
        /// </summary>
        public TerminalSelectionViewModel TerminalSelection { get; private set; }

        //---------------------------------------------------------------------
        /// <summary>
        /// Initialise using specified parameter factory
        /// </summary>
        /// <param name="parameterFactory"></param>
        /// <param name="terminalsBuilder"></param>
        internal void Initialise(ParameterFactory parameterFactory,
            TerminalsBuilder terminalsBuilder)
        {
            Logger.Info("Initialising motor contactor");

            // The setters are private, so these two properties are assigned only here.
            ControlOutputParameter = parameterFactory.CreateParameter("Ex00MotorContactorControlOutput");
            MeasuredDelayParameter = parameterFactory.CreateParameter("Ex00MotorContactorMeasuredDelay");

            // The same factory and builder are passed on, so the selection's parameters come from
            // the same source as this view model's.
            TerminalSelection.Initialise(parameterFactory, terminalsBuilder);
            
            Logger.Info("Initialised motor contactor");
        }
    }

}
