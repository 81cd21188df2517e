/*
 * View models for the safety setup diagrams, each derived from DiagramViewModelBase. Each one
 * subscribes in Initialise to a boundary inputs or outputs event on InputOutputManager, rebuilds
 * its diagram data once straight away and again whenever the event fires, and unsubscribes in
 * Dispose. The network pair splits the boundary network list into a bool part followed by an int
 * part, sized from the selected FSoE configuration or a numeric configuration code. The setup pair
 * copies the boundary setup list. The hardware pair places boundary hardware items onto fixed
 * terminal positions and sets which sides are enabled. The hardware inputs model also creates two
 * reset parameters whose changes revalidate the inputs setup, and it tracks whether pulsed outputs
 * are activated.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using System;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagrams
{
    /// <summary>
    /// Splits the boundary network inputs into the safe bool and safe int entries shown on the
    /// network inputs diagram.
    /// </summary>
    public class NetworkInputsViewModel : DiagramViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public NetworkInput[] SafeBoolNetworkInputs { get; private set; }
        public NetworkInput[] SafeIntNetworkInputs { get; private set; }

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            // Removing before adding keeps a repeated Initialise from subscribing twice, because
            // delegates for the same method and target compare equal.
            InputOutputManager.BoundaryInputsChanged -= new EventHandler(InputOutputManager_BoundaryChanged);
            InputOutputManager.BoundaryInputsChanged += new EventHandler(InputOutputManager_BoundaryChanged);
            RefreshDiagram();
        }

        private void InputOutputManager_BoundaryChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
        }

        /// <summary>
        /// The counts come from the selected FSoE input/output configuration when the network is
        /// FSoE and one is selected; otherwise they come from the InputConfiguration code 1 to 8.
        /// Any other code leaves both counts at 0 and both arrays empty. The int entries directly
        /// follow the bools: for code 5 (24 bool, 2 int), the bools are items 0 to 23 and the ints
        /// are items 24 and 25. Take and Skip clamp to the list length, so a shorter list gives
        /// shorter arrays.
        /// </summary>
        private void RefreshDiagram()
        {
            int boolOutputCount = 0;
            int intOutputCount = 0;
            // The as cast yields null for any configuration that is not NetworkFsoe, which sends
            // control to the numeric switch.
            var networkConfiguration = _mainViewModel.NetworkSetup.NetworkConfiguration as NetworkFsoe;
            if ((networkConfiguration != null) && (networkConfiguration.SelectedInputOutputConfiguration != null))
            {
                boolOutputCount = networkConfiguration.SelectedInputOutputConfiguration.BoolInputCount;
                intOutputCount = networkConfiguration.SelectedInputOutputConfiguration.IntInputCount;
            }
            else
            {
                switch (_mainViewModel.NetworkSetup.NetworkConfiguration.InputConfiguration)
                {
                    case 1:
                        // 8 Bool
                        boolOutputCount = 8;
                        intOutputCount = 0;
                        break;

                    case 2:
                        // 8 Bool + 1 Int
                        boolOutputCount = 8;
                        intOutputCount = 1;
                        break;

                    case 3:
                        // 16 Bool + 1 Int
                        boolOutputCount = 16;
                        intOutputCount = 1;
                        break;

                    case 4:
                        // 16 Bool + 2 Int
                        boolOutputCount = 16;
                        intOutputCount = 2;
                        break;

                    case 5:
                        // 24 Bool + 2 Int
                        boolOutputCount = 24;
                        intOutputCount = 2;
                        break;

                    case 6:
                        // 24 Bool + 3 Int
                        boolOutputCount = 24;
                        intOutputCount = 3;
                        break;

                    case 7:
                        // 32 Bool + 3 Int
                        boolOutputCount = 32;
                        intOutputCount = 3;

                        break;

                    case 8:
                        // 32 Bool + 4 Int
                        boolOutputCount = 32;
                        intOutputCount = 4;
                        break;
                }
            }

            // point at the first few bool inputs
            this.SafeBoolNetworkInputs = _mainViewModel.InputsSetup.BoundaryNetworkInputs.Take(boolOutputCount).ToArray();
            // now point at the int inputs
            this.SafeIntNetworkInputs = _mainViewModel.InputsSetup.BoundaryNetworkInputs.Skip(boolOutputCount).Take(intOutputCount).ToArray();

            // Update the diagram.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Calling base first is fine here, because base.Dispose leaves InputOutputManager set, so
        /// the unsubscribe still runs.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (InputOutputManager != null)
            {
                InputOutputManager.BoundaryInputsChanged -= new EventHandler(InputOutputManager_BoundaryChanged);
            }
        }
    }

    /// <summary>
    /// Output-side counterpart of NetworkInputsViewModel, built from the boundary network outputs
    /// and the OutputConfiguration code.
    /// </summary>
    public class NetworkOutputsViewModel : DiagramViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public NetworkOutput[] SafeBoolNetworkOutputs { get; private set; }
        public NetworkOutput[] SafeIntNetworkOutputs { get; private set; }

        /// <summary>
        /// Looks only at the first safe int output. With no int outputs, FirstOrDefault gives null,
        /// the ?. yields null, and the result is false.
        /// </summary>
        public bool HasSafeIntDivisors
        {
            get
            {
                return SafeIntNetworkOutputs.FirstOrDefault()?.DivisorParameter != null;
            }
        }

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            InputOutputManager.BoundaryOutputsChanged -= new EventHandler(InputOutputManager_BoundaryChanged);
            InputOutputManager.BoundaryOutputsChanged += new EventHandler(InputOutputManager_BoundaryChanged);
            RefreshDiagram();
        }

        private void InputOutputManager_BoundaryChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
        }

        /// <summary>
        /// Same selection rule as the inputs view, using the output counts: for code 8 (32 bool, 4
        /// int), the bools are items 0 to 31 and the ints are items 32 to 35.
        /// </summary>
        private void RefreshDiagram()
        {
            Logger.Debug("Refreshing Inputs view diagram");

            int boolOutputCount = 0;
            int intOutputCount = 0;
            var networkConfiguration = _mainViewModel.NetworkSetup.NetworkConfiguration as NetworkFsoe;
            if ((networkConfiguration != null) && (networkConfiguration.SelectedInputOutputConfiguration != null))
            {
                boolOutputCount = networkConfiguration.SelectedInputOutputConfiguration.BoolOutputCount;
                intOutputCount = networkConfiguration.SelectedInputOutputConfiguration.IntOutputCount;
            }
            else
            {
                switch (_mainViewModel.NetworkSetup.NetworkConfiguration.OutputConfiguration)
                {
                    case 1:
                        // 8 Bool
                        boolOutputCount = 8;
                        intOutputCount = 0;
                        break;

                    case 2:
                        // 8 Bool + 1 Int
                        boolOutputCount = 8;
                        intOutputCount = 1;
                        break;

                    case 3:
                        // 16 Bool + 1 Int
                        boolOutputCount = 16;
                        intOutputCount = 1;
                        break;

                    case 4:
                        // 16 Bool + 2 Int
                        boolOutputCount = 16;
                        intOutputCount = 2;
                        break;

                    case 5:
                        // 24 Bool + 2 Int
                        boolOutputCount = 24;
                        intOutputCount = 2;
                        break;

                    case 6:
                        // 24 Bool + 3 Int
                        boolOutputCount = 24;
                        intOutputCount = 3;
                        break;

                    case 7:
                        // 32 Bool + 3 Int
                        boolOutputCount = 32;
                        intOutputCount = 3;

                        break;

                    case 8:
                        // 32 Bool + 4 Int
                        boolOutputCount = 32;
                        intOutputCount = 4;
                        break;
                }
            }

            // point at the first few bool outputs
            this.SafeBoolNetworkOutputs = _mainViewModel.OutputsSetup.BoundaryNetworkOutputs.Take(boolOutputCount).ToArray();
            // now point at the int outputs
            this.SafeIntNetworkOutputs = _mainViewModel.OutputsSetup.BoundaryNetworkOutputs.Skip(boolOutputCount).Take(intOutputCount).ToArray();

            // Update the diagram.
            RaiseAllPropertiesChanged();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (InputOutputManager != null)
            {
                InputOutputManager.BoundaryOutputsChanged -= new EventHandler(InputOutputManager_BoundaryChanged);
            }
        }
    }

    /// <summary>
    /// Mirrors the boundary setup outputs for the setup outputs diagram.
    /// </summary>
    public class SetupOutputsViewModel : DiagramViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public SetupOutput[] BoundarySetupOutputs { get; private set; }

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            InputOutputManager.BoundaryOutputsChanged -= new EventHandler(InputOutputManager_BoundaryChanged);
            InputOutputManager.BoundaryOutputsChanged += new EventHandler(InputOutputManager_BoundaryChanged);
            RefreshDiagram();
        }

        private void InputOutputManager_BoundaryChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
        }

        /// <summary>
        /// The array is replaced only when the list holds exactly 16 entries; any other count keeps
        /// the previous array, which is null before the first successful refresh.
        /// </summary>
        private void RefreshDiagram()
        {
            // Configure the diagram.
            if (_mainViewModel.OutputsSetup.BoundarySetupOutputs.Count == 16)
            {
                this.BoundarySetupOutputs = _mainViewModel.OutputsSetup.BoundarySetupOutputs.ToArray();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (InputOutputManager != null)
            {
                InputOutputManager.BoundaryOutputsChanged -= new EventHandler(InputOutputManager_BoundaryChanged);
            }
        }
    }

    /// <summary>
    /// Input-side counterpart of SetupOutputsViewModel, with the same 16-entry requirement on
    /// BoundarySetupInputs.
    /// </summary>
    public class SetupInputsViewModel : DiagramViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public SetupInput[] BoundarySetupInputs { get; private set; }

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            InputOutputManager.BoundaryInputsChanged -= new EventHandler(InputOutputManager_BoundaryChanged);
            InputOutputManager.BoundaryInputsChanged += new EventHandler(InputOutputManager_BoundaryChanged);
            RefreshDiagram();
        }

        private void InputOutputManager_BoundaryChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
        }

        private void RefreshDiagram()
        {
            // Configure the diagram.
            if (_mainViewModel.InputsSetup.BoundarySetupInputs.Count == 16)
            {
                this.BoundarySetupInputs = _mainViewModel.InputsSetup.BoundarySetupInputs.ToArray();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (InputOutputManager != null)
            {
                InputOutputManager.BoundaryInputsChanged -= new EventHandler(InputOutputManager_BoundaryChanged);
            }
        }
    }

    public class HardwareOutputsViewModel : DiagramViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The pairs are created in the constructor so they exist before Initialise; the property
        /// is get-only, so refreshes change the existing pairs rather than swapping the array.
        /// </summary>
        internal HardwareOutputsViewModel()
        {
            TerminalPairs = CreateTerminalPairs();
        }

        public TerminalPair[] TerminalPairs { get; }

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            InputOutputManager.BoundaryOutputsChanged -= new EventHandler(InputOutputManager_BoundaryOutputsChanged);
            InputOutputManager.BoundaryOutputsChanged += new EventHandler(InputOutputManager_BoundaryOutputsChanged);
            RefreshDiagram();
        }

        private void InputOutputManager_BoundaryOutputsChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
        }

        /// <summary>
        /// Only exactly two hardware outputs are placed, on the first and last pairs (0 and 6); any
        /// other count leaves the pairs and their enabled states unchanged.
        /// </summary>
        private void RefreshDiagram()
        {
            // Configure the diagram.
            if (_mainViewModel.OutputsSetup.BoundaryHardwareOutputs.Count == 2)
            {
                TerminalPairs[0].BoundaryItem = _mainViewModel.OutputsSetup.BoundaryHardwareOutputs[0];
                TerminalPairs[6].BoundaryItem = _mainViewModel.OutputsSetup.BoundaryHardwareOutputs[1];
                UpdateTerminalEnabledStates();
            }
        }

        /// <summary>
        /// A side is enabled only on pairs that hold a HardwareOutput, and the right side is also
        /// disabled when it is a pulsed output. For example, pair 0 holding an output with
        /// IsRightPulsedOutput true gets its left side enabled and its right side disabled; pairs
        /// with no output have both sides disabled.
        /// </summary>
        private void UpdateTerminalEnabledStates()
        {
            foreach (var pair in TerminalPairs)
            {
                pair.IsLeftEnabled = pair.BoundaryItem is HardwareOutput;
                pair.IsRightEnabled = pair.BoundaryItem is HardwareOutput && !pair.IsRightPulsedOutput;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (InputOutputManager != null)
            {
                InputOutputManager.BoundaryOutputsChanged -= new EventHandler(InputOutputManager_BoundaryOutputsChanged);
            }
        }
    }

    public class HardwareInputsViewModel : DiagramViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal HardwareInputsViewModel()
        {
            TerminalPairs = CreateTerminalPairs();
        }

        public TerminalPair[] TerminalPairs { get; }

        /// <summary>
        /// Cached copy of InputsSetup.PulsedOutputsActivated, read in Initialise and on its change
        /// event, and used when working out the enabled states.
        /// </summary>
        private bool _pulsedOutputsActivated;

        public InputSelectorParameter HardwareInputResetSelectorParameter { get; private set; }
        public ISafetyParameter HardwareInputAutoResetParameter { get; private set; }

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Both parameters come from the main view model's factory with this view model passed
            // as an argument; a value change on either one triggers revalidation of the inputs
            // setup.
            HardwareInputResetSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter("ShisResetInSource", this, true);
            HardwareInputResetSelectorParameter.ParameterValueChanged -= new EventHandler<FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs>(ResetParameterPropertyValueChanged);
            HardwareInputResetSelectorParameter.ParameterValueChanged += new EventHandler<FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs>(ResetParameterPropertyValueChanged);

            HardwareInputAutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("ShisAutoReset", this, true);
            HardwareInputAutoResetParameter.HasBooleanMnemonics = true;
            HardwareInputAutoResetParameter.ParameterValueChanged -= new EventHandler<FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs>(ResetParameterPropertyValueChanged);
            HardwareInputAutoResetParameter.ParameterValueChanged += new EventHandler<FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs>(ResetParameterPropertyValueChanged);


            // Remove-then-add on all three events keeps a repeated Initialise from stacking
            // handlers.
            InputOutputManager.BoundaryInputsChanged -= new EventHandler(InputOutputManager_BoundaryInputsChanged);
            InputOutputManager.BoundaryInputsChanged += new EventHandler(InputOutputManager_BoundaryInputsChanged);
            _mainViewModel.InputsSetup.PulsedOutputsActivatedChanged -= new EventHandler(OnInputsSetup_PulsedOutputsActivatedChanged);
            _mainViewModel.InputsSetup.PulsedOutputsActivatedChanged += new EventHandler(OnInputsSetup_PulsedOutputsActivatedChanged);
            // Captured before RefreshDiagram, so the first enabled-state pass uses the current
            // pulsed-outputs setting.
            _pulsedOutputsActivated = _mainViewModel.InputsSetup.PulsedOutputsActivated;
            RefreshDiagram();
        }

        private void ResetParameterPropertyValueChanged(object sender, FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // The ?. skips validation when InputsSetup is null.
            _mainViewModel.InputsSetup?.Validate();
        }

        private void InputOutputManager_BoundaryInputsChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
        }

        /// <summary>
        /// Only the enabled states are recomputed; the terminal assignments stay as they are.
        /// </summary>
        private void OnInputsSetup_PulsedOutputsActivatedChanged(object sender, EventArgs e)
        {
            _pulsedOutputsActivated = _mainViewModel.InputsSetup.PulsedOutputsActivated;
            UpdateTerminalEnabledStates();
        }

        /// <summary>
        /// Internal, unlike the other refresh methods, so callers inside the assembly can force a
        /// redraw. Exactly four hardware inputs go to pairs 1, 2, 4 and 5; pair 3 and the outer
        /// pairs receive nothing here, and any other count changes nothing.
        /// </summary>
        internal void RefreshDiagram()
        {
            Logger.Debug("Refreshing Inputs view diagram");

            // Configure the diagram.
            if (_mainViewModel.InputsSetup.BoundaryHardwareInputs.Count == 4)
            {
                TerminalPairs[1].BoundaryItem = _mainViewModel.InputsSetup.BoundaryHardwareInputs[0];
                TerminalPairs[2].BoundaryItem = _mainViewModel.InputsSetup.BoundaryHardwareInputs[1];
                TerminalPairs[4].BoundaryItem = _mainViewModel.InputsSetup.BoundaryHardwareInputs[2];
                TerminalPairs[5].BoundaryItem = _mainViewModel.InputsSetup.BoundaryHardwareInputs[3];
                UpdateTerminalEnabledStates();
            }
        }

        /// <summary>
        /// The left side is enabled only for a HardwareInput. The right side is enabled for a
        /// HardwareInput, or for a pulsed-output pair while pulsed outputs are activated. For
        /// example, a pair with no item but IsRightPulsedOutput true gets its right side enabled
        /// only while _pulsedOutputsActivated is true.
        /// </summary>
        private void UpdateTerminalEnabledStates()
        {
            foreach (var pair in TerminalPairs)
            {
                pair.IsLeftEnabled = pair.BoundaryItem is HardwareInput;
                pair.IsRightEnabled = pair.BoundaryItem is HardwareInput || (pair.IsRightPulsedOutput && _pulsedOutputsActivated);
            }
        }

        /// <summary>
        /// Unsubscribing happens before base.Dispose because the base clears _mainViewModel, and
        /// that reference is needed to reach InputsSetup for the last unsubscribe.
        /// </summary>
        public override void Dispose()
        {
            if (InputOutputManager != null)
            {
                InputOutputManager.BoundaryInputsChanged -= new EventHandler(InputOutputManager_BoundaryInputsChanged);
            }

            if (HardwareInputAutoResetParameter != null)
            {
                HardwareInputAutoResetParameter.ParameterValueChanged -= new EventHandler<FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs>(ResetParameterPropertyValueChanged);
            }

            if (HardwareInputResetSelectorParameter != null)
            {
                HardwareInputResetSelectorParameter.ParameterValueChanged -= new EventHandler<FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs>(ResetParameterPropertyValueChanged);
            }

            if (_mainViewModel?.InputsSetup != null)
            {
                _mainViewModel.InputsSetup.PulsedOutputsActivatedChanged -= new EventHandler(OnInputsSetup_PulsedOutputsActivatedChanged);
            }

            base.Dispose();
        }
    }
}
