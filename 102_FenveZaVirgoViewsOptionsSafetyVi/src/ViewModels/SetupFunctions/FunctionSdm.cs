namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    using NLog;

    /// <summary>
    /// The safe datum monitoring Function: holds the parameters of the function 
    /// and validates its attributes against the encoder setup.
    /// </summary>
    public class FunctionSdm : FunctionBase
    {
        /// <summary>
        /// Defines a strongly typed instance of <see cref="NLog.Logger"/> for the <see cref="FunctionSdm"/> class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The mnemonic for the 'SdmCommandSource' parameter
        /// </summary>
        private const string SCommandSource = "SdmCommandSource";

        /// <summary>
        /// The mnemonic for the 'SdmGoLiveSource' parameter
        /// </summary>
        private const string SGoLiveSource = "SdmGoLiveSource";

        /// <summary>
        /// The mnemonic for the 'SdmDemand' parameter
        /// </summary>
        private const string SDemand = "SdmDemand";

        /// <summary>
        /// The mnemonic for the 'SdmDatumRequired' parameter
        /// </summary>
        private const string SDatumRequired = "SdmDatumRequired";

        /// <summary>
        /// The mnemonic for the 'SdmSafePosition' parameter
        /// </summary>
        private const string SSafePosition = "SdmSafePosition";
        
        /// <summary>
        /// The mnemonic for the 'SdmZeroSpeedThreshold' parameter
        /// </summary>
        private const string SZeroSpeedThreshold = "SdmZeroSpeedThreshold";

        /// <summary>
        /// The mnemonic for the 'SdmTimeout' parameter
        /// </summary>
        private const string STimeout = "SdmTimeout";

        /// <summary>
        /// The mnemonic for the 'SdmDatumSet' parameter
        /// </summary>
        private const string SDatumSet = "SdmDatumSet";

        /// <summary>
        /// The mnemonic for the 'SdmDatumOffset' parameter
        /// </summary>
        private const string SDatumOffset = "SdmDatumOffset";

        /// <summary>
        /// The mnemonic for the 'SdmPowerOnDatum' parameter
        /// </summary>
        private const string SPowerOnDatum = "SdmPowerOnDatum";

        /// <summary>
        /// The mnemonic for the 'SdmActivate' parameter
        /// </summary>
        private const string SActivate = "SdmActivate";

        /// <summary>
        /// The mnemonic for the 'SdmErrorOut' parameter
        /// </summary>
        private const string SErrorOutput = "SdmErrorOut";

        /// <summary>
        /// The mnemonic for the 'SdmDiagnosticOut' parameter
        /// </summary>
        private const string SDiagnosticOutput = "SdmDiagnosticOut";

        /// <summary>
        /// The mnemonic for the 'SdmReadyOut' parameter
        /// </summary>
        private const string SReady = "SdmReadyOut";

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmActivate' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter ActivateParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="Parameters.InputSelectorParameter"/> associated with the 
        /// 'SdmCommandSource' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.InputSelectorParameter CommandSelectorParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="Parameters.InputSelectorParameter"/> associated with the 
        /// 'SdmGoLiveSource' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.InputSelectorParameter GoLiveSelectorParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="Parameters.OutputSelectorParameter"/> associated with the 
        /// 'SdmDemand' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.OutputSelectorParameter DemandOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="Parameters.OutputSelectorParameter"/> associated with the 
        /// 'SdmDatumRequired' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.OutputSelectorParameter DatumRequiredOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmSafePosition' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter SafePositionParameter
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmZeroSpeedThreshold' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter ZeroSpeedThresholdParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmTimeout' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter TimeoutParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmDatumSet' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter DatumSetParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmDatumOffset' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter DatumOffsetParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmPowerOnDatum' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter PowerOnDatumParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmErrorOut' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter ErrorOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmDiagnosticOut' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter DiagnosticOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ISafetyParameter"/> associated with the 
        /// 'SdmReadyOut' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter ReadyParameter
        {
            get;
            private set;
        }
                        
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSdm"/> class. 
        /// </summary>
        /// <param name="functionTemplate">The <see cref="Setup.FunctionTemplate"/> used to create the Function</param>
        /// <param name="functionNumber">The unique identifier (within the launcher) for the Function</param>
        public FunctionSdm(Setup.FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Perfroms the required initialisation for sub classed objects.
        /// </summary>
        /// <param name="mainViewModel">The Main view model to which this Function belongs</param>
        internal override void Initialise(Setup.SetupMainViewModel mainViewModel)
        {
            // The base class is initialised first so that members such as IsEnabled and the main
            // view model are in place before the parameters are generated.
            base.Initialise(mainViewModel);

            // Every parameter is generated here, before Activate can run, because Activate,
            // Release and Dispose all reach PowerOnDatumParameter directly and would throw on a
            // null reference if it had not been created.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, true);
            this.CommandSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SCommandSource, this, true);
            this.GoLiveSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SGoLiveSource, this, true);
            this.DemandOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SDemand, this, true);
            this.DatumRequiredOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SDatumRequired, this, true);
            this.SafePositionParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSafePosition, this, true);
            this.ZeroSpeedThresholdParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroSpeedThreshold, this, true);
            this.TimeoutParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(STimeout, this, true);
            this.DatumSetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SDatumSet, this, true);
            this.DatumOffsetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SDatumOffset, this, true);
            // The power-on datum is generated as an enum radio parameter, unlike the others here,
            // and the null argument is passed straight through to the factory.
            this.PowerOnDatumParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SPowerOnDatum, this, null, true);
            this.ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            this.DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);

            // A function that is already enabled when it is loaded is activated here, so its event
            // subscriptions exist without a separate enable step.
            if (this.IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Operates when the function is made active.
        /// </summary>
        /// <param name="mainViewModel">The Main view model to which this Function belongs</param>
        internal override void Activate(Setup.SetupMainViewModel mainViewModel)
        {
            // Subscribing to encoder type changes means the power-on datum warning is reassessed
            // whenever the channel 1 encoder changes, not only when the datum setting itself
            // changes.
            mainViewModel.EncoderSetup.EncoderTypeChanged += this.OnEncoderSetup_EncoderTypeChanged;
            // Every call to Activate adds one more handler, so Activate must be balanced by
            // Release or Dispose; otherwise validation runs once for each extra subscription.
            this.PowerOnDatumParameter.ParameterValueChanged += this.OnPowerOnDatum_ParameterValueChanged;

            // The handlers are attached before the base activation runs, so any value change
            // raised during base.Activate is already observed here.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Operates when the function is released.
        /// </summary>
        internal override void Release()
        {
            // Removing a handler that was never added is harmless in .NET, so Release is safe to
            // call even when the function was never activated.
            this.PowerOnDatumParameter.ParameterValueChanged -= this.OnPowerOnDatum_ParameterValueChanged;
            // The main view model is only assigned after initialisation, so the null check guards
            // Release on a function that was never initialised.
            if (null != this._mainViewModel)
            {
                this._mainViewModel.EncoderSetup.EncoderTypeChanged -= this.OnEncoderSetup_EncoderTypeChanged;
            }
            
            base.Release();
        }

        /// <summary>
        /// Performs the required clean up for this object.
        /// </summary>
        public override void Dispose()
        {
            // Dispose repeats the unsubscription done in Release, so disposing a function that is
            // still active does not leave the encoder setup holding a reference to it.
            this.PowerOnDatumParameter.ParameterValueChanged -= this.OnPowerOnDatum_ParameterValueChanged;
            
            if (null != this._mainViewModel)
            {
                this._mainViewModel.EncoderSetup.EncoderTypeChanged -= this.OnEncoderSetup_EncoderTypeChanged;
            }
            
            base.Dispose();   
        }

        /// <summary>
        /// Gets the 'Activate' <see cref="Parameters.SafetyParameter"/> parameter
        /// </summary>
        protected override Parameters.ISafetyParameter[] ActivateParameters
        {
            get
            {
                return new Parameters.ISafetyParameter[] { this.ActivateParameter };
            }
        }

        /// <summary>
        /// Gets the attribute <see cref="Parameters.SafetyParameter"/> parameters
        /// </summary>
        protected override Parameters.ISafetyParameter[] AttributeParameters
        {
            get
            {
                // These attributes are the parameters whose updates run AttributeValidation, which
                // is why PowerOnDatumParameter has to be in this list.
                return new Parameters.ISafetyParameter[] 
                { 
                    this.SafePositionParameter, 
                    this.ZeroSpeedThresholdParameter, 
                    this.TimeoutParameter,
                    this.PowerOnDatumParameter
                };
            }
        }

        /// <summary>
        /// Gets the miscellaneous (from 'Misc' on the menu) <see cref="Parameters.SafetyParameter"/> parameters
        /// </summary>
        protected override Parameters.ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new Parameters.ISafetyParameter[] 
                {
                    this.ErrorOutputParameter, 
                    this.DiagnosticOutputParameter, 
                    this.ReadyParameter
                };
            }
        }

        /// <summary>
        /// Gets the <see cref="Parameters.InputSelectorParameter"/> parameters associated with this Function
        /// </summary>
        public override Parameters.InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                return new Parameters.InputSelectorParameter[] 
                { 
                    this.CommandSelectorParameter, 
                    this.GoLiveSelectorParameter 
                };
            }
        }

        /// <summary>
        /// Gets the <see cref="Parameters.OutputSelectorParameter"/> parameter associated with this Function
        /// </summary>
        public override Parameters.OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new Parameters.OutputSelectorParameter[] 
                { 
                    this.DemandOutputParameter, 
                    this.DatumRequiredOutputParameter
                };
            }
        }

        /// <summary>
        /// Gets a <see cref="Parameters.OutputSelectorParameter"/> collection of the parameters associated with this Function 
        /// which require validation
        /// </summary>
        protected override Parameters.OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Only the demand output is validated; the datum-required output is configurable
                // but is left out of output validation.
                return new Parameters.OutputSelectorParameter[]
                { 
                    this.DemandOutputParameter
                };
            }
        }
        
        /// <summary>
        /// Gets the diagnostics <see cref="Parameters.SafetyParameter"/> parameters
        /// </summary>
        protected override Parameters.ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // The activate and ready parameters are not in the diagnostics list, although the
                // ready parameter is reported under the miscellaneous group.
                return new Parameters.ISafetyParameter[] 
                { 
                    this.CommandSelectorParameter, 
                    this.GoLiveSelectorParameter, 
                    this.DemandOutputParameter, 
                    this.DatumRequiredOutputParameter,
                    this.SafePositionParameter, 
                    this.ZeroSpeedThresholdParameter, 
                    this.TimeoutParameter, 
                    this.PowerOnDatumParameter,
                    this.DatumSetParameter,
                    this.DatumOffsetParameter,
                    this.ErrorOutputParameter, 
                    this.DiagnosticOutputParameter
                };
            }
        }

        /// <summary>
        /// Validation called when AttributeParameters are updated.
        /// </summary>
        /// <returns>return a bool depending on whether the parameters are valid</returns>
        protected override bool AttributeValidation()
        {
            // Validation can run before initialisation has completed; in that case it returns
            // valid rather than reading the encoder setup.
            if (null != this._mainViewModel && null != this.PowerOnDatumParameter)
            {
                // Only the encoder type on channel 1 is checked; the type on the other channel is
                // never consulted.
                var manualEncoderType = this._mainViewModel.EncoderSetup.EncoderChannel1.EncoderType;

                switch (manualEncoderType)
                {
                    case SafetyViews.Parameters.Values.EncoderType.Sc:
                    case SafetyViews.Parameters.Values.EncoderType.Ssi:
                    case SafetyViews.Parameters.Values.EncoderType.Ab:
                        // A power-on datum value of zero is the only one accepted for these three
                        // encoder types. For example, an Ssi encoder with any non-zero datum value
                        // produces a warning that names Ssi, and validation returns false.
                        if (this.PowerOnDatumParameter.Value != 0.0M)
                        {
                            this.AddWarning(string.Format(Strings.SR.WarningMessage_DatumOnPowerUp, manualEncoderType.ToString()));
                            return false;
                        }

                        // Encoder types that are not listed fall through the switch, so any
                        // power-on datum setting is accepted with them.
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Called when the PowerOnDatum <see cref="Parameters.SafetyParameter"/> value changes.
        /// </summary>
        /// <param name="sender">The parameter associated with this event</param>
        /// <param name="e">Arguments associated with this event</param>
        private void OnPowerOnDatum_ParameterValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // The value can change before the main view model is assigned, so revalidation is
            // skipped until it exists.
            if (null != this._mainViewModel)
            {
                this.ValidateActiveFunctions();
            }
        }

        /// <summary>
        /// Called when the encoder type changes
        /// </summary>
        /// <param name="sender">The object associated with this event</param>
        /// <param name="e">Arguments associated with this event</param>
        private void OnEncoderSetup_EncoderTypeChanged(object sender, System.EventArgs e)
        {
            if (null != this._mainViewModel)
            {
                this.ValidateActiveFunctions();
            }
        }
    }
}
