using System.Linq.Expressions;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.Autotune.DriveStatus;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.ViewModels
{
    /// <summary>
    /// Represents the data for the trip manager panel
    /// </summary>
    internal class TripManagerViewModel : ViewModelBase
    {
        private readonly TripStatusManager _tripStatusManager;
        /// <summary>
        /// The panel starts hidden. It becomes visible only after the trip status manager reports a
        /// change to tripped.
        /// </summary>
        private bool _isVisible;
        private IToolParameter _trip0Parameter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TripManagerViewModel" /> class
        /// </summary>
        /// <param name="tripStatusManager">the trip status manager object</param>
        public TripManagerViewModel(TripStatusManager tripStatusManager)
        {
            _tripStatusManager = tripStatusManager;
            
            // The message starts empty and is filled only when the Trip0 parameter value changes.
            CurrentTripIconMessage = new IconMessageViewModel(DriveViewCommon.IconMessages.Options.IconType.Warning);
            ClearTripInstructionsIconMessage = new IconMessageViewModel(DriveViewCommon.IconMessages.Options.IconType.Information, DriveTrip.ResetTripInstructions);
        }

        /// <summary>
        /// Gets the reset command
        /// </summary>
        public Command ResetCommand { get; private set; }

        /// <summary>
        /// Gets the icon view model which contains the current trip reporting information
        /// </summary>
        public IconMessageViewModel CurrentTripIconMessage { get; private set; }

        /// <summary>
        /// Gets the icon view model which contains the instructions on how to clear the current trip
        /// </summary>
        public IconMessageViewModel ClearTripInstructionsIconMessage { get; private set; }

        /// <summary>
        /// Gets the trip log tool info
        /// </summary>
        public ViewInfoAndCommand TripLogTool { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is visible
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            private set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }

        /// <summary>
        /// Initialises the trip manager from the specified main view model
        /// </summary>
        /// <param name="mainViewModel">the main view model</param>
        internal void Initialise(MainViewModel mainViewModel)
        {
            // The parameter is kept in a field because the change handler reads its value and
            // mnemonic from it, not from the event args.
            _trip0Parameter = mainViewModel.ParameterFactory.CreateConfigParameter("Trip0");
            _trip0Parameter.ParameterValueChanged += OnTrip0Parameter_ParameterValueChanged;

            _tripStatusManager.IsTrippedChanged += OnTripStatusManager_IsTrippedChanged;

            // ResetCommand and TripLogTool are null until Initialise runs. No property change is
            // raised when they are set.
            ResetCommand = mainViewModel.CommandAssigner.ResetCommand;
            TripLogTool = mainViewModel.ToolAssigner.TripLogTool;
        }

        private void OnTrip0Parameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // A Trip0 value of 0 shows the unknown-trip text. Any other value is shown with its
            // number and the parameter's mnemonic caption.
            CurrentTripIconMessage.Message = _trip0Parameter.Value.AsInt == 0
                                          ? DriveTrip.CurrentTripUnknown
                                          : string.Format(DriveTrip.CurrentTripFormatter, _trip0Parameter.Value.AsInt, _trip0Parameter.MnemonicCaption);
        }

        private void OnTripStatusManager_IsTrippedChanged(object sender, BitStatusChangedEventArgs e)
        {
            // Visibility follows the trip state directly, so clearing the trip hides the panel
            // again.
            IsVisible = e.NewStatus;
        }
    }
}
