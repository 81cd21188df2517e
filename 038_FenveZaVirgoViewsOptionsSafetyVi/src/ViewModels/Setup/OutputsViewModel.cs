/*
 * Builds the safety output setup view model from three collections of boundary outputs: hardware,
 * network and setup outputs, each made from named parameters supplied by the main view model's
 * parameter factory. Initialise creates the collections, fills them to match the current network
 * type and output configuration, prepares one diagram view model per output kind, and subscribes
 * to network-configuration and boundary-output change events. Those events lead to a full rebuild
 * or a revalidation. Validate copies messages from failing outputs into the matching diagram and
 * adds one summary warning, followed by an FSoE reserved-output check. Three mutually exclusive
 * selection indexes choose which help group is shown, and ConfigureOutputFunctions enables
 * connected outputs or defaults parameter groups that have no connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagrams;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    /// <summary>
    /// Owns the boundary output objects: it subscribes to their validation events when adding them,
    /// and it unsubscribes and disposes them when clearing or disposing.
    /// </summary>
    public class OutputsViewModel : SetupViewModelBase
    {
        #region Fields & Properties

        /// <summary>
        /// Class-level NLog logger, used here only to trace the selector update step in
        /// UpdateInputAndOutputSelectors.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Backing field for SelectedDiagram, which also serves as the InnerSelectedItem reported
        /// to the base class.
        /// </summary>
        private DiagramViewModelBase _selectedDiagram;
        /// <summary>
        /// The three index fields use -1 for "nothing selected". The setters below keep at most one
        /// of them non-negative at a time.
        /// </summary>
        private int _hardwareIndex = -1;
        private int _networkIndex = -1;
        private int _setupIndex = -1;

        /// <summary>
        /// Filled by AddBoundaryOutput and emptied by ClearBoundaryOutputs. Initialise replaces the
        /// collection instance itself, so bindings must observe the property rather than hold an
        /// old instance.
        /// </summary>
        public ObservableCollection<HardwareOutput> BoundaryHardwareOutputs { get; private set; }

        public ObservableCollection<NetworkOutput> BoundaryNetworkOutputs { get; private set; }

        public ObservableCollection<SetupOutput> BoundarySetupOutputs { get; private set; }

        /// <summary>
        /// Selecting a hardware row (value &gt;= 0) clears the network and setup selections, so the
        /// three lists act as one selection. Setting -1 leaves the other two indexes untouched.
        /// </summary>
        public int HardwareSelectedIndex
        {
            get
            {
                return _hardwareIndex;
            }
            set
            {
                // Only a real selection resets the other lists. Without this guard, a list
                // reporting -1 as it deselects would wipe out the selection just made in another
                // list.
                if (value >= 0)
                {
                    _networkIndex = -1;
                    _setupIndex = -1;
                }

                // The field is stored before the help refresh so that RefreshHelpAfterIndexChange
                // reads the new value through the getter.
                _hardwareIndex = value;
                // The help panel is refreshed on every assignment, even when the value is
                // unchanged, because no equality check comes first.
                RefreshHelpAfterIndexChange();
            }
        }

        /// <summary>
        /// Same exclusivity rule as HardwareSelectedIndex: a value of 0 or more resets the hardware
        /// and setup indexes to -1 before storing. For example, setting 3 while hardware is 0
        /// leaves hardware -1, network 3 and setup -1.
        /// </summary>
        public int NetworkSelectedIndex
        {
            get
            {
                return _networkIndex;
            }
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
        /// Same exclusivity rule for the setup list: a non-negative value clears the network and
        /// hardware indexes, and the help group then resolves to the setup code.
        /// </summary>
        public int SetupSelectedIndex
        {
            get
            {
                return _setupIndex;
            }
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
        /// The diagram view models are created lazily in Initialise and reused on later Initialise
        /// calls. Validate writes warning and information messages into each one's own collections.
        /// </summary>
        public HardwareOutputsViewModel HardwareOutputsDiagramViewModel { get; private set; }

        public SetupOutputsViewModel SetupOutputsDiagramViewModel { get; private set; }

        public NetworkOutputsViewModel NetworkOutputsDiagramViewModel { get; private set; }

        /// <summary>
        /// Setting a different diagram raises change notifications for SelectedDiagram and for the
        /// inner selected item. Assigning the same instance raises nothing.
        /// </summary>
        public DiagramViewModelBase SelectedDiagram
        {
            get
            {
                return _selectedDiagram;
            }
            set
            {
                // This reference comparison stops duplicate notifications when bindings write back
                // the current value.
                if (_selectedDiagram != value)
                {
                    _selectedDiagram = value;
                    RaisePropertyChanged(() => SelectedDiagram);

                    // InnerSelectedItem is computed from SelectedDiagram, so the base class must
                    // be told after every change of the diagram.
                    RaiseInnerSelectedItemChanged();
                }
            }
        }

        /// <summary>
        /// Exposes the currently selected diagram as this page's inner selected item. It is null
        /// until a diagram is selected.
        /// </summary>
        public override IInnerSelectedItem InnerSelectedItem
        {
            get
            {
                return SelectedDiagram;
            }
        }
        #endregion

        /// <summary>
        /// Combines all three collections into one sequence as BoundaryOutput, in hardware,
        /// network, setup order. Validate iterates this sequence.
        /// </summary>
        internal IEnumerable<BoundaryOutput> AllBoundaryOutputs
        {
            get
            {
                // The null-conditional yields null when the hardware collection has not been
                // created yet. Union also drops any output that appears twice by equality, so each
                // output is visited only once.
                return BoundaryHardwareOutputs?.Cast<BoundaryOutput>()
                    .Union(BoundaryNetworkOutputs)
                    .Union(BoundarySetupOutputs);
            }
        }

        /// <summary>
        /// Call order matters: the collections must exist before BuildBoundaryOutputs fills them.
        /// The diagram view models are created after that build, so the Validate inside the first
        /// build returns Success at its early exit.
        /// </summary>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Fresh collections are created on every Initialise, so the build below always starts
            // from empty lists.
            BoundaryHardwareOutputs = new ObservableCollection<HardwareOutput>();
            BoundaryNetworkOutputs = new ObservableCollection<NetworkOutput>();
            BoundarySetupOutputs = new ObservableCollection<SetupOutput>();

            // This requires _mainViewModel to be set by base.Initialise above. Otherwise
            // BuildBoundaryOutputs skips every Configure step.
            BuildBoundaryOutputs();

            // Existing diagram view models are kept and only re-initialised, so repeated
            // Initialise calls do not create new diagram instances.
            if (HardwareOutputsDiagramViewModel == null)
            {
                HardwareOutputsDiagramViewModel = new HardwareOutputsViewModel();
            }

            // Each diagram view model receives the same main view model, in the order hardware,
            // setup, network.
            HardwareOutputsDiagramViewModel.Initialise(mainViewModel);

            if (SetupOutputsDiagramViewModel == null)
            {
                SetupOutputsDiagramViewModel = new SetupOutputsViewModel();
            }

            SetupOutputsDiagramViewModel.Initialise(mainViewModel);

            if (NetworkOutputsDiagramViewModel == null)
            {
                NetworkOutputsDiagramViewModel = new NetworkOutputsViewModel();
            }

            NetworkOutputsDiagramViewModel.Initialise(mainViewModel);

            // Unsubscribing before subscribing keeps exactly one handler attached when Initialise
            // runs more than once, so a network change triggers only one rebuild.
            mainViewModel.NetworkSetup.NetworkConfigurationChanged -= OnNetworkConfigurationChanged;
            mainViewModel.NetworkSetup.NetworkConfigurationChanged += OnNetworkConfigurationChanged;

            // The same remove-then-add pattern applies to the input/output manager's event, which
            // triggers only revalidation, not a rebuild.
            InputOutputManager.BoundaryOutputsChanged -= OnInputOutputManager_BoundaryOutputsChanged;
            InputOutputManager.BoundaryOutputsChanged += OnInputOutputManager_BoundaryOutputsChanged;
        }

        /// <summary>
        /// Appends every string from the source to the target in order, without clearing the target
        /// and without removing duplicates. Validate relies on this to gather the messages of
        /// several outputs into one diagram.
        /// </summary>
        private void AppendCollection(ObservableCollection<string> from, ObservableCollection<string> to)
        {
            foreach (string v in from)
            {
                to.Add(v);
            }
        }

        /// <summary>
        ///     FSoE required function blocks are reserved in Output selectors.
        ///     Display a warning message if they are mapped regardless of the network is configured or not.
        /// </summary>
        /// <returns>Warning message if the reserved output is selected. otherwise null.</returns>
        private string ValidateFSoEProfileOutputs()
        {
            // Takes the first 16 safe-bool network outputs by position (the index in Where), keeps
            // their input selector parameters, and retains only those whose
            // OnlineValueSourceParameter is not null, meaning those currently mapped to a source.
            InputSelectorParameter[] parameters = NetworkOutputsDiagramViewModel.SafeBoolNetworkOutputs
                .Where((p, i) => i < 16)
                .Select(p => p.InputParameter)
                .Where(ip => ip.OnlineValueSourceParameter != null)
                .ToArray();

            // Looks up the mapped parameters at two fixed addresses. FirstOrDefault returns null
            // when no parameter has that address, and the hash set below then holds null in its
            // place.
            InputSelectorParameter driveFlt8 = parameters.Where(
                p => p.Address.FixedPointValue == 85001L).FirstOrDefault();
            InputSelectorParameter driveAlm8 = parameters.Where(
                p => p.Address.FixedPointValue == 85104L).FirstOrDefault();

            // The two parameters looked up above form the set to exclude. If both lookups fail,
            // the set is just { null }, and excluding it removes nothing that matters.
            IEnumerable<InputSelectorParameter> forbiddenParams = new HashSet<InputSelectorParameter>() { driveFlt8, driveAlm8 };
            HashSet<InputSelectorParameter> allowedParams = new HashSet<InputSelectorParameter>(parameters);
            // ExceptWith removes the two excluded parameters, leaving only mapped parameters at
            // other addresses. For example, with three mapped parameters, two of them at the
            // excluded addresses, one remains.
            allowedParams.ExceptWith(forbiddenParams);

            // Any remaining parameter produces the warning. An empty remainder, such as when
            // nothing is mapped or only the two excluded addresses are mapped, returns null.
            if (allowedParams.Count() > 0)
            {
                return string.Format(Strings.SR.WarningMessage_FSoEProfileReservedAreMapped, "outputs");
            }

            return null;
        }

        /// <summary>
        /// Rebuilds all output messages from scratch and returns OutputSetupFailed at the first
        /// failing stage: first the per-output warnings, then the FSoE reserved check. Information
        /// messages alone never cause a failure.
        /// </summary>
        internal override ValidationCode Validate()
        {
            // Before the diagram view models exist, which includes the Validate inside the first
            // BuildBoundaryOutputs, there is nothing to report into, so validation passes.
            if (HardwareOutputsDiagramViewModel == null)
            {
                return ValidationCode.Success;
            }

            // Clear the warning messages for the Diagram Resources and Outputs
            HardwareOutputsDiagramViewModel.WarningMessages.Clear();
            // The information messages are cleared together with the warnings, so stale entries
            // from an earlier run never survive a revalidation.
            HardwareOutputsDiagramViewModel.InformationMessages.Clear();
            NetworkOutputsDiagramViewModel.WarningMessages.Clear();
            NetworkOutputsDiagramViewModel.InformationMessages.Clear();
            SetupOutputsDiagramViewModel.WarningMessages.Clear();
            SetupOutputsDiagramViewModel.InformationMessages.Clear();

            // Each output that fails its own Validate has its messages routed to the diagram of
            // its kind. Outputs that pass add nothing.
            foreach (BoundaryOutput boundaryOutput in this.AllBoundaryOutputs)
            {
                // The messages are copied from the output only when its own validation reports
                // failure, so a passing output's collections are not read.
                if (!boundaryOutput.Validate())
                {
                    if (boundaryOutput is HardwareOutput)
                    {
                        this.AppendCollection(boundaryOutput.WarningMessages, this.HardwareOutputsDiagramViewModel.WarningMessages);
                        this.AppendCollection(boundaryOutput.InformationMessages, this.HardwareOutputsDiagramViewModel.InformationMessages);
                    }
                    else if (boundaryOutput is NetworkOutput)
                    {
                        this.AppendCollection(boundaryOutput.WarningMessages, this.NetworkOutputsDiagramViewModel.WarningMessages);
                        this.AppendCollection(boundaryOutput.InformationMessages, this.NetworkOutputsDiagramViewModel.InformationMessages);
                    }
                    else if (boundaryOutput is SetupOutput)
                    {
                        this.AppendCollection(boundaryOutput.WarningMessages, this.SetupOutputsDiagramViewModel.WarningMessages);
                        this.AppendCollection(boundaryOutput.InformationMessages, this.SetupOutputsDiagramViewModel.InformationMessages);
                    }
                }
            }

            // The page-level messages are reset only after the diagram messages are rebuilt,
            // because the summary below is derived from them.
            WarningMessages.Clear();
            InformationMessages.Clear();

            var hardwareOutputsSummaryMessages = HardwareOutputsDiagramViewModel.WarningMessages;
            var networkOutputsSummaryMessages = NetworkOutputsDiagramViewModel.WarningMessages;
            var setupOutputsSummaryMessages = SetupOutputsDiagramViewModel.WarningMessages;

            // Only warning counts decide the outcome. If the hardware diagram has two warnings and
            // the others none, one generic summary line is added and validation fails.
            if (hardwareOutputsSummaryMessages.Count > 0 || networkOutputsSummaryMessages.Count > 0 || setupOutputsSummaryMessages.Count > 0)
            {
                WarningMessages.Add(Strings.SR.WarningMessage_InvalidOutputs);
                return ValidationCode.OutputSetupFailed;
            }

            // Now check the FSoE Reserved bits in Network Outputs
            if (_mainViewModel.NetworkSetup.IsFSoEProfileConfigured())
            {
                // Reached only when no output-level warning exists and an FSoE profile is
                // configured. A non-null result becomes the page warning and fails validation.
                string fsoeProfileOutputsWarning = ValidateFSoEProfileOutputs();
                if (fsoeProfileOutputsWarning != null)
                {
                    WarningMessages.Add(fsoeProfileOutputsWarning);
                    return ValidationCode.OutputSetupFailed;
                }
            }

            return ValidationCode.Success;
        }

        /// <summary>
        /// Detaches from both event sources, disposes every boundary output, then disposes the
        /// three diagram view models. The diagram view models and collections are dereferenced
        /// directly, so this expects Initialise to have run.
        /// </summary>
        public override void Dispose()
        {
            // The network event is removed only when the main view model and its network setup are
            // both present, so Dispose does not throw when they are absent.
            if (_mainViewModel != null && _mainViewModel.NetworkSetup != null)
            {
                _mainViewModel.NetworkSetup.NetworkConfigurationChanged -= OnNetworkConfigurationChanged;
            }

            // Clearing the outputs first releases their validation subscriptions before the
            // diagrams they report to are disposed.
            ClearBoundaryOutputs();

            InputOutputManager.BoundaryOutputsChanged -= OnInputOutputManager_BoundaryOutputsChanged;

            // All three diagram view models are disposed in the order in which Initialise set them
            // up.
            HardwareOutputsDiagramViewModel.Dispose();
            SetupOutputsDiagramViewModel.Dispose();
            NetworkOutputsDiagramViewModel.Dispose();

            base.Dispose();
        }

        #region Methods

        /// <summary>
        /// Selecting hardware index 0 also clears the network and setup indexes and, through the
        /// setter, points the help panel at the hardware output group.
        /// </summary>
        internal override void RefreshHelp()
        {
            HardwareSelectedIndex = 0;
        }

        /// <summary>
        /// Maps the active selection to a help group code, giving hardware first priority, then
        /// network, then setup. When all indexes are -1, the code stays "EMPTY".
        /// </summary>
        private void RefreshHelpAfterIndexChange()
        {
            // This fallback code is looked up as a group like any other. If GetGroup finds nothing
            // for it, the help panel is left unchanged.
            string code = "EMPTY";

            // The order of these checks only matters if more than one index is non-negative. The
            // setters normally prevent that, but direct field state could still hold it.
            if (HardwareSelectedIndex >= 0)
            {
                code = "OUTPUT_SHOS_HARDWARE";
            }
            else if (NetworkSelectedIndex >= 0)
            {
                code = "OUTPUT_SNOS_NETWORK";
            }
            else if (SetupSelectedIndex >= 0)
            {
                code = "OUTPUT_BOS_SETUP";
            }

            // Groups are resolved against the device shown in the main view, so the same code can
            // yield different groups for different devices.
            IGroup group = GetGroup(_mainViewModel.ViewDevice, code);

            // A code with no matching group leaves the current help selection in place instead of
            // clearing it.
            if (group != null)
            {
                this.SetHelpPanelSelection(group);
            }
        }

        /// <summary>
        /// Routes the output to the collection of its concrete type and subscribes to its
        /// validation changes, so any edit to the output triggers a full Validate of the page.
        /// </summary>
        private void AddBoundaryOutput(BoundaryOutput boundaryOutput)
        {
            if (boundaryOutput is HardwareOutput)
            {
                BoundaryHardwareOutputs.Add((HardwareOutput)boundaryOutput);
            }
            else if (boundaryOutput is NetworkOutput)
            {
                BoundaryNetworkOutputs.Add((NetworkOutput)boundaryOutput);
            }
            else if (boundaryOutput is SetupOutput)
            {
                BoundarySetupOutputs.Add((SetupOutput)boundaryOutput);
            }

            // The subscription is made for every output passed in, including one of a type that
            // none of the three branches stores.
            boundaryOutput.ValidationPropertiesChanged += OnBoundaryOutput_ValidationPropertiesChanged;
        }

        /// <summary>
        /// Walks each typed collection, unsubscribing and disposing each output before emptying it.
        /// Without the unsubscribe, a disposed output could still trigger Validate on this view
        /// model.
        /// </summary>
        private void ClearBoundaryOutputs()
        {
            foreach (HardwareOutput boundaryOutput in BoundaryHardwareOutputs)
            {
                boundaryOutput.ValidationPropertiesChanged -= OnBoundaryOutput_ValidationPropertiesChanged;
                boundaryOutput.Dispose();
            }

            BoundaryHardwareOutputs.Clear();

            foreach (NetworkOutput boundaryOutput in BoundaryNetworkOutputs)
            {
                boundaryOutput.ValidationPropertiesChanged -= OnBoundaryOutput_ValidationPropertiesChanged;
                boundaryOutput.Dispose();
            }

            BoundaryNetworkOutputs.Clear();

            foreach (SetupOutput boundaryOutput in BoundarySetupOutputs)
            {
                boundaryOutput.ValidationPropertiesChanged -= OnBoundaryOutput_ValidationPropertiesChanged;
                boundaryOutput.Dispose();
            }

            BoundarySetupOutputs.Clear();
        }

        /// <summary>
        /// The whole rebuild runs inside a nested wait cursor scope: clear, add hardware outputs,
        /// add network outputs for the current network type, add setup outputs, sync the selectors,
        /// then validate.
        /// </summary>
        private void BuildBoundaryOutputs()
        {
            // The wait cursor is released by the using block even if a parameter lookup throws
            // InvalidProgramException during the build.
            using (new NestedWaitCursor())
            {
                // Old outputs are disposed and detached before any new ones are created, so a
                // rebuild never holds both sets.
                ClearBoundaryOutputs();

                // Without a main view model there is no parameter factory, so all three
                // collections stay empty, yet the selectors are still updated and Validate still
                // runs below.
                if (_mainViewModel != null)
                {
                    // Hardware outputs are added whenever a main view model exists, even without
                    // network setup.
                    ConfigureHardwareOutputs();

                    // Configure the network outputs if the network is available.
                    if (_mainViewModel.NetworkSetup != null)
                    {
                        // The network type picks the branch below. outputConfiguration is used
                        // only by the CIP Safety branch, since the ProfiSafe branch ignores it.
                        NetworkType networkType = _mainViewModel.NetworkSetup.NetworkConfiguration.NetworkType;
                        int outputConfiguration = _mainViewModel.NetworkSetup.NetworkConfiguration.OutputConfiguration;

                        switch (networkType)
                        {
                            case NetworkType.CIPSafety:
                                {
                                    ConfigureCipSafetyOutputs(outputConfiguration);
                                }

                                break;

                            case NetworkType.FSoE:
                                {
                                    // The FSoE branch needs the concrete FSoE configuration to
                                    // read its selected input/output configuration. If the
                                    // configuration is of another type, no network outputs are
                                    // added.
                                    if (_mainViewModel.NetworkSetup.NetworkConfiguration is NetworkFsoe fsoeNetworkConfiguration)
                                    {
                                        FsoeInputOutputConfig inputOutputConfig = fsoeNetworkConfiguration.SelectedInputOutputConfiguration;
                                        ConfigureFsoeOutputs(inputOutputConfig);
                                    }
                                }

                                break;

                            case NetworkType.ProfiSafe:
                                {
                                    // ProfiSafe delegates to ConfigureNoneOutputs, which adds
                                    // nothing, so no network outputs exist for this type.
                                    ConfigureProfiSafeOutputs(outputConfiguration);
                                }

                                break;

                            // Any other network type gets no network outputs, and setup outputs
                            // are still added after the switch.
                            default:
                                {
                                    ConfigureNoneOutputs();
                                }

                                break;
                        }

                        // Setup outputs are created only inside the network-setup check, so they
                        // are absent when NetworkSetup is null.
                        ConfigureSetupOutputs();
                    }
                }

                // Selectors are synced after all outputs exist, so the manager sees the full,
                // current sets. Validate then reports on the rebuilt outputs.
                UpdateInputAndOutputSelectors();
                Validate();
            }
        }

        /// <summary>
        /// Hands the freshly built collections to InputOutputManager: all three feed the outer
        /// inputs, setup outputs feed the reset inputs, and hardware outputs feed the status
        /// outputs.
        /// </summary>
        private void UpdateInputAndOutputSelectors()
        {
            // Update the inputs and outputs to match the boundary outputs
            Logger.Info("Updating input selectors and output selectors to match boundary outputs");

            // UpdateOuterInputs reports whether anything changed. The result is only logged here
            // and does not alter the steps that follow.
            if (InputOutputManager.UpdateOuterInputs(BoundaryHardwareOutputs, BoundaryNetworkOutputs, BoundarySetupOutputs))
            {
                Logger.Info("Boundary outputs have changed");
            }

            // These two updates run whether or not the outer inputs changed.
            InputOutputManager.UpdateResetInputs(BoundarySetupOutputs);
            InputOutputManager.UpdateStatusOutputs(BoundaryHardwareOutputs);
        }

        /// <summary>
        /// Changes reported by the manager only require revalidation, not a rebuild, because the
        /// output objects themselves stay the same.
        /// </summary>
        private void OnInputOutputManager_BoundaryOutputsChanged(object sender, EventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Builds the two hardware outputs. Both share one activate, one diagnostic and one ready
        /// parameter, so enabling or diagnosing one affects the shared value seen by both.
        /// </summary>
        private void ConfigureHardwareOutputs()
        {
            ISafetyParameter quaneNiafileParameter;
            ISafetyParameter actiDiagParameter;
            ISafetyParameter actiReadyParameter;

            // The shared parameters are generated once and passed to both outputs. Generating them
            // per output would give each output its own parameter instance.
            quaneNiafileParameter = this.AddParameter("ShosActivate");
            actiDiagParameter = this.AddDiagnosticParameter("ShosDiagnosticOut");
            actiReadyParameter = this.AddParameter("ShosReadyOut");

            // Hardware outputs
            this.AddBoundaryOutput(
                new HardwareOutput(
                    this.AddInputSelectorParameter("Shos1ctrlSource"),
                    quaneNiafileParameter,
                    null,
                    this.AddInputSelectorParameter("Shos1ftsSource"),
                    this.AddOutputSelectorParameter("ShosSo1Status"),
                    actiDiagParameter,
                    actiReadyParameter));

            // The second output obtains its second selector through AddFtsParameter, which passes
            // null instead of this to the factory, unlike the first output's selector.
            this.AddBoundaryOutput(
                new HardwareOutput(
                    this.AddInputSelectorParameter("Shos2ctrlSource"),
                    quaneNiafileParameter,
                    null,
                    this.AddFtsParameter("Shos2ftsSource"),
                    this.AddOutputSelectorParameter("ShosSo2Status"),
                    actiDiagParameter,
                    actiReadyParameter));
        }

        /// <summary>
        /// Maps a CIP Safety output configuration to counts of boolean and integer outputs: boolean
        /// = 8 × ((n + 1) / 2) and integer = n / 2 using integer division. For example, 5 gives 24
        /// and 2.
        /// </summary>
        private void ConfigureCipSafetyOutputs(int outputConfiguration)
        {
            // Configuration values outside 1 to 8 match no case, so no network outputs are added.
            switch (outputConfiguration)
            {
                case 1:
                    this.ConfigureNetworkOutputs(8, 0);
                    break;

                case 2:
                    this.ConfigureNetworkOutputs(8, 1);
                    break;

                case 3:
                    this.ConfigureNetworkOutputs(16, 1);
                    break;

                case 4:
                    this.ConfigureNetworkOutputs(16, 2);
                    break;

                case 5:
                    this.ConfigureNetworkOutputs(24, 2);
                    break;

                case 6:
                    this.ConfigureNetworkOutputs(24, 3);
                    break;

                case 7:
                    this.ConfigureNetworkOutputs(32, 3);
                    break;

                case 8:
                    this.ConfigureNetworkOutputs(32, 4);
                    break;
            }
        }

        /// <summary>
        /// Builds the network outputs in blocks of eight boolean outputs, up to 32, followed by up
        /// to four integer outputs. Every parameter is generated whether or not its block is added,
        /// so a missing parameter throws even when the count would skip it.
        /// </summary>
        private void ConfigureNetworkOutputs(int boolOutputCount, int intOutputCount)
        {
            ISafetyParameter quaneNiafileParameter;
            ISafetyParameter actiStateParameter;
            ISafetyParameter quaneNiafileDiagParameter;
            ISafetyParameter actiStateDiagParameter;
            ISafetyParameter quaneNiafileReadyParameter;
            ISafetyParameter actiStateReadyParameter;

            // The first block of eight splits into two groups of four. The first four outputs
            // share the Snos1 activate, diagnostic and ready parameters, and the last four share
            // the Snos2 ones.
            quaneNiafileParameter = this.AddParameter("Snos1Activate");
            actiStateParameter = this.AddParameter("Snos2Activate");
            quaneNiafileDiagParameter = this.AddDiagnosticParameter("Snos1DiagnosticOut");
            actiStateDiagParameter = this.AddDiagnosticParameter("Snos2DiagnosticOut");
            quaneNiafileReadyParameter = this.AddParameter("Snos1ReadyOut");
            actiStateReadyParameter = this.AddParameter("Snos2ReadyOut");

            // Each boolean network output has its own ctrl selector and fts selector. The first
            // ctrl selector here is also passed to every network output as its last argument.
            InputSelectorParameter ctrlSelector10 = this.AddInputSelectorParameter("Snos10ctrlSource");
            InputSelectorParameter ftsSelector10 = this.AddInputSelectorParameter("Snos10ftsSource");
            InputSelectorParameter ctrlSelector11 = this.AddInputSelectorParameter("Snos11ctrlSource");
            InputSelectorParameter ftsSelector11 = this.AddInputSelectorParameter("Snos11ftsSource");
            InputSelectorParameter ctrlSelector12 = this.AddInputSelectorParameter("Snos12ctrlSource");
            InputSelectorParameter ftsSelector12 = this.AddInputSelectorParameter("Snos12ftsSource");
            InputSelectorParameter ctrlSelector13 = this.AddInputSelectorParameter("Snos13ctrlSource");
            InputSelectorParameter ftsSelector13 = this.AddInputSelectorParameter("Snos13ftsSource");
            InputSelectorParameter ctrlSelector24 = this.AddInputSelectorParameter("Snos24ctrlSource");
            InputSelectorParameter ftsSelector24 = this.AddInputSelectorParameter("Snos24ftsSource");
            InputSelectorParameter ctrlSelector25 = this.AddInputSelectorParameter("Snos25ctrlSource");
            InputSelectorParameter ftsSelector25 = this.AddInputSelectorParameter("Snos25ftsSource");
            InputSelectorParameter ctrlSelector26 = this.AddInputSelectorParameter("Snos26ctrlSource");
            InputSelectorParameter ftsSelector26 = this.AddInputSelectorParameter("Snos26ftsSource");
            InputSelectorParameter ctrlSelector27 = this.AddInputSelectorParameter("Snos27ctrlSource");
            InputSelectorParameter ftsSelector27 = this.AddInputSelectorParameter("Snos27ftsSource");

            // A single module ID parameter is generated and shared by all network outputs, boolean
            // and integer.
            ISafetyParameter fsoeModuleIDParameter = AddParameter("FsoeModuleId");

            // boolOutputCount is checked against cumulative thresholds, so 16 adds this block and
            // the next, and 8 adds only this one.
            if (boolOutputCount >= 8)
            {
                // The third and seventh arguments are null for boolean outputs, while the integer
                // outputs below pass a divisor as the seventh.
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector10, quaneNiafileParameter, null, ftsSelector10, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector11, quaneNiafileParameter, null, ftsSelector11, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector12, quaneNiafileParameter, null, ftsSelector12, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector13, quaneNiafileParameter, null, ftsSelector13, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector24, actiStateParameter, null, ftsSelector24, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector25, actiStateParameter, null, ftsSelector25, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector26, actiStateParameter, null, ftsSelector26, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector27, actiStateParameter, null, ftsSelector27, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
            }

            // The local variables are reassigned for the next block, so the eight outputs added
            // above keep the Snos1/Snos2 parameters while the next block uses Snos3/Snos4.
            quaneNiafileParameter = this.AddParameter("Snos3Activate");
            actiStateParameter = this.AddParameter("Snos4Activate");
            quaneNiafileDiagParameter = this.AddDiagnosticParameter("Snos3DiagnosticOut");
            actiStateDiagParameter = this.AddDiagnosticParameter("Snos4DiagnosticOut");
            quaneNiafileReadyParameter = this.AddParameter("Snos3ReadyOut");
            actiStateReadyParameter = this.AddParameter("Snos4ReadyOut");

            InputSelectorParameter ctrlSelector38 = this.AddInputSelectorParameter("Snos38ctrlSource");
            InputSelectorParameter ftsSelector38 = this.AddInputSelectorParameter("Snos38ftsSource");
            InputSelectorParameter ctrlSelector39 = this.AddInputSelectorParameter("Snos39ctrlSource");
            InputSelectorParameter ftsSelector39 = this.AddInputSelectorParameter("Snos39ftsSource");
            InputSelectorParameter ctrlSelector310 = this.AddInputSelectorParameter("Snos310ctrlSource");
            InputSelectorParameter ftsSelector310 = this.AddInputSelectorParameter("Snos310ftsSource");
            InputSelectorParameter ctrlSelector311 = this.AddInputSelectorParameter("Snos311ctrlSource");
            InputSelectorParameter ftsSelector311 = this.AddInputSelectorParameter("Snos311ftsSource");
            InputSelectorParameter ctrlSelector412 = this.AddInputSelectorParameter("Snos412ctrlSource");
            InputSelectorParameter ftsSelector412 = this.AddInputSelectorParameter("Snos412ftsSource");
            InputSelectorParameter ctrlSelector413 = this.AddInputSelectorParameter("Snos413ctrlSource");
            InputSelectorParameter ftsSelector413 = this.AddInputSelectorParameter("Snos413ftsSource");
            InputSelectorParameter ctrlSelector414 = this.AddInputSelectorParameter("Snos414ctrlSource");
            InputSelectorParameter ftsSelector414 = this.AddInputSelectorParameter("Snos414ftsSource");
            InputSelectorParameter ctrlSelector415 = this.AddInputSelectorParameter("Snos415ctrlSource");
            InputSelectorParameter ftsSelector415 = this.AddInputSelectorParameter("Snos415ftsSource");

            // This second block is added only for counts of 16 or more and follows the same
            // four-and-four sharing rule with the Snos3 and Snos4 parameters.
            if (boolOutputCount >= 16)
            {
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector38, quaneNiafileParameter, null, ftsSelector38, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector39, quaneNiafileParameter, null, ftsSelector39, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector310, quaneNiafileParameter, null, ftsSelector310, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector311, quaneNiafileParameter, null, ftsSelector311, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector412, actiStateParameter, null, ftsSelector412, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector413, actiStateParameter, null, ftsSelector413, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector414, actiStateParameter, null, ftsSelector414, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector415, actiStateParameter, null, ftsSelector415, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
            }

            // The third block, for counts of 24 or more, uses the Snos5 and Snos6 shared
            // parameters.
            quaneNiafileParameter = this.AddParameter("Snos5Activate");
            actiStateParameter = this.AddParameter("Snos6Activate");
            quaneNiafileDiagParameter = this.AddDiagnosticParameter("Snos5DiagnosticOut");
            actiStateDiagParameter = this.AddDiagnosticParameter("Snos6DiagnosticOut");
            quaneNiafileReadyParameter = this.AddParameter("Snos5ReadyOut");
            actiStateReadyParameter = this.AddParameter("Snos6ReadyOut");

            InputSelectorParameter ctrlSelector516 = this.AddInputSelectorParameter("Snos516ctrlSource");
            InputSelectorParameter ftsSelector516 = this.AddInputSelectorParameter("Snos516ftsSource");
            InputSelectorParameter ctrlSelector517 = this.AddInputSelectorParameter("Snos517ctrlSource");
            InputSelectorParameter ftsSelector517 = this.AddInputSelectorParameter("Snos517ftsSource");
            InputSelectorParameter ctrlSelector518 = this.AddInputSelectorParameter("Snos518ctrlSource");
            InputSelectorParameter ftsSelector518 = this.AddInputSelectorParameter("Snos518ftsSource");
            InputSelectorParameter ctrlSelector519 = this.AddInputSelectorParameter("Snos519ctrlSource");
            InputSelectorParameter ftsSelector519 = this.AddInputSelectorParameter("Snos519ftsSource");
            InputSelectorParameter ctrlSelector620 = this.AddInputSelectorParameter("Snos620ctrlSource");
            InputSelectorParameter ftsSelector620 = this.AddInputSelectorParameter("Snos620ftsSource");
            InputSelectorParameter ctrlSelector621 = this.AddInputSelectorParameter("Snos621ctrlSource");
            InputSelectorParameter ftsSelector621 = this.AddInputSelectorParameter("Snos621ftsSource");
            InputSelectorParameter ctrlSelector622 = this.AddInputSelectorParameter("Snos622ctrlSource");
            InputSelectorParameter ftsSelector622 = this.AddInputSelectorParameter("Snos622ftsSource");
            InputSelectorParameter ctrlSelector623 = this.AddInputSelectorParameter("Snos623ctrlSource");
            InputSelectorParameter ftsSelector623 = this.AddInputSelectorParameter("Snos623ftsSource");

            // With 24 as the count, the first three blocks exist, giving 24 boolean network
            // outputs. A count of 8 stops before this block.
            if (boolOutputCount >= 24)
            {
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector516, quaneNiafileParameter, null, ftsSelector516, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector517, quaneNiafileParameter, null, ftsSelector517, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector518, quaneNiafileParameter, null, ftsSelector518, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector519, quaneNiafileParameter, null, ftsSelector519, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector620, actiStateParameter, null, ftsSelector620, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector621, actiStateParameter, null, ftsSelector621, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector622, actiStateParameter, null, ftsSelector622, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector623, actiStateParameter, null, ftsSelector623, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
            }

            // The fourth block, for counts of 32 or more, uses the Snos7 and Snos8 shared
            // parameters.
            quaneNiafileParameter = this.AddParameter("Snos7Activate");
            actiStateParameter = this.AddParameter("Snos8Activate");
            quaneNiafileDiagParameter = this.AddDiagnosticParameter("Snos7DiagnosticOut");
            actiStateDiagParameter = this.AddDiagnosticParameter("Snos8DiagnosticOut");
            quaneNiafileReadyParameter = this.AddParameter("Snos7ReadyOut");
            actiStateReadyParameter = this.AddParameter("Snos8ReadyOut");

            InputSelectorParameter ctrlSelector724 = this.AddInputSelectorParameter("Snos724ctrlSource");
            InputSelectorParameter ftsSelector724 = this.AddInputSelectorParameter("Snos724ftsSource");
            InputSelectorParameter ctrlSelector725 = this.AddInputSelectorParameter("Snos725ctrlSource");
            InputSelectorParameter ftsSelector725 = this.AddInputSelectorParameter("Snos725ftsSource");
            InputSelectorParameter ctrlSelector726 = this.AddInputSelectorParameter("Snos726ctrlSource");
            InputSelectorParameter ftsSelector726 = this.AddInputSelectorParameter("Snos726ftsSource");
            InputSelectorParameter ctrlSelector727 = this.AddInputSelectorParameter("Snos727ctrlSource");
            InputSelectorParameter ftsSelector727 = this.AddInputSelectorParameter("Snos727ftsSource");
            InputSelectorParameter ctrlSelector828 = this.AddInputSelectorParameter("Snos828ctrlSource");
            InputSelectorParameter ftsSelector828 = this.AddInputSelectorParameter("Snos828ftsSource");
            InputSelectorParameter ctrlSelector829 = this.AddInputSelectorParameter("Snos829ctrlSource");
            InputSelectorParameter ftsSelector829 = this.AddInputSelectorParameter("Snos829ftsSource");
            InputSelectorParameter ctrlSelector830 = this.AddInputSelectorParameter("Snos830ctrlSource");
            InputSelectorParameter ftsSelector830 = this.AddInputSelectorParameter("Snos830ftsSource");
            InputSelectorParameter ctrlSelector831 = this.AddInputSelectorParameter("Snos831ctrlSource");
            InputSelectorParameter ftsSelector831 = this.AddInputSelectorParameter("Snos831ftsSource");

            // Only a count of 32 or more reaches this block, giving 32 boolean network outputs in
            // total.
            if (boolOutputCount >= 32)
            {
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector724, quaneNiafileParameter, null, ftsSelector724, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector725, quaneNiafileParameter, null, ftsSelector725, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector726, quaneNiafileParameter, null, ftsSelector726, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector727, quaneNiafileParameter, null, ftsSelector727, quaneNiafileDiagParameter, quaneNiafileReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector828, actiStateParameter, null, ftsSelector828, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector829, actiStateParameter, null, ftsSelector829, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector830, actiStateParameter, null, ftsSelector830, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
                this.AddBoundaryOutput(new NetworkOutput(ctrlSelector831, actiStateParameter, null, ftsSelector831, actiStateDiagParameter, actiStateReadyParameter, null, fsoeModuleIDParameter, ctrlSelector10));
            }

            // The integer outputs share one activate and one ready parameter, and each has its own
            // divisor and source selector. The fourth and fifth constructor arguments are null for
            // them.
            quaneNiafileParameter = this.AddParameter("SinosActivate");
            ISafetyParameter actiReadyParameter = this.AddParameter("SinosReadyOut");
            var divisore1 = this.AddParameter("SinosInt1Divisor");
            var divisore2 = this.AddParameter("SinosInt2Divisor");
            var divisore3 = this.AddParameter("SinosInt3Divisor");
            var divisore4 = this.AddParameter("SinosInt4Divisor");

            var int1 = this.AddInputSelectorParameter("SinosInt1InSource");
            var int2 = this.AddInputSelectorParameter("SinosInt2InSource");
            var int3 = this.AddInputSelectorParameter("SinosInt3InSource");
            var int4 = this.AddInputSelectorParameter("SinosInt4InSource");

            // Integer outputs are added cumulatively: a count of 3 adds int1, int2 and int3. A
            // count of 0 adds none, although their parameters were already generated above.
            if (intOutputCount >= 1)
            {
                if (intOutputCount >= 1)
                    this.AddBoundaryOutput(
                      new NetworkOutput(
                          int1,
                          quaneNiafileParameter,
                          null,
                          null,
                          null,
                          actiReadyParameter, divisore1, fsoeModuleIDParameter, ctrlSelector10));

                if (intOutputCount >= 2)
                    this.AddBoundaryOutput(
                        new NetworkOutput(
                            int2,
                            quaneNiafileParameter,
                            null,
                            null,
                            null,
                            actiReadyParameter, divisore2, fsoeModuleIDParameter, ctrlSelector10));
                if (intOutputCount >= 3)
                    this.AddBoundaryOutput(
                       new NetworkOutput(
                           int3,
                           quaneNiafileParameter,
                           null,
                           null,
                           null,
                           actiReadyParameter, divisore3, fsoeModuleIDParameter, ctrlSelector10));
                if (intOutputCount >= 4)
                    this.AddBoundaryOutput(
                       new NetworkOutput(
                           int4,
                           quaneNiafileParameter,
                           null,
                           null,
                           null,
                           actiReadyParameter, divisore4, fsoeModuleIDParameter, ctrlSelector10));
            }
        }

        /// <summary>
        /// A null FSoE input/output configuration adds no network outputs. Otherwise its boolean
        /// and integer counts drive the same builder used by CIP Safety.
        /// </summary>
        private void ConfigureFsoeOutputs(FsoeInputOutputConfig inputOutputConfig)
        {
            if (inputOutputConfig != null)
            {
                this.ConfigureNetworkOutputs(inputOutputConfig.BoolOutputCount, inputOutputConfig.IntOutputCount);
            }
        }

        /// <summary>
        /// The output configuration argument is not used, and the call adds no network outputs.
        /// </summary>
        private void ConfigureProfiSafeOutputs(int outputConfiguration)
        {
            this.ConfigureNoneOutputs();
        }

        /// <summary>
        /// Intentionally adds nothing, so the network output collection stays empty for network
        /// types routed here.
        /// </summary>
        private void ConfigureNoneOutputs()
        {
        }

        /// <summary>
        /// Builds sixteen setup outputs in four groups of four. Each group shares one activate
        /// parameter and one ready parameter, and each output has its own ctrl source selector.
        /// </summary>
        private void ConfigureSetupOutputs()
        {
            ISafetyParameter quaneNiafileParameter;
            ISafetyParameter actiStateParameter;
            ISafetyParameter actiDirParameter;
            ISafetyParameter actiSTOModeParameter;

            ISafetyParameter quaneNiafileReadyParameter;
            ISafetyParameter actiStateReadyParameter;
            ISafetyParameter actiDirReadyParameter;
            ISafetyParameter actiSTOModeReadyParameter;

            // The four activate and four ready parameters are created before any output, so a
            // missing one throws before any setup output is added.
            quaneNiafileParameter = this.AddParameter("Bos1Activate");
            actiStateParameter = this.AddParameter("Bos2Activate");
            actiDirParameter = this.AddParameter("Bos3Activate");
            actiSTOModeParameter = this.AddParameter("Bos4Activate");
            quaneNiafileReadyParameter = this.AddParameter("Bos1ReadyOut");
            actiStateReadyParameter = this.AddParameter("Bos2ReadyOut");
            actiDirReadyParameter = this.AddParameter("Bos3ReadyOut");
            actiSTOModeReadyParameter = this.AddParameter("Bos4ReadyOut");

            // The first group of four uses the Bos1 activate and ready parameters. The following
            // groups use Bos2, Bos3 and Bos4 in turn.
            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos11ctrlSource"),
                    quaneNiafileParameter,
                    quaneNiafileReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos12ctrlSource"),
                    quaneNiafileParameter,
                    quaneNiafileReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos13ctrlSource"),
                    quaneNiafileParameter,
                    quaneNiafileReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos14ctrlSource"),
                    quaneNiafileParameter,
                    quaneNiafileReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos25ctrlSource"),
                    actiStateParameter,
                    actiStateReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos26ctrlSource"),
                    actiStateParameter,
                    actiStateReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos27ctrlSource"),
                    actiStateParameter,
                    actiStateReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos28ctrlSource"),
                    actiStateParameter,
                    actiStateReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos39ctrlSource"),
                    actiDirParameter,
                    actiDirReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos310ctrlSource"),
                    actiDirParameter,
                    actiDirReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos311ctrlSource"),
                    actiDirParameter,
                    actiDirReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos312ctrlSource"),
                    actiDirParameter,
                    actiDirReadyParameter));

            // The last group of four shares the Bos4 activate and ready parameters.
            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos413ctrlSource"),
                    actiSTOModeParameter,
                    actiSTOModeReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos414ctrlSource"),
                    actiSTOModeParameter,
                    actiSTOModeReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos415ctrlSource"),
                    actiSTOModeParameter,
                    actiSTOModeReadyParameter));

            this.AddBoundaryOutput(
                new SetupOutput(
                    this.AddInputSelectorParameter("Bos416ctrlSource"),
                    actiSTOModeParameter,
                    actiSTOModeReadyParameter));
        }

        /// <summary>
        /// Fetches a named safety parameter from the main view model's factory and treats null or
        /// any state other than Valid as a fatal setup error.
        /// </summary>
        private ISafetyParameter AddParameter(string name)
        {
            ISafetyParameter parameter =
                this._mainViewModel.ParameterFactory.GenerateSafetyParameter(name, this, true);

            // Throwing here aborts the whole build in progress. Outputs already added stay in
            // their collections until the next clear.
            if (parameter == null || parameter.ParameterValidState != UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }

            return parameter;
        }

        /// <summary>
        /// Same contract as AddParameter, for input selector parameters: null or a non-Valid state
        /// throws InvalidProgramException naming the parameter.
        /// </summary>
        private InputSelectorParameter AddInputSelectorParameter(string name)
        {
            InputSelectorParameter inputSafetyParameter =
                this._mainViewModel.ParameterFactory.GenerateInputSelectorParameter(name, this, true);

            if (inputSafetyParameter == null || inputSafetyParameter.ParameterValidState != UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }

            return inputSafetyParameter;
        }

        /// <summary>
        /// Same contract for output selector parameters, which are used only for the hardware
        /// status outputs.
        /// </summary>
        private OutputSelectorParameter AddOutputSelectorParameter(string name)
        {
            OutputSelectorParameter inputSafetyParameter =
                this._mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(name, this, true);

            if (inputSafetyParameter == null || inputSafetyParameter.ParameterValidState != UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }

            return inputSafetyParameter;
        }

        /// <summary>
        /// Same as AddInputSelectorParameter except that null is passed as the factory's second
        /// argument instead of this.
        /// </summary>
        private InputSelectorParameter AddFtsParameter(string name)
        {
            InputSelectorParameter inputSafetyParameter =
                this._mainViewModel.ParameterFactory.GenerateInputSelectorParameter(name, null, true);

            if (inputSafetyParameter == null || inputSafetyParameter.ParameterValidState != UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }

            return inputSafetyParameter;
        }

        /// <summary>
        /// Same contract for diagnostic parameters, which are obtained from the factory's
        /// diagnostic generator.
        /// </summary>
        private ISafetyParameter AddDiagnosticParameter(string name)
        {
            ISafetyParameter parameter =
                this._mainViewModel.ParameterFactory.GenerateDiagnosticParameter(name, this, true);

            if (parameter == null || parameter.ParameterValidState != UiValidStatus.Valid)
            {
                throw new InvalidProgramException("Parameter " + name + " does not exist");
            }

            return parameter;
        }

        /// <summary>
        /// Runs the hardware, network and setup passes in turn. Each pass enables connected outputs
        /// and defaults parameter groups that have no connected output.
        /// </summary>
        internal void ConfigureOutputFunctions()
        {
            ConfigureHardwareOutputFunctions();
            ConfigureNetworkOutputFunctions();
            ConfigureSetupOutputFunctions();
        }

        /// <summary>
        /// The parameter number is i × 100 + offset + j. With one set, an offset of 0 and two
        /// outputs, it looks for ParamNumber 1 and 2 among the hardware outputs.
        /// </summary>
        private void ConfigureHardwareOutputFunctions()
        {
            int noOfSets = 1;
            int noOfStanOutputs = 2;
            int parameterNumberDiff = 0;
            for (int i = 0; i < noOfSets; i++)
            {
                Boolean commsDefault = false;
                for (int j = 1; j <= noOfStanOutputs; j++)
                {
                    // For example, i = 0 and j = 2 gives 2.
                    int parameterNumber = (((i * 100) + parameterNumberDiff) + j);
                    // FirstOrDefault takes the first output whose input parameter has this number.
                    // A number with no match is skipped and does not mark the set as connected.
                    HardwareOutput boundaryOutput = BoundaryHardwareOutputs.FirstOrDefault(c => c.InputParameter.ParamNumber == parameterNumber);

                    if (boundaryOutput != null)
                    {
                        // An output with safety connections is enabled and its activate parameter
                        // is set to true. Because outputs share activate parameters, this also
                        // sets the value seen by the other outputs in the group.
                        if (boundaryOutput.InputParameter.SafetyConnections != null)
                        {
                            boundaryOutput.IsEnabled = true;
                            boundaryOutput.ActivateParameter.Value = true;
                            commsDefault = true;
                        }
                        else
                        {
                            boundaryOutput.IsEnabled = false;
                        }
                    }
                }
                // When no output in the set had connections, including when none of its numbers
                // matched, the set's parameters are defaulted by group name and set index.
                if (!commsDefault)
                    DefaultParameters("SafeBooleanHardwareOutputs", i);
            }
        }

        /// <summary>
        /// Boolean network sets use numbers i × 100 + j, giving 1–4, 101–104 and so on up to
        /// 701–704 for eight sets of four. The integer pass below then uses 71–74.
        /// </summary>
        private void ConfigureNetworkOutputFunctions()
        {
            int noOfSets = 8;
            int noOfStanOutputs = 4;
            int parameterNumberDiff = 0;
            for (int i = 0; i < noOfSets; i++)
            {
                Boolean commsDefault = false;
                for (int j = 1; j <= noOfStanOutputs; j++)
                {
                    // For example, set i = 3 and j = 4 gives 304.
                    int parameterNumber = (((i * 100) + parameterNumberDiff) + j);
                    NetworkOutput boundaryOutput = BoundaryNetworkOutputs.FirstOrDefault(c => c.InputParameter.ParamNumber == parameterNumber);

                    if (boundaryOutput != null)
                    {
                        if (boundaryOutput.InputParameter.SafetyConnections != null)
                        {
                            boundaryOutput.IsEnabled = true;
                            boundaryOutput.ActivateParameter.Value = true;
                            commsDefault = true;
                        }
                        else
                        {
                            boundaryOutput.IsEnabled = false;
                        }
                    }
                }
                if (!commsDefault)
                    DefaultParameters("SafeBooleanNetworkOutputs", i);
            }

            // A second pass with one set and an offset of 70 checks the integer outputs, and
            // defaults the SafeIntegerNetworkOutputs group when none of them is connected.
            noOfSets = 1;
            noOfStanOutputs = 4;
            // With i = 0, the numbers searched are 70 + j, that is 71 to 74.
            parameterNumberDiff = 70;
            for (int i = 0; i < noOfSets; i++)
            {
                Boolean commsDefault = false;
                for (int j = 1; j <= noOfStanOutputs; j++)
                {
                    int parameterNumber = (((i * 100) + parameterNumberDiff) + j);
                    NetworkOutput boundaryOutput = BoundaryNetworkOutputs.FirstOrDefault(c => c.InputParameter.ParamNumber == parameterNumber);

                    if (boundaryOutput != null)
                    {
                        if (boundaryOutput.InputParameter.SafetyConnections != null)
                        {
                            boundaryOutput.IsEnabled = true;
                            boundaryOutput.ActivateParameter.Value = true;
                            commsDefault = true;
                        }
                        else
                        {
                            boundaryOutput.IsEnabled = false;
                        }
                    }
                }
                if (!commsDefault)
                    DefaultParameters("SafeIntegerNetworkOutputs", i);
            }
        }

        /// <summary>
        /// Setup sets use an offset of 30, giving 31–34, 131–134, 231–234 and 331–334. Each set of
        /// four that has no connected output defaults the BooleanOutput group at that index.
        /// </summary>
        private void ConfigureSetupOutputFunctions()
        {
            int noOfSets = 4;
            int noOfStanOutputs = 4;
            int parameterNumberDiff = 30;
            for (int i = 0; i < noOfSets; i++)
            {
                Boolean commsDefault = false;
                for (int j = 1; j <= noOfStanOutputs; j++)
                {
                    // For example, set i = 2 and j = 1 gives 231.
                    int parameterNumber = (((i * 100) + parameterNumberDiff) + j);
                    SetupOutput boundaryOutput = BoundarySetupOutputs.FirstOrDefault(c => c.InputParameter.ParamNumber == parameterNumber);

                    if (boundaryOutput != null)
                    {
                        if (boundaryOutput.InputParameter.SafetyConnections != null)
                        {
                            boundaryOutput.IsEnabled = true;
                            boundaryOutput.ActivateParameter.Value = true;
                            commsDefault = true;
                        }
                        else
                        {
                            boundaryOutput.IsEnabled = false;
                        }
                    }
                }
                // The set index passed here matches the loop index, so set 0 defaults
                // BooleanOutput group 0.
                if (!commsDefault)
                    DefaultParameters("BooleanOutput", i);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A network configuration change can alter which network outputs exist, so all outputs are
        /// rebuilt, followed by the selector sync and validation.
        /// </summary>
        private void OnNetworkConfigurationChanged(object sender, EventArgs e)
        {
            this.BuildBoundaryOutputs();
        }

        /// <summary>
        /// Any change to a validation-relevant property of one output revalidates the whole page,
        /// since the summary warning depends on every output.
        /// </summary>
        private void OnBoundaryOutput_ValidationPropertiesChanged(object sender, EventArgs e)
        {
            Validate();
        }

        #endregion
    }
}
