namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using FenveZa.Parameters;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
    using FenveZa.Virgo.UI.Views.GT8.InputOutput.Terminals;
    using FenveZa.Virgo.UI.Views.GT8.InputOutput.ViewInfo;

    using NLog;

    /// <summary>Defines the main view model for 'Input/Output' screen.</summary>
    [ExportDriveView(InputOutputViewInfo.InputOutputViewId)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InputOutputMainViewModel : CachedMainViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private Terminal _selectedTerminal;

        private bool _isDriveOnline;

        /// <summary>
        /// Holds every built terminal, hidden ones included, ordered by SortSequence. It stays null
        /// until InitialiseMain runs.
        /// </summary>
        private IEnumerable<Terminal> _terminals;

        /// <summary>Gets collection of visible terminals.</summary>
        public IEnumerable<Terminal> Terminals
        {
            get
            {
                // The filter runs on every read, so a terminal hidden or shown by a mode change
                // appears or disappears without rebuilding the list.
                return _terminals.Where(t => t.IsVisible);
            }
        }

        /// <summary>Gets or sets selected terminal.</summary>
        public Terminal SelectedTerminal
        {
            get
            {
                return _selectedTerminal;
            }

            set
            {
                if (_selectedTerminal != value)
                {
                    Logger.Trace("Changing selected terminal from '{0}' to '{1}'", _selectedTerminal, value);

                    _selectedTerminal = value;
                    RaisePropertyChanged(() => SelectedTerminal);
                }
            }
        }

        /// <summary>Gets a value indicating whether drive device is online or not.</summary>
        public bool IsDriveOnline
        {
            get
            {
                return _isDriveOnline;
            }

            private set
            {
                if (_isDriveOnline != value)
                {
                    Logger.Debug("Changing IsDriveOnline from {0} to {1}", _isDriveOnline, value);
                    _isDriveOnline = value;

                    // Every terminal, hidden ones included, gets the new state.
                    foreach (Terminal terminal in _terminals)
                    {
                        terminal.IsDriveOnline = value;
                    }

                    RaisePropertyChanged(() => IsDriveOnline);
                }
            }
        }

        /// <summary>Responds to a mode change on the viewDevice.</summary>
        /// <param name="newMode">Device mode.</param>
        public override void OnModeChange(IEnum newMode)
        {
            Logger.Info("Changing mode from {0} to {1}", ViewDevice.Mode, newMode);

            base.OnModeChange(newMode);

            // Refresh our own visibilty on mode change
            RefreshParameterValidity();

            // A mode change can hide the selected terminal, so the selection moves to the first
            // terminal still visible, or to null when none is visible.
            if (SelectedTerminal != null && !SelectedTerminal.IsVisible)
            {
                SelectedTerminal = Terminals.FirstOrDefault();
            }

            // Terminals is computed on read, so its bindings only refresh when all properties are
            // raised.
            RaiseAllPropertiesChanged();
        }

        protected override void InitialiseMain()
        {
            var builder = new TerminalsBuilder(this);
            builder.Build();
            // The ordered result is copied once, so later reads don't rerun the builder's sort.
            _terminals = builder.Terminals.ToArray();

            // With no visible terminal the selection stays null.
            if (Terminals.Any())
            {
                SelectedTerminal = Terminals.First();
            }
        }

        protected override void OnViewData_RequestValuesComplete()
        {
            base.OnViewData_RequestValuesComplete();

            // The online state is read once parameter values have loaded. After that the event
            // keeps it current.
            UpdateIsDriveOnline();

            ViewDevice.OnlineStateChanged += OnViewData_OnlineStateChanged;
        }

        private void OnViewData_OnlineStateChanged(object sender, FenveZa.Common.Devices.OnlineState state)
        {
            UpdateIsDriveOnline();
        }

        private void UpdateIsDriveOnline()
        {
            // A missing ViewDevice counts as offline.
            IsDriveOnline = ViewDevice != null && ViewDevice.OnlineState == FenveZa.Common.Devices.OnlineState.Online;
        }
    }
}
