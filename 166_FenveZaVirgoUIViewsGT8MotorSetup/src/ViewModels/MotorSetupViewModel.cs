/*
 * Backs the motor setup drive view. It builds one or two motor maps and a set of shared
 * drive-level parameters, fills them from a motor picked in the database or from the device's
 * current values, and commits the user's edits back. Initialise runs in a fixed order: motor maps
 * first, then the type manager and picker dialog, then PopulateViewParameters, which creates fresh
 * parameter objects through one ParameterFactory and hands that factory to every map. Those
 * parameters are rebuilt on a mode change and when the device's Model property changes; the picked
 * motor's data is then copied in again and validity is rechecked. CommitData refuses to write
 * anything when validation fails, writes only user-modified parameters, and reports the real
 * outcome through DataCommitted rather than its return value.
 */
namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using ActivityShell.Contracts.UI;
    using ActivityShell.UI.Ribbon;
    using Common;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using Data;
    using Services.UI.Views;
    using NLog;
    using Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using Virgo.UI.Views.GT8.MotorSetup.ContextTab;
    using Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
    using Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
    using Virgo.UI.Views.GT8.MotorSetup.Parameters;

    /// <summary>
    /// Exported as a drive view under this key. NonShared makes MEF create a new instance for each
    /// import, so the state below belongs to one open view.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.MotorSetup")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MotorSetupViewModel : DriveViewModelBase, ICommitData, IRibbonContextTabProvider
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both helper view models are created in the constructor with this view model as owner,
        /// and are initialised later in Initialise. Being read-only, neither is replaced for the
        /// life of the view.
        /// </summary>
        private readonly MotorPickerDialogViewModel _motorPickerDialog;
        private readonly MotorTypeManagerViewModel _motorTypeManager;

        /// <summary>
        /// Set to motor map 1 by CreateMotorMaps. Initialise, OnViewActivated and CopyMotorData
        /// dereference it without a null check, so it must be set before they run.
        /// </summary>
        private MotorMapViewModel _selectedMotorMap;
        /// <summary>
        /// Backing field for IsCommittingData; it is true only while CommitData walks the modified
        /// parameters.
        /// </summary>
        private bool _committingData;
        /// <summary>
        /// Built on the first read of ContextTab and reused afterwards.
        /// </summary>
        private ContextTabBuilder _contextTabBuilder;

        /// <summary>
        /// Only the two helpers are built here. Maps and parameters wait for Initialise because
        /// CreateMotorMaps reads ViewDevice and AssociatedObject.
        /// </summary>
        public MotorSetupViewModel()
        {
            _motorTypeManager = new MotorTypeManagerViewModel(this);
            _motorPickerDialog = new MotorPickerDialogViewModel(this);
        }

        /// <summary>
        /// Null until Initialise. It then holds map 1 and, when HasMotor2Parameters is true, map 2.
        /// </summary>
        public IEnumerable<MotorMapViewModel> MotorMaps { get; private set; }

        /// <summary>
        /// Raises PropertyChanged only when a different instance is assigned.
        /// </summary>
        public MotorMapViewModel SelectedMotorMap
        {
            get
            {
                return this._selectedMotorMap;
            }

            set
            {
                if (this._selectedMotorMap != value)
                {
                    this._selectedMotorMap = value;
                    this.RaisePropertyChanged(() => this.SelectedMotorMap);
                }
            }
        }

        public MotorPickerDialogViewModel MotorPickerDialog
        {
            get
            {
                return this._motorPickerDialog;
            }
        }

        public MotorTypeManagerViewModel MotorTypeManager
        {
            get { return this._motorTypeManager; }
        }

        /// <summary>
        /// These drive-level parameters get new instances on every PopulateViewParameters call.
        /// Each replacement raises PropertyChanged so bindings follow the new object.
        /// </summary>
        public MotorSetupParameter ThermistorTypeParameter { get; set; }

        public MotorSetupParameter ThermistorTripThresholdParameter { get; set; }

        public MotorSetupParameter ThermistorResetThresholdParameter { get; set; }

        public MotorSetupParameter ThermistorFaultDetectionParameter { get; set; }

        public MotorSetupParameter MaxSwitchingFrequencyParameter { get; set; }

        public MotorSetupParameter OverCurrentTripLevelParameter { get; set; }

        public MotorSetupParameter VoltageHeadroomParameter { get; set; }

        public MotorSetupParameter MaximumReferenceClampParameter { get; set; }

        /// <summary>
        /// Asks every view parameter to recompute its state against this view model. Cast requires
        /// every entry of ViewParameters to be a MotorSetupParameter; any other type makes the
        /// enumeration throw InvalidCastException.
        /// </summary>
        public void RefreshParameterValidity()
        {
            foreach (var viewParameter in ViewParameters.Cast<MotorSetupParameter>())
            {
                viewParameter.CheckParameterState(this);
            }
        }

        /// <summary>
        /// Returns Failed at once when validation fails. Otherwise it always returns Pending, and
        /// the true Success or Failed outcome goes to DataCommitted subscribers, which are invoked
        /// synchronously before this method returns.
        /// </summary>
        public CommitDataResult CommitData()
        {
            // Only let the user enter a valid set of values
            var validateParametersMessage = this.ValidateParameters();
            if (validateParametersMessage != null)
            {
                // Only the first error text found is shown, not every failing parameter.
                MessageDialog.Warning(Strings.SR.CannotSendData + "\n" + validateParametersMessage, Strings.SR.MotorConfiguration, null);
                return CommitDataResult.Failed;
            }

            var result = CommitDataResult.Success;
            // Setting this raises CommitPropertiesChanged, and setting it back to false below
            // raises it again, so listeners see both the start and the end of the write.
            this.IsCommittingData = true;

            // Commit only those viewparameters that have been modified
            foreach (var viewParameter in ViewParameters.OfType<ICachedToolParameter>().Where(p => p.ModifiedByUser))
            {
                // Each modified parameter is handled by its state. A valid one is written, and a
                // negative Commit return marks the whole result Failed without stopping the loop,
                // so later parameters are still written. An invalid one has its edits discarded.
                // Any other state is only logged, and its edit is left in place.
                switch (viewParameter.ParameterValidState)
                {
                    case UiValidStatus.Valid:
                        if (viewParameter.Commit() < 0)
                        {
                            result = CommitDataResult.Failed;
                        }

                        break;
                    case UiValidStatus.Invalid:
                        viewParameter.UndoChanges();
                        break;

                    default:
                        Logger.Warn("Unavailable parameter found in CommitData: " + viewParameter);
                        break;
                }
            }

            this.IsCommittingData = false;
            // The delegate is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot cause a null invocation.
            var handler = this.DataCommitted;
            if (handler != null)
            {
                handler(this, new CommittedDataEventArgs(result));
            }

            return CommitDataResult.Pending;
        }

        public event EventHandler CommitPropertiesChanged;

        public event EventHandler<CommittedDataEventArgs> DataCommitted;

        /// <summary>
        /// False when any MotorSetupParameter reports error text. Commit is therefore offered only
        /// when CommitData's own validation would pass.
        /// </summary>
        public bool CanCommitData
        {
            get
            {
                // Motor Setup does not support partial commit. All parameters (or none) are committed.
                // check if any parameter is not valid, and hence prevent commit
                return (this.ValidateParameters() == null);
            }
        }

        /// <summary>
        /// True as soon as one cached parameter carries a user edit; the same ModifiedByUser flag
        /// selects what CommitData writes.
        /// </summary>
        public bool IsDataModified
        {
            get
            {
                return ViewParameters.OfType<ICachedToolParameter>().Any(viewParameter => viewParameter.ModifiedByUser);
            }
        }

        public bool IsCommittingData
        {
            get
            {
                return this._committingData;
            }

            // Private, so only CommitData toggles it. CommitPropertiesChanged is raised only on an
            // actual change, so assigning false twice raises it once at most.
            private set
            {
                if (value != this._committingData)
                {
                    this._committingData = value;
                    var handler = this.CommitPropertiesChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the LogicErrorText of the first MotorSetupParameter whose text is non-empty, or
        /// null when none has one; callers treat null as valid. Each LogicErrorText must be
        /// non-null because Length is read directly. Example: with texts "", "A" and "B" in that
        /// order, the result is "A".
        /// </summary>
        private string ValidateParameters()
        {
            return ViewParameters.OfType<MotorSetupParameter>().Where(viewParameter => viewParameter.LogicErrorText.Length > 0).Select(viewParameter => viewParameter.LogicErrorText).FirstOrDefault();
        }

        /// <summary>
        /// Creates fresh parameter objects on every call, giving each a device parameter name, a
        /// caption, a minimum, a maximum and the motor types it applies to. MotorMaps must already
        /// be set because the final loop enumerates it; Initialise ensures this by calling
        /// CreateMotorMaps first.
        /// </summary>
        private void PopulateViewParameters()
        {
            // One factory bound to this view model is shared by the drive-level parameters and by
            // every motor map.
            ParameterFactory parameterFactory = new ParameterFactory(this);

            #region Motor 1 parameters

            // The four thermistor parameters list only MotorType.Servo, while the four created in
            // the next region list only MotorType.RPMNoEnc.
            this.ThermistorTypeParameter = parameterFactory.CreateParameter("P1ThermistorType", Strings.SR.ThermistorTypeText, 0, 3, new MotorType[] { MotorType.Servo });
            this.RaisePropertyChanged(() => this.ThermistorTypeParameter);

            this.ThermistorTripThresholdParameter = parameterFactory.CreateParameter("P1ThermistorTripThreshold", Strings.SR.ThermistorTripThresholdText, 0, 5000, new MotorType[] { MotorType.Servo });
            this.RaisePropertyChanged(() => this.ThermistorTripThresholdParameter);

            this.ThermistorResetThresholdParameter = parameterFactory.CreateParameter("P1ThermistorResetThreshold", Strings.SR.ThermistorResetThresholdText, 0, 5000, new MotorType[] { MotorType.Servo });
            this.RaisePropertyChanged(() => this.ThermistorResetThresholdParameter);

            this.ThermistorFaultDetectionParameter = parameterFactory.CreateParameter("P1ThermistorFaultDetect", Strings.SR.ThermistorFaultDetectionText, 0, 2, new MotorType[] { MotorType.Servo });
            this.RaisePropertyChanged(() => this.ThermistorFaultDetectionParameter);

            #endregion

            #region RPMNoEnc parameters

            this.MaxSwitchingFrequencyParameter = parameterFactory.CreateParameter("MaxSwitchingFrequency", Strings.SR.SwitchingFrequencyUIText, 0, 16, new MotorType[] { MotorType.RPMNoEnc });
            this.RaisePropertyChanged(() => this.MaxSwitchingFrequencyParameter);

            // OverCurrentTripLevel Limits are 0% (no over current trip enabled) to 100% current limit setting.
            this.OverCurrentTripLevelParameter = parameterFactory.CreateParameter("OverCurrentTripLevel", Strings.SR.PctOverCurrTrip, 0, 100, new MotorType[] { MotorType.RPMNoEnc });
            this.RaisePropertyChanged(() => this.OverCurrentTripLevelParameter);

            // VoltageHeadroom gets a range of 0 to 20. The clamp created next gets the whole int
            // range, from int.MinValue to int.MaxValue.
            this.VoltageHeadroomParameter = parameterFactory.CreateParameter("VoltageHeadroom", Strings.SR.VoltHeadroom, 0, 20, new MotorType[] { MotorType.RPMNoEnc });
            this.RaisePropertyChanged(() => this.VoltageHeadroomParameter);

            // The maximum reference clamp for non-servo drives is set when the motor rated speed parameter changes
            this.MaximumReferenceClampParameter = parameterFactory.CreateParameter("MaxReferenceClamp", Strings.SR.MaxRefClamp, int.MinValue, int.MaxValue, new MotorType[] { MotorType.RPMNoEnc });
            this.RaisePropertyChanged(() => this.MaximumReferenceClampParameter);

            #endregion

            // Each map builds its own parameters with the same factory, after the shared ones
            // exist.
            foreach (var motorMap in this.MotorMaps)
            {
                motorMap.PopulateViewParameters(parameterFactory);
            }
        }

        /// <summary>
        /// The order matters. The maps must exist before PopulateViewParameters loops over them and
        /// before SelectedMotorMap is read below, and IsInitialised is set only after every earlier
        /// step has completed.
        /// </summary>
        public override void Initialise()
        {
            base.Initialise();

            this.MotorMaps = this.CreateMotorMaps();
            this.RaisePropertyChanged(() => this.MotorMaps);

            this._motorTypeManager.Initialise();
            this._motorPickerDialog.Initialise();

            this.PopulateViewParameters();

            // Add a handler to respond to changes in caching mode
            if (this.ViewDevice != null)
            {
                // Subscribed here and removed in OnViewClosed; only the Model property is acted
                // on.
                ViewDevice.PropertyChanged += new PropertyChangedEventHandler(this.OnViewDataPropertyChanged);
            }

            // When the selected map's drive mode equals DriveMode.RPMNoEnc.GetHashCode(), the
            // shared clamp starts from that map's rated speed. For example, a rated speed of 1500
            // puts 1500 into the clamp.
            if (this.SelectedMotorMap.DriveMode.Value == DriveMode.RPMNoEnc.GetHashCode())
            {
                MotorMapViewModel motorMap = this.SelectedMotorMap;
                this.MaximumReferenceClampParameter.Value = motorMap.RatedSpeedParameter.Value;
                this.RaisePropertyChanged(() => this.MaximumReferenceClampParameter);
            }

            base.IsInitialised = true;
        }

        /// <summary>
        /// Map 1 always exists and is told whether the device is an elevator. Map 2 is added only
        /// when HasMotor2Parameters is true. Map 1 becomes the selection through the property, so
        /// its PropertyChanged fires before MotorMaps itself is published.
        /// </summary>
        private IEnumerable<MotorMapViewModel> CreateMotorMaps()
        {
            List<MotorMapViewModel> motorMaps = new List<MotorMapViewModel>();
            MotorMap1ViewModel motorMap1 = new MotorMap1ViewModel(this, this.IsElevator());
            motorMaps.Add(motorMap1);
            if (this.HasMotor2Parameters())
            {
                MotorMap2ViewModel motorMap2 = new MotorMap2ViewModel(this);
                motorMaps.Add(motorMap2);
            }

            this.SelectedMotorMap = motorMap1;
            return motorMaps;
        }

        /// <summary>
        /// The type manager adapts to the new mode before the parameters are rebuilt. Validity is
        /// refreshed last so that the new parameter instances are the ones checked. When the
        /// full-scale current is text, the invariant culture makes it parse the same way on any
        /// locale.
        /// </summary>
        public override void OnModeChange(IEnum newMode)
        {
            base.OnModeChange(newMode);

            // re-populate the view parameters from the previous mode based on the new mode
            this.MotorTypeManager.OnModeChange(newMode);
            this.PopulateViewParameters();
            this.MotorPickerDialog.MotorDatabaseHost.OnModeChange(newMode, Convert.ToDecimal(this.ViewDevice.Model.FullScaleCurrentKc, CultureInfo.InvariantCulture));
            this.RefreshParameterValidity();
        }

        /// <summary>
        /// Repeats the clamp sync from Initialise each time the view is shown. In RPMNoEnc mode the
        /// clamp is reset to the selected map's current rated speed, which overwrites any value the
        /// user typed into it.
        /// </summary>
        public override void OnViewActivated()
        {
            base.OnViewActivated();

            if (this.SelectedMotorMap.DriveMode.Value == DriveMode.RPMNoEnc.GetHashCode())
            {
                MotorMapViewModel motorMap = this.SelectedMotorMap;
                this.MaximumReferenceClampParameter.Value = motorMap.RatedSpeedParameter.Value;
                this.RaisePropertyChanged(() => this.MaximumReferenceClampParameter);
            }
        }

        public override void OnViewClosed()
        {
            base.OnViewClosed();

            if (this.ViewDevice != null)
            {
                // A new delegate built from the same instance and method compares equal to the one
                // added in Initialise, so this removes that subscription.
                ViewDevice.PropertyChanged -= new PropertyChangedEventHandler(this.OnViewDataPropertyChanged);
            }
        }

        /// <summary>
        /// Acts only when a motor has been picked from the database and the changed property is
        /// Model. In that case the parameters are rebuilt, the picked motor's data is copied into
        /// the new instances, and validity is rechecked.
        /// </summary>
        private void OnViewDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // if the Model has changed, restore the view parameter array
            // based on the recently-selected motor
            if (this.MotorPickerDialog != null && this.MotorPickerDialog.SelectedMotor != null)
            {
                if (e.PropertyName == "Model")
                {
                    this.PopulateViewParameters();
                    this.CopyMotorData(this.MotorPickerDialog.SelectedMotor);
                    this.RefreshParameterValidity();
                }
            }
        }

        /// <summary>
        /// Returns true only when the SelectMotor2Parameters device parameter exists, is visible
        /// and has a maximum above zero. For example, a maximum of 0 gives false and a maximum of 1
        /// gives true.
        /// </summary>
        private bool HasMotor2Parameters()
        {
            // If this drive has motor 2 parameters, assume we will
            // modify all of the related motor 2 parameters (which are accessible if the
            // parameters are visible)
            var parameter = this.ViewDevice.Parameter("SelectMotor2Parameters");
            if (parameter == null || !parameter.Visible)
            {
                return false;
            }

            return parameter.Maximum.AsInt > 0;
        }

        /// <summary>
        /// Casts AssociatedObject to IDevice, so any other type throws InvalidCastException.
        /// Returns true when the classifier matches either of the two fixed values.
        /// </summary>
        public bool IsElevator()
        {
            IDevice device = (IDevice)this.AssociatedObject;
            return device.Classifier.IsOneOf(8) || device.Classifier.IsOneOf(9);
        }

        /// <summary>
        /// Both bounds are inclusive: with a range of 0 to 100, the value 100 passes and 100.5
        /// fails.
        /// </summary>
        private bool ValueInParameterRange(MotorSetupParameter parameter, decimal value)
        {
            if (value >= parameter.Minimum.AsDecimal && value <= parameter.Maximum.AsDecimal)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies motor data from the database to the view parameters of the 
        /// active map motor drive mode
        /// </summary>
        /// <param name="selectedMotor">Selected motor from the database</param>
        internal void CopyMotorData(IMotor selectedMotor)
        {
            // The first matching interface wins, so a record implementing several of them is
            // handled by the earliest branch; a null motor, or one matching none, changes nothing.
            // Values go into the selected map and, in some branches, into the shared drive-level
            // parameters too.
            var map = this.SelectedMotorMap;
            if (selectedMotor != null && selectedMotor is IElevatorMotor)
            {
                var elevatorMotor = selectedMotor as IElevatorMotor;
                map.RatedCurrentParameter.Value = elevatorMotor.CurrentNominal;
                map.RatedSpeedParameter.Value = elevatorMotor.Speed;
                map.RatedVoltageParameter.Value = elevatorMotor.Voltage;
                // Every branch halves the record's pole count before storing it; for example, 8
                // poles store 4.
                map.NumberOfMotorPolesParameter.Value = elevatorMotor.Poles / 2;

                // Specify drive speed in mm/sec by the model so multiply by 1000
                map.RopingParameter.Value = elevatorMotor.Roping == "1:1" ? 1 : 2;
                // Roping set just above maps exactly "1:1" to 1 and any other string, including
                // null, to 2. For the car speed, a CarSpeed of 1.6 stores 1600.
                map.CarSpeedParameter.Value = elevatorMotor.CarSpeed * 1000;
                map.SheaveDiameterParameter.Value = elevatorMotor.SheaveDiameter;
                map.CurrentLimitParameter.Value = elevatorMotor.CurrentLimit;
                map.MotorInertiaParameter.Value = elevatorMotor.Inertia;
            }
            else if (selectedMotor != null && selectedMotor is IElevatorMotorNA)
            {
                var elevatorMotorNA = selectedMotor as IElevatorMotorNA;
                map.RatedCurrentParameter.Value = elevatorMotorNA.CurrentNominal;
                map.RatedSpeedParameter.Value = elevatorMotorNA.Speed;
                map.RatedVoltageParameter.Value = elevatorMotorNA.Voltage;
                map.NumberOfMotorPolesParameter.Value = elevatorMotorNA.Poles / 2;

                // Specify drive speed in fpm by the model so convert from fpm to mm/sec
                map.RopingParameter.Value = elevatorMotorNA.Roping == "1:1" ? 1 : 2;
                // One foot per minute is 304.8 mm over 60 s, which is 5.08 mm/s; for example, 200
                // fpm stores 1016.
                map.CarSpeedParameter.Value = elevatorMotorNA.CarSpeed * 5.08M;
                map.SheaveDiameterParameter.Value = elevatorMotorNA.SheaveDiameter;
                map.CurrentLimitParameter.Value = elevatorMotorNA.CurrentLimit;
                map.MotorInertiaParameter.Value = elevatorMotorNA.Inertia;
            }
            else if (selectedMotor != null && selectedMotor is IAsynchronousMotor)
            {
                // ASYN
                var asynMotor = selectedMotor as IAsynchronousMotor;
                map.RatedFrequencyParameter.Value = asynMotor.Frequency;
                map.RatedCurrentParameter.Value = asynMotor.CurrentNominal;
                map.RatedSpeedParameter.Value = asynMotor.Speed;
                map.RatedVoltageParameter.Value = asynMotor.Voltage;
                map.RatedPowerFactorParameter.Value = asynMotor.PowerFactor;
                map.NumberOfMotorPolesParameter.Value = asynMotor.Poles / 2;
            }
            else if (selectedMotor != null && selectedMotor is IServoMotor)
            {
                // Servo
                var servoMotor = selectedMotor as IServoMotor;
                map.RatedCurrentParameter.Value = servoMotor.CurrentNominal;
                map.RatedSpeedParameter.Value = servoMotor.Speed;
                map.RatedVoltageParameter.Value = servoMotor.Voltage;
                map.NumberOfMotorPolesParameter.Value = servoMotor.Poles / 2;
                map.KtParameter.Value = servoMotor.Kt;
                map.KeParameter.Value = servoMotor.Ke;
                map.MotorThermalTimeConstant1Parameter.Value = servoMotor.ThermalTC;
                map.StatorResistanceParameter.Value = servoMotor.StatorResistance;
                map.LdParameter.Value = servoMotor.Ld;

                // For a servo motor, switching frequency, over-current trip, headroom and clamp
                // are taken from the device's current values rather than from the record.
                if (this.MaxSwitchingFrequencyParameter != null)
                {
                    this.MaxSwitchingFrequencyParameter.Value = this.ViewDevice.Parameter(5, 18).Value;
                }

                if (this.OverCurrentTripLevelParameter != null)
                {
                    this.OverCurrentTripLevelParameter.Value = this.ViewDevice.Parameter(5, 67).Value;
                }

                this.VoltageHeadroomParameter.Value = this.ViewDevice.Parameter(5, 41).Value;
                this.MaximumReferenceClampParameter.Value = this.ViewDevice.Parameter(1, 6).Value;

                // The map is identified by its title text. For Motor 1 the clamp is then
                // overwritten with the motor's rated speed, and the Lq and current-loop values
                // come from one set of device addresses. Any other map reads them from a second
                // set and keeps the clamp at the device value.
                if (map.MapTitle == "Motor 1")
                {
                    this.MaximumReferenceClampParameter.Value = servoMotor.Speed;
                    map.NoLoadLqParameter.Value = this.ViewDevice.Parameter(5, 72).Value;
                    map.LqAtIqTestCurrentParameter.Value = this.ViewDevice.Parameter(5, 78).Value;
                    map.LqAtIdTestCurrentParameter.Value = this.ViewDevice.Parameter(5, 84).Value;
                    map.CurrentControllerKpParameter.Value = this.ViewDevice.Parameter(4, 13).Value;
                    map.CurrentControllerKiParameter.Value = this.ViewDevice.Parameter(4, 14).Value;
                }
                else
                {
                    map.NoLoadLqParameter.Value = this.ViewDevice.Parameter(21, 48).Value;
                    // The Lq entries go through CopyParameterValue, which skips the copy when
                    // either the target or the device parameter is null.
                    this.CopyParameterValue(map.LqAtIqTestCurrentParameter, this.ViewDevice.Parameter(21, 54));
                    this.CopyParameterValue(map.LqAtIdTestCurrentParameter, this.ViewDevice.Parameter(21, 60));
                    map.CurrentControllerKpParameter.Value = this.ViewDevice.Parameter(21, 22).Value;
                    map.CurrentControllerKiParameter.Value = this.ViewDevice.Parameter(21, 23).Value;
                }
            }
            else if (selectedMotor != null && selectedMotor is IRPMMotor)
            {
                // RPM
                var rpmMotor = selectedMotor as IRPMMotor;
                map.RatedCurrentParameter.Value = rpmMotor.CurrentNominal;
                map.RatedSpeedParameter.Value = rpmMotor.Speed;
                map.RatedVoltageParameter.Value = rpmMotor.Voltage;
                map.NumberOfMotorPolesParameter.Value = rpmMotor.Poles / 2;

                if (this.MaxSwitchingFrequencyParameter != null)
                {
                    this.MaxSwitchingFrequencyParameter.Value = this.ViewDevice.Parameter(5, 18).Value;
                }

                if (this.OverCurrentTripLevelParameter != null)
                {
                    this.OverCurrentTripLevelParameter.Value = this.ViewDevice.Parameter(5, 67).Value;
                }

                this.VoltageHeadroomParameter.Value = this.ViewDevice.Parameter(5, 41).Value;
                this.MaximumReferenceClampParameter.Value = this.ViewDevice.Parameter(1, 6).Value;
                // Unlike the servo branch, this branch also reloads the four thermistor parameters
                // from the device, each only when that parameter exists.
                if (this.ThermistorTypeParameter != null)
                {
                    this.ThermistorTypeParameter.Value = this.ViewDevice.Parameter(3, 118).Value;
                }

                if (this.ThermistorTripThresholdParameter != null)
                {
                    this.ThermistorTripThresholdParameter.Value = this.ViewDevice.Parameter(3, 120).Value;
                }

                if (this.ThermistorResetThresholdParameter != null)
                {
                    this.ThermistorResetThresholdParameter.Value = this.ViewDevice.Parameter(3, 121).Value;
                }

                if (this.ThermistorFaultDetectionParameter != null)
                {
                    this.ThermistorFaultDetectionParameter.Value = this.ViewDevice.Parameter(3, 123).Value;
                }

                if (map.MapTitle == "Motor 1")
                {
                    this.MaximumReferenceClampParameter.Value = rpmMotor.Speed;
                    map.NoLoadLqParameter.Value = this.ViewDevice.Parameter(5, 72).Value;
                    map.LqAtIqTestCurrentParameter.Value = this.ViewDevice.Parameter(5, 78).Value;
                    map.LqAtIdTestCurrentParameter.Value = this.ViewDevice.Parameter(5, 84).Value;
                    map.CurrentControllerKpParameter.Value = this.ViewDevice.Parameter(4, 13).Value;
                    map.CurrentControllerKiParameter.Value = this.ViewDevice.Parameter(4, 14).Value;
                }
                else
                {
                    map.NoLoadLqParameter.Value = this.ViewDevice.Parameter(21, 48).Value;
                    this.CopyParameterValue(map.LqAtIqTestCurrentParameter, this.ViewDevice.Parameter(21, 54));
                    this.CopyParameterValue(map.LqAtIdTestCurrentParameter, this.ViewDevice.Parameter(21, 60));
                    map.CurrentControllerKpParameter.Value = this.ViewDevice.Parameter(21, 22).Value;
                    map.CurrentControllerKiParameter.Value = this.ViewDevice.Parameter(21, 23).Value;
                }
            }
            else if (selectedMotor != null && selectedMotor is IRPMNoEncMotor)
            {
                var rpmMotor = selectedMotor as IRPMNoEncMotor;
                map.RatedCurrentParameter.Value = rpmMotor.CurrentNominal;
                map.RatedSpeedParameter.Value = rpmMotor.Speed;
                map.RatedVoltageParameter.Value = rpmMotor.Voltage;
                map.NumberOfMotorPolesParameter.Value = rpmMotor.Poles / 2;
                map.StatorResistanceParameter.Value = rpmMotor.StatorResistance;
                if (this.MaxSwitchingFrequencyParameter != null)
                {
                    // The value starts at zero. The loop then walks the mnemonic list and
                    // overwrites it with each entry whose name, read as an integer, is at or below
                    // the motor's switching frequency, so the last such entry in list order wins.
                    // Example: names 3, 6 and 12 with a motor value of 8 end on the entry named 6.
                    // If a name fails to convert, the loop stops and keeps the value already
                    // reached.
                    try
                    {
                        this.MaxSwitchingFrequencyParameter.Value = decimal.Zero;
                        foreach (IEnum mnemonic in this.MaxSwitchingFrequencyParameter.MnemonicCaptionList)
                        {
                            var parameterSwitchingFrequency = Convert.ToInt32(mnemonic.Name);
                            if (rpmMotor.SwitchingFrequency >= parameterSwitchingFrequency)
                            {
                                this.MaxSwitchingFrequencyParameter.Value = (int)mnemonic.Value;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Conversion failed, use default.
                    }
                }

                if (this.ThermistorTypeParameter != null)
                {
                    this.ThermistorTypeParameter.Value = this.ViewDevice.Parameter(3, 118).Value;
                }

                if (this.ThermistorTripThresholdParameter != null)
                {
                    this.ThermistorTripThresholdParameter.Value = this.ViewDevice.Parameter(3, 120).Value;
                }

                if (this.ThermistorResetThresholdParameter != null)
                {
                    this.ThermistorResetThresholdParameter.Value = this.ViewDevice.Parameter(3, 121).Value;
                }

                if (this.ThermistorFaultDetectionParameter != null)
                {
                    this.ThermistorFaultDetectionParameter.Value = this.ViewDevice.Parameter(3, 123).Value;
                }

                // Here the Lq and current-loop values come from the motor record itself, not from
                // device addresses as in the servo and RPM branches.
                map.LdParameter.Value = rpmMotor.Ld;
                map.KeParameter.Value = rpmMotor.Ke;
                map.NoLoadLqParameter.Value = rpmMotor.NoLoadLq;
                this.CopyParameterValue(map.LqAtIqTestCurrentParameter, rpmMotor.LqDefinedIq);
                this.CopyParameterValue(map.LqAtIdTestCurrentParameter, rpmMotor.LqDefinedId);
                map.CurrentControllerKpParameter.Value = rpmMotor.CurrLoopKp;
                map.CurrentControllerKiParameter.Value = rpmMotor.CurrLoopKi;

                if (this.OverCurrentTripLevelParameter != null)
                {
                    // A Raw-typed parameter receives the percentage divided by ten, minus one; for
                    // example, 150 becomes 14. Any other type receives the percentage unchanged.
                    if (this.OverCurrentTripLevelParameter.Type.Equals(ParameterType.Raw))
                    {
                        this.OverCurrentTripLevelParameter.Value = (rpmMotor.PctOverCurrTrip / 10) - 1;
                    }
                    else
                    {
                        this.OverCurrentTripLevelParameter.Value = rpmMotor.PctOverCurrTrip;
                    }
                }

                this.VoltageHeadroomParameter.Value = rpmMotor.VoltHeadroom;
                map.MotorThermalTimeConstant1Parameter.Value = rpmMotor.MotorThermalTimeConstant;

                // For motor 1 only...
                if (map.MapTitle == "Motor 1")
                {
                    // Only map 1 drives the shared clamp; for any other map, this branch leaves
                    // the clamp unchanged.
                    this.MaximumReferenceClampParameter.Value = rpmMotor.Speed;
                }
            }
        }

        /// <summary>
        /// Used where a map parameter may be absent; nothing is written when either side is null.
        /// </summary>
        private void CopyParameterValue(IParameter target, IParameter source)
        {
            if (target != null && source != null)
            {
                target.Value = source.Value;
            }
        }

        /// <summary>
        /// The same guard for a raw value; only the target is checked.
        /// </summary>
        private void CopyParameterValue(IParameter target, PValue source)
        {
            if (target != null)
            {
                target.Value = source;
            }
        }

        public event EventHandler ContentChanged;

        /// <summary>
        /// Created on first access and cached afterwards; the builder is given this view model.
        /// </summary>
        public IRibbonContextTabCollection ContextTab
        {
            get
            {
                if (_contextTabBuilder == null)
                {
                    _contextTabBuilder = new ContextTabBuilder(this);
                }

                return this._contextTabBuilder.ContextTab;
            }
        }

    }
}
