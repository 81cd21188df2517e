/*
 * Keeps, for a safety setup view, one observable list of input-selector parameters per input
 * category and one list of output-selector parameters per output category, and keeps the choices
 * on each side in step with the other. Callers feed parameters in through the add and remove
 * methods for function inputs and outputs, and through the Update methods, which sync a category
 * list to the latest boundary, hardware and network items filtered by safe type. After
 * initialisation, every list change, and every value change of a parameter held in a list,
 * triggers a full rebuild. In that rebuild each input is offered the outputs of its mapped output
 * categories and each output the inputs of its mapped input categories, and then
 * ConnectionsChanged is raised. The rebuild is held back until PostInitialise sets IsInitialised,
 * so the expected order is Initialise, then filling the lists, then PostInitialise, with Dispose
 * last.
 */
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Properties;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs
{
    internal class InputOutputManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Keyed by every InputSelectorCategory value. The constructor creates each list, so
        /// indexer lookups by category succeed until Dispose clears the dictionary.
        /// </summary>
        private readonly Dictionary<InputSelectorCategory, ObservableCollection<InputSelectorParameter>> _inputSelectorCollections;
        /// <summary>
        /// Holds one output list per OutputSelectorCategory value, filled and cleared the same way
        /// as the input dictionary.
        /// </summary>
        private readonly Dictionary<OutputSelectorCategory, ObservableCollection<OutputSelectorParameter>> _outputSelectorCollections;
        /// <summary>
        /// Supplies the pairing between input and output categories that decides which outputs an
        /// input may select, and the reverse. It is disposed together with this manager.
        /// </summary>
        private readonly CategoryMappingManager _categoryMappingManager;

        public InputOutputManager()
        {
            _inputSelectorCollections = new Dictionary<InputSelectorCategory, ObservableCollection<InputSelectorParameter>>();
            // Adds one empty list per enum value, once each, so Add never meets a duplicate key.
            foreach (InputSelectorCategory category in Enum.GetValues(typeof(InputSelectorCategory)).Cast<InputSelectorCategory>())
            {
                var collection = new ObservableCollection<InputSelectorParameter>();
                _inputSelectorCollections.Add(category, collection);
            }

            _outputSelectorCollections = new Dictionary<OutputSelectorCategory, ObservableCollection<OutputSelectorParameter>>();
            foreach (OutputSelectorCategory category in Enum.GetValues(typeof(OutputSelectorCategory)).Cast<OutputSelectorCategory>())
            {
                var collection = new ObservableCollection<OutputSelectorParameter>();
                _outputSelectorCollections.Add(category, collection);
            }

            // The lists are subscribed only after they exist, so every later Add or Remove runs
            // OnCollectionChanged. That handler hooks the per-parameter value-change handlers and,
            // once initialised, rebuilds the selections.
            foreach (var collection in _inputSelectorCollections.Values)
            {
                collection.CollectionChanged += OnCollectionChanged;
            }

            foreach (var collection in _outputSelectorCollections.Values)
            {
                collection.CollectionChanged += OnCollectionChanged;
            }

            _categoryMappingManager = new CategoryMappingManager();
        }

        /// <summary>
        /// Raised by RaiseValidate at the end of each selection rebuild, and whenever RaiseValidate
        /// is called directly.
        /// </summary>
        public event EventHandler ConnectionsChanged;

        /// <summary>
        /// Raised when UpdateOuterOutputs changes any output list, and once by PostInitialise.
        /// </summary>
        public event EventHandler BoundaryInputsChanged;

        /// <summary>
        /// Raised when UpdateOuterInputs or UpdateStatusOutputs changes a list, and once by
        /// PostInitialise.
        /// </summary>
        public event EventHandler BoundaryOutputsChanged;

        /// <summary>
        /// Starts false. While it is false, list and value changes only maintain event
        /// subscriptions and skip the rebuild.
        /// </summary>
        public bool IsInitialised { get; private set; }

        /// <summary>
        /// Only resets the flag; the view model argument is not read. Calling this before the lists
        /// are filled stops the many adds during setup from each starting a full rebuild.
        /// </summary>
        internal void Initialise(SetupMainViewModel mainViewModel)
        {
            // Set IsInitialised to false while updating the selector collections
            IsInitialised = false;
        }

        /// <summary>
        /// Value changes raised by parameters during this first rebuild are ignored, because the
        /// flag only becomes true on the last step.
        /// </summary>
        internal void PostInitialise()
        {
            // Now we are set up, update the selector collections
            // and allow them to validate and update when updated
            UpdateSelections();

            // Manually refresh the boundary input and output collections, as they would otherwise
            // have been refreshed before initialisation and skipped
            RaiseBoundaryInputsChanged();
            RaiseBoundaryOutputsChanged();

            // Set IsInitialised to true, so that updates start triggering from now on
            IsInitialised = true;
        }

        /// <summary>
        /// Detaching runs only when a non-null view model is passed; the argument is not used in
        /// any other way. The handlers are removed before the dictionaries are cleared, because
        /// after clearing the lists can no longer be reached. After this, any method that looks up
        /// a category by key throws KeyNotFoundException.
        /// </summary>
        internal void Dispose(SetupMainViewModel mainViewModel)
        {
            if (mainViewModel != null)
            {
                foreach (var collection in _inputSelectorCollections.Values)
                {
                    collection.CollectionChanged -= OnCollectionChanged;
                }

                foreach (var collection in _outputSelectorCollections.Values)
                {
                    collection.CollectionChanged -= OnCollectionChanged;
                }

                _categoryMappingManager.Dispose();

                _inputSelectorCollections.Clear();
                _outputSelectorCollections.Clear();
            }
        }

        /// <summary>
        /// A null parameter is ignored without a log. A duplicate is not added and is only logged
        /// as a warning, so the list holds each parameter at most once.
        /// </summary>
        internal void AddSystemResetInput(InputSelectorParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var collection = _inputSelectorCollections[InputSelectorCategory.BooleanSystemReset];

            if (!collection.Contains(parameter))
            {
                collection.Add(parameter);
            }
            else
            {
                Logger.Warn($"Tried to add system reset input selector to a collection which already contains {parameter.Name}");
            }
        }

        /// <summary>
        /// Follows the same null and duplicate handling as AddSystemResetInput, but targets the
        /// peripheral reset list.
        /// </summary>
        internal void AddPeripheralFaultResetInput(InputSelectorParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var collection = _inputSelectorCollections[InputSelectorCategory.BooleanPeripheralReset];

            if (!collection.Contains(parameter))
            {
                collection.Add(parameter);
            }
            else
            {
                Logger.Warn($"Tried to add system reset input selector to a collection which already contains {parameter.Name}");
            }
        }

        /// <summary>
        /// Chooses the function list from the parameter's safe type. Parameters of any other type
        /// are dropped without a log, and duplicates are skipped silently here.
        /// </summary>
        internal void AddInnerInput(InputSelectorParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var category = GetFunctionInputCategory(parameter.SafeType);

            if (category == null)
            {
                return;
            }

            var collection = _inputSelectorCollections[category.Value];
            if (!collection.Contains(parameter))
            {
                collection.Add(parameter);
            }
        }

        /// <summary>
        /// Takes the parameter out of its function list if it is there. DefaultValue is then called
        /// even when the type maps to no category or the parameter was not in the list.
        /// </summary>
        internal void RemoveInnerInput(InputSelectorParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var category = GetFunctionInputCategory(parameter.SafeType);

            if (category != null)
            {
                var collection = _inputSelectorCollections[category.Value];
                if (collection.Contains(parameter))
                {
                    collection.Remove(parameter);
                }
            }

            // If the parameter has not been deleted, it has just lost its input connection, so should be cleared out
            parameter.DefaultValue();
        }

        /// <summary>
        /// The category comes from GetFunctionOutputCategory, which looks at the name and context
        /// as well as the type.
        /// </summary>
        internal void AddInnerOutput(OutputSelectorParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var category = GetFunctionOutputCategory(parameter);

            if (category == null)
            {
                return;
            }

            var collection = _outputSelectorCollections[category.Value];
            if (!collection.Contains(parameter))
            {
                collection.Add(parameter);
            }
        }

        internal void RemoveInnerOutput(OutputSelectorParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var category = GetFunctionOutputCategory(parameter);

            if (category == null)
            {
                return;
            }

            // Before the output is removed, every input in the categories mapped to this output
            // whose Value equals the output's Address is reset with DefaultValue. This keeps any
            // input from still pointing at an output that is no longer offered. If the mapping
            // yields no categories, MergeInputs returns null and no input is touched. The removal
            // comes last, so the rebuild it triggers sees the inputs already reset.
            var collection = _outputSelectorCollections[category.Value];
            if (collection.Contains(parameter))
            {
                var value = parameter.Address;

                var inputCategories = _categoryMappingManager.FindInputCategories(category.Value);
                var inputs = MergeInputs(inputCategories);
                if (inputs != null)
                {
                    foreach (var input in inputs)
                    {
                        if (input.Value == value)
                        {
                            input.DefaultValue();
                        }
                    }
                }

                collection.Remove(parameter);
            }
        }

        /// <summary>
        /// Collects the reset parameter of each boundary input that has one. Distinct keeps a
        /// parameter shared by several boundary inputs only once, and only Bool-typed parameters
        /// reach the boundary input reset list.
        /// </summary>
        internal bool UpdateResetInputs(ICollection<BoundaryInput> boundaryInputs)
        {
            Logger.Info($"Updating reset inputs to match boundary inputs");

            var allInputs = boundaryInputs.Where(bi => bi.ResetParameter != null).Select(bi => bi.ResetParameter).Distinct();

            var resetCollection = _inputSelectorCollections[InputSelectorCategory.BooleanBoundaryInputReset];

            return UpdateInputs(resetCollection, allInputs, SafeType.Bool);
        }

        /// <summary>
        /// Applies the same Distinct and Bool filtering to the reset parameters of boundary
        /// outputs, targeting the boundary output reset list.
        /// </summary>
        internal bool UpdateResetInputs(ICollection<SetupOutput> boundaryOutputs)
        {
            Logger.Info($"Updating reset input selectors for boundary outputs");

            var allInputs = boundaryOutputs.Where(bi => bi.ResetParameter != null).Select(bi => bi.ResetParameter).Distinct();

            var resetCollection = _inputSelectorCollections[InputSelectorCategory.BooleanBoundaryOutputReset];

            return UpdateInputs(resetCollection, allInputs, SafeType.Bool);
        }

        /// <summary>
        /// Only SafeBool status parameters pass the filter in UpdateOutputs, so status parameters
        /// of other types never enter the status list.
        /// </summary>
        internal bool UpdateStatusOutputs(ICollection<HardwareOutput> hardwareOutputs)
        {
            bool anyOutputUpdated = false;

            Logger.Info($"Updating status output selectors for hardware outputs");

            var outputs = new List<OutputSelectorParameter>();
            foreach (var output in hardwareOutputs)
            {
                if (output.StatusParameter != null)
                {
                    outputs.Add(output.StatusParameter);
                }
            }

            anyOutputUpdated |= UpdateOutputs(_outputSelectorCollections[OutputSelectorCategory.SafeBooleanBoundaryStatus], outputs, SafeType.SafeBool);

            if (anyOutputUpdated)
            {
                RaiseBoundaryOutputsChanged();
            }

            return anyOutputUpdated;
        }

        /// <summary>
        /// Input selectors here are built from the parameters of outputs. Each hardware and network
        /// output with an input parameter goes into its source-specific safe list and also into the
        /// shared outputs list; setup outputs go only into the shared list. For example, a SafeBool
        /// hardware parameter lands only in SafeBooleanHardwareOutput, because the BooleanBoundary
        /// pass keeps Bool and the SafeIntegerBoundary pass keeps SafeInt.
        /// </summary>
        internal bool UpdateOuterInputs(ICollection<HardwareOutput> hardwareOutputs, ICollection<NetworkOutput> networkOutputs, ICollection<SetupOutput> setupOutputs)
        {
            bool anyInputUpdated = false;

            Logger.Info($"Updating input selectors");

            var safeOutputsHw = new List<InputSelectorParameter>();
            var safeOutputsNw = new List<InputSelectorParameter>();
            var outputs = new List<InputSelectorParameter>();
            var functionOutputs = new List<InputSelectorParameter>();
            foreach (var hardwareOutput in hardwareOutputs)
            {
                if (hardwareOutput.InputParameter != null)
                {
                    safeOutputsHw.Add(hardwareOutput.InputParameter);
                    outputs.Add(hardwareOutput.InputParameter);
                }

                if (hardwareOutput.FtsParameter != null)
                {
                    functionOutputs.Add(hardwareOutput.FtsParameter);
                }
            }

            foreach (var networkOutput in networkOutputs)
            {
                if (networkOutput.InputParameter != null)
                {
                    safeOutputsNw.Add(networkOutput.InputParameter);
                    outputs.Add(networkOutput.InputParameter);
                }

                if (networkOutput.FtsParameter != null)
                {
                    functionOutputs.Add(networkOutput.FtsParameter);
                }
            }

            foreach (var setupOutput in setupOutputs)
            {
                if (setupOutput.InputParameter != null)
                {
                    outputs.Add(setupOutput.InputParameter);
                }
            }

            // The non-short-circuit |= lets every update run even after an earlier one reported a
            // change. FTS parameters from hardware and network outputs feed only the Boolean
            // function list.
            anyInputUpdated |= UpdateInputs(_inputSelectorCollections[InputSelectorCategory.BooleanFunction], functionOutputs, SafeType.Bool);
            anyInputUpdated |= UpdateInputs(_inputSelectorCollections[InputSelectorCategory.BooleanBoundary], outputs, SafeType.Bool);
            anyInputUpdated |= UpdateInputs(_inputSelectorCollections[InputSelectorCategory.SafeBooleanHardwareOutput], safeOutputsHw, SafeType.SafeBool);
            anyInputUpdated |= UpdateInputs(_inputSelectorCollections[InputSelectorCategory.SafeBooleanNetworkOutput], safeOutputsNw, SafeType.SafeBool);
            anyInputUpdated |= UpdateInputs(_inputSelectorCollections[InputSelectorCategory.SafeIntegerBoundary], outputs, SafeType.SafeInt);

            // Input selectors here mirror boundary outputs, so a change raises
            // BoundaryOutputsChanged rather than BoundaryInputsChanged.
            if (anyInputUpdated)
            {
                RaiseBoundaryOutputsChanged();
            }

            return anyInputUpdated;
        }

        /// <summary>
        /// Output parameters of hardware, network and setup inputs are pooled into one list, then
        /// split by safe type into three categories. For example, a SafeInt parameter ends up only
        /// in SafeIntegerBoundary.
        /// </summary>
        internal bool UpdateOuterOutputs(ICollection<HardwareInput> hardwareInputs, ICollection<NetworkInput> networkInputs, ICollection<SetupInput> setupInputs)
        {
            bool anyOutputUpdated = false;
            Logger.Info($"Updating output selectors to match boundary inputs");

            var boundaryInputs = new List<OutputSelectorParameter>();
            foreach (var hardwareInput in hardwareInputs)
            {
                if (hardwareInput.OutputParameter != null)
                {
                    boundaryInputs.Add(hardwareInput.OutputParameter);
                }
            }

            foreach (var networkInput in networkInputs)
            {
                if (networkInput.OutputParameter != null)
                {
                    boundaryInputs.Add(networkInput.OutputParameter);
                }
            }

            foreach (var setupInput in setupInputs)
            {
                if (setupInput.OutputParameter != null)
                {
                    boundaryInputs.Add(setupInput.OutputParameter);
                }
            }

            anyOutputUpdated |= UpdateOutputs(_outputSelectorCollections[OutputSelectorCategory.BooleanBoundary], boundaryInputs, SafeType.Bool);
            anyOutputUpdated |= UpdateOutputs(_outputSelectorCollections[OutputSelectorCategory.SafeBooleanBoundary], boundaryInputs, SafeType.SafeBool);
            anyOutputUpdated |= UpdateOutputs(_outputSelectorCollections[OutputSelectorCategory.SafeIntegerBoundary], boundaryInputs, SafeType.SafeInt);

            // Output selectors here mirror boundary inputs, so a change raises
            // BoundaryInputsChanged.
            if (anyOutputUpdated)
            {
                RaiseBoundaryInputsChanged();
            }

            return anyOutputUpdated;
        }

        /// <summary>
        /// Maps a safe type to its function input list. Null for any other type makes AddInnerInput
        /// and RemoveInnerInput skip the list.
        /// </summary>
        private InputSelectorCategory? GetFunctionInputCategory(SafeType safeType)
        {
            switch (safeType)
            {
                case SafeType.Bool:
                    return InputSelectorCategory.BooleanFunction;
                case SafeType.SafeBool:
                    return InputSelectorCategory.SafeBooleanFunction;
                case SafeType.SafeInt:
                    return InputSelectorCategory.SafeIntegerFunction;
                default:
                    return null;
            }
        }

        /// <summary>
        /// For SafeBool the name "StoStatus" is checked before the context, so such a parameter
        /// goes to SafeBooleanFunctionStatus even when its context is "SYSTEM". For SafeInt, the
        /// context "SCIS" selects SafeIntegerConstant and anything else selects
        /// SafeIntegerFunction. Types not listed return null.
        /// </summary>
        private OutputSelectorCategory? GetFunctionOutputCategory(OutputSelectorParameter parameter)
        {
            switch (parameter.SafeType)
            {
                case SafeType.Bool:
                    return OutputSelectorCategory.BooleanFunction;
                case SafeType.SafeBool:
                    if (parameter.Name == "StoStatus")
                    {
                        return OutputSelectorCategory.SafeBooleanFunctionStatus;
                    }

                    if (parameter.ContextName == "SYSTEM")
                    {
                        return OutputSelectorCategory.SafeBooleanSystem;
                    }
                    else
                    {
                        return OutputSelectorCategory.SafeBooleanFunction;
                    }

                case SafeType.SafeInt:
                    if (parameter.ContextName == "SCIS")
                    {
                        return OutputSelectorCategory.SafeIntegerConstant;
                    }
                    else
                    {
                        return OutputSelectorCategory.SafeIntegerFunction;
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null, not an empty sequence, when no categories are given. Otherwise it returns
        /// a lazy chain of Union calls: a parameter found in several categories appears once, and
        /// the lists are read only when the result is enumerated.
        /// </summary>
        private IEnumerable<InputSelectorParameter> MergeInputs(params InputSelectorCategory[] categories)
        {
            if (categories.Length == 0)
            {
                return null;
            }

            IEnumerable<InputSelectorParameter> merged = Array.Empty<InputSelectorParameter>();

            foreach (var category in categories)
            {
                var collection = _inputSelectorCollections[category];
                if (collection != null)
                {
                    merged = merged.Union(collection);
                }
            }

            return merged;
        }

        /// <summary>
        /// Works like MergeInputs over the output lists, with the same null result for no
        /// categories.
        /// </summary>
        private IEnumerable<OutputSelectorParameter> MergeOutputs(params OutputSelectorCategory[] categories)
        {
            if (categories.Length == 0)
            {
                return null;
            }

            IEnumerable<OutputSelectorParameter> merged = Array.Empty<OutputSelectorParameter>();

            foreach (var category in categories)
            {
                var collection = _outputSelectorCollections[category];
                if (collection != null)
                {
                    merged = merged.Union(collection);
                }
            }

            return merged;
        }

        /// <summary>
        /// Keeps only the latest parameters of the requested type. It passes them to
        /// UpdateParametersToMatch on the target list, together with a label such as "SafeBool
        /// outer input selectors" and the logger. The bool that call returns is what callers
        /// collect as their "any updated" flag.
        /// </summary>
        private bool UpdateInputs(ICollection<InputSelectorParameter> originalInputs, IEnumerable<InputSelectorParameter> allLatestInputs, SafeType safeType)
        {
            var newInputs = allLatestInputs.Where(o => o.SafeType == safeType);
            var newTypeName = $"{safeType} outer input selectors";

            return originalInputs.UpdateParametersToMatch(newInputs, newTypeName, Logger);
        }

        /// <summary>
        /// Works like UpdateInputs on an output list, with an output-selector label.
        /// </summary>
        private bool UpdateOutputs(ICollection<OutputSelectorParameter> originalOutputs, IEnumerable<OutputSelectorParameter> allLatestOuterOutputs, SafeType safeType)
        {
            var newOutputs = allLatestOuterOutputs.Where(o => o.SafeType == safeType);
            var newTypeName = $"{safeType} outer output selectors";

            return originalOutputs.UpdateParametersToMatch(newOutputs, newTypeName, Logger);
        }

        /// <summary>
        /// Runs the full rebuild in two passes. First, each input in every category is given an
        /// array of all outputs in its mapped output categories; then each output receives the
        /// inputs of its mapped input categories. ToArray fixes the merged set once per category,
        /// so every parameter in that category sees the same choices. ConnectionsChanged is raised
        /// once, after both passes.
        /// </summary>
        private void UpdateSelections()
        {
            foreach (InputSelectorCategory category in Enum.GetValues(typeof(InputSelectorCategory)).Cast<InputSelectorCategory>())
            {
                var originalInputs = _inputSelectorCollections[category];

                var outputCategories = _categoryMappingManager.FindOutputCategories(category);

                var allOutputs = MergeOutputs(outputCategories).ToArray();

                foreach (var originalInput in originalInputs)
                {
                    originalInput.UpdateSelections(allOutputs);
                }
            }

            foreach (OutputSelectorCategory category in Enum.GetValues(typeof(OutputSelectorCategory)).Cast<OutputSelectorCategory>())
            {
                var originalOutputs = _outputSelectorCollections[category];

                var inputCategories = _categoryMappingManager.FindInputCategories(category);

                var allInputs = MergeInputs(inputCategories).ToArray();

                foreach (var originalOutput in originalOutputs)
                {
                    originalOutput.UpdateSelections(allInputs);
                }
            }

            RaiseValidate();
        }

        /// <summary>
        /// Public so outside code can request validation without a rebuild. It raises
        /// ConnectionsChanged with empty event args.
        /// </summary>
        public void RaiseValidate()
        {
            ConnectionsChanged?.Invoke(this, new EventArgs());
        }

        private void RaiseBoundaryInputsChanged()
        {
            BoundaryInputsChanged?.Invoke(this, new EventArgs());
        }

        private void RaiseBoundaryOutputsChanged()
        {
            BoundaryOutputsChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Value-change handlers follow list membership: removed parameters are unhooked and added
        /// ones hooked. Items that do not implement ISafetyParameter are skipped by OfType, and the
        /// rebuild runs only once initialised.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var parameter in e.OldItems.OfType<ISafetyParameter>())
                {
                    parameter.ParameterValueChanged -= OnParameterValueChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var parameter in e.NewItems.OfType<ISafetyParameter>())
                {
                    parameter.ParameterValueChanged += OnParameterValueChanged;
                }
            }

            if (IsInitialised)
            {
                UpdateSelections();
            }
        }

        /// <summary>
        /// After initialisation, any value change of a listed parameter reruns the whole rebuild,
        /// so a single change costs a pass over every category in both directions.
        /// </summary>
        private void OnParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            if (IsInitialised)
            {
                UpdateSelections();
            }
        }
    }
}
