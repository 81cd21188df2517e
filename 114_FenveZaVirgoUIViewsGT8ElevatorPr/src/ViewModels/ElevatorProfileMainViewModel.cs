using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Drive;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Ramps;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.SelectableParameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Sizing;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewModels
{
    /// <summary>
    /// The elevator's travel profile: the movements from start to floor (the start optimiser's and the creep's
    /// only when the drive uses them), the ramps between their speeds with their time and distance, the profiles
    /// V1 to V10 the operating and creep speeds are chosen from, and the deceleration distances estimated from
    /// the movements beside those the drive calculates. Edits reach the drive on commit.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.ElevatorProfile")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ElevatorProfileMainViewModel : CachedMainViewModel
    {
        public ElevatorProfileMainViewModel()
        {
            ControlModeManager = new ControlModeManagerViewModel();
            StartOptimiser = new StartOptimiserViewModel();
            OnlineStateManager = new OnlineStateManager();
        }

        public ControlModeManagerViewModel ControlModeManager { get; private set; }

        public StartOptimiserViewModel StartOptimiser { get; private set; }

        public OnlineStateManager OnlineStateManager { get; private set; }

        public MovementManager MovementManager { get; private set; }

        public RampManager RampManager { get; private set; }

        public IEnumerable<Profile> Profiles { get; private set; }

        /// <summary>
        /// The estimated deceleration distances: of the ramp down from the operating speed and of the creep's.
        /// </summary>
        public IEnumerable<RampSizer> RampSizers { get; private set; }

        public IEnumerable<ParameterEditorViewModel> ParameterEditors { get; private set; }

        /// <summary>
        /// The speed curve in fractions of the graph.
        /// </summary>
        public PathGeometry ProfileGeometry { get; private set; }

        protected override void InitialiseMain()
        {
            var parameterFactory = new ParameterFactory(this);
            OnlineStateManager.Initialise(ViewDevice);
            ControlModeManager.Initialise(parameterFactory);
            StartOptimiser.Initialise(parameterFactory);

            var profiles = new ProfileFactory().CreateProfiles(parameterFactory).ToArray();
            Profiles = profiles;
            var selectableParameterFactory = new SelectableParameterFactory(profiles, parameterFactory, OnlineStateManager);

            MovementManager = new MovementManager(ControlModeManager, StartOptimiser);
            MovementManager.Initialise(parameterFactory, selectableParameterFactory);
            RampManager = new RampManager();
            RampManager.Initialise(MovementManager.Movements.ToArray());

            var mainDecel = RampManager.Ramps.Single(r => r.RampType == RampType.MainDecel);
            var creepDecel = RampManager.Ramps.Single(r => r.RampType == RampType.CreepDecel);
            var mainDecelSizer = new RampSizer(mainDecel, SR.EstimatedDecelerationDistance);
            var creepDecelSizer = new RampSizer(creepDecel, SR.EstimatedCreepDecelerationDistance);
            RampSizers = new[] { mainDecelSizer, creepDecelSizer };
            ParameterEditors = new object[]
            {
                ControlModeManager.ControlModeParameter, StartOptimiser.EnableParameter,
                selectableParameterFactory.CreateSelectableParameter(RampType.MainDecel), mainDecelSizer,
                selectableParameterFactory.CreateSelectableParameter(RampType.CreepDecel), creepDecelSizer
            }.Select(editable => new ParameterEditorViewModel(editable)).ToList();

            // A changed value changes the ramps' speeds, times and distances; a changed mode or optimiser the
            // movements the profile has.
            foreach (var movement in MovementManager.Movements)
            {
                movement.Resized += (sender, e) => RampManager.Redraw();
            }

            ControlModeManager.ControlModeChanged += (sender, e) => Redraw();
            StartOptimiser.IsEnabledChanged += (sender, e) => Redraw();
            Redraw();
        }

        private void Redraw()
        {
            ProfileGeometry = MovementManager.Redraw();
            RampManager.Redraw();
            RaisePropertyChanged(() => ProfileGeometry);
        }
    }
}
