/*
 * Builds and drives the function-values diagnostics page. PopulateCollections reads the active
 * safety setup through a temporary setup view model and turns it into an ordered list of nodes:
 * connected inputs, an optional system node, the sorted functions, then connected outputs.
 * Selecting a node fills Parameters and, while a value monitor exists, registers each parameter
 * with that monitor. For an input selector, the parameter registered is its online value source.
 * Monitor callbacks write OnlineValue onto the matching registered parameter and notify the
 * selectors that depend on it. Initialise, SetOnline and Dispose start or stop the monitor, and a
 * null _valueMonitor is the offline state that every method checks.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Functions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics
{
    public class FunctionValuesViewModel : DiagnosticsViewModelBase
    {
        // logger
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();


        //members
        private IDiagnosticsNode _selectedNode;
        /// <summary>
        /// Set through the SelectedParameter property, which raises PropertyChanged on every
        /// assignment.
        /// </summary>
        private ISafetyParameter _selectedParameter;
        private ICommand _selectConnectionCommand;
        /// <summary>
        /// Null when the main view model's device is not an IOption. In that case no nodes are
        /// built and no monitor is started.
        /// </summary>
        private IOption _option;


        //interfaces
        public ObservableCollection<IDiagnosticsNode> OrderedNodes { get; set; }
        /// <summary>
        /// Rebuilt by RefreshParametersList from the selected node, sorted by DocumentationSortKey.
        /// </summary>
        public ObservableCollection<ISafetyParameter> Parameters { get; set; }


        //Monitoring
        private readonly Dictionary<ISafetyParameter, List<ISafetyParameter>> _loopParameters = new Dictionary<ISafetyParameter, List<ISafetyParameter>>();
        private IValueMonitor _valueMonitor;


        internal FunctionValuesViewModel()
        {
            OrderedNodes = new ObservableCollection<IDiagnosticsNode>();
            Parameters = new ObservableCollection<ISafetyParameter>();
        }


        internal override void Initialise(DiagnosticsMainViewModel mainViewModel)
        {
            Logger.Info("Initialising Function values view model");

            // Do the base class logic too.
            base.Initialise(mainViewModel);

            // The device is read here before the monitor or collections are touched. Both of those
            // depend on _option.
            _option = mainViewModel.ViewDevice as IOption;

            // Only monitor if drive is online
            if ((_option != null) && _option.IsOnline)
            {
                // Sort out the monitoring of indirect input parameters.
                InitialiseMonitor();
            }

            // InitialiseMonitor has already run at this point. When the first node is selected
            // below, its parameters are therefore registered straight away. A node that was
            // already selected is kept, and a failed population leaves the selection unchanged.
            if (PopulateCollections() && SelectedNode == null)
            {
                SelectedNode = OrderedNodes.Count > 0 ? OrderedNodes[0] : null;
            }

            Logger.Info("Initialised Functions values view model");
        }


        /// <summary>
        /// Rebuilds the nodes and always reselects the first one. RefreshParametersList is called
        /// explicitly because the SelectedNode setter does nothing if the first node is the same
        /// instance as the previous selection. The result of PopulateCollections is not checked
        /// here.
        /// </summary>
        public void Refresh()
        {
            PopulateCollections();
            SelectedNode = OrderedNodes.Count > 0 ? OrderedNodes[0] : null;
            RefreshParametersList();
        }


        public void SetOnline(bool online)
        {
            // A null monitor means offline, so a request that matches the current state returns
            // early. For example, online=true while a monitor exists does nothing, and so does
            // online=false while none exists.
            if (online != (_valueMonitor == null))
            {
                return;
            }

            if (!online)
            {
                TerminateMonitor();
            }
            else
            {
                InitialiseMonitor();
                // Repopulates Parameters so that the current node's parameters are registered with
                // the new monitor.
                RefreshParametersList();
            }
        }


        public override void Dispose()
        {
            // The monitor is unsubscribed and disposed before the base class disposes.
            TerminateMonitor();
            base.Dispose();
        }


        /// <summary>
        /// The help panel shows the function's Group when the selected node is a function. The
        /// inputs, system and outputs nodes clear it.
        /// </summary>
        internal override void RefreshHelp()
        {
            FunctionBase function = _selectedNode as FunctionBase;

            if (function != null)
            {
                SetHelpPanelSelection(function.Group);
            }
            else
            {
                SetHelpPanelSelection(null);
            }
        }


        public IDiagnosticsNode SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                // Nothing runs when the same node is assigned again. Otherwise the help panel is
                // updated and Parameters and the monitor are rebuilt before PropertyChanged is
                // raised.
                if (_selectedNode != value)
                {
                    _selectedNode = value;

                    FunctionBase function = _selectedNode as FunctionBase;

                    if (function != null)
                    {
                        SetHelpPanelSelection(function.Group);
                    }
                    else
                    {
                        SetHelpPanelSelection(null);
                    }

                    RefreshParametersList();
                    RaisePropertyChanged(() => SelectedNode);
                }
            }
        }


        public ISafetyParameter SelectedParameter
        {
            get { return _selectedParameter; }
            set
            {
                // There is no equality check, so PropertyChanged is raised even when the same
                // parameter is assigned.
                _selectedParameter = value;
                RaisePropertyChanged(() => SelectedParameter);
            }
        }


        public ICommand SelectConnectionCommand { get { return _selectConnectionCommand ?? (_selectConnectionCommand = new DelegateCommand<object>(SelectConnectionNode)); } }
        /// <summary>
        /// Jumps to the first node that has a parameter sharing the clicked parameter's Context,
        /// then marks the clicked parameter as selected. Parameters without a Context, and clicks
        /// that match no node, change nothing. SelectedNode is set first because that assignment
        /// rebuilds Parameters.
        /// </summary>
        private void SelectConnectionNode(object obj)
        {
            ISafetyParameter parameter = obj as ISafetyParameter;
            if (parameter == null || parameter.Context == null)
            {
                return;
            }
            IDiagnosticsNode diagnosticsNode = OrderedNodes.FirstOrDefault(n => n.Parameters.Any(p => p.Context == parameter.Context));
            if (diagnosticsNode != null)
            {
                SelectedNode = diagnosticsNode;
                SelectedParameter = parameter;
            }
        }
        

        /// <summary>
        /// Returns true only when the functions could be sorted. If sorting fails, the inputs and
        /// system nodes already added stay in OrderedNodes and the outputs node is never built. The
        /// setup view model comes from the safety manager and is disposed in the finally block on
        /// every path that reaches the try.
        /// </summary>
        private bool PopulateCollections()
        {
            if (_option == null)
            {
                Logger.Warn("Failed to get IOption");
                return false;
            }

            SafetyManager safetyManager = _option.SafetyManager();

            if (safetyManager == null)
            {
                Logger.Warn("Failed to get SafetyManager");
                return false;
            }

            SetupMainViewModel setupMainViewModel = safetyManager.GetSetupViewModel();

            try
            {
                // Clearing first stops repeated calls from duplicating nodes.
                OrderedNodes.Clear();

                ObservableCollection<FunctionBase> functions = setupMainViewModel.FunctionsSetup.ActiveFunctions;

                // PopulateInputsCollection always returns a node, even when its parameter list is
                // empty.
                IDiagnosticsNode inputs = PopulateInputsCollection(setupMainViewModel, functions);

                if (inputs != null)
                {
                    OrderedNodes.Add(inputs);
                }

                IDiagnosticsNode systemReset = CreateSystemResetNode(setupMainViewModel);

                if (systemReset != null)
                {
                    OrderedNodes.Add(systemReset);
                }

                // The outputs node is appended only after the functions, which keeps the order
                // inputs, system, functions, outputs.
                if (PopulateOrderedFunctionsCollection(setupMainViewModel))
                {
                    IDiagnosticsNode outputs = PopulateOutputsCollection(setupMainViewModel, functions);

                    if (outputs != null)
                    {
                        OrderedNodes.Add(outputs);
                    }

                    return true;
                }
                else
                {
                    Logger.Error("Failed to populate ordered nodes collection");
                }
            }
            finally
            {
                setupMainViewModel?.Dispose();
            }

            return false;
        }

        /// <summary>
        /// Gathers the boundary inputs feeding every input selector of the active functions, the
        /// system reset and peripheral fault reset selectors, and each boundary output's input and
        /// FTS selectors. AddConnectedInput removes duplicates, so parameters appear in the order
        /// they are first reached.
        /// </summary>
        private IDiagnosticsNode PopulateInputsCollection(SetupMainViewModel setupMainViewModel, IEnumerable<FunctionBase> functions)
        {
            List<ISafetyParameter> list = new List<ISafetyParameter>();

            foreach (FunctionBase function in functions)
            {
                if (function.InputSelectorParameters != null)
                {
                    foreach (InputSelectorParameter inputSelector in function.InputSelectorParameters)
                    {
                        AddConnectedInput(setupMainViewModel, inputSelector, list);
                    }
                }
            }

            AddConnectedInput(setupMainViewModel, setupMainViewModel.SystemSetup.SystemResetSelectorParameter, list);
            AddConnectedInput(setupMainViewModel, setupMainViewModel.SystemSetup.SystemPeripheralFaultResetSelectorParameter, list);

            foreach (HardwareOutput hardwareOutput in setupMainViewModel.OutputsSetup.BoundaryHardwareOutputs)
            {
                AddConnectedInput(setupMainViewModel, hardwareOutput.InputParameter, list);
                AddConnectedInput(setupMainViewModel, hardwareOutput.FtsParameter, list);
            }

            foreach (NetworkOutput networkOutput in setupMainViewModel.OutputsSetup.BoundaryNetworkOutputs)
            {
                AddConnectedInput(setupMainViewModel, networkOutput.InputParameter, list);
                AddConnectedInput(setupMainViewModel, networkOutput.FtsParameter, list);
            }

            foreach (SetupOutput setupOutput in setupMainViewModel.OutputsSetup.BoundarySetupOutputs)
            {
                AddConnectedInput(setupMainViewModel, setupOutput.InputParameter, list);
            }

            return new DiagnosticsNode(SR.DiagnosticsNode_Inputs, @"Images\Input.png", list);
        }

        /// <summary>
        /// The system node holds the reset selector when it is connected or used, plus the primary
        /// position and speed parameters when any input selects them. If none of these qualify,
        /// null is returned and the node is left out.
        /// </summary>
        private IDiagnosticsNode CreateSystemResetNode(SetupMainViewModel setupMainViewModel)
        {
            List<SafetyParameter> list = new List<SafetyParameter>();

            // Connected means the reset selector's value differs from 0.001m. Used means some
            // active function has an input selector whose value is 0.002m.
            bool connected = (setupMainViewModel.SystemSetup.SystemResetSelectorParameter.Value != 0.001m);
            bool used = FindIsSystemResetUsed(setupMainViewModel.FunctionsSetup.ActiveFunctions);

            if (connected || used)
            {
                list.Add(setupMainViewModel.SystemSetup.SystemResetSelectorParameter);
            }

            if (setupMainViewModel.SystemSetup.SystemPrimaryPositionParameter.SelectedInputParameters.Any())
            {
                list.Add(setupMainViewModel.SystemSetup.SystemPrimaryPositionParameter);
            }

            if (setupMainViewModel.SystemSetup.SystemPrimarySpeedParameter.SelectedInputParameters.Any())
            {
                list.Add(setupMainViewModel.SystemSetup.SystemPrimarySpeedParameter);
            }

            if (list.Any())
            {
                return new DiagnosticsNode(SR.DiagnosticsNode_System, "Images/GlobalReset.png", list);
            }

            return null;
        }

        /// <summary>
        /// Stops at the first matching selector. Functions with no input selector list are skipped.
        /// </summary>
        private bool FindIsSystemResetUsed(IEnumerable<FunctionBase> functions)
        {
            foreach (FunctionBase function in functions)
            {
                if (function.InputSelectorParameters != null)
                {
                    foreach (InputSelectorParameter inputSelector in function.InputSelectorParameters)
                    {
                        if (inputSelector.Value == 0.002m)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Null selectors and selectors whose Value is 0 are ignored. When a selector is fed by a
        /// boundary input, the search looks for the boundary input that owns that output parameter:
        /// hardware inputs first, then network, then setup. Only the first match adds its
        /// parameters, each one only if it is not already listed. If no boundary input owns it, the
        /// output parameter itself is added.
        /// </summary>
        private void AddConnectedInput(SetupMainViewModel setupMainViewModel, InputSelectorParameter inputSelector, List<ISafetyParameter> list)
        {
            if ((inputSelector != null) && (inputSelector.Value != 0))
            {
                OutputSelectorParameter dynamicInput = inputSelector.CurrentDynamicInput;

                // The Contains check only catches the case where dynamicInput itself was added
                // earlier. Parameters of a matched boundary input are checked one by one below.
                if ((dynamicInput != null) && dynamicInput.IsBoundaryInput && (list.Contains(dynamicInput) == false))
                {
                    bool found = false;

                    foreach (HardwareInput hardwareInput in setupMainViewModel.InputsSetup.BoundaryHardwareInputs)
                    {
                        if (hardwareInput.OutputParameter == dynamicInput)
                        {
                            foreach (ISafetyParameter parameter in hardwareInput.Parameters)
                            {
                                if (list.Contains(parameter) == false)
                                {
                                    list.Add(parameter);
                                }
                            }

                            found = true;
                            break;
                        }
                    }

                    // Stopping here keeps the order of precedence, so a hardware match prevents a
                    // network or setup match.
                    if (found)
                    {
                        return;
                    }

                    foreach (NetworkInput networkInput in setupMainViewModel.InputsSetup.BoundaryNetworkInputs)
                    {
                        if (networkInput.OutputParameter == dynamicInput)
                        {
                            foreach (ISafetyParameter parameter in networkInput.Parameters)
                            {
                                if (list.Contains(parameter) == false)
                                {
                                    list.Add(parameter);
                                }
                            }

                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        return;
                    }

                    foreach (SetupInput setupInput in setupMainViewModel.InputsSetup.BoundarySetupInputs)
                    {
                        if (setupInput.OutputParameter == dynamicInput)
                        {
                            foreach (ISafetyParameter parameter in setupInput.Parameters)
                            {
                                if (list.Contains(parameter) == false)
                                {
                                    list.Add(parameter);
                                }
                            }

                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        return;
                    }

                    // Reached only when no boundary input owns the output parameter, so the bare
                    // output selector stands in for it.
                    list.Add(dynamicInput);
                }
            }
        }

        /// <summary>
        /// Functions are added in the order FunctionSorter returns. A null result counts as failure
        /// and adds nothing.
        /// </summary>
        private bool PopulateOrderedFunctionsCollection(SetupMainViewModel setupMainViewModel)
        {
            Logger.Info("Create ordered function list.");
            FunctionSorter functionSorter = new FunctionSorter(setupMainViewModel);

            IEnumerable<FunctionBase> sortedFunctions = functionSorter.Sort();

            if (sortedFunctions == null)
            {
                Logger.Warn("Failed to create ordered function list");
                return false;
            }

            foreach (FunctionBase function in sortedFunctions)
            {
                OrderedNodes.Add(function);
            }

            return true;
        }

        /// <summary>
        /// Mirrors PopulateInputsCollection in the other direction. It walks each output selector
        /// of the active functions, the system primary position and speed outputs, and each
        /// boundary input's output parameter, collecting the boundary outputs they feed. The node
        /// is always returned.
        /// </summary>
        private IDiagnosticsNode PopulateOutputsCollection(SetupMainViewModel setupMainViewModel, IEnumerable<FunctionBase> functions)
        {
            List<ISafetyParameter> list = new List<ISafetyParameter>();

            foreach (FunctionBase function in functions)
            {
                if (function.OutputSelectorParameters != null)
                {
                    foreach (OutputSelectorParameter outputSelector in function.OutputSelectorParameters)
                    {
                        AddConnectedOutput(setupMainViewModel, outputSelector, list);
                    }
                }
            }

            AddConnectedOutput(setupMainViewModel, setupMainViewModel.SystemSetup.SystemPrimaryPositionParameter, list);
            AddConnectedOutput(setupMainViewModel, setupMainViewModel.SystemSetup.SystemPrimarySpeedParameter, list);

            foreach (HardwareInput hardwareInput in setupMainViewModel.InputsSetup.BoundaryHardwareInputs)
            {
                AddConnectedOutput(setupMainViewModel, hardwareInput.OutputParameter, list);
            }

            foreach (NetworkInput networkInput in setupMainViewModel.InputsSetup.BoundaryNetworkInputs)
            {
                AddConnectedOutput(setupMainViewModel, networkInput.OutputParameter, list);
            }

            foreach (SetupInput setupInput in setupMainViewModel.InputsSetup.BoundarySetupInputs)
            {
                AddConnectedOutput(setupMainViewModel, setupInput.OutputParameter, list);
            }

            return new DiagnosticsNode(SR.DiagnosticsNode_Outputs, @"Images/Output.png", list);
        }

        /// <summary>
        /// For each input selector chosen by this output that is a boundary output and not yet
        /// listed, the search covers hardware outputs, then network, then setup. The first output
        /// whose InputParameter is that selector has its parameters added. If none matches, the
        /// selector itself is added.
        /// </summary>
        private void AddConnectedOutput(SetupMainViewModel setupMainViewModel, OutputSelectorParameter outputSelector, List<ISafetyParameter> list)
        {
            if (outputSelector == null)
            {
                return;
            }

            foreach (InputSelectorParameter inputSelector in outputSelector.SelectedInputParameters)
            {
                if (inputSelector.IsBoundaryOutput && (list.Contains(inputSelector) == false))
                {
                    bool found = false;

                    foreach (HardwareOutput hardwareOutput in setupMainViewModel.OutputsSetup.BoundaryHardwareOutputs)
                    {
                        if (hardwareOutput.InputParameter == inputSelector)
                        {
                            AddConnectedOutputParameters(hardwareOutput, list);
                            found = true;
                            break;
                        }
                    }

                    if (found == false)
                    {
                        foreach (NetworkOutput networkOutput in setupMainViewModel.OutputsSetup.BoundaryNetworkOutputs)
                        {
                            if (networkOutput.InputParameter == inputSelector)
                            {
                                AddConnectedOutputParameters(networkOutput, list);
                                found = true;
                                break;
                            }
                        }
                    }

                    if (found == false)
                    {
                        foreach (SetupOutput setupOutput in setupMainViewModel.OutputsSetup.BoundarySetupOutputs)
                        {
                            if (setupOutput.InputParameter == inputSelector)
                            {
                                AddConnectedOutputParameters(setupOutput, list);
                                found = true;
                                break;
                            }
                        }
                    }

                    if (found == false)
                    {
                        list.Add(inputSelector);
                    }

                }
            }
        }


        /// <summary>
        /// Adds the output's non-null parameters that are not already listed. Input selectors among
        /// them are added only when CurrentDynamicInput is set, so unconnected selectors of a
        /// boundary output do not appear.
        /// </summary>
        private void AddConnectedOutputParameters(BoundaryOutput output, List<ISafetyParameter> list)
        {
            foreach (ISafetyParameter parameter in output.Parameters)
            {
                if (parameter != null)
                {
                    if (list.Contains(parameter))
                    {
                        continue;
                    }

                    if (parameter is InputSelectorParameter)
                    {
                        if ((parameter as InputSelectorParameter).CurrentDynamicInput != null)
                        {
                            list.Add(parameter);
                        }
                    }
                    else
                    {
                        list.Add(parameter);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds Parameters from the selected node, sorted by DocumentationSortKey, skipping
        /// null entries. When a monitor exists, its registrations and _loopParameters are rebuilt
        /// from scratch at the same time, so only the current node's values are polled.
        /// </summary>
        private void RefreshParametersList()
        {
            bool monitor = _valueMonitor != null;
            if (monitor)
            {
                // The monitor and the map are cleared together so that no registration is left
                // without a matching map entry.
                _valueMonitor.Clear();
                _loopParameters.Clear();
            }
            Parameters.Clear();

            if (SelectedNode != null)
            {
                foreach (ISafetyParameter parameter in SelectedNode.Parameters.OrderBy(e => e.DocumentationSortKey))
                {
                    if (parameter != null)
                    {
                        Parameters.Add(parameter);
                        if (monitor)
                        {
                            if (parameter is InputSelectorParameter)
                            {
                                // An input selector shows the value of its source parameter, so
                                // the source is what gets registered. Selectors sharing one source
                                // register it once. For example, with selectors A and B reading
                                // source S, S is added to the monitor with the list [A], and B is
                                // then appended to give [A, B].
                                ISafetyParameter indirectParameter = ((InputSelectorParameter) parameter).OnlineValueSourceParameter;

                                if (indirectParameter != null)
                                {
                                    if (_loopParameters.ContainsKey(indirectParameter) == false)
                                    {
                                        Logger.Debug("Adding indirect parameter {0} to data loop for {1}", indirectParameter.Identifier, parameter.Identifier);
                                        _valueMonitor.AddMonitor(indirectParameter.MenuNumber, indirectParameter.ParamNumber, 0);
                                        _loopParameters.Add(indirectParameter, new List<ISafetyParameter> { parameter });
                                    }
                                    else
                                    {
                                        // A key added earlier as a plain parameter has a null
                                        // list, so a list is created before the selector is
                                        // appended.
                                        if (_loopParameters[indirectParameter] == null)
                                        {
                                            _loopParameters[indirectParameter] = new List<ISafetyParameter>();
                                        }
                                        _loopParameters[indirectParameter].Add(parameter);
                                    }
                                }
                                else
                                {
                                    Logger.Debug("Ignoring parameter {0} as disabled or unassigned", parameter.Identifier);
                                }
                            }
                            else
                            {
                                // A plain parameter is keyed to itself with a null list. The
                                // callback then updates its OnlineValue without raising any
                                // dependant notifications.
                                if (_loopParameters.ContainsKey(parameter) == false)
                                {
                                    Logger.Debug("Adding parameter {0} to data loop", parameter.Identifier);
                                    _valueMonitor.AddMonitor(parameter.MenuNumber, parameter.ParamNumber, 0);
                                    _loopParameters.Add(parameter, null);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// A monitor is created only when the value provider implements ICommsValueProvider.
        /// Otherwise _valueMonitor is left as it was and the return value reports whether one
        /// exists. The handler is attached before Start so it is in place when monitoring begins.
        /// </summary>
        private bool InitialiseMonitor()
        {
            if (_option?.ValueProvider is ICommsValueProvider comms)
            {
                Logger.Debug("Initialising value monitor for function diagnostics.");
                _valueMonitor = comms.GetMonitor(this);
                _valueMonitor.ParameterValueReturn += ValueMonitorNotification;
                _valueMonitor.Start();
            }

            return _valueMonitor != null;
        }


        /// <summary>
        /// Matching is by menu and parameter number. Every key with that pair receives the value,
        /// and then each selector in its list raises its online-value notification.
        /// </summary>
        private void ValueMonitorNotification(int menuNumber, int parameterNumber, PValue value)
        {
            foreach(KeyValuePair<ISafetyParameter, List<ISafetyParameter>> pair in _loopParameters)
            {
                if(pair.Key.MenuNumber == menuNumber && pair.Key.ParamNumber == parameterNumber)
                {
                    pair.Key.OnlineValue = value;

                    if(pair.Value != null)
                    {
                        foreach(ISafetyParameter parameter in pair.Value)
                        {
                            parameter.RaiseOnlineValueChanged();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The handler is detached before disposal. Setting the field to null switches SetOnline
        /// and RefreshParametersList back to the offline path.
        /// </summary>
        private void TerminateMonitor()
        {
            if (_valueMonitor != null)
            {
                Logger.Debug("Terminating value monitor for function diagnostics.");
                _valueMonitor.ParameterValueReturn -= ValueMonitorNotification;
                _valueMonitor.Dispose();
                _valueMonitor = null;
            }
        }
    }
}
