/*
 * Manages a device's function setup: a bar of function templates to pick from, and an ordered list
 * of active functions. Initialise builds or reuses the templates, then fills the active list from
 * them, restores each function's saved order from user settings and selects the last one. Dispose
 * writes that order back, unsubscribes and disposes every template function. Adding a function
 * activates it, refreshes every template and pulls in its linked functions, while removing one
 * refreshes the templates and re-runs Validate. Validate fills WarningMessages and
 * InformationMessages from a FunctionNetwork check, per-function checks and rules about which
 * functions are used together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Virgo.Views.Options.SafetyViews.Functions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    /// <summary>
    /// Uses _mainViewModel, the message lists, help-panel selection and change notifications from
    /// SetupViewModelBase, so Initialise must run before most members that touch _mainViewModel are
    /// used.
    /// </summary>
    public class FunctionsViewModel : SetupViewModelBase
    {
        /// <summary>
        /// Marked for MEF composition under the contract name "UserSettings". Every use checks for
        /// null, so when it is not supplied, saved orders are neither loaded nor written.
        /// </summary>
        [Import("UserSettings")]
        private ISettings _functionSettings;
        private FunctionBase _selectedFunction;
        private FunctionTemplate _selectedFunctionTemplate;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private DelegateCommand _removeAllCommand;

        internal int? MaximumLogicGateCount;

        public FunctionsViewModel()
		{
			// Runs composition on this instance so the imported settings field can be filled
			// before any Initialise call.
			IoC.SatisfyImports(this);
            LogicGateCount = 0;
        }

        #region Properties

        /// <summary>
        /// Enumerates over the selected functions
        /// </summary>
        public IEnumerable<FunctionBase> Functions
        {
            // Returns the ActiveFunctions collection itself, not a copy, so Validate's queries see
            // the live list.
            get { return ActiveFunctions; }
        }

        public event EventHandler FunctionsChanged;

        public bool Valid { get; private set; }

        public FunctionBase AlarmFunction
        {
            get
            {
                // Scans the templates in order and takes the first function of the first template
                // whose Type is exactly "TRUE". It returns null when no such template exists, and
                // that template must hold at least one function for ElementAt(0) to succeed.
                FunctionBase retFunction = null;
                foreach (FunctionTemplate functionTemplate in FunctionTemplates)
                {
                    if (functionTemplate.Type == "TRUE")
                    {
                        retFunction = functionTemplate.Functions.ElementAt(0);
                        break;
                    }
                }
                return retFunction;
            }
        }

        internal int LogicGateCount
        {
            get;
            set;
        }
		        
        public ObservableCollection<FunctionBase> ActiveFunctions { get; set; }

        public ObservableCollection<FunctionTemplate> FunctionTemplates { get; set; }

        public FunctionTemplate SelectedFunctionTemplate
        {
            get { return _selectedFunctionTemplate; }
            set
            {
                // The reference check stops re-assigning the same template from moving the help
                // panel or raising notifications again.
                if (_selectedFunctionTemplate != value)
                {
                    _selectedFunctionTemplate = value;
                    // A null template clears the help selection by passing a null group.
                    var group = _selectedFunctionTemplate != null ? _selectedFunctionTemplate.Group : null;
                    SetHelpPanelSelection(group);
                    RaisePropertyChanged(() => SelectedFunctionTemplate);
                }
            }
        }

        public FunctionBase SelectedFunction
        {
            get { return _selectedFunction; }
            set
            {
                // Works like the template setter, but also raises the inner-selection change,
                // because InnerSelectedItem reports this value.
                if (_selectedFunction != value)
                {
                    _selectedFunction = value;
                    var group = _selectedFunction != null ? _selectedFunction.Group : null;
                    SetHelpPanelSelection(group);
                    RaisePropertyChanged(() => SelectedFunction);
                    RaiseInnerSelectedItemChanged();
                }
            }
        }

        public override IInnerSelectedItem InnerSelectedItem
        {
            get { return SelectedFunction; }
        }

        public DelegateCommand RemoveAllFunctionsCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                if (_removeAllCommand == null)
                {
                    _removeAllCommand =
                        new DelegateCommand(
                            RemoveAllFunctionsFromActiveFunctions);
                }

                return _removeAllCommand;
            }
        }

        #endregion

        #region Initialisation

        private void InitialiseFunctionBar()
        {
            Logger.Info("Initialising function bar");

            // Templates are built only when absent. A repeat Initialise reuses the existing ones,
            // and they are rebuilt only after Dispose has set the list to null.
            if(FunctionTemplates == null)
            {
                FunctionTemplates = new ObservableCollection<FunctionTemplate>();
                var functionFactory = new FunctionFactory(this);
                functionFactory.CreateFunctionTemplates(FunctionTemplates, _mainViewModel);
            }

            // Initialise the templates.
            foreach (FunctionTemplate template in FunctionTemplates)
            {
                // Every template is re-initialised against the current main view model, including
                // reused ones.
                template.Initialise(_mainViewModel);
            }

            // Exclude any functions that are already shown in the list.
            foreach (FunctionTemplate template in FunctionTemplates)
            {
                template.RefreshAvailableFunctions();
            }

            Logger.Info("Initialised function bar with {0} function templates", FunctionTemplates.Count);
            RaisePropertyChanged(() => FunctionTemplates);
        }

        private void InitialiseFunctions()
        {
            Logger.Info("Initialising functions");

            // The same collection instance is kept across initialisations, so bindings to
            // ActiveFunctions stay attached.
            if(ActiveFunctions == null)
            {
                ActiveFunctions = new ObservableCollection<FunctionBase>();
            }

            var functionFactory = new FunctionFactory(this);
            // Needs FunctionTemplates, which is why InitialiseFunctionBar has to run first in
            // Initialise.
            functionFactory.GetActiveFunctions(ActiveFunctions, FunctionTemplates);

            RaisePropertyChanged(() => ActiveFunctions);

            // FunctionsChanged fires before sorting, so listeners run while the list is still in
            // the order the factory produced.
            RaiseFunctionChangedEvent();

            SortActiveFunctions();

            Logger.Info("Initialised functions");

            // Selects the last function after sorting, or null when the list is empty.
            SelectedFunction = GetActiveFunction;
        }

        private void SortActiveFunctions()
        {
            // With no settings available, neither the Order values nor the list order are touched.
            if (_functionSettings != null)
            {
                foreach (FunctionBase function in ActiveFunctions)
                {
                    // Keys have the form "Function.<Name>.Order", the same keys that
                    // SaveActiveFunctions writes. A function with no stored key keeps its existing
                    // Order.
                    if (_functionSettings.Exists("Function." + function.Name + ".Order"))
                    {
                        var setting = _functionSettings.GetSetting("Function." + function.Name + ".Order");

                        if (setting != null)
                        {
                            // The cast requires the stored value to unbox as an int.
                            function.Order = (int) setting.Value;
                        }
                    }
                }

                // order active function list - bubble sort algorithm
                for (var sortLength = ActiveFunctions.Count; sortLength > 1; sortLength--)
                {
                    for (int i = 1; i < sortLength; i++)
                    {
                        // Swaps only on strictly greater, so equal orders keep their relative
                        // positions. For orders [2,0,1]: the pass of length 3 gives [0,2,1] and
                        // then [0,1,2], and the pass of length 2 makes no swap.
                        if (ActiveFunctions[i - 1].Order > ActiveFunctions[i].Order) // swap
                        {
                            FunctionBase function = ActiveFunctions[i];
                            ActiveFunctions[i] = ActiveFunctions[i - 1];
                            ActiveFunctions[i - 1] = function;
                        }
                    }
                }
            }
        }

        private FunctionBase GetActiveFunction
        {
            get
            {
                // Walks the whole list and keeps the last element it sees, so it returns the final
                // function in list order, or null for an empty list.
                FunctionBase retFunction = null;
                foreach (FunctionBase function in ActiveFunctions)
                {
                    retFunction = function;
                }
                return retFunction;
            }
        }

        private void SaveActiveFunctions()
        {
            if(_functionSettings != null && ActiveFunctions != null)
            {
                // The saved order is the function's current list position, not its Order property.
                // For [A,B,C], A gets 0, B 1 and C 2, which SortActiveFunctions restores on the
                // next load.
                int index = 0;
                foreach(FunctionBase function in ActiveFunctions)
                {
                    if (!_functionSettings.Exists("Function." + function.Name + ".Order"))
                    {
                        // A key that does not exist yet is registered with the index as its
                        // initial value, and existing keys are overwritten.
                        var setting = new SettingValue("Function." + function.Name + ".Order", index);
                        _functionSettings.RegisterSetting(setting);
                    }
                    else
                    {
                        _functionSettings.Write("Function." + function.Name + ".Order", index);
                    }

                    index++;
                }

                // The save runs once, after all keys are written.
                _functionSettings.Save();
            }
        }

        private int CountInvalidFunctions()
        {
            int nInvalidFunctions = 0;

            if (ActiveFunctions != null)
            {
                foreach (FunctionBase function in ActiveFunctions)
                {
                    // Counts every function that fails its own Validate. Validate only checks
                    // whether the count is non-zero.
                    if (!function.Validate())
                    {
                        nInvalidFunctions++;
                    }
                }
            }

            return nInvalidFunctions;
        }

        #endregion

        #region Event handling

        private void ValidateActiveFunctions(object sender, EventArgs e)
        {
           // Handles both system reset events, whose arguments are not used.
           Validate();
        }

        #endregion

        #region SetupViewModelBase Overrides

        /// <summary>
        /// Initialises the view model based on the target device.
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            Logger.Info("Initialising Functions view model");

            // Fields are cleared directly rather than through the setters, so no help-panel change
            // or notification fires before base initialisation.
            _selectedFunction = null;
            _selectedFunctionTemplate = null;

            // Must come before the subscriptions below, which dereference _mainViewModel.
            base.Initialise(mainViewModel);

            // Add event handlers.
            InputOutputManager.ConnectionsChanged -= OnConnectionsChanged;
            // Unsubscribing first keeps a repeated Initialise from attaching the handler twice.
            // The same pattern is used for each event here.
            InputOutputManager.ConnectionsChanged += OnConnectionsChanged;

            _mainViewModel.EncoderSetup.EncoderTypeChanged -= OnEncoderSetupEncoderTypeChanged;
            _mainViewModel.EncoderSetup.EncoderTypeChanged += OnEncoderSetupEncoderTypeChanged;

            _mainViewModel.SystemSetup.SystemAutoResetChanged -= ValidateActiveFunctions;
            _mainViewModel.SystemSetup.SystemAutoResetChanged += ValidateActiveFunctions;

            _mainViewModel.SystemSetup.SystemResetOnStartupChanged -= ValidateActiveFunctions;
            _mainViewModel.SystemSetup.SystemResetOnStartupChanged += ValidateActiveFunctions;

            // This handler is removed before being added, so it stays attached only once.
            _mainViewModel.NetworkSetup.NetworkConfigurationChanged -= OnNetworkChanged;
            _mainViewModel.NetworkSetup.NetworkConfigurationChanged += OnNetworkChanged;

            // Initialise the function bar and active functions
            InitialiseFunctionBar();

            // Runs after the function bar so the active list can be drawn from the templates.
            InitialiseFunctions();

            Logger.Info("Initialised Functions view model");
        }

        /// <summary>
        /// Does a cross-functional validatation to ensure the functions
        /// are well-formed.
        /// </summary>
        internal override ValidationCode Validate()
        {
            // Both lists are rebuilt from scratch on every call, so messages never accumulate
            // across validations.
            WarningMessages.Clear();
            InformationMessages.Clear();


            var functionNetwork = new FunctionNetwork(_mainViewModel);
            var valCode = functionNetwork.Validate();

            // Only the cyclic and maximum-count codes add warnings. Any other code falls to
            // default and adds nothing, and the network's code itself is never returned.
            switch (valCode)
            {
                default: 
                    break;

                case ValidationCode.CyclicCheckFailed:
                {
                    string message = SR.WarningMessage_CircularPaths;
                    WarningMessages.Add(message);
                    break;
                }

                case ValidationCode.MaxFunctionCountFailed:
                {
                    string message = SR.WarningMessage_MaximumFunctionCount;
                    WarningMessages.Add(message);
                    break;
                }
            
            }

            // An empty list gives an information message only, so it does not make validation
            // fail.
            if (Functions.Any() == false)
            {
                string message = SR.WarningMessage_ZeroFunctionCount;
                InformationMessages.Add(message);
            }

            if (CountInvalidFunctions() > 0)
            {
                string message = SR.WarningMessage_InvalidFunctions;
                WarningMessages.Add(message);
            }

            // If the drive has internally wired STO, warn that SS1 can't be used
            if(SelectedFunctionTemplate != null)
            {
                // These checks depend on the template currently selected in the function bar, and
                // they are skipped when none is selected.
                if (SelectedFunctionTemplate.IsInternallyConnectedSto)
                {
                    // With both STO and SS1 active, this message is added alongside the separate
                    // SS1 message further down.
                    if ((Functions.Any(func => func.Name == "STO")) && (Functions.Any(func => func.Name == "SS1")))
                    {
                        string message = SR.InfoMessage_STOAndSS1Used;
                        InformationMessages.Add(message);
                    }
                    if (Functions.Any(func => func.Name == "STO"))
                    {
                        string message = SR.InfoMessage_STOOnDriveAxis;
                        InformationMessages.Add(message);

                        // The reserved-output check only applies when the device version value is
                        // below 1070000.
                        if (this._mainViewModel.ViewDevice.Version.Value < 1070000)
                        {
                            // warn that STO output has restricted functionality
                            var stoFunction = Functions.FirstOrDefault(func => func.Name == "STO") as FunctionSs0Int;
                            if (stoFunction != null)
                            {
                                foreach (InputSelectorParameter input in stoFunction.StatusParameter.SelectedInputParameters)
                                {
                                    // Truncation drops any fractional part of the address before
                                    // comparing, so 85.5 becomes 85.
                                    int address = (int)Math.Truncate((double)input.Address);

                                    // Output Switch 4 (Reserved for STO)
                                    if (address == 85)
                                    {
                                        string warningMessage =
                                            string.Format(SR.WarningMessage_ReservedOutput, stoFunction.StatusParameter.Caption);

                                        WarningMessages.Add(warningMessage);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // If no internal STO, warn that SS1 requires external STO
            if (SelectedFunctionTemplate != null)
            {
                // Uses the same selected template as above, so with no selection this external-SS1
                // message is skipped too.
                if (!SelectedFunctionTemplate.IsInternallyConnectedSto)
                {
                    if (Functions.Any(func => func.Name == "SS1"))
                    {
                        string message = SR.InfoMessage_ExternalSS1;
                        InformationMessages.Add(message);
                    }
                }
            }

            // Added whenever SS1 is active, regardless of the selected template.
            if (Functions.Any(func => func.Name == "SS1"))
            {
                string message = SR.InfoMessage_SS1OnDriveAxis;
                InformationMessages.Add(message);
            }

            // Warn that SS2 requires additional SAFE-STOP2 stop check
            if (Functions.Any(func => func.Name == "SS2"))
            {
                string message = SR.InfoMessage_SS2AdditionalSafetyCheckAdvised;
                InformationMessages.Add(message);
            }

            // Warn that SLP with Position requires SDM
            var slpFunction = Functions.FirstOrDefault(func => func.Name.StartsWith("SLP")) as FunctionSlp;
            // The SLP lookup matches a name prefix and the SDM lookup an exact name. The `as`
            // casts give null when the found function is not of the expected type, which then
            // counts as absent.
            var sdmFunction = Functions.FirstOrDefault(func => func.Name == "SDM") as FunctionSdm;
            // The two checks are exclusive, so an SLP-without-SDM or SDM-without-SLP configuration
            // produces exactly one of these warnings.
            if ((slpFunction != null) && (sdmFunction == null))
            {
                string message = SR.WarningMessage_PositionRequireSDM;
                WarningMessages.Add(message);
            }

            // Warn that SDM requires SLP with Position
            if ((slpFunction == null) && (sdmFunction != null))
            {
                string message = SR.WarningMessage_SDMRequiresPosition;
                WarningMessages.Add(message);
            }

            // Only warnings decide the result, and information messages never cause
            // FunctionValidationFailed.
            if (WarningMessages.Any())
            {
                return ValidationCode.FunctionValidationFailed;
            }

            return ValidationCode.Success;
        }

        /// <summary>
        /// Dispose of the view model.
        /// </summary>
        public override void Dispose()
        {
            // Must run before the list is cleared and the settings field is nulled, since it reads
            // both.
            SaveActiveFunctions();

            if (ActiveFunctions != null)
            {
                ActiveFunctions.Clear();
            }
            // After this, a later SortActiveFunctions or SaveActiveFunctions on this instance does
            // nothing, because both check for null settings.
            _functionSettings = null;
            ActiveFunctions = null;
            _selectedFunction = null;

            _selectedFunctionTemplate = null;

            // Removes the same handlers that Initialise attached. This needs _mainViewModel to be
            // set, so Initialise must have run.
            InputOutputManager.ConnectionsChanged -= OnConnectionsChanged;

            _mainViewModel.EncoderSetup.EncoderTypeChanged -=
                OnEncoderSetupEncoderTypeChanged;

            _mainViewModel.SystemSetup.SystemAutoResetChanged -=
                ValidateActiveFunctions;

            _mainViewModel.SystemSetup.SystemResetOnStartupChanged -=
                ValidateActiveFunctions;

            _mainViewModel.NetworkSetup.NetworkConfigurationChanged -= OnNetworkChanged;

            // Empty function bar.
            if (FunctionTemplates != null)
            {
                // Disposes every function held by every template, not only the active ones.
                foreach (FunctionTemplate template in FunctionTemplates)
                {
                    foreach (FunctionBase function in template.Functions)
                    {
                        function.Dispose();
                    }
                }

                FunctionTemplates.Clear();
                // Nulling the list makes the next InitialiseFunctionBar create fresh templates
                // through the factory.
                FunctionTemplates = null;
            }

            base.Dispose();
        }

        internal override void RefreshHelp()
        {
            // With no selected function the help panel is left unchanged.
            if (_selectedFunction != null)
            {
                var group = _selectedFunction.Group;

                if (group != null)
                {
                    SetHelpPanelSelection(group);
                }
                else
                {
                    SetHelpPanelSelection(null);
                }
            }
        }

        #endregion

        /// <summary>
        /// Event handler for the "Add To Functions" button.  Adds the selected function to the
        /// active function list
        /// </summary>
        internal void AddSelectedFunctionToFunctions()
        {
            if ((SelectedFunctionTemplate != null) && (_mainViewModel != null))
            {
                // Takes the template's next unused function. A null result makes
                // AddFunctionToFunctions do nothing.
                FunctionBase newFunction = SelectedFunctionTemplate.GetNextUnusedFunction();

                AddFunctionToFunctions(newFunction);
            }
        }


        internal void AddFunctionToFunctions(FunctionBase function)
        {
            if (function != null)
            {
                // The order is add, set Parent, then Activate with the main view model, so the
                // function is already in the list when activated.
                ActiveFunctions.Add(function);
                function.Parent = ActiveFunctions;
                function.Activate(_mainViewModel);

                // fn selected will refresh help pane
                SelectedFunction = function;

                // Refresh the available functions
                foreach (FunctionTemplate template in FunctionTemplates)
                {
                    // Refreshed after the add so every template reflects the new active set.
                    template.RefreshAvailableFunctions();
                }

                RaiseFunctionChangedEvent();

                // Linked functions are added after FunctionsChanged has fired for this function,
                // and each one raises its own event.
                AddLinkedFunctions(function);
            }
        }

        private void AddLinkedFunctions(FunctionBase function)
        {
            // Recursion ends because a linked name already matched by an active function is
            // skipped. If A links to B and B links back to A, A is found as active and the chain
            // stops.
            if (function.LinkedFunctionNames != null)
            {
                foreach (var linkedFunctionName in function.LinkedFunctionNames)
                {
                    // Matches by name prefix, so any active function whose name starts with the
                    // linked name counts as present.
                    var linkedFunction =
                        ActiveFunctions.FirstOrDefault(
                            func => func.Name.StartsWith(linkedFunctionName));

                    // if we found a linkedFunction then no further action required
                    if (linkedFunction == null)
                    {
                        // otherwise loop through the function templates
                        foreach (var functionTemplate in FunctionTemplates)
                        {
                            // Template matching is by exact Type, and the template's first
                            // function is added, not its next unused one.
                            if (functionTemplate.Type == linkedFunctionName)
                            {
                                // get a linked function
                                var newLinkedFunction = functionTemplate.Functions.ElementAt(0);

                                //then recursively add it and all its linked functions
                                AddFunctionToFunctions(newLinkedFunction);

                                // Only the first template with a matching Type is used.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for the "Remove From Functions" button.  Removes the selected function from the
        /// active function list
        /// </summary>
        internal void RemoveSelectedFunctionFromFunctions(FunctionBase function)
        {
            // Does nothing unless the passed function is the current selection.
            if (SelectedFunction == function)
            {
                RemoveFunctionFromFunctions(function);
            }
        }

        internal void RemoveFunctionFromFunctions(FunctionBase function)
        {
            if (function != null)
            {
                // Even if the function was not in the list, the steps below still run.
                ActiveFunctions.Remove(function);

                // Refresh the available functions
                foreach (FunctionTemplate template in FunctionTemplates)
                {
                    template.RefreshAvailableFunctions();
                }

                // Parent is cleared after the templates refresh, and then the whole configuration
                // is re-validated.
                function.Parent = null;

                this.Validate();

                RaiseFunctionChangedEvent();
            }
        }

        internal void RemoveAllFunctionsFromActiveFunctions()
        {
            // The default button is Yes, and any answer other than Yes leaves the list untouched.
            MessageBoxResult result = MessageBox.Show(SR.DeleteAllFunctionsConfirmation_Message,
                SR.DeleteAllFunctionsConfirmation_Caption, MessageBoxButton.YesNo,
                MessageBoxImage.Warning, MessageBoxResult.Yes);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // Snapshot taken before any removal, so the loop is unaffected by changes to
            // ActiveFunctions.
            List<FunctionBase> functionsToRemove = ActiveFunctions.ToList();

            // Select each function in turn by iterating against a new list as the Active Function list may get re-ordered
            // as each function is removed
            using (new NestedWaitCursor())
            {
                foreach (FunctionBase functionToRemove in functionsToRemove)
                {
                    // Looks up the entry equal to the function, so the selection is set to that
                    // list item before its RemoveCommand runs with this view model as parameter.
                    var currentFunction = ActiveFunctions[ActiveFunctions.IndexOf(functionToRemove)];
                    SelectedFunction = currentFunction;

                    functionToRemove.RemoveCommand.Execute(this);
                }
            }

            // One final event after the batch, in addition to any raised per removal.
            RaiseFunctionChangedEvent();
        }

        internal void ReleasedAllNonActiveFunctions()
        {
            var functionFactory = new FunctionFactory(this);

            // The factory picks which functions to release from the templates. Each one returned
            // has Release called on it.
            var releasedFunctions = functionFactory.GetReleasedFunctions(FunctionTemplates);

            foreach (FunctionBase function in releasedFunctions)
            {
                function.Release();
            }
        }

        internal void RaiseFunctionChangedEvent()
        {
            // Copying the delegate to a local before the null check keeps a concurrent unsubscribe
            // from leaving a null delegate to invoke.
            EventHandler functionsChangedEvent = FunctionsChanged;
            if (functionsChangedEvent != null)
            {
                functionsChangedEvent(this, new EventArgs());
            }
            // Logged even when there are no subscribers.
            Logger.Info("Functions have changed");
        }

        private void OnEncoderSetupEncoderTypeChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void OnConnectionsChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            // A network change re-activates every active function with the main view model instead
            // of re-validating.
            foreach (FunctionBase function in ActiveFunctions)
            {
                function.Activate(_mainViewModel);
            }
        }
    }
}
