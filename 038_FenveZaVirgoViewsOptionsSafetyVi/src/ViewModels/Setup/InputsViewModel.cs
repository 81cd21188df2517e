/*
 * Builds and checks the safety-input setup page. It creates hardware, network and setup boundary
 * inputs from named drive parameters, keeps them in three observable collections, and reports
 * warnings and information through three diagram view models and its own message lists. Initialise
 * must run first: it creates the collections, the reset and auto-reset parameters, the diagram
 * models and the event subscriptions, and it calls BuildBoundaryInputs, which runs again whenever
 * the network configuration changes. Validate is the hub: parameter changes, input changes and the
 * input/output manager all call it, and it merges per-input results, reset-source rules and, when
 * an FSoE profile is configured, profile mapping checks into one ValidationCode.
 * ConfigureInputFunctions is a separate pass that enables connected inputs and defaults unused
 * function groups, while the three selected-index properties act as one exclusive selection that
 * drives the help panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs;
using FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagrams;
using PValue = FenveZa.Parameters.Values.PValue;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    public class InputsViewModel : SetupViewModelBase
    {
        /// <summary>
        /// Backing field for SelectedDiagram, which is also what InnerSelectedItem hands to the
        /// base class.
        /// </summary>
        private DiagramViewModelBase _selectedDiagram;

        private const string ShisContext = "SHIS";
        private const string SnisContext = "SNIS";
        private const string SinisContext = "SINIS";
        private const string BisContext = "BIS";

        /// <summary>
        /// Selector values compared with HardwareInputResetSelectorParameter and the system reset
        /// selector; Validate casts them to PValue so they can be compared with each selector's
        /// Value.
        /// </summary>
        private const decimal ResetSourceDisabled = 0.001m;
        private const decimal ResetSourceSystem = 0.002m;

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A value of -1 means nothing is selected in that list. After any setter runs, at most one
        /// of the three indexes is non-negative, because a non-negative assignment resets the other
        /// two.
        /// </summary>
        private int _hardwareIndex = -1;
        private int _networkIndex = -1;
        private int _setupIndex = -1;
        private bool _pulsedOutputsActivated;

        /// <summary>
        /// Set in Initialise to three fixed-point address values, the first chosen by product code.
        /// ValidateFSoEProfileInputs requires every one of them among the inputs selected for the
        /// SNIS 1 Bit 0 source. It stays null until Initialise runs.
        /// </summary>
        private List<long> FsoeProfileMappablesRequiredForSnis1Bit0;
        /// <summary>
        /// Addresses that must all be among the inputs selected for the system reset source when
        /// the FSoE profile mapping is checked.
        /// </summary>
        private readonly List<long> FsoeProfileMappablesRequiredForSnis2Bit7 = new List<long>() { 604L };
        /// <summary>
        /// Composite format with one placeholder. Initialise replaces {0} with the first-wave
        /// source caption, and the result then serves as the item name in both SNIS 1 Bit 0
        /// warnings.
        /// </summary>
        private string FsoeProfileSnis1Bit0WarningPrefix = "{0}, NAND_1 Channel A Source, and NAND_1 Channel B Source";

        /// <summary>
        /// Filled by BuildBoundaryInputs through AddBoundaryInput and emptied by
        /// ClearBoundaryInputs; all three are null until Initialise creates them.
        /// </summary>
        public ObservableCollection<HardwareInput> BoundaryHardwareInputs { get; private set; }
        public ObservableCollection<NetworkInput> BoundaryNetworkInputs { get; private set; }
        public ObservableCollection<SetupInput> BoundarySetupInputs { get; private set; }

        /// <summary>
        /// Created in Initialise with a value-changed subscription, so any change re-runs Validate;
        /// its Value is compared with the reset-source constants.
        /// </summary>
        public InputSelectorParameter HardwareInputResetSelectorParameter { get; private set; }
        /// <summary>
        /// Boolean parameter whose Value.AsBool Validate reads in three places: the disabled-reset
        /// warning, the auto-reset connection check and the analysis-required information.
        /// </summary>
        public ISafetyParameter HardwareInputAutoResetParameter { get; private set; }

        public int HardwareSelectedIndex
        {
            get { return _hardwareIndex; }
            set
            {
                // Only a real selection clears the other lists; assigning -1 leaves them
                // untouched. Example: with NetworkSelectedIndex at 3, setting
                // HardwareSelectedIndex = 1 gives hardware 1, network -1 and setup -1, and the
                // help keyword becomes INPUT_SHIS_HARDWARE.
                if (value >= 0)
                {
                    _networkIndex = -1;
                    _setupIndex = -1;
                }
                _hardwareIndex = value;
                // Runs even when the value is unchanged, so the help panel is selected again on
                // every assignment.
                RefreshHelpAfterIndexChange();
            }
        }

        /// <summary>
        /// Same exclusive-selection rule as HardwareSelectedIndex, here clearing the hardware and
        /// setup indexes.
        /// </summary>
        public int NetworkSelectedIndex
        {
            get { return _networkIndex; }
            set
            {
                if (value >= 0)
                {
                    _hardwareIndex = -1;
                    _setupIndex = -1;
                }
                _networkIndex = value;
                RefreshHelpAfterIndexChange();
            }
        }

        /// <summary>
        /// Same exclusive-selection rule, clearing the network and hardware indexes; with the
        /// others cleared, RefreshHelpAfterIndexChange reaches the setup keyword.
        /// </summary>
        public int SetupSelectedIndex
        {
            get { return _setupIndex; }
            set
            {
                if (value >= 0)
                {
                    _networkIndex = -1;
                    _hardwareIndex = -1;
                }
                _setupIndex = value;
                RefreshHelpAfterIndexChange();
            }
        }

        /// <summary>
        /// Created once in Initialise and initialised again on each later call. Validate writes the
        /// per-area warnings and information into these, and while HardwareInputsDiagramModel is
        /// null, Validate returns Success without checking anything.
        /// </summary>
        public HardwareInputsViewModel HardwareInputsDiagramModel { get; private set; }
        public SetupInputsViewModel SetupInputsDiagramModel { get; private set; }
        public NetworkInputsViewModel NetworkInputsDiagramModel { get; private set; }

        public DiagramViewModelBase SelectedDiagram
        {
            get { return _selectedDiagram; }
            set
            {
                // The equality guard stops repeated change notifications when the same diagram is
                // assigned again.
                if (_selectedDiagram != value)
                {
                    _selectedDiagram = value;
                    RaisePropertyChanged(() => SelectedDiagram);
                    // Also signals the inner selected item, which simply forwards SelectedDiagram.
                    RaiseInnerSelectedItemChanged();
                }
            }
        }

        public override IInnerSelectedItem InnerSelectedItem
        {
            get { return SelectedDiagram; }
        }

        /// <summary>
        /// A lazy Union of the three collections: each read enumerates their current contents and
        /// drops any item that appears twice. It is null while BoundaryHardwareInputs is null, that
        /// is, before Initialise.
        /// </summary>
        internal IEnumerable<BoundaryInput> AllBoundaryInputs
        {
            get
            {
                var hardwareInputs = BoundaryHardwareInputs;
                return hardwareInputs?.Cast<BoundaryInput>().Union(BoundaryNetworkInputs).Union(BoundarySetupInputs);
            }
        }

        internal bool PulsedOutputsActivated
        {
            get { return _pulsedOutputsActivated; }
            private set
            {
                // The event fires only on a real transition, so recomputing the flag after every
                // mode change does not notify subscribers repeatedly.
                if (_pulsedOutputsActivated != value)
                {
                    _pulsedOutputsActivated = value;
                    PulsedOutputsActivatedChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Raised from the PulsedOutputsActivated setter, which OnHardwareInput_InputModeChanged
        /// drives.
        /// </summary>
        internal event EventHandler PulsedOutputsActivatedChanged;

        /// <summary>
        /// Order matters here: the collections and both reset parameters must exist before
        /// BuildBoundaryInputs fills and validates them, and the diagram models must exist before
        /// Validate does its full checks.
        /// </summary>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            BoundaryHardwareInputs = new ObservableCollection<HardwareInput>();
            BoundaryNetworkInputs = new ObservableCollection<NetworkInput>();
            BoundarySetupInputs = new ObservableCollection<SetupInput>();

            HardwareInputResetSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter("ShisResetInSource", this, true);
            // Unsubscribing first keeps a single handler if Initialise runs again and the factory
            // hands back the same parameter object.
            HardwareInputResetSelectorParameter.ParameterValueChanged -= OnHardwareInputResetSelectorParameter_ParameterValueChanged;
            HardwareInputResetSelectorParameter.ParameterValueChanged += OnHardwareInputResetSelectorParameter_ParameterValueChanged;

            HardwareInputAutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("ShisAutoReset", this, true);
            HardwareInputAutoResetParameter.HasBooleanMnemonics = true;
            HardwareInputAutoResetParameter.ParameterValueChanged -= OnHardwareInputAutoResetParameter_ParameterValueChanged;
            HardwareInputAutoResetParameter.ParameterValueChanged += OnHardwareInputAutoResetParameter_ParameterValueChanged;

            // On a first Initialise this runs before the diagram models below are created, so the
            // Validate call at its end returns straight away; the full checks start with later
            // triggers.
            BuildBoundaryInputs();

            // Update FSoE Profile indices required for SNIS 1 bit 0
            var deviceProductsThatSupportPSO = new List<int>()
            {
                17,
                16,
                15
            };

            // A missing ParentDrive gives product code 0, which is not in the list, so the
            // non-pulsed variants are used.
            var productCode = _mainViewModel.ParentDrive?.Classifier.Product.Value ?? 0;
            var hasSafePulsedOutputs = deviceProductsThatSupportPSO.Contains(productCode);

            // Example: product code 16 yields {83001, 66001, 66002}, and any code outside the list
            // yields {82001, 66001, 66002}. Only the first entry depends on the product.
            var fsoeProfileKeywordsForMappables = new List<long>()
            {
                hasSafePulsedOutputs
                    ? 83001L
                    : 82001L,
                66001L,
                66002L
            };
            // Stored for ValidateFSoEProfileInputs, which compares this list's count with the size
            // of its intersection with the selected inputs.
            FsoeProfileMappablesRequiredForSnis1Bit0 = new List<long>(fsoeProfileKeywordsForMappables);

            var firstWaveSource = hasSafePulsedOutputs ? "SHOS 1 Command Source" : "STO Command Source";
            // Formats the field in place, and the result no longer contains a placeholder.
            FsoeProfileSnis1Bit0WarningPrefix = string.Format(FsoeProfileSnis1Bit0WarningPrefix, firstWaveSource);

            // Diagram models survive repeated Initialise calls; only their own Initialise runs
            // again.
            if (HardwareInputsDiagramModel == null)
            {
                HardwareInputsDiagramModel = new HardwareInputsViewModel();
            }
            HardwareInputsDiagramModel.Initialise(mainViewModel);

            if (SetupInputsDiagramModel == null)
            {
                SetupInputsDiagramModel = new SetupInputsViewModel();
            }
            SetupInputsDiagramModel.Initialise(mainViewModel);

            if (NetworkInputsDiagramModel == null)
            {
                NetworkInputsDiagramModel = new NetworkInputsViewModel();
            }
            NetworkInputsDiagramModel.Initialise(mainViewModel);

            // Detaching before attaching avoids duplicate handlers when Initialise repeats. A
            // network configuration change rebuilds every boundary input through
            // BuildBoundaryInputs.
            mainViewModel.NetworkSetup.NetworkConfigurationChanged -= OnNetworkConfigurationChanged;
            mainViewModel.NetworkSetup.NetworkConfigurationChanged += OnNetworkConfigurationChanged;

            // Boundary-input changes reported by the input/output manager only trigger validation;
            // Dispose detaches this handler.
            InputOutputManager.BoundaryInputsChanged -= OnInputOutputManager_BoundaryInputsChanged;
            InputOutputManager.BoundaryInputsChanged += OnInputOutputManager_BoundaryInputsChanged;
        }

        /// <summary>
        /// Copies the items in order and keeps any duplicates already in the target.
        /// </summary>
        private void AppendCollection(ObservableCollection<string> from, ObservableCollection<string> to)
        {
            foreach (var str in from)
            {
                to.Add(str);
            }
        }

        /// <summary>
        /// Returns the FSoE profile warnings, or an empty collection when the mapping matches. Only
        /// the first 16 safe boolean network inputs of the network diagram are considered, and only
        /// those whose output parameter has at least one selected input. Two of them, found by
        /// address, must carry the required input sets, and any other mapped one produces a
        /// reserved-mapping warning.
        /// </summary>
        private ObservableCollection<string> ValidateFSoEProfileInputs()
        {
            ObservableCollection<string> messages = new ObservableCollection<string>();

            // Filter for the mappable outputs we must validate...
            var validatableMappables =
                NetworkInputsDiagramModel.SafeBoolNetworkInputs
                                         .Where((p, i) => i < 16)
                                         .Select(p => p.OutputParameter)
                                         .Where(op => op.SelectedInputParameters.Count() > 0);

            // Check for individual items in that list ...
            var systemReset = validatableMappables.Where((p) => p.Address.FixedPointValue == 84124L)
                                                .FirstOrDefault();
            // If no mapped output sits at the system reset address, the required mapping is
            // absent, so the same warning is raised as for an incomplete mapping.
            if (systemReset == null)
            {
                messages.Add(string.Format(SR.WarningMessage_FSoEProfileMapping, "System Reset Source", "SNIS 2 Bit 7"));
            }
            else
            {
                // Convert input PBs to converted UDTIs...
                HashSet<long> systemResetPBTerminals = new HashSet<long>(
                                                                         (from p in systemReset.SelectedInputParameters
                                                                          select p.Address.FixedPointValue).ToArray());
                // Keeping only the required addresses and comparing counts checks that all of them
                // are present; extra selected inputs are ignored. Example: selected {604, 500}
                // intersected with {604} gives {604}, whose count 1 matches, so there is no
                // warning; selected {500} gives count 0 and a warning.
                systemResetPBTerminals.IntersectWith(new HashSet<long>(FsoeProfileMappablesRequiredForSnis2Bit7));
                if (systemResetPBTerminals.Count() != FsoeProfileMappablesRequiredForSnis2Bit7.Count())
                {
                    messages.Add(string.Format(SR.WarningMessage_FSoEProfileMapping, "System Reset Source", "SNIS 2 Bit 7"));
                }
            }

            // validatableMappables is a deferred query, so this lookup evaluates the filter again
            // against the current inputs.
            var firstWaveSource = validatableMappables.Where(
                                                             (p) => p.Address.FixedPointValue == 84021L)
                                                       .FirstOrDefault();
            if (firstWaveSource == null)
            {
                messages.Add(string.Format(
                                           SR.WarningMessage_FSoEProfileMapping,
                                           FsoeProfileSnis1Bit0WarningPrefix,
                                           "SNIS 1 Bit 0"));
            }
            else
            {
                // Convert input PBs to converted UDTIs...
                HashSet<long> firstWaveSourcePBTerminals = new HashSet<long>(
                                                                             (from p in firstWaveSource.SelectedInputParameters
                                                                              select p.Address.FixedPointValue).ToArray());
                // Same containment test against the product-dependent list of three addresses; if
                // only two are selected, the count is 2 against 3 and a warning is added.
                firstWaveSourcePBTerminals.IntersectWith(FsoeProfileMappablesRequiredForSnis1Bit0);
                if (firstWaveSourcePBTerminals.Count()
                        != FsoeProfileMappablesRequiredForSnis1Bit0.Count())
                {
                    messages.Add(
                                 string.Format(
                                               SR.WarningMessage_FSoEProfileMapping,
                                               FsoeProfileSnis1Bit0WarningPrefix,
                                               "SNIS 1 Bit 0"));
                }
            }

            // Filter out both of these from the validatable list of mappables and count...
            HashSet<OutputSelectorParameter> criticalMappables = new HashSet<OutputSelectorParameter>()
                                                                 {
                                                                     firstWaveSource,
                                                                     systemReset
                                                                 };

            // Removes the two checked outputs and counts what is left; either may be null, which
            // HashSet accepts. Any other mapped output among the first 16 yields a single
            // reserved-mapping warning, whatever the number of such outputs.
            HashSet<OutputSelectorParameter> otherValidatable = new HashSet<OutputSelectorParameter>(
                                                                                                     validatableMappables
                                                                                                     );
            otherValidatable.ExceptWith(criticalMappables);
            if (otherValidatable.Count() > 0)
            {
                messages.Add(string.Format(SR.WarningMessage_FSoEProfileReservedAreMapped, "inputs"));
            }

            return messages;
        }

        /// <summary>
        /// Rebuilds all warning and information messages and returns Success, InputSetupFailed when
        /// any diagram ends with a warning, or OutputSetupFailed when the FSoE profile checks add
        /// warnings, which takes precedence over InputSetupFailed. It runs on every parameter,
        /// input or manager change, so every message list is cleared before being refilled.
        /// </summary>
        internal override ValidationCode Validate()
        {
            ValidationCode overallResult = ValidationCode.Success;

            // True until Initialise creates the diagram models, including during the
            // BuildBoundaryInputs call inside the first Initialise.
            if (HardwareInputsDiagramModel == null)
            {
                return overallResult;
            }

            HardwareInputsDiagramModel.WarningMessages.Clear();
            HardwareInputsDiagramModel.InformationMessages.Clear();

            NetworkInputsDiagramModel.WarningMessages.Clear();
            NetworkInputsDiagramModel.InformationMessages.Clear();

            SetupInputsDiagramModel.WarningMessages.Clear();
            SetupInputsDiagramModel.InformationMessages.Clear();

            // The messages of each failing input go to the diagram matching its concrete type;
            // inputs that pass add nothing.
            foreach (var input in AllBoundaryInputs)
            {
                if (!input.Validate())
                {
                    if (input is HardwareInput)
                    {
                        AppendCollection(input.WarningMessages, HardwareInputsDiagramModel.WarningMessages);
                        AppendCollection(input.InformationMessages, HardwareInputsDiagramModel.InformationMessages);
                    }
                    else if (input is NetworkInput)
                    {
                        AppendCollection(input.WarningMessages, NetworkInputsDiagramModel.WarningMessages);
                        AppendCollection(input.InformationMessages, NetworkInputsDiagramModel.InformationMessages);
                    }
                    else if (input is SetupInput)
                    {
                        AppendCollection(input.WarningMessages, SetupInputsDiagramModel.WarningMessages);
                        AppendCollection(input.InformationMessages, SetupInputsDiagramModel.InformationMessages);
                    }
                }
            }

            // When any hardware input has inputs selected, the reset source must be valid and
            // consistent. Otherwise only information about values applied on save is shown.
            if (BoundaryHardwareInputs.Any(h => h.OutputParameter.SelectedInputParameters.Count > 0))
            {
                // An invalid selector value gives a not-connected warning naming the parameter
                // caption, and the remaining reset-source checks are skipped.
                if (!HardwareInputResetSelectorParameter.IsValueValid)
                {
                    HardwareInputsDiagramModel.WarningMessages.Add(
                                                                   string.Format(
                                                                                 SR.ValidateNotConnected,
                                                                                 HardwareInputResetSelectorParameter.Caption));
                }
                else if (HardwareInputResetSelectorParameter.Value == (PValue)ResetSourceDisabled)
                {
                    // Null-conditional comparison: a null auto-reset parameter yields null rather
                    // than false, so no warning is added.
                    if (HardwareInputAutoResetParameter?.Value.AsBool == false)
                    {
                        HardwareInputsDiagramModel.WarningMessages.Add(SR.ResetWarning_ResetDisabledAutoResetOff);
                    }
                }
                else if (HardwareInputResetSelectorParameter.Value == (PValue)ResetSourceSystem)
                {
                    // Choosing the system source hands the reset to the system reset selector, so
                    // a warning is added when that selector is itself set to the disabled value.
                    if (_mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)ResetSourceDisabled)
                    {
                        HardwareInputsDiagramModel.WarningMessages.Add(SR.WarningMessage_DisabledSystemResetIsFunctionReset);
                    }
                }
            }
            else
            {
                // No hardware input is in use, so each value that differs from the one named in
                // the save-time messages is reported as information.
                if (HardwareInputResetSelectorParameter.Value != (PValue)ResetSourceSystem)
                {
                    HardwareInputsDiagramModel.InformationMessages.Add(SR.InfoMessage_SetToSystemOnSave);
                }
                if (HardwareInputAutoResetParameter.Value.AsBool)
                {
                    HardwareInputsDiagramModel.InformationMessages.Add(SR.InfoMessage_SetDisabledOnSave);
                }
            }

            // Checks, only while auto reset is off, whether the reset selector actually in effect
            // is driven by one of the hardware inputs; when the hardware selector holds the system
            // value, the system reset selector is examined instead. Example: auto reset off,
            // hardware selector at the system value, and the system selector's current dynamic
            // input equal to the second hardware input's output parameter: the flag becomes true
            // and the warning is added.
            var isArConnectedToAutoReset = false;
            if (HardwareInputAutoResetParameter?.Value.AsBool == false)
            {
                // Auto Reset is disabled.
                // Check whether any output (including system reset) is connected to the auto reset input
                InputSelectorParameter effectiveInputSelector =
                    HardwareInputResetSelectorParameter.Value == (PValue)ResetSourceSystem
                        ? _mainViewModel.SystemSetup.SystemResetSelectorParameter
                        : HardwareInputResetSelectorParameter;

                if (effectiveInputSelector.CurrentDynamicInput != null)
                {
                    isArConnectedToAutoReset = BoundaryHardwareInputs.Any(
                                                                          h => h.OutputParameter
                                                                                == effectiveInputSelector.CurrentDynamicInput);
                }
            }
            // The warning is both listed on the diagram and attached to the selector parameter
            // itself.
            if (isArConnectedToAutoReset)
            {
                HardwareInputsDiagramModel.WarningMessages.Add(SR.WarningMessage_SHISResetRequiresAutoReset);
                HardwareInputResetSelectorParameter.WarningMessage = SR.WarningMessage_SHISResetRequiresAutoReset;
            }
            else if (HardwareInputResetSelectorParameter.WarningMessage == SR.WarningMessage_SHISResetRequiresAutoReset)
            {
                // Cleared only when it holds this exact message, so warnings set on the selector
                // elsewhere survive.
                HardwareInputResetSelectorParameter.WarningMessage = null;
            }

            // Independent of the checks above: auto reset being on adds the analysis-required
            // information.
            if (HardwareInputAutoResetParameter != null)
            {
                if (HardwareInputAutoResetParameter.Value.AsBool)
                {
                    HardwareInputsDiagramModel.InformationMessages.Add(SR.InfoMessage_AnalysisRequired);
                }
            }

            // Reflects the flag from the last mode-change recomputation; the modes are not scanned
            // again here.
            if (PulsedOutputsActivated)
            {
                HardwareInputsDiagramModel.InformationMessages.Add(SR.InfoMessage_PulsedOutputsActivated);
            }

            // This view's own lists are cleared only now, after the diagram lists are complete, so
            // the summary can be derived from them.
            WarningMessages.Clear();
            InformationMessages.Clear();

            // Adds one summary warning however many diagram warnings exist.
            if (HardwareInputsDiagramModel.WarningMessages.Count > 0
                || NetworkInputsDiagramModel.WarningMessages.Count > 0
                || SetupInputsDiagramModel.WarningMessages.Count > 0)
            {
                WarningMessages.Add(SR.WarningMessage_InvalidInputs);
                overallResult = ValidationCode.InputSetupFailed;
            }

            // FSoE warnings go to this view's own list and end the method with OutputSetupFailed;
            // any summary warning added above stays in the list.
            if (_mainViewModel.NetworkSetup.IsFSoEProfileConfigured())
            {
                ObservableCollection<string> fsoeProfileMessages = ValidateFSoEProfileInputs();
                if (fsoeProfileMessages.Count() > 0)
                {
                    foreach (string msg in fsoeProfileMessages)
                    {
                        WarningMessages.Add(msg);
                    }
                    return ValidationCode.OutputSetupFailed;
                }
            }

            return overallResult;
        }

        /// <summary>
        /// Detaches every handler that Initialise and AddBoundaryInput attached, disposes the
        /// boundary inputs, then the diagram models, and finally the base.
        /// </summary>
        public override void Dispose()
        {
            if (_mainViewModel != null && _mainViewModel.NetworkSetup != null)
            {
                _mainViewModel.NetworkSetup.NetworkConfigurationChanged -= OnNetworkConfigurationChanged;
            }

            // ClearBoundaryInputs detaches the per-input handlers before disposing each input.
            ClearBoundaryInputs();

            if (HardwareInputResetSelectorParameter != null)
            {
                HardwareInputResetSelectorParameter.ParameterValueChanged -=
                    OnHardwareInputResetSelectorParameter_ParameterValueChanged;
            }

            InputOutputManager.BoundaryInputsChanged -= OnInputOutputManager_BoundaryInputsChanged;

            if (HardwareInputAutoResetParameter != null)
            {
                HardwareInputAutoResetParameter.ParameterValueChanged -=
                    OnHardwareInputAutoResetParameter_ParameterValueChanged;
            }

            HardwareInputsDiagramModel.Dispose();
            SetupInputsDiagramModel.Dispose();
            NetworkInputsDiagramModel.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Selecting hardware index 0 clears the other indexes and selects the hardware help group.
        /// </summary>
        internal override void RefreshHelp()
        {
            HardwareSelectedIndex = 0;
        }

        /// <summary>
        /// Picks the help keyword from whichever index is non-negative, checking hardware, network
        /// and setup in that order; with none selected the keyword is EMPTY. When GetGroup returns
        /// null, the help panel keeps its current selection.
        /// </summary>
        private void RefreshHelpAfterIndexChange()
        {
            var keyword = "EMPTY";
            if (HardwareSelectedIndex >= 0)
            {
                keyword = "INPUT_SHIS_HARDWARE";
            }
            else if (NetworkSelectedIndex >= 0)
            {
                keyword = "INPUT_SNIS_NETWORK";
            }
            else if (SetupSelectedIndex >= 0)
            {
                keyword = "INPUT_BIS_SETUP";
            }

            var group = GetGroup(_mainViewModel.ViewDevice, keyword);
            if (group != null)
            {
                SetHelpPanelSelection(group);
            }
        }

        /// <summary>
        /// Routes the input to the collection of its concrete type. Only hardware inputs get the
        /// mode-change handler that keeps PulsedOutputsActivated up to date, while every input gets
        /// the validation handler.
        /// </summary>
        private void AddBoundaryInput(BoundaryInput boundaryInput)
        {
            var hardwareInput = boundaryInput as HardwareInput;
            if (hardwareInput != null)
            {
                BoundaryHardwareInputs.Add(hardwareInput);
                hardwareInput.InputModeChanged += OnHardwareInput_InputModeChanged;
            }
            else if (boundaryInput is NetworkInput)
            {
                BoundaryNetworkInputs.Add((NetworkInput)boundaryInput);
            }
            else if (boundaryInput is SetupInput)
            {
                BoundarySetupInputs.Add((SetupInput)boundaryInput);
            }
            boundaryInput.ValidationPropertiesChanged += OnBoundaryInput_ValidationPropertiesChanged;
        }

        /// <summary>
        /// Handlers are detached before Dispose and Clear so that disposed inputs cannot call back
        /// into Validate; hardware inputs also lose their mode-change handler.
        /// </summary>
        private void ClearBoundaryInputs()
        {
            foreach (var boundaryInput in BoundaryHardwareInputs)
            {
                boundaryInput.ValidationPropertiesChanged -= OnBoundaryInput_ValidationPropertiesChanged;
                boundaryInput.InputModeChanged -= OnHardwareInput_InputModeChanged;
                boundaryInput.Dispose();
            }
            BoundaryHardwareInputs.Clear();

            foreach (var boundaryInput in BoundaryNetworkInputs)
            {
                boundaryInput.ValidationPropertiesChanged -= OnBoundaryInput_ValidationPropertiesChanged;
                boundaryInput.Dispose();
            }
            BoundaryNetworkInputs.Clear();

            foreach (var boundaryInput in BoundarySetupInputs)
            {
                boundaryInput.ValidationPropertiesChanged -= OnBoundaryInput_ValidationPropertiesChanged;
                boundaryInput.Dispose();
            }
            BoundarySetupInputs.Clear();
        }

        /// <summary>
        /// Replaces every boundary input from the current network configuration. Hardware inputs
        /// are built whenever the main view model exists, network inputs depend on the network
        /// type, and setup inputs are built only when NetworkSetup is present. The output selectors
        /// are then aligned with the new inputs, the hardware diagram is redrawn and Validate runs.
        /// </summary>
        private void BuildBoundaryInputs()
        {
            // Show indicator while configuring parameters
            using (new NestedWaitCursor())
            {
                // Clearing first detaches handlers from the previous inputs, so a rebuild does not
                // double the subscriptions or the collection entries.
                ClearBoundaryInputs();

                if (_mainViewModel != null)
                {
                    ConfigureHardwareInputs();

                    if (_mainViewModel.NetworkSetup != null)
                    {
                        var networkType = _mainViewModel.NetworkSetup.NetworkConfiguration.NetworkType;
                        var inputConfiguration = _mainViewModel.NetworkSetup.NetworkConfiguration.InputConfiguration;
                        switch (networkType)
                        {
                            case NetworkType.CIPSafety:
                                ConfigureCipSafetyInputs(inputConfiguration);
                                break;
                            case NetworkType.FSoE:
                                // FSoE counts come from the selected input/output configuration of
                                // the NetworkFsoe object rather than from the integer
                                // InputConfiguration; a configuration object of another type adds
                                // no network inputs.
                                var networkFsoe = _mainViewModel.NetworkSetup.NetworkConfiguration as NetworkFsoe;
                                if (networkFsoe != null)
                                {
                                    var inputOutputConfig = networkFsoe.SelectedInputOutputConfiguration;
                                    ConfigureFsoeInputs(inputOutputConfig);
                                }
                                break;
                            case NetworkType.ProfiSafe:
                                ConfigureProfiSafeInputs(inputConfiguration);
                                break;
                            default:
                                ConfigureNoneInputs();
                                break;
                        }

                        ConfigureSetupInputs();
                    }
                }
                // Runs even when _mainViewModel is null, in which case the collections are left
                // empty.
                UpdateOutputSelectors();

                HardwareInputsDiagramModel?.RefreshDiagram();
                // The return value is ignored; the call only refreshes the message lists.
                Validate();
            }
        }

        /// <summary>
        /// Tells the input/output manager about the current inputs; the boolean result only
        /// controls a log line. The reset inputs are passed as an array snapshot of
        /// AllBoundaryInputs.
        /// </summary>
        private void UpdateOutputSelectors()
        {
            Logger.Info("Updating output selectors to match boundary inputs");

            if (InputOutputManager.UpdateOuterOutputs(BoundaryHardwareInputs, BoundaryNetworkInputs, BoundarySetupInputs))
            {
                Logger.Info("Boundary inputs have changed");
            }
            InputOutputManager.UpdateResetInputs(AllBoundaryInputs.ToArray());
        }

        private void OnInputOutputManager_BoundaryInputsChanged(object sender, EventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Builds four hardware inputs. Each has its own value, discrepancy time, mode, filter time
        /// and diagnostic parameters, while the activate, reset source, auto reset, error,
        /// diagnostic and ready parameters are single instances shared by all four, so editing one
        /// of those affects every hardware input.
        /// </summary>
        private void ConfigureHardwareInputs()
        {
            var shisActivate = AddParameter("ShisActivate");
            var shisResetIn = AddResetSelectorParameter("ShisResetInSource");
            var shisErrorOut = AddParameter("ShisErrorOut");
            var shisDiagnosticOut = AddDiagnosticParameter("ShisDiagnosticOut");
            var shisReadyOut = AddParameter("ShisReadyOut");
            var shisAutoReset = AddParameter("ShisAutoReset");

            var input0 = new HardwareInput(
                        AddOutputSelectorParameter("Shis1val"),
                        shisActivate,
                        shisResetIn,
                        AddParameter("Shis1hwinDiscrepancyTime"),
                        AddParameter("Shis1hwinMode"),
                        AddParameter("Shis1hwinFilterTime"),
                        AddDiagnosticParameter("Shis1hwinDiagnosticOut"),
                        shisAutoReset,
                        shisErrorOut,
                        shisDiagnosticOut,
                        shisReadyOut);
            AddBoundaryInput(input0);

            var input1 = new HardwareInput(
                        AddOutputSelectorParameter("Shis2val"),
                        shisActivate,
                        shisResetIn,
                        AddParameter("Shis2hwinDiscrepancyTime"),
                        AddParameter("Shis2hwinMode"),
                        AddParameter("Shis2hwinFilterTime"),
                        AddDiagnosticParameter("Shis2hwinDiagnosticOut"),
                        shisAutoReset,
                        shisErrorOut,
                        shisDiagnosticOut,
                        shisReadyOut);
            AddBoundaryInput(input1);

            var input2 = new HardwareInput(
                        AddOutputSelectorParameter("Shis3val"),
                        shisActivate,
                        shisResetIn,
                        AddParameter("Shis3hwinDiscrepancyTime"),
                        AddParameter("Shis3hwinMode"),
                        AddParameter("Shis3hwinFilterTime"),
                        AddDiagnosticParameter("Shis3hwinDiagnosticOut"),
                        shisAutoReset,
                        shisErrorOut,
                        shisDiagnosticOut,
                        shisReadyOut);
            AddBoundaryInput(input2);

            var input3 = new HardwareInput(
                        AddOutputSelectorParameter("Shis4val"),
                        shisActivate,
                        shisResetIn,
                        AddParameter("Shis4hwinDiscrepancyTime"),
                        AddParameter("Shis4hwinMode"),
                        AddParameter("Shis4hwinFilterTime"),
                        AddDiagnosticParameter("Shis4hwinDiagnosticOut"),
                        shisAutoReset,
                        shisErrorOut,
                        shisDiagnosticOut,
                        shisReadyOut);
            AddBoundaryInput(input3);
        }

        /// <summary>
        /// Maps CIP Safety configurations 1 to 8 to 8 × ceil(n/2) boolean and floor(n/2) integer
        /// inputs. Example: configuration 5 gives 24 booleans and 2 integers. Any other value adds
        /// no network inputs.
        /// </summary>
        private void ConfigureCipSafetyInputs(int inputConfiguration)
        {
            switch (inputConfiguration)
            {
                case 1:
                    ConfigureNetworkInputs(8, 0);
                    break;
                case 2:
                    ConfigureNetworkInputs(8, 1);
                    break;
                case 3:
                    ConfigureNetworkInputs(16, 1);
                    break;
                case 4:
                    ConfigureNetworkInputs(16, 2);
                    break;
                case 5:
                    ConfigureNetworkInputs(24, 2);
                    break;
                case 6:
                    ConfigureNetworkInputs(24, 3);
                    break;
                case 7:
                    ConfigureNetworkInputs(32, 3);
                    break;
                case 8:
                    ConfigureNetworkInputs(32, 4);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates the parameters for all 32 boolean and 4 integer network inputs regardless of the
        /// counts, so every named parameter must exist even when unused, but adds inputs only up to
        /// the counts. Booleans are added in blocks of eight, each block being two functions of
        /// four inputs that share an activate and a ready parameter. Only whole blocks count:
        /// boolInputCount 12 adds 8 boolean inputs, and 16 adds 16.
        /// </summary>
        private void ConfigureNetworkInputs(int boolInputCount, int intInputCount)
        {
            // Configure 8 functions with 8 input values
            var snisActivate0 = AddParameter("Snis1Activate");
            var snisActivate1 = AddParameter("Snis2Activate");
            var snisReadyOut0 = AddParameter("Snis1ReadyOut");
            var snisReadyOut1 = AddParameter("Snis2ReadyOut");

            var snisValue00 = AddOutputSelectorParameter("Snis10val");
            var snisMode00 = AddParameter("Snis10mode");
            var snisValue01 = AddOutputSelectorParameter("Snis11val");
            var snisMode01 = AddParameter("Snis11mode");
            var snisValue02 = AddOutputSelectorParameter("Snis12val");
            var snisMode02 = AddParameter("Snis12mode");
            var snisValue03 = AddOutputSelectorParameter("Snis13val");
            var snisMode03 = AddParameter("Snis13mode");
            var snisValue10 = AddOutputSelectorParameter("Snis24val");
            var snisMode10 = AddParameter("Snis24mode");
            var snisValue11 = AddOutputSelectorParameter("Snis25val");
            var snisMode11 = AddParameter("Snis25mode");
            var snisValue12 = AddOutputSelectorParameter("Snis26val");
            var snisMode12 = AddParameter("Snis26mode");
            var snisValue13 = AddOutputSelectorParameter("Snis27val");
            var snisMode13 = AddParameter("Snis27mode");

            // Example: boolInputCount 24 passes this check and the 16 and 24 checks but not the 32
            // one, giving 24 boolean inputs in block order.
            if (boolInputCount >= 8)
            {
                AddBoundaryInput(new NetworkInput(snisValue00, snisActivate0, null, snisMode00, snisReadyOut0));
                AddBoundaryInput(new NetworkInput(snisValue01, snisActivate0, null, snisMode01, snisReadyOut0));
                AddBoundaryInput(new NetworkInput(snisValue02, snisActivate0, null, snisMode02, snisReadyOut0));
                AddBoundaryInput(new NetworkInput(snisValue03, snisActivate0, null, snisMode03, snisReadyOut0));
                AddBoundaryInput(new NetworkInput(snisValue10, snisActivate1, null, snisMode10, snisReadyOut1));
                AddBoundaryInput(new NetworkInput(snisValue11, snisActivate1, null, snisMode11, snisReadyOut1));
                AddBoundaryInput(new NetworkInput(snisValue12, snisActivate1, null, snisMode12, snisReadyOut1));
                AddBoundaryInput(new NetworkInput(snisValue13, snisActivate1, null, snisMode13, snisReadyOut1));
            }

            var snisActivate2 = AddParameter("Snis3Activate");
            var snisActivate3 = AddParameter("Snis4Activate");
            var snisReadyOut2 = AddParameter("Snis3ReadyOut");
            var snisReadyOut3 = AddParameter("Snis4ReadyOut");

            var snisValue20 = AddOutputSelectorParameter("Snis38val");
            var snisMode20 = AddParameter("Snis38mode");
            var snisValue21 = AddOutputSelectorParameter("Snis39val");
            var snisMode21 = AddParameter("Snis39mode");
            var snisValue22 = AddOutputSelectorParameter("Snis310val");
            var snisMode22 = AddParameter("Snis310mode");
            var snisValue23 = AddOutputSelectorParameter("Snis311val");
            var snisMode23 = AddParameter("Snis311mode");
            var snisValue30 = AddOutputSelectorParameter("Snis412val");
            var snisMode30 = AddParameter("Snis412mode");
            var snisValue31 = AddOutputSelectorParameter("Snis413val");
            var snisMode31 = AddParameter("Snis413mode");
            var snisValue32 = AddOutputSelectorParameter("Snis414val");
            var snisMode32 = AddParameter("Snis414mode");
            var snisValue33 = AddOutputSelectorParameter("Snis415val");
            var snisMode33 = AddParameter("Snis415mode");

            if (boolInputCount >= 16)
            {
                AddBoundaryInput(new NetworkInput(snisValue20, snisActivate2, null, snisMode20, snisReadyOut2));
                AddBoundaryInput(new NetworkInput(snisValue21, snisActivate2, null, snisMode21, snisReadyOut2));
                AddBoundaryInput(new NetworkInput(snisValue22, snisActivate2, null, snisMode22, snisReadyOut2));
                AddBoundaryInput(new NetworkInput(snisValue23, snisActivate2, null, snisMode23, snisReadyOut2));
                AddBoundaryInput(new NetworkInput(snisValue30, snisActivate3, null, snisMode30, snisReadyOut3));
                AddBoundaryInput(new NetworkInput(snisValue31, snisActivate3, null, snisMode31, snisReadyOut3));
                AddBoundaryInput(new NetworkInput(snisValue32, snisActivate3, null, snisMode32, snisReadyOut3));
                AddBoundaryInput(new NetworkInput(snisValue33, snisActivate3, null, snisMode33, snisReadyOut3));
            }

            // Configure 8 functions with 8 input values
            var snisActivate4 = AddParameter("Snis5Activate");
            var snisActivate5 = AddParameter("Snis6Activate");
            var snisReadyOut4 = AddParameter("Snis5ReadyOut");
            var snisReadyOut5 = AddParameter("Snis6ReadyOut");

            var snisValue40 = AddOutputSelectorParameter("Snis516val");
            var snisMode40 = AddParameter("Snis516mode");
            var snisValue41 = AddOutputSelectorParameter("Snis517val");
            var snisMode41 = AddParameter("Snis517mode");
            var snisValue42 = AddOutputSelectorParameter("Snis518val");
            var snisMode42 = AddParameter("Snis518mode");
            var snisValue43 = AddOutputSelectorParameter("Snis519val");
            var snisMode43 = AddParameter("Snis519mode");
            var snisValue50 = AddOutputSelectorParameter("Snis620val");
            var snisMode50 = AddParameter("Snis620mode");
            var snisValue51 = AddOutputSelectorParameter("Snis621val");
            var snisMode51 = AddParameter("Snis621mode");
            var snisValue52 = AddOutputSelectorParameter("Snis622val");
            var snisMode52 = AddParameter("Snis622mode");
            var snisValue53 = AddOutputSelectorParameter("Snis623val");
            var snisMode53 = AddParameter("Snis623mode");

            if (boolInputCount >= 24)
            {
                AddBoundaryInput(new NetworkInput(snisValue40, snisActivate4, null, snisMode40, snisReadyOut4));
                AddBoundaryInput(new NetworkInput(snisValue41, snisActivate4, null, snisMode41, snisReadyOut4));
                AddBoundaryInput(new NetworkInput(snisValue42, snisActivate4, null, snisMode42, snisReadyOut4));
                AddBoundaryInput(new NetworkInput(snisValue43, snisActivate4, null, snisMode43, snisReadyOut4));
                AddBoundaryInput(new NetworkInput(snisValue50, snisActivate5, null, snisMode50, snisReadyOut5));
                AddBoundaryInput(new NetworkInput(snisValue51, snisActivate5, null, snisMode51, snisReadyOut5));
                AddBoundaryInput(new NetworkInput(snisValue52, snisActivate5, null, snisMode52, snisReadyOut5));
                AddBoundaryInput(new NetworkInput(snisValue53, snisActivate5, null, snisMode53, snisReadyOut5));
            }

            // Configure 8 functions with 8 input values
            var snisActivate6 = AddParameter("Snis7Activate");
            var snisActivate7 = AddParameter("Snis8Activate");
            var snisReadyOut6 = AddParameter("Snis7ReadyOut");
            var snisReadyOut7 = AddParameter("Snis8ReadyOut");

            var snisValue60 = AddOutputSelectorParameter("Snis724val");
            var snisMode60 = AddParameter("Snis724mode");
            var snisValue61 = AddOutputSelectorParameter("Snis725val");
            var snisMode61 = AddParameter("Snis725mode");
            var snisValue62 = AddOutputSelectorParameter("Snis726val");
            var snisMode62 = AddParameter("Snis726mode");
            var snisValue63 = AddOutputSelectorParameter("Snis727val");
            var snisMode63 = AddParameter("Snis727mode");
            var snisValue70 = AddOutputSelectorParameter("Snis828val");
            var snisMode70 = AddParameter("Snis828mode");
            var snisValue71 = AddOutputSelectorParameter("Snis829val");
            var snisMode71 = AddParameter("Snis829mode");
            var snisValue72 = AddOutputSelectorParameter("Snis830val");
            var snisMode72 = AddParameter("Snis830mode");
            var snisValue73 = AddOutputSelectorParameter("Snis831val");
            var snisMode73 = AddParameter("Snis831mode");

            if (boolInputCount >= 32)
            {
                AddBoundaryInput(new NetworkInput(snisValue60, snisActivate6, null, snisMode60, snisReadyOut6));
                AddBoundaryInput(new NetworkInput(snisValue61, snisActivate6, null, snisMode61, snisReadyOut6));
                AddBoundaryInput(new NetworkInput(snisValue62, snisActivate6, null, snisMode62, snisReadyOut6));
                AddBoundaryInput(new NetworkInput(snisValue63, snisActivate6, null, snisMode63, snisReadyOut6));
                AddBoundaryInput(new NetworkInput(snisValue70, snisActivate7, null, snisMode70, snisReadyOut7));
                AddBoundaryInput(new NetworkInput(snisValue71, snisActivate7, null, snisMode71, snisReadyOut7));
                AddBoundaryInput(new NetworkInput(snisValue72, snisActivate7, null, snisMode72, snisReadyOut7));
                AddBoundaryInput(new NetworkInput(snisValue73, snisActivate7, null, snisMode73, snisReadyOut7));
            }

            // Configure 4 functions with integer inputs
            var sinisActivate = AddParameter("SinisActivate");
            var sinisReadyOut = AddParameter("SinisReadyOut");
            var sinisValue0 = AddOutputSelectorParameter("Sinis1val");
            var sinisValue1 = AddOutputSelectorParameter("Sinis2val");
            var sinisValue2 = AddOutputSelectorParameter("Sinis3val");
            var sinisValue3 = AddOutputSelectorParameter("Sinis4val");

            var sinisMode0 = AddParameter("Sinis1mode");
            var sinisMode1 = AddParameter("Sinis2mode");
            var sinisMode2 = AddParameter("Sinis3mode");
            var sinisMode3 = AddParameter("Sinis4mode");

            // The integer inputs share one activate and one ready parameter. Example:
            // intInputCount 2 adds only the Sinis1val and Sinis2val inputs, and any count above 4
            // still adds four.
            if (intInputCount >= 1)
            {
                AddBoundaryInput(new NetworkInput(sinisValue0, sinisActivate, null, sinisMode0, sinisReadyOut));
            }

            if (intInputCount >= 2)
            {
                AddBoundaryInput(new NetworkInput(sinisValue1, sinisActivate, null, sinisMode1, sinisReadyOut));
            }

            if (intInputCount >= 3)
            {
                AddBoundaryInput(new NetworkInput(sinisValue2, sinisActivate, null, sinisMode2, sinisReadyOut));
            }

            if (intInputCount >= 4)
            {
                AddBoundaryInput(new NetworkInput(sinisValue3, sinisActivate, null, sinisMode3, sinisReadyOut));
            }
        }

        /// <summary>
        /// A null configuration adds no network inputs.
        /// </summary>
        private void ConfigureFsoeInputs(FsoeInputOutputConfig inputOutputConfig)
        {
            if (inputOutputConfig != null)
            {
                ConfigureNetworkInputs(inputOutputConfig.BoolInputCount, inputOutputConfig.IntInputCount);
            }
        }

        private void ConfigureProfiSafeInputs(int inputConfiguration)
        {
            // Not Yet Supported
            ConfigureNoneInputs();
        }

        private void ConfigureNoneInputs()
        {
            return;
        }

        /// <summary>
        /// Always adds sixteen setup inputs: four functions of four inputs, each function sharing
        /// one activate and one ready parameter.
        /// </summary>
        private void ConfigureSetupInputs()
        {
            // Configure 4 functions each with 4 input values
            var bisActivate0 = AddParameter("Bis1Activate");
            var bisActivate1 = AddParameter("Bis2Activate");
            var bisActivate2 = AddParameter("Bis3Activate");
            var bisActivate3 = AddParameter("Bis4Activate");
            var bisReadyOut0 = AddParameter("Bis1ReadyOut");
            var bisReadyOut1 = AddParameter("Bis2ReadyOut");
            var bisReadyOut2 = AddParameter("Bis3ReadyOut");
            var bisReadyOut3 = AddParameter("Bis4ReadyOut");

            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis11val"), bisActivate0, bisReadyOut0));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis12val"), bisActivate0, bisReadyOut0));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis13val"), bisActivate0, bisReadyOut0));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis14val"), bisActivate0, bisReadyOut0));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis25val"), bisActivate1, bisReadyOut1));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis26val"), bisActivate1, bisReadyOut1));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis27val"), bisActivate1, bisReadyOut1));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis28val"), bisActivate1, bisReadyOut1));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis39val"), bisActivate2, bisReadyOut2));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis310val"), bisActivate2, bisReadyOut2));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis311val"), bisActivate2, bisReadyOut2));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis312val"), bisActivate2, bisReadyOut2));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis413val"), bisActivate3, bisReadyOut3));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis414val"), bisActivate3, bisReadyOut3));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis415val"), bisActivate3, bisReadyOut3));
            AddBoundaryInput(new SetupInput(AddOutputSelectorParameter("Bis416val"), bisActivate3, bisReadyOut3));
        }

        /// <summary>
        /// The four Add helpers share one rule: the factory must return a parameter whose valid
        /// state is Valid, otherwise InvalidProgramException is thrown. That aborts the
        /// BuildBoundaryInputs run, and with it the Initialise or network-change handler that
        /// started it.
        /// </summary>
        private ISafetyParameter AddParameter(string name)
        {
            var parameter = _mainViewModel.ParameterFactory.GenerateSafetyParameter(name, this, true);
            if (parameter == null || parameter.ParameterValidState != FenveZa.Parameters.UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }
            return parameter;
        }

        private ISafetyParameter AddDiagnosticParameter(string name)
        {
            var parameter = _mainViewModel.ParameterFactory.GenerateDiagnosticParameter(name, this, true);
            if (parameter == null || parameter.ParameterValidState != FenveZa.Parameters.UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }
            return parameter;
        }

        private OutputSelectorParameter AddOutputSelectorParameter(string name)
        {
            var parameter = _mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(name, this, true);
            if (parameter == null || parameter.ParameterValidState != FenveZa.Parameters.UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }
            return parameter;
        }

        private InputSelectorParameter AddResetSelectorParameter(string name)
        {
            var parameter = _mainViewModel.ParameterFactory.GenerateInputSelectorParameter(name, this, true);
            if (parameter == null || parameter.ParameterValidState != FenveZa.Parameters.UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }
            return parameter;
        }

        /// <summary>
        /// Separate from Validate and BuildBoundaryInputs: enables each input whose output
        /// parameter has safety connections, sets its activate parameter, and resets the parameters
        /// of every function group with no connected input.
        /// </summary>
        internal void ConfigureInputFunctions()
        {
            ConfigureHardwareInputFunctions();
            ConfigureNetworkInputFunctions();
            ConfigureSetupInputFunctions();
        }

        private void ConfigureHardwareInputFunctions()
        {
            const int numberOfFunctionTypes = 1;
            const int numberOfFunctionInstances = 4;
            const int caaFunctionTypeStartNumber = 20;

            for (var functionTypeIndex = 0; functionTypeIndex < numberOfFunctionTypes; functionTypeIndex++)
            {
                var hasAnyConnections = false;
                for (var functionInstance = 1; functionInstance <= numberOfFunctionInstances; functionInstance++)
                {
                    // Example: with one type and four instances, the numbers are 0 × 100 + 20 + 1
                    // to 4, that is, 21 to 24.
                    var parameterNumber = functionTypeIndex * 100 + caaFunctionTypeStartNumber + functionInstance;
                    var hardwareInput = BoundaryHardwareInputs.FirstOrDefault(
                        c => c.OutputParameter.ParamNumber == parameterNumber);
                    if (hardwareInput != null)
                    {
                        // A connected input is enabled and its activate parameter, shared with the
                        // other inputs of the same function, is set true; an unconnected input is
                        // only disabled, so activate is not cleared here.
                        if (hardwareInput.OutputParameter.SafetyConnections.Any())
                        {
                            hardwareInput.IsEnabled = true;
                            hardwareInput.ActivateParameter.Value = true;
                            hasAnyConnections = true;
                        }
                        else
                        {
                            hardwareInput.IsEnabled = false;
                        }
                    }
                }

                // The function's parameters are defaulted only when no instance of the type is
                // connected, so one connected instance keeps the whole group. A number with no
                // matching input counts as unconnected.
                if(!hasAnyConnections)
                    DefaultParameters("SafeBooleanHardwareInputs", functionTypeIndex);
            }
        }

        private void ConfigureNetworkInputFunctions()
        {
            const int NetworkBooleanInputs = 8;
            const int NetworkBooleanInstances = 4;
            const int BooleanInputParameterOffSet = 20;
            for (var functionTypeIndex = 0; functionTypeIndex < NetworkBooleanInputs; functionTypeIndex++)
            {
                var hasAnyConnections = false;
                for (var functionInstance = 1; functionInstance <= NetworkBooleanInstances; functionInstance++)
                {
                    // Example: type 3, instance 2 gives 3 × 100 + 20 + 2 = 322. Types 0 to 7 cover
                    // up to 32 boolean inputs, and types whose block was not built find no inputs
                    // and so are defaulted.
                    var parameterNumber = functionTypeIndex * 100 + BooleanInputParameterOffSet + functionInstance;
                    var networkInput = BoundaryNetworkInputs.FirstOrDefault(
                        c => c.OutputParameter.ParamNumber == parameterNumber);
                    if (networkInput != null)
                    {
                        if (networkInput.OutputParameter.SafetyConnections.Any())
                        {
                            networkInput.IsEnabled = true;
                            networkInput.ActivateParameter.Value = true;
                            hasAnyConnections = true;
                        }
                        else
                        {
                            networkInput.IsEnabled = false;
                        }
                    }
                }

                if (!hasAnyConnections)
                    DefaultParameters("SafeBooleanNetworkInputs", functionTypeIndex);
            }

            const int NetworkIntegerTypes = 1;
            const int NetworkIntegerInstances = 4;
            const int IntegerInputParameterOffSet = 75;
            for (var functionTypeIndex = 0; functionTypeIndex < NetworkIntegerTypes; functionTypeIndex++)
            {
                var hasAnyConnections = false;
                for (var functionInstance = 1; functionInstance <= NetworkIntegerInstances; functionInstance++)
                {
                    // For the single integer type the numbers are 76 to 79.
                    var parameterNumber = functionTypeIndex * 100 + IntegerInputParameterOffSet + functionInstance;
                    var networkInput = BoundaryNetworkInputs.FirstOrDefault(
                        c => c.OutputParameter.ParamNumber == parameterNumber);
                    if (networkInput != null)
                    {
                        if (networkInput.OutputParameter.SafetyConnections.Any())
                        {
                            networkInput.IsEnabled = true;
                            networkInput.ActivateParameter.Value = true;
                            hasAnyConnections = true;
                        }
                        else
                        {
                            networkInput.IsEnabled = false;
                        }
                    }
                }

                if (!hasAnyConnections)
                    DefaultParameters("SafeIntegerNetworkInputs", functionTypeIndex);
            }
        }

        private void ConfigureSetupInputFunctions()
        {
            const int SetupBooleanTypes = 4;
            const int SetupBooleanInstances = 4;
            const int SetupParamOffset = 40;
            for (var functionTypeIndex = 0; functionTypeIndex < SetupBooleanTypes; functionTypeIndex++)
            {
                var hasAnyConnections = false;
                for (var functionInstance = 1; functionInstance <= SetupBooleanInstances; functionInstance++)
                {
                    // Example: type 2, instance 4 gives 244; the four types cover 41-44, 141-144,
                    // 241-244 and 341-344.
                    var parameterNumber = functionTypeIndex * 100 + SetupParamOffset + functionInstance;
                    var setupInput = BoundarySetupInputs.FirstOrDefault(
                        c => c.OutputParameter.ParamNumber == parameterNumber);
                    if (setupInput != null)
                    {
                        if (setupInput.OutputParameter.SafetyConnections.Any())
                        {
                            setupInput.IsEnabled = true;
                            setupInput.ActivateParameter.Value = true;
                            hasAnyConnections = true;
                        }
                        else
                        {
                            setupInput.IsEnabled = false;
                        }
                    }
                }

                if (!hasAnyConnections)
                    DefaultParameters("BooleanInput", functionTypeIndex);
            }
        }

        /// <summary>
        /// Rebuilding clears and disposes the old inputs, so any reference held to an earlier input
        /// no longer belongs to the collections.
        /// </summary>
        private void OnNetworkConfigurationChanged(object sender, EventArgs e)
        {
            BuildBoundaryInputs();
        }

        /// <summary>
        /// A change in any input's validation-relevant state recomputes every message, not only
        /// that input's.
        /// </summary>
        private void OnBoundaryInput_ValidationPropertiesChanged(object sender, EventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// A new reset source can change both the reset-source warnings and the auto-reset
        /// connection check, so everything is validated again.
        /// </summary>
        private void OnHardwareInputResetSelectorParameter_ParameterValueChanged(
            object sender,
            OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            Validate();
        }

        private void OnHardwareInputAutoResetParameter_ParameterValueChanged(
            object sender,
            OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Recomputed from all hardware inputs rather than only the sender, so moving one input
        /// away from mode 2 keeps the flag set while another input still uses that mode.
        /// </summary>
        private void OnHardwareInput_InputModeChanged(object sender, EventArgs e)
        {
            PulsedOutputsActivated = BoundaryHardwareInputs.Any(h => h.ModeParameter.Value.AsInt == 2);
        }
    }
}
