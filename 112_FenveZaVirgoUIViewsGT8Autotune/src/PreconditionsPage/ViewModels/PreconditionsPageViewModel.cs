using System.Collections.Generic;
using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.Autotune.DriveStatus;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Pages.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.Preconditions;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.ViewModels
{
    /// <summary>
    /// The wizard's second page: the drive's state before the test. A tripped drive (with the trip and how to
    /// clear it) or an unmet precondition (an elevator's brake) keeps the wizard from going on to the run.
    /// </summary>
    internal class PreconditionsPageViewModel : ToolPageViewModel
    {
        private readonly TripStatusManager _tripStatusManager;
        private readonly List<Precondition> _preconditions;

        public PreconditionsPageViewModel()
        {
            _tripStatusManager = new TripStatusManager();
            _tripStatusManager.IsTrippedChanged += (sender, e) => RaisePropertyChanged(() => IsDriveTripped);
            _preconditions = new List<Precondition>();
            TripManager = new TripManagerViewModel(_tripStatusManager);
        }

        public TripManagerViewModel TripManager { get; private set; }

        public BrakePrecondition BrakePrecondition { get; private set; }

        public IEnumerable<Precondition> Preconditions
        {
            get { return _preconditions; }
        }

        /// <summary>
        /// The drive's status as the drive family's configuration gives it (healthy, active, at zero speed, under
        /// voltage, the last trip; an elevator's brake and motor contactor outputs).
        /// </summary>
        public IEnumerable<IToolParameter> DriveStatusParameters { get; private set; }

        public bool IsDriveTripped
        {
            get { return _tripStatusManager.IsTripped; }
        }

        internal override bool CanGoForward
        {
            get { return !IsDriveTripped && !_preconditions.Any(p => p.HasError); }
        }

        internal override void Initialise(MainViewModel mainViewModel)
        {
            _tripStatusManager.Initialise(mainViewModel.ParameterFactory);
            TripManager.Initialise(mainViewModel);

            BrakePrecondition = new BrakePrecondition(mainViewModel.Config);
            _preconditions.Add(BrakePrecondition);
            foreach (var precondition in _preconditions)
            {
                precondition.Initialise(mainViewModel);
            }

            var config = mainViewModel.Config;
            DriveStatusParameters = new[]
            {
                config.DriveHealthyParameter(mainViewModel), config.DriveActiveParameter(mainViewModel), config.ZeroSpeedParameter(mainViewModel),
                config.UnderVoltageActiveParameter(mainViewModel), config.TripErrorParameter(mainViewModel),
                config.BrakeControlParameter(mainViewModel), config.MotorContactorParameter(mainViewModel)
            }.Where(p => p != null).ToList();
        }

        public override void ActivatePage()
        {
            foreach (var precondition in _preconditions)
            {
                precondition.ActivatePage();
                precondition.ManageEventHandlers(true);
            }
        }

        public override void DeactivatePage()
        {
            foreach (var precondition in _preconditions)
            {
                precondition.ManageEventHandlers(false);
            }
        }
    }
}
