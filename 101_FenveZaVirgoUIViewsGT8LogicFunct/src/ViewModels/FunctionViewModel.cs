namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using FenveZa.Common;
    using FenveZa.Common.Devices;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
    using FenveZa.Virgo.UI.Views.GT8.LogicFunction.Delays;
    using FenveZa.Virgo.UI.Views.GT8.LogicFunction.Gates;
    using FenveZa.Virgo.UI.Views.GT8.LogicFunction.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.LogicFunction.Strings;

    /// <summary>
    /// Function view model
    /// </summary>
    public abstract class FunctionViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Constants and Fields

        /// <summary>
        /// Is the delay input visible?
        /// </summary>
        private bool _delayInputVisibility;

        /// <summary>
        /// The output delay
        /// </summary>
        private int _unsignedOutputDelay;

        /// <summary>
        /// The delay mode
        /// </summary>
        private OutputDelayMode _delayMode;

        /// <summary>
        /// The output logic gate
        /// </summary>
        private ILogicGate _logicGate;

        /// <summary>
        /// The custom logic gate
        /// </summary>
        private CustomLogicGate _customLogicGate;

        /// <summary>
        /// The defined logic gates
        /// </summary>
        private Collection<DefinedLogicGate> _definedLogicGates;

        /// <summary>
        /// The imported source 1 parameter wrapper
        /// </summary>
#pragma warning disable 649
        [Import]
        private ParameterSelectionWrapper _source1ParameterWrapper;
#pragma warning restore 649

        /// <summary>
        /// The imported source 2 parameter wrapper
        /// </summary>
#pragma warning disable 649
        [Import]
        private ParameterSelectionWrapper _source2ParameterWrapper;

        /// <summary>
        /// The imported destination parameter wrapper
        /// </summary>
        [Import]
        private ParameterSelectionWrapper _destinationParameterWrapper;
#pragma warning restore 649

        /// <summary>
        /// Is the apply changes warning visible?
        /// </summary>
        private bool _applyChangesWarningVisibility;
        #endregion

        #region Constructors and Destructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionViewModel" /> class.
        /// </summary>
        protected FunctionViewModel()
        {
            // Satisfy imports
            Core.IoC.SatisfyImports(this);
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when a parameter change requires a reset after commit
        /// </summary>
        public event EventHandler ResetAfterCommitNeeded;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the function title
        /// </summary>
        public abstract string FunctionTitle { get; }

        /// <summary>
        /// Gets a value indicating whether the parameter selections are valid
        /// </summary>
        public bool AreParameterSelectionsValid
        {
            get
            {
                // Each wrapper starts valid from OnImportsSatisfied. All three must stay valid for
                // the main view to report modified data.
                return this.Source1ParameterWrapper.IsTargetParameterValid && this.Source2ParameterWrapper.IsTargetParameterValid && this.DestinationParameterWrapper.IsTargetParameterValid;
            }
        }

        /// <summary>
        /// Gets the output parameter
        /// </summary>
        public IToolParameter OutputParameter { get; set; }

        /// <summary>
        /// Gets the name of the output parameter
        /// </summary>
        internal abstract string OutputParameterName { get; }

        /// <summary>
        /// Gets the source 1 parameter wrapper
        /// </summary>
        public ParameterSelectionWrapper Source1ParameterWrapper
        {
            get
            {
                return _source1ParameterWrapper;
            }
        }

        /// <summary>
        /// Gets the name of the source 1 parameter
        /// </summary>
        internal abstract string Source1ParameterName { get; }

        /// <summary>
        /// Gets the source 1 invert parameter
        /// </summary>
        public IToolParameter Source1InvertParameter { get; private set; }

        /// <summary>
        /// Gets the name of the source 1 invert parameter
        /// </summary>
        internal abstract string Source1InvertParameterName { get; }

        /// <summary>
        /// Gets the source 2 parameter wrapper
        /// </summary>
        public ParameterSelectionWrapper Source2ParameterWrapper
        {
            get
            {
                return _source2ParameterWrapper;
            }
        }

        /// <summary>
        /// Gets the name of the source 2 parameter
        /// </summary>
        internal abstract string Source2ParameterName { get; }

        /// <summary>
        /// Gets the source 2 invert parameter
        /// </summary>
        public IToolParameter Source2InvertParameter { get; private set; }

        /// <summary>
        /// Gets the name of the source 2 invert parameter
        /// </summary>
        internal abstract string Source2InvertParameterName { get; }

        /// <summary>
        /// Gets the output invert parameter
        /// </summary>
        public IToolParameter OutputInvertParameter { get; private set; }

        /// <summary>
        /// Gets the name of the output invert parameter
        /// </summary>
        internal abstract string OutputInvertParameterName { get; }

        /// <summary>
        /// Gets the delay parameter
        /// </summary>
        public IToolParameter DelayParameter { get; private set; }

        /// <summary>
        /// Gets the name of the delay parameter
        /// </summary>
        internal abstract string DelayParameterName { get; }

        /// <summary>
        /// Gets the destination parameter wrapper
        /// </summary>
        public ParameterSelectionWrapper DestinationParameterWrapper
        {
            get
            {
                return _destinationParameterWrapper;
            }
        }

        /// <summary>
        /// Gets the name of the destination parameter
        /// </summary>
        internal abstract string DestinationParameterName { get; }

        /// <summary>
        /// Gets a value indicating whether the apply chances warning is visible
        /// </summary>
        public bool ApplyChangesWarningVisibility
        {
            get
            {
                return _applyChangesWarningVisibility;
            }

            set
            {
                _applyChangesWarningVisibility = value;

                this.RaisePropertyChanged(() => ApplyChangesWarningVisibility);
            }
        }

        /// <summary>
        /// Gets the delay mode
        /// </summary>
        public Collection<OutputDelayMode> DelayModes { get; private set; }

        /// <summary>
        /// Gets or sets the output delay
        /// </summary>
        public OutputDelayMode DelayMode
        {
            get
            {
                return _delayMode;
            }

            set
            {
                // Modes are compared by reference against the instances in DelayModes. Selecting
                // the same mode again writes nothing.
                if (!ReferenceEquals(_delayMode, value))
                {
                    _delayMode = value;

                    this.DelayInputVisibility = value.IsDelayVisible;

                    // If this write raises the delay parameter's change event, the handler sets
                    // the delay and mode to equal values. The equality checks in both setters then
                    // end the round trip.
                    UpdateDelayParameter();

                    // Notify property changed
                    this.RaisePropertyChanged(() => DelayMode);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the delay input is visible
        /// </summary>
        public bool DelayInputVisibility
        {
            get
            {
                return _delayInputVisibility;
            }

            set
            {
                _delayInputVisibility = value;

                this.RaisePropertyChanged(() => DelayInputVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the unsigned output delay
        /// </summary>
        public int UnsignedOutputDelay
        {
            get
            {
                return _unsignedOutputDelay;
            }

            set
            {
                if (_unsignedOutputDelay != value)
                {
                    _unsignedOutputDelay = value;

                    // The delay and the current mode are combined and written straight away. While
                    // DelayMode is still null, nothing is written.
                    UpdateDelayParameter();

                    // Notify property changed
                    this.RaisePropertyChanged(() => UnsignedOutputDelay);
                }
            }
        }

        /// <summary>
        /// Gets the logic gates
        /// </summary>
        public Collection<ILogicGate> LogicGates { get; private set; }

        /// <summary>
        /// Gets or sets the logic gate
        /// </summary>
        public ILogicGate LogicGate
        {
            get
            {
                return _logicGate;
            }

            set
            {
                // Gates are compared by reference, so they must be the instances held in
                // LogicGates.
                if (!ReferenceEquals(_logicGate, value))
                {
                    _logicGate = value;

                    DefinedLogicGate definedLogicGate = value as DefinedLogicGate;

                    // Only a defined gate writes its three inversion flags. Choosing the custom
                    // gate leaves the flags as the user set them.
                    if (definedLogicGate != null)
                    {
                        // De-register the events, update the parameters, re-register the events
                        UpdateInverterParameter(Source1InvertParameter, definedLogicGate.IsSource1Inverted);
                        // Handlers are detached for each write so that UpdateLogicGate does not
                        // run between flags. For example, going from AND to OR with only source 1
                        // written would match no defined gate and swap in the custom gate.
                        UpdateInverterParameter(Source2InvertParameter, definedLogicGate.IsSource2Inverted);
                        UpdateInverterParameter(OutputInvertParameter, definedLogicGate.IsOutputInverted);
                    }
                    
                    // Notify property changed
                    this.RaisePropertyChanged(() => LogicGate);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initialises the function with the main view model
        /// </summary>
        /// <param name="mainViewModel">The main view model</param>
        public void Initialise(LogicFunctionMainViewModel mainViewModel)
        {
            // Set the initial apply changes warning visibility
            this.ApplyChangesWarningVisibility = mainViewModel.ViewDevice.OnlineState == OnlineState.Connected;
            // The warning tracks the online state for as long as this handler stays attached.
            mainViewModel.ViewDevice.OnlineStateChanged += this.OnViewData_OnlineStateChanged;

            // Create a parameter for the output value 
            this.OutputParameter = new LiveLogicFunctionParameter(this.OutputParameterName, mainViewModel.ViewDevice);
            // The output is only displayed, never edited here, and it is the only parameter
            // created as LiveLogicFunctionParameter.
            mainViewModel.AddValidParameter(this.OutputParameter);

            // Create a parameter for Source 1
            InitialiseParameterWrapper(mainViewModel, this.Source1ParameterName, this.Source1ParameterWrapper);

            // Create the inverter parameters
            this.Source1InvertParameter = CreateInverterParameter(mainViewModel, this.Source1InvertParameterName);

            // Create a parameter for Source 2
            InitialiseParameterWrapper(mainViewModel, this.Source2ParameterName, this.Source2ParameterWrapper);

            this.Source2InvertParameter = CreateInverterParameter(mainViewModel, this.Source2InvertParameterName);

            this.OutputInvertParameter = CreateInverterParameter(mainViewModel, this.OutputInvertParameterName);
            
            // Create parameter for delay
            this.DelayParameter = new CachedLogicFunctionParameter(this.DelayParameterName, mainViewModel.ViewDevice);
            // The handler is attached only if the main view accepted the parameter. Otherwise the
            // delay fields are never filled from the drive value.
            if (mainViewModel.AddValidParameter(this.DelayParameter))
            {
                this.DelayParameter.ParameterValueChanged += this.OnDelayParameter_ParameterValueChanged;
            }

            // Create a parameter for Destination
            InitialiseParameterWrapper(mainViewModel, this.DestinationParameterName, this.DestinationParameterWrapper);

            // Setup the logic gate selection
            InitialiseLogicGates();

            // Initiate the delay modes
            this.DelayModes = CreateDelayModes();

            // This must run after InitialiseLogicGates, because it searches _definedLogicGates and
            // may assign _customLogicGate.
            UpdateLogicGate();

            // The properties above were replaced after the view had bound, so every binding is
            // refreshed.
            this.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Called when imports have been satisfied
        /// </summary>
        public void OnImportsSatisfied()
        {
            // This runs from SatisfyImports in the constructor, before Initialise.
            // AreParameterSelectionsValid is therefore true until a wrapper is set otherwise.
            Source1ParameterWrapper.IsTargetParameterValid = true;
            Source2ParameterWrapper.IsTargetParameterValid = true;
            DestinationParameterWrapper.IsTargetParameterValid = true;
        }

        /// <summary>
        /// Determines the correct logic gate and updates
        /// </summary>
        internal void UpdateLogicGate()
        {
            // By De Morgan, inverting both inputs and the output of an AND gives OR, and inverting
            // only the inputs gives NOR. So no inversion is AND, output only is NAND, all three is
            // OR, and both sources only is NOR.
            DefinedLogicGate definedLogicGate =
                _definedLogicGates.FirstOrDefault(
                    c =>
                    c.IsSource1Inverted == Source1InvertParameter.Value.AsBool
                    && c.IsSource2Inverted == Source2InvertParameter.Value.AsBool
                    && c.IsOutputInverted == OutputInvertParameter.Value.AsBool);

            if (definedLogicGate != null)
            {
                this.LogicGate = definedLogicGate;
            }
            else
            {
                // Any other mix, such as only source 1 inverted, has no named gate and shows as
                // custom.
                this.LogicGate = _customLogicGate;
            }
        }

        /// <summary>
        /// Initialises the parameter selection wrapper with the specified parameter address
        /// </summary>
        /// <param name="mainViewModel">The main view model</param>
        /// <param name="parameterName">Name of the parameter</param>
        /// <param name="parameterSelectionWrapper">The parameter selection wrapper</param>
        private void InitialiseParameterWrapper(LogicFunctionMainViewModel mainViewModel, string parameterName, ParameterSelectionWrapper parameterSelectionWrapper)
        {
            CachedLogicFunctionParameter toolParameter = new CachedLogicFunctionParameter(parameterName, mainViewModel.ViewDevice);
            // Source and destination parameters are the only ones wired to ResetAfterCommitNeeded.
            // If the main view rejects the parameter, the wrapper stays uninitialised.
            if (mainViewModel.AddValidParameter(toolParameter))
            {
                toolParameter.ParameterValueChanged += this.OnParameterNeedingReset_ParameterValueChanged;

                parameterSelectionWrapper.Initialise(mainViewModel.ViewDevice, toolParameter);
            }
        }

        /// <summary>
        /// Create an inverter parameter
        /// </summary>
        /// <param name="mainViewModel">The main view model</param>
        /// <param name="parameterName">Name of the parameter</param>
        /// <returns>The inverter parameter</returns>
        private IToolParameter CreateInverterParameter(LogicFunctionMainViewModel mainViewModel, string parameterName)
        {
            CachedLogicFunctionParameter inverterParameter = new CachedLogicFunctionParameter(parameterName, mainViewModel.ViewDevice);
            if (mainViewModel.AddValidParameter(inverterParameter))
            {
                inverterParameter.ParameterValueChanged += this.OnInverterParameter_ParameterValueChanged;
            }

            // The parameter is returned even when it was rejected, so the invert properties are
            // never null when UpdateLogicGate reads their values.
            return inverterParameter;
        }

        /// <summary>
        /// Initialises the logic gates collection
        /// </summary>
        private void InitialiseLogicGates()
        {
            // The custom gate goes first and has no flags of its own, so picking it in the combo
            // box writes no parameter.
            _customLogicGate = new CustomLogicGate();
            _definedLogicGates = CreateDefinedLogicGates();

            LogicGates = new Collection<ILogicGate>();
            LogicGates.Add(_customLogicGate);
            foreach (ILogicGate logicGate in _definedLogicGates)
            {
                LogicGates.Add(logicGate);
            }
        }
        
        /// <summary>
        /// Creates the defined logic gates
        /// </summary>
        /// <returns>The defined logic gates</returns>
        private static Collection<DefinedLogicGate> CreateDefinedLogicGates()
        {
            return
                new Collection<DefinedLogicGate>
                    {
                        new DefinedLogicGate("AND", SR.GateCaptionAND, false, false, false),
                        new DefinedLogicGate("NAND", SR.GateCaptionNAND, false, false, true),
                        new DefinedLogicGate("OR", SR.GateCaptionOR, true, true, true),
                        new DefinedLogicGate("NOR", SR.GateCaptionNOR, true, true, false)
                    };
        }

        /// <summary>
        /// Creates the output delay modes
        /// </summary>
        /// <returns>The output delay modes</returns>
        private static Collection<OutputDelayMode> CreateDelayModes()
        {
            // The multiplier's sign encodes the mode in the drive value: 0 for DelayOff, positive
            // for DelayOn, negative for DelayOutputOff.
            return
                new Collection<OutputDelayMode>
                    {
                        new OutputDelayMode("DelayOff", SR.DelayOff, +0),
                        new OutputDelayMode("DelayOn", SR.DelayOn, +1),
                        new OutputDelayMode("DelayOutputOff", SR.DelayOutputOff, -1)
                    };
        }

        /// <summary>
        /// Handles changing the inverter parameters
        /// </summary>
        /// <param name="inverterParameter">The inverter parameter</param>
        /// <param name="isInverted">Is the parameter inverted?</param>
        private void UpdateInverterParameter(IToolParameter inverterParameter, bool isInverted)
        {
            // De-register the events
            inverterParameter.ParameterValueChanged -= OnInverterParameter_ParameterValueChanged;

            // Set the parameter
            inverterParameter.Value = new PValue(isInverted);

            // Re-register the events
            inverterParameter.ParameterValueChanged += OnInverterParameter_ParameterValueChanged;
        }

        /// <summary>
        /// Handles change of the invert parameter
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void OnInverterParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Update the logic gate
            UpdateLogicGate();
        }

        /// <summary>
        /// Updates the delay parameter
        /// </summary>
        private void UpdateDelayParameter()
        {
            if (this.DelayMode != null)
            {
                // For example, a delay of 5 writes 5 with DelayOn, -5 with DelayOutputOff and 0
                // with DelayOff.
                this.DelayParameter.Value = this.UnsignedOutputDelay * this.DelayMode.SignedDelayMultiplier;
            }
        }

        /// <summary>
        /// Handles a delay parameter change
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void OnDelayParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The need to push the state into the UI when the parameter changed
            int driveDelay = e.NewValue.AsInt;

            // Convert to sign and unsigned versions
            int driveDelaySign = Math.Sign(driveDelay);
            // For example, a drive value of -5 gives a delay of 5 and a sign of -1, which selects
            // DelayOutputOff. A value of 0 selects DelayOff.
            _unsignedOutputDelay = Math.Abs(driveDelay);
            this.RaisePropertyChanged(() => UnsignedOutputDelay);
            // This is never null, because the three modes cover the signs -1, 0 and +1.
            this.DelayMode = this.DelayModes.FirstOrDefault(m => Math.Sign(m.SignedDelayMultiplier) == driveDelaySign);
        }
        
        /// <summary>
        /// Handles Online State of viewed drive
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="state">New Online State</param>
        private void OnViewData_OnlineStateChanged(object sender, OnlineState state)
        {
            // Whenever the drive online state changes, we must determine 
            // the visibility of the 'Warning - New Quick... Changes will only be applied' banner
            this.ApplyChangesWarningVisibility = state == OnlineState.Connected;
        }

        /// <summary>
        /// Handles a change of a parameter that requires a reset after commit
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void OnParameterNeedingReset_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The handler is copied to a local so that a handler removed between the check and the
            // call cannot cause a call on null.
            EventHandler handler = this.ResetAfterCommitNeeded;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        #endregion
    }
}
