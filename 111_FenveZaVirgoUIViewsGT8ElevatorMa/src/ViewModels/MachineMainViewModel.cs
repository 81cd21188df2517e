/*
 * Top-level view model of the elevator machine view, owning the five section view models. When the
 * base class asks for initialisation, it creates one parameter factory and one terminals builder
 * and passes them to the sections. A drive mode change re-checks parameter validity and then
 * re-announces every property so that bound controls refresh.
 */
using System.ComponentModel.Composition;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels
{
    [PartCreationPolicy( CreationPolicy.NonShared )]
    [ExportDriveView( "Virgo.UI.Views.GT8.ElevatorMachine" )]
    public class MachineMainViewModel : CachedMainViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly SpeedViewModel _speed;
        private readonly MotorContactorViewModel _motorContactor;
        private readonly BrakeControlViewModel _brakeControl;
        private readonly LoadCellViewModel _loadCell;
        private readonly ReverseViewModel _reverse;

        /// <summary>
        /// The sections are created here but hold no parameters until InitialiseMain runs.
        /// </summary>
        public MachineMainViewModel()
        {
            _speed = new SpeedViewModel();
            _motorContactor = new MotorContactorViewModel();
            _brakeControl = new BrakeControlViewModel();
            _loadCell = new LoadCellViewModel();
            _reverse = new ReverseViewModel();
        }

        public SpeedViewModel Speed => _speed;

        public MotorContactorViewModel MotorContactor => _motorContactor;

        public BrakeControlViewModel BrakeControl => _brakeControl;

        public LoadCellViewModel LoadCell => _loadCell;

        public ReverseViewModel Reverse => _reverse;
        
        public override void OnModeChange(IEnum newMode)
        {
            Logger.Debug("Changing drive mode to {0}", newMode);
            base.OnModeChange(newMode);
            // Validity is refreshed before the blanket notification so that bound controls read
            // the updated state.
            RefreshParameterValidity();
            RaiseAllPropertiesChanged();
            Logger.Debug("Changed drive mode to {0}", newMode);
        }

        protected override void InitialiseMain()
        {
            var parameterFactory = new ParameterFactory( this );
            // One builder is shared between sections. The load cell's terminal picker sets its
            // pointer names and target value and rebuilds it, so it does not rely on the
            // configuration an earlier section left behind.
            var terminalsBuilder = new TerminalsBuilder( this, parameterFactory );

            Speed.Initialise(parameterFactory);
            MotorContactor.Initialise( parameterFactory, terminalsBuilder );
            BrakeControl.Initialise(parameterFactory);
            LoadCell.Initialise( parameterFactory, terminalsBuilder );
            Reverse.Initialise( parameterFactory );
        }
    }
}
