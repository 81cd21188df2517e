/*
 * Gathers the load cell compensation parameters and a terminal picker that chooses which of three
 * analogue inputs feeds the compensation input. The picker is built in the constructor but has no
 * terminals until Initialise runs. Initialise first creates the four parameters and then hands the
 * factory and terminals builder on to the picker.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels
{
    public class LoadCellViewModel : Common.Utils.MVVM.ViewModels.ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal LoadCellViewModel()
        {
            string[] pointerParameterNames = { "AnalogueInput1Destination", "AnalogueInput2Destination", "AnalogueInput3Destination" };
            // The picker's target is named Ex00LoadCellCompensationInput, the same name later used
            // to create CompensationInputParameter.
            TerminalSelection = new TerminalSelectionViewModel( pointerParameterNames, "Ex00LoadCellCompensationInput" );
        }

        public ICachedToolParameter CompensationEnableParameter { get; private set; }

        public ICachedToolParameter CompensationInputParameter { get; private set; }

        public ICachedToolParameter CompensationFilterTimeConstantParameter { get; private set; }

        public ICachedToolParameter CompensationTorqueParameter { get; private set; }

        public TerminalSelectionViewModel TerminalSelection { get; private set; }

        internal void Initialise( ParameterFactory parameterFactory, TerminalsBuilder terminalsBuilder )
        {
            Logger.Info( "Initialising load cell" );
            CompensationEnableParameter = parameterFactory.CreateParameter( "TorqueOffsetSelect" );
            CompensationInputParameter = parameterFactory.CreateParameter( "Ex00LoadCellCompensationInput" );
            CompensationFilterTimeConstantParameter = parameterFactory.CreateParameter( "Ex00LoadCellCompFilterTc" );
            CompensationTorqueParameter = parameterFactory.CreateParameter( "TorqueOffset" );

            // This runs after the parameters exist. The picker sets the shared builder's pointer
            // names and target value before building, so it replaces whatever configuration the
            // builder held.
            TerminalSelection.Initialise( parameterFactory, terminalsBuilder );

            Logger.Info( "Initialised load cell" );
        }
    }
}
