using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Data;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.DigitalInputs;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Parameters;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels
{
    /// <summary>
    /// This key must equal MotorisedPotViewInfo.ViewId. NonShared gives each opened view its own
    /// instance, so no state is shared between views.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.MotorisedPot")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MotorisedPotMainViewModel : CachedMainViewModel
    {
        #region Fields
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        [Import]
        private DeviceResetter _dataCommittalDeviceResetter;
        [Import] 
        private ParameterSelectionWrapper _motorisedPotDestinationParameterWrapper; 
        /// <summary>
        /// Built in the constructor rather than imported. They are not ready until InitialiseMain
        /// calls their Initialise.
        /// </summary>
        private readonly MotorisedPotScalingViewModel _motorisedPotScaling;
        private readonly MotorisedPotSetupViewModel _motorisedPotSetup;
        private bool _isResetWarningVisible;
        private bool _applyChangesWarningVisibility;
        #endregion

        #region Constructors
        public MotorisedPotMainViewModel()
        {
            _motorisedPotSetup = new MotorisedPotSetupViewModel();
            _motorisedPotScaling = new MotorisedPotScalingViewModel();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The MotorisedPotOutput Parameter, as perceived by the user (not the shadow value).
        /// </summary>
        public IToolParameter MotorisedPotOutputParameter { get; private set; }

        /// <summary>
        /// Exposes the parameter wrapper for destination parameter browser dialog content control.
        /// </summary>
        public ParameterSelectionWrapper MotorisedPotDestinationParameterWrapper
        {
            get
            {
                return _motorisedPotDestinationParameterWrapper;
            }
        }

        /// <summary>
        /// Exposes the setup controls used to Enable and Disable the Motorised Pot
        /// functionality and configure the destination parameter.
        /// </summary>
        public MotorisedPotSetupViewModel MotorisedPotSetup
        {
            get { return _motorisedPotSetup; }
        }

        /// <summary>
        /// Exposes the controls used to modify the scaling and offset parameters. 
        /// </summary>
        public MotorisedPotScalingViewModel MotorisedPotScaling
        {
            get { return _motorisedPotScaling; }
        }

        /// <summary>
        /// Determines whether the reset warning (Drive must be powered down
        /// to change reset mode) should be displayed on the view.
        /// </summary>
        public bool IsResetWarningVisible
        {
            get { return _isResetWarningVisible; }
            private set
            {
                _isResetWarningVisible = value;
                RaisePropertyChanged(() => IsResetWarningVisible);
            }
        }

        /// <summary>
        /// Exposes the available pot input view-models.
        /// </summary>
        public IEnumerable<PotInputViewModel> PotInputs { get; private set; }

        /// <summary>
        /// Exposes the available digitial inputs that can be used to
        /// drive the Motorised Pot.
        /// </summary>
        public ICollection<IDigitalInput> DigitalInputs { get; private set; }

        public bool ApplyChangesWarningVisibility
        {
            get
            {
                return _applyChangesWarningVisibility;
            }
            set
            {
                _applyChangesWarningVisibility = value;
                RaisePropertyChanged(() => ApplyChangesWarningVisibility);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Initialises the view model by wiring up the existing parameters and performing additional processing
        /// if necessary to get the Motorised Pot tool initialised and ready to interact with 
        /// the user.
        /// </summary>
        protected override void InitialiseMain()
        {
            // This must run first. DigitalInputs and the device parameters have to exist before
            // the scaling, setup and pot input view models initialise against this instance.
            AddParameters();

            MotorisedPotScaling.Initialise(this);
            MotorisedPotSetup.Initialise(this);

            // Assign before the loop, because each input's Initialise may read PotInputs through
            // this view model.
            PotInputs = CreatePotInputs();
            foreach (var i in PotInputs)
            {
                i.Initialise(this);
                i.SelectedDigitalInputChanged += OnPotInputViewModel_SelectedDigitalInputChanged;

                // Only the reset input drives the power-down warning; the up and down inputs get
                // no value handler.
                var resetInput = i as PotResetInputViewModel;
                if (resetInput != null)
                {
                    // Wire-up the reset parameter value changed event.
                    resetInput.MotorisedPotInputParameter.ParameterValueChanged += OnPotResetInputParameter_ParameterValueChanged;
                }
            }

            // When no resetter is supplied, initialising and resetting are both skipped.
            if (_dataCommittalDeviceResetter != null)
            {
                _dataCommittalDeviceResetter.Initialise(ViewDevice);
            }

            // Set the starting state here, because the handler below only runs on later changes.
            ApplyChangesWarningVisibility = ViewDevice.OnlineState == OnlineState.Offline;
            ViewDevice.OnlineStateChanged += OnViewData_OnlineStateChanged;
        }

        public override CommitDataResult CommitData()
        {
            // The base commit runs first, so the device is reset only after the data has been
            // written. The base result is returned whether or not a reset runs.
            var dataResult = base.CommitData();
            // The reset happens only while the device is online.
            if (_dataCommittalDeviceResetter != null && ViewDevice.OnlineState != OnlineState.Offline)
            {
                _dataCommittalDeviceResetter.Execute();
            }
            return dataResult;
        }

        /// <summary>
        /// A value indicating whether none of the PotInputViewModels has a value
        /// that conflicts with another.
        /// </summary>
        public override bool CanCommitData
        {
            get
            {
                // Any input flagged by HighlightDuplicateInputs blocks committing until the
                // conflict is cleared.
                return !PotInputs.Any(i => i.IsAlreadySelected);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Creates the pot inputs.
        /// </summary>
        private static IEnumerable<PotInputViewModel> CreatePotInputs()
        {
            // This order sets the order the inputs are shown and initialised in: up, reset, down.
            return new List<PotInputViewModel>
                {
                    new PotUpInputViewModel(),
                    new PotResetInputViewModel(),
                    new PotDownInputViewModel()
                };
        }

        private void AddParameters()
        {
            // Start with a 'NONE' input...
            DigitalInputs = new Collection<IDigitalInput>();
            // The "None" entry goes first so it leads the choices. It is a NullDigitalInput, so it
            // never counts as a duplicate.
            DigitalInputs.Add(new NullDigitalInput());

            // An input whose parameter is not valid on this device is left out of the list, not
            // added disabled.
            AddDigitalInputParameter("Dio02SourceDestination");
            AddDigitalInputParameter("Dio03SourceDestination");
            AddDigitalInputParameter("Dio04SourceDestination");
            AddDigitalInputParameter("Dio05SourceDestination");
            AddDigitalInputParameter("Dio06SourceDestination");
            
            // The output is live, not cached, so it shows the value the drive is using rather than
            // pending edits.
            MotorisedPotOutputParameter = new LiveMotorisedPotParameter("MotorisedPotOutput", ViewDevice);
            AddValidParameter(MotorisedPotOutputParameter);

            var motorisedPotDestinationParameter = new CachedMotorisedPotParameter("MotorisedPotDestination", ViewDevice);
            // When the destination parameter is not valid, neither the value handler nor the
            // browser wrapper is set up.
            if (AddValidParameter(motorisedPotDestinationParameter))
            {
                motorisedPotDestinationParameter.ParameterValueChanged += OnDestinationParameter_ParameterValueChanged;
                var favorites = CreateDestinationFavoriteParameters();
                MotorisedPotDestinationParameterWrapper.Initialise(ViewDevice, motorisedPotDestinationParameter, favorites);
            }
        }

        /// <summary>
        /// Constructs Collection of parameters to be shown in 'Favorite' section of the 
        /// destination parameter dialog.
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<IParameter> CreateDestinationFavoriteParameters()
        {
            var paramNames = new List<string>();
            paramNames.Add("AnalogueRef1");
            paramNames.Add("AnalogueRef2");
            // This adds PresetReference1 to PresetReference8, giving 10 favourites together with
            // the two analogue references.
            for (var i = 1; i <= 8; i++)
            {
                var preset = string.Format("PresetReference{0}", i);
                paramNames.Add(preset);
            }
            return CreateFavoriteParameters(paramNames);
        }

        private void AddDigitalInputParameter(string parameterName)
        {
            var inputParameter = new CachedMotorisedPotParameter(parameterName, ViewDevice);
            if (AddValidParameter(inputParameter))
            {
                DigitalInputs.Add(new DigitalInput(inputParameter));
            }
        }

        /// <summary>
        /// Handles the ParameterValueChanged event for the selected destination parameter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDestinationParameter_ParameterValueChanged(object sender, FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events.ParameterValueChangedEventArgs e)
        {
            // A destination value of 0 hides the scaling controls. Any other value shows them.
            MotorisedPotScaling.IsVisible = e.NewValue.AsDecimal != 0m;
        }

        /// <summary>
        /// Handles the SelectedDigitalInputChanged event of the PotInputViewModels.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPotInputViewModel_SelectedDigitalInputChanged(object sender, EventArgs e)
        {
            HighlightDuplicateInputs();
        }

        /// <summary>
        /// Handles the ParameterValueChanged event of the PotResetInputParameter that corresponds to the selected reset mode.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPotResetInputParameter_ParameterValueChanged(object sender, FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events.ParameterValueChangedEventArgs e)
        {
            // The power-down warning follows the reset parameter. It shows while that value reads
            // true.
            IsResetWarningVisible = e.NewValue.AsBool;
        }

        /// <summary>
        /// Determines whether any PotInputViewModels share the same digital input
        /// and sets their IsAlreadySelected property accordingly.
        /// </summary>
        private void HighlightDuplicateInputs()
        {
            var inputValues = new Collection<PValue>();
            foreach (var i in PotInputs)
            {
                inputValues.Add(i.MotorisedPotInputParameterPValue);
            }

            // Only real DigitalInput selections are grouped, so several inputs left at "None"
            // never conflict. DigitalInput does not override Equals, so grouping is by instance.
            var duplicates = from i in PotInputs.Select(vm => vm.SelectedDigitalInput).Where(i => i is DigitalInput).Cast<DigitalInput>()
                             group i by i
                             into grp
                             where grp.Count() > 1
                             from d in grp.Skip(1)
                             select d;

            // Every input whose selection is in a repeated group is flagged, including the first
            // one. For example, if Up and Down both pick Dio03, both are flagged and Reset is not.
            foreach (var input in PotInputs)
            {
                var isDuplicate = duplicates.Contains(input.SelectedDigitalInput);
                input.IsAlreadySelected = isDuplicate;
            }
        }

        #endregion

        private void OnViewData_OnlineStateChanged(object sender, OnlineState state)
        {
            // The apply-changes warning shows only while the device is offline.
            ApplyChangesWarningVisibility = state == OnlineState.Offline;
        }
    }
}
