/*
 * Abstract base for one configurable function on a setup screen. A FunctionTemplate supplies its
 * caption, flags and help text, and subclasses supply the parameter groups. The lifecycle is
 * Initialise, then Activate, then Release. Initialise takes the InputOutputManager. Activate
 * switches the activate parameters on and registers the input and output selectors with that
 * manager, and Release reverses this. Validate rebuilds the WarningMessages and
 * InformationMessages collections from connection, range and subclass checks and returns whether
 * every check passed. The class also counts followers, finds predecessor functions through the
 * parameter cache, builds instance codes, and logs parameter metadata that differs from another
 * instance.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Selections;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    public abstract class FunctionBase : ViewModelBase, IDiagnosticsNode, IInnerSelectedItem
    {
        /// <summary>
        /// One logger shared by all instances; lifecycle steps log at Debug and Compare logs its
        /// differences at Warn.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Created on first read of RemoveCommand and reused after that.
        /// </summary>
        private DelegateCommand<object> _removeCommand;

        /// <summary>
        /// Set once in the constructor; most descriptive properties, the flags and the remove
        /// action forward to it.
        /// </summary>
        private readonly FunctionTemplate _functionTemplate;
        /// <summary>
        /// Null until Initialise runs. While it is null, AddInput, AddOutput, RemoveInput,
        /// RemoveOutput and RaiseFunctionVmValidate do nothing, and IsInitialised returns false.
        /// </summary>
        private InputOutputManager _inputOutputManager;
        /// <summary>
        /// Lower bound that ValidateAccelerationValid checks against; set to 100 in the constructor
        /// and not changed anywhere in this class.
        /// </summary>
        private int _systemMinimumAcceleration;

        /// <summary>
        /// Set by Activate and cleared by Release and Dispose. While it is null,
        /// ValidateActiveFunctions and CheckChainForGenerateMsfAlarms skip their work, so those
        /// checks only take effect for an active function.
        /// </summary>
        protected SetupMainViewModel _mainViewModel;

        /// <summary>
        /// Both collections are emptied at the start of each Validate and refilled by the checks,
        /// so they only hold the results of the most recent run.
        /// </summary>
        public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

        /// <summary>
        /// The name gets a number suffix only when the template allows more than one instance. For
        /// example, caption "Foo" with Count 2 and number 3 gives "Foo_3", and with Count 1 it
        /// stays "Foo".
        /// </summary>
        protected FunctionBase(FunctionTemplate functionTemplate, int functionNumber)
        {
            _functionTemplate = functionTemplate;
            Number = functionNumber;
            if (functionTemplate.Count > 1)
            {
                Name = string.Format("{0}_{1}", _functionTemplate.Caption, Number);
            }
            else
            {
                Name = _functionTemplate.Caption;
            }
            _systemMinimumAcceleration = 100;
        }

        /// <summary>
        /// Only drops the main view model reference; the template and the input/output manager stay
        /// referenced.
        /// </summary>
        public override void Dispose()
        {
            _mainViewModel = null;
        }

        /// <summary>
        /// Marks the function unused and stores the shared input/output manager, but not the main
        /// view model. This must run before Activate, or the selectors added there are silently not
        /// registered.
        /// </summary>
        internal virtual void Initialise(SetupMainViewModel mainViewModel)
        {
            Logger.Debug("Initialising function '{0}'", Name);
            IsUsed = false;
            _inputOutputManager = mainViewModel.InputOutputManager;
        }

        internal virtual void Activate(SetupMainViewModel mainViewModel)
        {
            Logger.Debug("Activating function '{0}'", Name);
            _mainViewModel = mainViewModel;
            IsUsed = true;
            // Stays false only when the function has neither input selectors nor connectable
            // outputs. Even an empty array sets it, and only in the false case does Activate run
            // Validate itself.
            bool connectionsRequired = false;

            if (ActivateParameters != null)
            {
                foreach (ISafetyParameter parameter in ActivateParameters)
                {
                    // Writing 1 makes each activate parameter read as true, which is what
                    // IsEnabled and GetInstanceCodes test.
                    parameter.Value = (PValue)decimal.One;
                }
            }

            if (InputSelectorParameters != null)
            {
                foreach (InputSelectorParameter parameter in InputSelectorParameters)
                {
                    // Registration goes through AddInput, which skips null entries and does
                    // nothing before Initialise has set the manager.
                    AddInput(parameter);
                }
                connectionsRequired = true;
            }
            // Uses OutputSelectorParametersCanConnect, so a subclass can keep some outputs out of
            // the manager, while Release removes every output in OutputSelectorParameters.
            if (OutputSelectorParametersCanConnect != null)
            {
                foreach (OutputSelectorParameter parameter in OutputSelectorParametersCanConnect)
                {
                    AddOutput(parameter);
                }
                connectionsRequired = true;
            }
            if (!connectionsRequired)
            {
                Validate();
            }
        }

        /// <summary>
        /// Undoes Activate. It unregisters the selectors, resets attribute parameters to their
        /// defaults, writes 0 to the activate parameters, and validates when there are no
        /// selectors. IsUsed and _mainViewModel are cleared last, so that Validate, including a
        /// subclass AttributeValidation, still runs with them set.
        /// </summary>
        internal virtual void Release()
        {
            Logger.Debug("Releasing function '{0}'", Name);
            bool connectionsRequired = false;
            
            if (InputSelectorParameters != null)
            {
                foreach (InputSelectorParameter parameter in InputSelectorParameters)
                {
                    RemoveInput(parameter);
                }
                connectionsRequired = true;
            }
            if (OutputSelectorParameters != null)
            {
                foreach (OutputSelectorParameter parameter in OutputSelectorParameters)
                {
                    RemoveOutput(parameter);
                }
                connectionsRequired = true;
            }

            if (AttributeParameters != null)
            {
                foreach (ISafetyParameter parameter in AttributeParameters)
                {
                    // Null entries in the attribute array are skipped here, but the activate loop
                    // below has no such check.
                    if (parameter != null)
                    {
                        parameter.DefaultValue();
                    }
                }
            }
            if (ActivateParameters != null)
            {
                foreach (ISafetyParameter parameter in ActivateParameters)
                {
                    parameter.Value = (PValue)decimal.Zero;
                }
            }
            if (!connectionsRequired)
            {
                Validate();
            }
            IsUsed = false;
            _mainViewModel = null;
        }

        /// <summary>
        /// Gathers the parameters that are both writeable and cloneable, in group order: activate,
        /// attribute, input selectors, output selectors, miscellaneous. Null groups are skipped.
        /// Distinct uses default equality to drop a parameter listed in more than one group,
        /// keeping its first position.
        /// </summary>
        public virtual IEnumerable<IDocumentationLine> DocumentationLine
        {
            get
            {
                List<IDocumentationLine> list = new List<IDocumentationLine>();
                Func<ISafetyParameter, bool> filter = (ISafetyParameter p) => p.Writeable && p.Cloneable;

                if (ActivateParameters != null)
                {
                    foreach (ISafetyParameter parameter in ActivateParameters.Where(filter))
                    {
                        list.Add(parameter);
                    }
                }
                if (AttributeParameters != null)
                {
                    foreach (ISafetyParameter parameter in AttributeParameters.Where(filter))
                    {
                        list.Add(parameter);
                    }
                }
                if (InputSelectorParameters != null)
                {
                    foreach (ISafetyParameter parameter in InputSelectorParameters.Where(filter))
                    {
                        list.Add(parameter);
                    }
                }
                if (OutputSelectorParameters != null)
                {
                    foreach (ISafetyParameter parameter in OutputSelectorParameters.Where(filter))
                    {
                        list.Add(parameter);
                    }
                }
                if (MiscellaneousParameters != null)
                {
                    foreach (ISafetyParameter parameter in MiscellaneousParameters.Where(filter))
                    {
                        list.Add(parameter);
                    }
                }
                return list.Distinct();
            }
        }

        protected abstract ISafetyParameter[] ActivateParameters { get; }

        /// <summary>
        /// True only when there is at least one activate parameter and every one of them reads
        /// true. A null or empty array gives false, and values 1 and 0 also give false.
        /// </summary>
        protected virtual bool IsEnabled
        {
            get
            {
                bool rc = false;
                if (ActivateParameters != null && ActivateParameters.Length > 0)
                {
                    rc = true;
                    foreach (ISafetyParameter parameter in ActivateParameters)
                    {
                        if (parameter.Value.AsBool == false)
                        {
                            rc = false;
                        }
                    }
                }
                return rc;
            }
        }

        protected abstract ISafetyParameter[] AttributeParameters { get; }

        /// <summary>
        /// Hook for checks specific to a subclass; it runs last in Validate and is ANDed into the
        /// result. The base version always passes.
        /// </summary>
        protected virtual bool AttributeValidation()
        {
            return true;
        }
        
        protected abstract ISafetyParameter[] MiscellaneousParameters { get; }

        /// <summary>
        /// Exposed to the diagnostics side through the Parameters property.
        /// </summary>
        protected abstract ISafetyParameter[] DiagnosticsParameters { get; }

        public abstract InputSelectorParameter[] InputSelectorParameters { get; }
        
        public abstract OutputSelectorParameter[] OutputSelectorParameters { get; }

        internal virtual bool RequiresPositionEncoder
        {
            get { return _functionTemplate.RequiresPositionEncoder; }
        }

        /// <summary>
        /// The base returns false; unlike the neighbouring flags it is not taken from the template.
        /// </summary>
        internal virtual bool RequiresMultiplePositionEncoders
        {
            get { return false; }
        }

        internal virtual bool RequiresMotionEncoder
        {
            get { return _functionTemplate.RequiresMotionEncoder; }
        }

        internal virtual bool IsInputFunction
        {
            get { return _functionTemplate.IsInputFunction; }
        }

        internal virtual bool IsOutputFunction
        {
            get { return _functionTemplate.IsOutputFunction; }
        }

        internal virtual bool IsLogicalFunction
        {
            get { return _functionTemplate.IsLogicalFunction; }
        }

        internal virtual bool IsLogicGateFunction
        {
            get { return _functionTemplate.IsLogicGateFunction; }
        }

        public virtual bool IsInternallyConnectedSto
        {
            get { return _functionTemplate.IsInternallyConnectedSto; }
        }

        /// <summary>
        /// CheckChainForGenerateMsfAlarms reads this on the other active functions; the base
        /// returns false.
        /// </summary>
        internal virtual bool IsAlarmSensitive
        {
            get { return false; }
        }

        /// <summary>
        /// Parameters whose true values GetInstanceCodes turns into codes; defaults to the activate
        /// parameters.
        /// </summary>
        protected virtual ISafetyParameter[] ActivateParametersInstanceCodes
        {
            get { return ActivateParameters; }
        }

        /// <summary>
        /// Outputs that Validate requires to have at least one connected input; defaults to all
        /// outputs.
        /// </summary>
        protected virtual OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get { return OutputSelectorParameters; }
        }

        protected virtual OutputSelectorParameter[] OutputSelectorParametersOnlyForCommissioning
        {
            get { return null; }
        }

        /// <summary>
        /// Inputs that GetPredecessors follows back to their source functions; defaults to all
        /// input selectors.
        /// </summary>
        protected virtual InputSelectorParameter[] InputSelectorParametersPredecessors
        {
            get { return InputSelectorParameters; }
        }

        /// <summary>
        /// Outputs that Activate registers with the input/output manager; defaults to all outputs.
        /// </summary>
        protected virtual OutputSelectorParameter[] OutputSelectorParametersCanConnect
        {
            get { return OutputSelectorParameters; }
        }

        /// <summary>
        /// No body is given, so the base returns null and Validate skips the reset check unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual ISafetyParameter[] ResetOnStartupOrAutoParameters { get; }

        internal virtual string[] LinkedFunctionNames { get; }

        public ObservableCollection<FunctionBase> Parent { get; set; }

        public int Order { get; set; }

        public string Name { get; set; }
        
        /// <summary>
        /// Returns the diagnostics group; it may be null if a subclass supplies no diagnostics
        /// parameters.
        /// </summary>
        public IEnumerable<ISafetyParameter> Parameters
        {
            get { return DiagnosticsParameters; }
        }

        public string ToolTip
        {
            get { return _functionTemplate.ToolTip; }
        }

        public string Help
        {
            get { return _functionTemplate.Help; }
        }

        public int Number { get; private set; }

        /// <summary>
        /// Only Initialise, Activate and Release change this.
        /// </summary>
        public bool IsUsed { get; private set; }

        public int DatabaseVersion
        {
            get { return _functionTemplate.DatabaseVersion; }
        }

        public string WarningToolTip
        {
            // The resource string is formatted with the function Name as its first argument;
            // InfoToolTip does the same with the info resource.
            get { return string.Format(SR.FunctionWarning_HasWarnings, Name); }
        }

        public string InfoToolTip
        {
            get { return string.Format(SR.FunctionWarning_HasInfoMessages, Name); }
        }

        /// <summary>
        /// Gets the command to remove the function
        /// </summary>
        public DelegateCommand<object> RemoveCommand
        {
            get
            {
                // The same CanRemove check gates both the command's availability and DoRemove, so
                // the command parameter must be the FunctionsViewModel whose selected function is
                // this one.
                if (_removeCommand == null)
                {
                    _removeCommand = new DelegateCommand<object>(DoRemove, CanRemove);
                }
                return _removeCommand;
            }
        }

        public FenveZa.Common.Devices.IGroup Group
        {
            get { return _functionTemplate.Group; }
        }

        public ImageSource ImageSource
        {
            get { return _functionTemplate.ImageSource; }
        }

        public string Type
        {
            get { return _functionTemplate.Type; }
        }

        /// <summary>
        /// Skips null parameters and does nothing before Initialise, so these four helpers can be
        /// called safely in the Activate and Release loops.
        /// </summary>
        internal void AddOutput(OutputSelectorParameter parameter)
        {
            if (_inputOutputManager != null && parameter != null)
            {
                Logger.Debug("Adding output {0} to function {1}", parameter.Identifier, Name);
                _inputOutputManager.AddInnerOutput(parameter);
            }
        }

        internal void RemoveOutput(OutputSelectorParameter parameter)
        {
            if (_inputOutputManager != null && parameter != null)
            {
                Logger.Debug("Removing output {0} from function {1}", parameter.Identifier, Name);
                _inputOutputManager.RemoveInnerOutput(parameter);
            }
        }

        internal void AddInput(InputSelectorParameter parameter)
        {
            if (_inputOutputManager != null && parameter != null)
            {
                Logger.Debug("Adding input {0} to function {1}", parameter.Identifier, Name);
                _inputOutputManager.AddInnerInput(parameter);
            }
        }

        internal void RemoveInput(InputSelectorParameter parameter)
        {
            if (_inputOutputManager != null && parameter != null)
            {
                Logger.Debug("Removing input {0} from function {1}", parameter.Identifier, Name);
                _inputOutputManager.RemoveInnerInput(parameter);
            }
        }

        /// <summary>
        /// False before Initialise; after that it reports whatever the shared manager reports.
        /// </summary>
        public bool IsInitialised
        {
            get
            {
                bool rc = false;
                if (_inputOutputManager != null)
                {
                    rc = _inputOutputManager.IsInitialised;
                }
                return rc;
            }
        }

        public override string ToString()
        {
            // Returns an empty string instead of null so list displays never receive null.
            return Name ?? "";
        }

        internal FunctionTemplate FunctionTemplate
        {
            get { return _functionTemplate; }
        }

        /// <summary>
        /// Runs every check without stopping at the first failure. The result is combined with
        /// &amp;=, not &amp;&amp;, so all warnings are collected, and information messages never
        /// change the result. Output warning messages are cleared first so that a message from a
        /// previous run does not stay attached to a parameter that now passes.
        /// </summary>
        internal bool Validate()
        {
            Logger.Debug("Validating function '{0}'", Name);
            ClearMessages();
            bool rc = true;
            if (OutputSelectorParameters != null)
            {
                foreach (OutputSelectorParameter parameter in OutputSelectorParameters)
                {
                    parameter.WarningMessage = null;
                }
            }
            if (InputSelectorParameters != null)
            {
                foreach (InputSelectorParameter parameter in InputSelectorParameters)
                {
                    // A zero value or an invalid value on any input selector adds a warning and
                    // fails validation.
                    rc &= ValidateConnected(parameter);
                }
            }
            if (OutputSelectorParametersRequiringValidation != null)
            {
                foreach (OutputSelectorParameter parameter in OutputSelectorParametersRequiringValidation)
                {
                    rc &= ValidateConnected(parameter);
                }
            }
            if (OutputSelectorParameters != null)
            {
                foreach (OutputSelectorParameter parameter in OutputSelectorParameters)
                {
                    // Each output is checked for mixing safe and non-safe connected inputs.
                    rc &= ValidateSafeWithNonSafe(parameter);
                }
            }
            if (InputSelectorParameters != null)
            {
                // Only adds information when two inputs share a source; it never fails validation.
                AddInfoIfConnectedToDifferentInputs(InputSelectorParameters);
            }


            if (InputSelectorParameters != null && OutputSelectorParameters != null)
            {
                // Runs only when both selector groups exist; every input is paired with every
                // output.
                rc &= ValidateNotConnectedTogether(InputSelectorParameters, OutputSelectorParameters);
            }
            if (ResetOnStartupOrAutoParameters != null)
            {
                AddInfoIfResetAutoOrStartup(ResetOnStartupOrAutoParameters);
            }

            // The subclass check runs after all the base checks, so its messages appear after
            // theirs.
            rc &= AttributeValidation();

            return rc;
        }

        /// <summary>
        /// Asks the main view model to revalidate all set-up functions; it does nothing when this
        /// function is not active.
        /// </summary>
        protected void ValidateActiveFunctions()
        {
            if (_mainViewModel != null)
            {
                _mainViewModel.FunctionsSetup.Validate();
            }
        }

        /// <summary>
        /// Walks the activate, input, output and miscellaneous groups by index against another
        /// function and logs each metadata difference. Attribute parameters are not compared. The
        /// other function must have at least as many entries in each group, or indexing throws.
        /// </summary>
        internal void Compare(FunctionBase f)
        {
            if (ActivateParameters != null)
            {
                for (int i = 0; i < ActivateParameters.Length; i++)
                {
                    Compare(ActivateParameters[i], f.ActivateParameters[i]);
                }
            }
            if (InputSelectorParameters != null)
            {
                for (int i = 0; i < InputSelectorParameters.Length; i++)
                {
                    Compare(InputSelectorParameters[i], f.InputSelectorParameters[i]);
                }
            }
            if (OutputSelectorParameters != null)
            {
                for (int i = 0; i < OutputSelectorParameters.Length; i++)
                {
                    Compare(OutputSelectorParameters[i], f.OutputSelectorParameters[i]);
                }
            }

            if (MiscellaneousParameters != null)
            {
                for (int i = 0; i < MiscellaneousParameters.Length; i++)
                {
                    Compare(MiscellaneousParameters[i], f.MiscellaneousParameters[i]);
                }
            }
        }

        /// <summary>
        /// Each mismatch logs one warning of the form "FUNCTION name #menu.number FIELD thisValue
        /// otherValue". Nothing is changed or returned.
        /// </summary>
        private void Compare(ISafetyParameter p, ISafetyParameter r)
        {
            if (p.Default != r.Default)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " DEFAULT " + p.Default + " " + r.Default);
            }

            if (p.Minimum != r.Minimum)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " MINIMUM " + p.Minimum + " " + r.Minimum);
            }

            if (p.Maximum != r.Maximum)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " MAXIMUM " + p.Maximum + " " + r.Maximum);
            }

            if (p.Cloneable != r.Cloneable)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " CLONEABLE " + p.Cloneable + " " + r.Cloneable);
            }
            if (p.Destination != r.Destination)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " DESTINATION " + p.Destination + " " + r.Destination);
            }
            if (p.Mnemonic != r.Mnemonic)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " MNEMONIC " + p.Mnemonic + " " + r.Mnemonic);
            }
            if (p.Filtered != r.Filtered)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " FILTERED " + p.Filtered + " " + r.Filtered);
            }
            if (p.NoDefault != r.NoDefault)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " NODEFAULT " + p.NoDefault + " " + r.NoDefault);
            }
            if (p.Protected != r.Protected)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " PROTECTED " + p.Protected + " " + r.Protected);
            }
            if (p.PseudoReadOnly != r.PseudoReadOnly)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " PSEUDOREADONLY " + p.PseudoReadOnly + " " + r.PseudoReadOnly);
            }
            if (p.RatingDepedent != r.RatingDepedent)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " RATINGS " + p.RatingDepedent + " " + r.RatingDepedent);
            }
            if (p.Readable != r.Readable)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " READABLE " + p.Readable + " " + r.Readable);
            }

            if (p.Signed != r.Signed)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " SIGNED " + p.Signed + " " + r.Signed);
            }

            if (p.Writeable != r.Writeable)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " WRITEABLE " + p.Writeable + " " + r.Writeable);
            }
            if (p.UnitId != r.UnitId)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " UNITS " + p.UnitId + " " + r.UnitId);
            }
            if (p.Precision != r.Precision)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " PRECISION " + p.Precision + " " + r.Precision);
            }
            if (p.Type != r.Type)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " TYPE " + p.Type + " " + r.Type);
            }
            if (p.SafeType != r.SafeType)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " SAFE TYPE " + p.SafeType + " " + r.SafeType);
            }
            if (p.StructureType != r.StructureType)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " STRUCTURE TYPE " + p.StructureType + " " + r.StructureType);
            }
            if (p.SafeParameterUse != r.SafeParameterUse)
            {
                Logger.Warn("FUNCTION " + Name + " #" + p.MenuNumber + "." + p.Number + " PU " + p.SafeParameterUse + " " + r.SafeParameterUse);
            }
        }

        /// <summary>
        /// Counts the downstream connections that lead into other functions. Each input attached to
        /// an output counts if it belongs to a function, and an internal connection counts if it
        /// belongs to a different function. For example, an output feeding two inputs, only one of
        /// them on a function, plus an internal link to another function, gives 2.
        /// </summary>
        internal int FollowersCount
        {
            get
            {
                int result = 0;
                if (OutputSelectorParameters != null)
                {
                    foreach (OutputSelectorParameter parameter in OutputSelectorParameters)
                    {
                        if (parameter != null)
                        {
                            foreach (InputSelectorParameter follower in parameter.SelectedInputParameters)
                            {
                                if (follower.Context is FunctionBase)
                                {
                                    result++;
                                }
                            }
                            if (parameter.InternalConnection != null && parameter.InternalConnection.Context is FunctionBase && parameter.InternalConnection.Context != this)
                            {
                                result++;
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Each input selector's value is looked up in the parameter cache, and the owner of the
        /// found parameter is returned when it is a function. A function feeding two inputs appears
        /// twice, because the list is not de-duplicated. A null group gives an empty list.
        /// </summary>
        internal IEnumerable<FunctionBase> GetPredecessors(SetupMainViewModel mainViewModel)
        {
            List<FunctionBase> list = new List<FunctionBase>();
            if (InputSelectorParametersPredecessors != null)
            {
                foreach (InputSelectorParameter inputSelector in InputSelectorParametersPredecessors)
                {
                    ISafetyParameter predecessor = mainViewModel.ParameterFactory.GetCachedParameter(inputSelector.Value);
                    if (predecessor != null && predecessor.Context is FunctionBase)
                    {
                        list.Add((FunctionBase)predecessor.Context);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Adds one code for each instance-code parameter that reads true; false and null entries
        /// add nothing.
        /// </summary>
        internal IEnumerable<int> GetInstanceCodes()
        {
            List<int> list = new List<int>();
            if (ActivateParametersInstanceCodes != null)
            {
                foreach (ISafetyParameter parameter in ActivateParametersInstanceCodes)
                {
                    AddToInstanceCodes(list, parameter);
                }
            }
            return list;
        }

        /// <summary>
        /// Asks the shared input/output manager to revalidate; it does nothing before Initialise.
        /// </summary>
        protected void RaiseFunctionVmValidate()
        {
            if (_inputOutputManager != null)
            {
                _inputOutputManager.RaiseValidate();
            }
        }

        protected void RaiseFunctionsChangedEvent()
        {
            if (_functionTemplate != null)
            {
                _functionTemplate.RaiseFunctionsChangedEvent();
            }
        }

        /// <summary>
        /// Method used to determine if the function can be removed 
        /// </summary>
        /// <param name="context">The command context.</param>
        /// <returns>true if the function can be removed</returns>
        private bool CanRemove(object context)
        {
            // Removal is allowed only when the context is a FunctionsViewModel whose selected
            // function is this instance.
            FunctionsViewModel model = context as FunctionsViewModel;
            if (model != null && model.SelectedFunction == this)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks CanRemove again because this method is internal and can be called without the
        /// command. The template's Release then performs the actual removal.
        /// </summary>
        internal void DoRemove(object context)
        {
            if (CanRemove(context))
            {
                FunctionsViewModel model = context as FunctionsViewModel;
                if (model != null)
                {
                    _functionTemplate.Release(this, model);
                }
            }
        }

        /// <summary>
        /// Concatenates its arguments without separators; for example, ("In", 2, "_A") gives
        /// "In2_A".
        /// </summary>
        protected string NameBuilder(string head, int baseIndex, string tail)
        {
            return head + baseIndex.ToString() + tail;
        }

        /// <summary>
        /// Fails without a warning if either parameter is null. Values are compared as doubles and
        /// equality counts as invalid, so lower 10 and upper 10 add a warning and return false.
        /// </summary>
        protected bool ValidateRangeLimits(ISafetyParameter lowerParameter, ISafetyParameter upperParameter)
        {
            if (lowerParameter == null || upperParameter == null)
            {
                return false;
            }
            if ((double)lowerParameter.Value >= (double)upperParameter.Value)
            {
                string warning = string.Format(SR.ValidateCompare, lowerParameter.Caption, upperParameter.Caption);
                AddWarning(warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The minimum is enforced only when there is no mode parameter or the mode equals
        /// rateValue; any other mode always passes. For example, an acceleration of 50 in that mode
        /// is below 100, which adds a warning naming the caption, 100 and the unit symbol. A null
        /// acceleration parameter fails without a warning.
        /// </summary>
        protected bool ValidateAccelerationValid(ISafetyParameter modeParameter, ISafetyParameter accelerationParameter, int rateValue)
        {
            if (accelerationParameter == null)
            {
                return false;
            }
            if (modeParameter == null || modeParameter.Value.AsInt == rateValue)
            {
                if (accelerationParameter.Value.AsInt < _systemMinimumAcceleration)
                {
                    AddWarning(
                        string.Format(
                            SR.FunctionWarning_AccelerationParameterInvalid,
                            accelerationParameter.Caption,
                            _systemMinimumAcceleration,
                            accelerationParameter.UnitSymbol
                            )
                        );
                    return false;
                }
            }
            return true;
        }

        private bool ValidateConnected(InputSelectorParameter parameter)
        {
            bool rc = true;
            if (parameter == null)
            {
                return false;
            }
            // A value of zero means the input has no source, which gives the not-connected
            // warning. Otherwise the value must still pass IsValueValid.
            if (parameter.Value == decimal.Zero)
            {
                string warning = string.Format(SR.ValidateNotConnected, parameter.Caption);
                AddWarning(warning);
                rc = false;
            }
            else if (!parameter.IsValueValid)
            {
                string warning = string.Format(SR.ValidateInvalid, parameter.Caption, parameter.Value);
                AddWarning(warning);
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// An output with no attached inputs fails, and its warning is also stored on the parameter
        /// itself, where Validate cleared it at the start of the run.
        /// </summary>
        private bool ValidateConnected(OutputSelectorParameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }
            if (parameter.SelectedInputParameters.Count == 0)
            {
                string warning = string.Format(SR.ValidateNotConnected, parameter.Caption);
                parameter.WarningMessage = warning;
                AddWarning(warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The check is left to the parameter. On failure, the warning added here is whatever
        /// WarningMessage the parameter holds after that call.
        /// </summary>
        private bool ValidateSafeWithNonSafe(OutputSelectorParameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }
            // check we have a mix of safe parameters and not safe parameters
            if (parameter.ValidateSafeWithNonSafe() == false)
            {
                AddWarning(parameter.WarningMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only adds information and always returns true. The internalSto flag picks which message
        /// is added when the alarm parameter is on.
        /// </summary>
        protected bool AddMessageForGenerateMsfAlarms(ISafetyParameter generateMsfAlarmsParameter, bool internalSto)
        {
            if (generateMsfAlarmsParameter != null)
            {
                if (generateMsfAlarmsParameter.Value.AsBool)
                {
                    if (internalSto)
                    {
                        // message about alarm being generated because sto pressed
                        AddInformation(SR.InfoMessage_AlarmRaisedStoActive);
                    }
                    else
                    {
                        // message about alarms being generated
                        AddInformation(SR.InfoMessage_GenerateMsFAlarmsOn);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// When the alarm parameter is on and the function is active, any other active function
        /// that is alarm sensitive gives a warning and false. Otherwise an information message is
        /// added. When inactive, or when the parameter is null or off, it returns true and adds
        /// nothing.
        /// </summary>
        protected bool CheckChainForGenerateMsfAlarms(ISafetyParameter generateMsfAlarmsParameter)
        {
            bool result = true;
            if (_mainViewModel != null && generateMsfAlarmsParameter != null)
            {
                if (generateMsfAlarmsParameter.Value.AsBool)
                {
                    // check that no other active function is alarm sensitive
                    foreach (FunctionBase function in _mainViewModel.FunctionsSetup.ActiveFunctions)
                    {
                        if (function != this && function.IsAlarmSensitive)
                        {
                            result = false;
                            break;
                        }
                    }
                    if (result == false)
                    {
                        AddWarning(SR.WarningMessage_CanRaiseAlarmsInChain);
                    }
                    else
                    {
                        // message about alarms being raised
                        AddInformation(SR.InfoMessage_GenerateMsFAlarmsOn);
                    }
                }
            }

            return result;
        }

        private void AddInfoIfConnectedToDifferentInputs(InputSelectorParameter parameter1, InputSelectorParameter parameter2)
        {
            if (parameter1 == null || parameter2 == null)
            {
                return;
            }
            if (parameter1.Value == parameter2.Value)
            {
                PValue compare = parameter1.Value;
                // A shared value of zero (both unconnected) or one of parameter1's fixed input
                // addresses is allowed. Any other shared source adds information.
                if (!(compare == decimal.Zero) && parameter1.FixedInputs.Any(f => f.Address == compare) == false)
                {
                    string information = string.Format(SR.ValidateSameConnection, parameter1.Caption, parameter2.Caption);
                    AddInformation(information);
                }
            }
        }

        /// <summary>
        /// Checks each unordered pair once; three inputs give the pairs (0,1), (0,2) and (1,2).
        /// </summary>
        private void AddInfoIfConnectedToDifferentInputs(InputSelectorParameter[] parameters)
        {
            if (parameters.Length >= 2)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    InputSelectorParameter parameter1 = parameters[i];
                    int j = i + 1;
                    if (j < parameters.Length)
                    {
                        for (int k = j; k < parameters.Length; k++)
                        {
                            InputSelectorParameter parameter2 = parameters[k];
                            AddInfoIfConnectedToDifferentInputs(parameter1, parameter2);
                        }
                    }
                }
            }
        }

        private bool ValidateNotConnectedTogether(InputSelectorParameter parameter1, OutputSelectorParameter parameter2)
        {
            if (parameter1 == null || parameter2 == null)
            {
                return false;
            }
            // An input whose value equals one of this function's own output addresses is wired to
            // itself, which adds a warning.
            if (parameter1.Value == parameter2.Address)
            {
                string warning = string.Format(SR.ValidateConnected, parameter1.Caption, parameter2.Caption);
                AddWarning(warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every input is paired with every output, and all warnings are collected before the
        /// combined result is returned.
        /// </summary>
        private bool ValidateNotConnectedTogether(InputSelectorParameter[] inputSelectors, OutputSelectorParameter[] outputSelectors)
        {
            bool rc = true;
            foreach (InputSelectorParameter input in inputSelectors)
            {
                foreach (OutputSelectorParameter output in outputSelectors)
                {
                    rc &= ValidateNotConnectedTogether(input, output);
                }
            }
            return rc;
        }

        /// <summary>
        /// Adds the information message at most once, stopping at the first parameter that reads
        /// true.
        /// </summary>
        private void AddInfoIfResetAutoOrStartup(ISafetyParameter[] resetParameters)
        {
            if (resetParameters != null)
            {
                foreach (ISafetyParameter parameter in resetParameters)
                {
                    if (parameter.Value.AsBool)
                    {
                        string information = SR.InfoMessage_AnalysisRequired;
                        AddInformation(information);
                        return;
                    }
                }
            }
        }

        protected void ClearMessages()
        {
            WarningMessages.Clear();
            InformationMessages.Clear();
        }

        /// <summary>
        /// Duplicate messages are not filtered; the same text can be added twice within one
        /// Validate.
        /// </summary>
        protected void AddWarning(string warning)
        {
            WarningMessages.Add(warning);
        }

        protected void AddInformation(string information)
        {
            InformationMessages.Add(information);
        }

        private int InstanceCode(int menuNumber, int paramNumber)
        {
            // Integer division drops the last two digits of the parameter number. For example,
            // menu 12 with parameter 345 gives 120 + 3 = 123.
            return (menuNumber * 10) + (paramNumber / 100);
        }

        private void AddToInstanceCodes(List<int> instanceCodes, ISafetyParameter parameter)
        {
            // Null parameters and parameters that read false add no code.
            if (parameter != null)
            {
                if (parameter.Value.AsBool)
                {
                    instanceCodes.Add(InstanceCode(parameter.MenuNumber, parameter.ParamNumber));
                }
            }
        }
    }
}
