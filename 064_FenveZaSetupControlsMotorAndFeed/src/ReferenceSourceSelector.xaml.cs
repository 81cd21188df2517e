/*
 * A WPF control works out which reference source a drive is set up for, and switches it when the
 * selection changes by writing a matching set of parameter values. For each source it builds an
 * ExpectedValueSet of parameter/value pairs suited to the device family, stored in ExpectedValues
 * at the source's integer value minus one. The current source is the first set whose values all
 * match, unless a listed fieldbus card sits in a slot; that case forces MotionControlOverFieldbus
 * and disables selection. A selection change writes the chosen set, then moves PropertyChanged
 * handlers and monitoring from the old set to the new one. A Value change that breaks the current
 * set makes the control derive the source again, and device, slot, online, drive-mode and
 * visibility events each trigger a rebuild or a fresh detection.
 */
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;
using FenveZa.Slots;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevicesProducts = FenveZa.Devices.Products;
using Enum = System.Enum;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    /// <summary>
    /// Interaction logic for ReferenceSourceSelector.xaml.
    /// </summary>
    public partial class ReferenceSourceSelector
    {
        /// <summary>
        /// Backing field for ValidReferenceSources; SetValidEnums replaces it with a new array each
        /// time a device is assigned.
        /// </summary>
        private ReferenceSource[] _validReferenceSources;
        /// <summary>
        /// Backing fields for AllowReferenceSourceSelection and ReferenceSelectionDisabledReason;
        /// their setters raise PropertyChanged only when the value really changes.
        /// </summary>
        private bool _allowReferenceSourceSelection;
        private string _referenceSelectionDisabledReason;

        private Slots.ISlot _fieldbusSlot;

        /// <summary>
        /// Registered without property metadata, so setting ReferenceSource runs no change callback
        /// in this class.
        /// </summary>
        public static DependencyProperty ReferenceSourceProperty =
            DependencyProperty.Register("ReferenceSource", typeof(ReferenceSource), typeof(ReferenceSourceSelector));

        /// <summary>
        /// DetermineCurrentReferenceSource and UpdateForSlotChange write this from code, and other
        /// members read it to pick the active value set. It must already hold the new source before
        /// MonitorConfiguredParameters subscribes.
        /// </summary>
        public ReferenceSource ReferenceSource
        {
            get { return (ReferenceSource)GetValue(ReferenceSourceProperty); }
            set { SetValue(ReferenceSourceProperty, value); }
        }

        /// <summary>
        /// Set by the first Loaded event so that any later Loaded event does not run detection
        /// again.
        /// </summary>
        private bool Initialised { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// The set of available types to the selector.
        /// </summary>
        public ReferenceSource[] ValidReferenceSources
        {
            get
            {
                return _validReferenceSources;
            }

            set
            {
                // Equals on arrays compares references, and SetValidEnums always builds a new
                // array, so each of its assignments raises PropertyChanged even when the contents
                // are unchanged.
                if (Equals(value, _validReferenceSources)) return;
                _validReferenceSources = value;

                OnPropertyChanged(nameof(ValidReferenceSources));
            }
        }

        /// <summary>
        /// True only while Selector_OnSelectionChanged writes a set's values.
        /// ParameterOnPropertyChanged returns early during that window, so the writes it triggers
        /// do not send the control back into detection halfway through.
        /// </summary>
        private bool _midParameterUpdate;

        /// <summary>
        /// One slot per non-None source, indexed by the source's integer value minus one.
        /// PopulateParameterArrays replaces the array, and a slot is null where a builder has no
        /// set for the family. It starts empty until a device is assigned.
        /// </summary>
        public Parameters.ExpectedValueSet[] ExpectedValues = new Parameters.ExpectedValueSet[0];

        /// <summary>
        /// Gets the expected value pairs relevant to the currently selected reference source
        /// </summary>
        private ExpectedValuePair[] _currentExpectedValueSet
        {
            get
            {
                // None has no slot, so there is nothing to monitor. For other sources, for example
                // PresetReference in slot 2, a null slot also yields null through the ?. operator.
                if (ReferenceSource == ReferenceSource.None)
                    return null;
                return ExpectedValues[(int)ReferenceSource-1]?.ExpectedValues;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the reference source can be selected.
        /// </summary>
        public bool AllowReferenceSourceSelection
        {
            get { return _allowReferenceSourceSelection; }

            set
            {
                if (value == _allowReferenceSourceSelection) return;
                _allowReferenceSourceSelection = value;
                // Enabling clears the reason text. Disabling leaves it for the caller to set, as
                // DetermineCurrentReferenceSource and UpdateForSlotChange do right after.
                if (_allowReferenceSourceSelection)
                    ReferenceSelectionDisabledReason = string.Empty;
                OnPropertyChanged(nameof(AllowReferenceSourceSelection));
            }
        }

        /// <summary>
        /// Gets the reason for the reference source selector being in its current state.
        /// </summary>
        public string ReferenceSelectionDisabledReason
        {
            get { return _referenceSelectionDisabledReason; }

            set
            {
                if (value == _referenceSelectionDisabledReason) return;
                _referenceSelectionDisabledReason = value;
                OnPropertyChanged(nameof(ReferenceSelectionDisabledReason));
            }
        }

        /// <summary>
        /// Handler method for drive mode change.
        /// </summary>
        public override System.Threading.Tasks.Task OnDriveModeChanged()
        {
            // Without a device, only the base handler runs. Otherwise the value sets are rebuilt
            // from the device and the source is derived again from its current values.
            if (Device == null) return base.OnDriveModeChanged();

            // Order matters: the sets must be rebuilt before detection reads them.
            PopulateParameterArrays(Device);
            DetermineCurrentReferenceSource();
            return base.OnDriveModeChanged();
        }

        public ReferenceSourceSelector()
        {
            InitializeComponent();

            // Visibility drives subscription. Becoming visible runs detection again and
            // subscribes; becoming hidden unsubscribes and stops monitoring.
            IsVisibleChanged += ReferenceSourceSelector_IsVisibleChanged;
        }

        /// <summary>
        /// Turns monitoring on or off for every parameter in the given pairs, passing this control
        /// as the first argument to SetMonitoring. A null array or a null parameter is skipped, so
        /// callers can pass _currentExpectedValueSet even when the source is None.
        /// </summary>
        public void MonitorParametersOnLoop(ExpectedValuePair[] currentExpectedValueSet, bool monitoringOn)
        {
            if (currentExpectedValueSet != null)
                foreach (var expectedValue in currentExpectedValueSet)
                {
                    expectedValue.Parameter?.SetMonitoring(this, monitoringOn);
                }
        }

        protected override System.Threading.Tasks.Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // Detaching from the old device's slots first keeps slot changes on a device that is
            // no longer shown from reaching UpdateForSlotChange.
            if (oldDevice != null)
            {
                foreach (var slot in oldDevice.Slots)
                {
                    slot.PropertyChanged -= OnSlotPropertyChanged;
                }
            }

            if (newDevice != null)
            {
                // The value-set builders read the Device property, not newDevice, so the sets
                // reflect whatever Device holds at this point.
                PopulateParameterArrays(newDevice);
                foreach (var slot in newDevice.Slots)
                {
                    slot.PropertyChanged += OnSlotPropertyChanged;
                }

                // Filters the choices by family after the sets are built; families other than 1
                // and 3 keep every enum value.
                SetValidEnums(newDevice);
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        private void OnSlotPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the card in a slot matters; other slot property changes are
            // ignored.
            if (e.PropertyName == nameof(ISlot.Device))
                UpdateForSlotChange();
        }

        #region device event handlers

        protected override System.Threading.Tasks.Task OnOnlineStateChanged(object sender, OnlineState state)
        {
            // Detection runs before monitoring is toggled, so the monitored set matches the source
            // just read. Going offline turns monitoring off for that set.
            DetermineCurrentReferenceSource();

            if (Device != null) {
                MonitorParametersOnLoop(_currentExpectedValueSet, state == OnlineState.Online);
            }

            return base.OnOnlineStateChanged(sender, state);
        }
        #endregion

        /// <summary>
        /// Runs when the card in any slot of the current device changes.
        /// </summary>
        private void UpdateForSlotChange()
        {
            if (Device == null) return;

            // With a listed card, selection is disabled and the source is forced. Without one,
            // selection is enabled again, which clears the reason text, but the source is not
            // detected again here.
            AllowReferenceSourceSelection = !HasValidFieldbus(Device);

            if (HasValidFieldbus(Device))
            {
                ReferenceSource = ReferenceSource.MotionControlOverFieldbus;
                ReferenceSelectionDisabledReason = Properties.Resources.ReferenceFieldbusWarning;
            }
        }

        /// <summary>
        /// Setup valid lists of enums.
        /// </summary>
        private void SetValidEnums(IDevice device)
        {
            // Starts from every enum value, None included.
            ValidReferenceSources =
                (ReferenceSource[])Enum.GetValues(typeof(ReferenceSource));

            // Families 1 and 3 drop PrecisionReference, matching GetPrecisionReferenceValues,
            // which builds a set only for family 0.
            switch (device.Classifier.Family.Value)
            {
                case 1: //M701
                case 3: //M703
                    if (ValidReferenceSources.Contains(ReferenceSource.PrecisionReference))
                    {
                        ValidReferenceSources = ValidReferenceSources
                            .Where(type => type != ReferenceSource.PrecisionReference).ToArray();
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles a selection change: it notifies listeners, writes the chosen set's values, then
        /// moves parameter tracking from the removed source to the added one.
        /// </summary>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwarded first so external listeners see the change before parameters are written;
            // it is skipped if nobody has subscribed.
            SelectionChanged?.Invoke(sender, e);
            if (ExpectedValues != null)
            {
                ReferenceSource? newReferenceSource = null;
                ReferenceSource? previousReferenceSource = null;

                // Only the first added item is used. When the current source is None, no values
                // are written, but handlers and monitoring still move below.
                if (e.AddedItems.Count > 0 && e.AddedItems[0] is ReferenceSource newMode)
                {
                    newReferenceSource = newMode;

                    if (ReferenceSource != ReferenceSource.None)
                    {
                        _midParameterUpdate = true;
                        // Writes the new set found at its value minus one, for example
                        // KeypadReference in slot 3. The flag is set only around this call, so
                        // only change notifications raised while it runs are ignored.
                        ExpectedValues[(int)newReferenceSource.Value - 1]?.MakeAllExpectedValue();
                        _midParameterUpdate = false;
                    }
                }
                if (e.RemovedItems.Count > 0 && e.RemovedItems[0] is ReferenceSource previousMode)
                    previousReferenceSource = previousMode;

                // previousReferenceSource stays null when nothing was removed, in which case only
                // the subscribe side runs.
                MonitorConfiguredParameters(previousReferenceSource, newReferenceSource);
            }
        }

        /// <summary>
        /// Moves change tracking between value sets: the previous set loses its handler and
        /// monitoring, and the current one gains both. The unsubscribe side uses the argument,
        /// while the subscribe side reads _currentExpectedValueSet. That set follows the
        /// ReferenceSource property, and referenceSource only gates whether subscription happens.
        /// </summary>
        private void MonitorConfiguredParameters(ReferenceSource? previousReferenceSource, ReferenceSource? referenceSource)
        {
            if (previousReferenceSource != null && previousReferenceSource != ReferenceSource.None)
            {
                // A null slot is replaced by an empty array, so the loop does nothing.
                foreach (ExpectedValuePair expectedValue in ExpectedValues[(int)previousReferenceSource-1]?.ExpectedValues ?? new ExpectedValuePair[0])
                {
                    if (expectedValue.Parameter != null)
                        expectedValue.Parameter.PropertyChanged -= ParameterOnPropertyChanged;
                }

                MonitorParametersOnLoop(ExpectedValues[(int)previousReferenceSource-1]?.ExpectedValues, false);
            }

            if (referenceSource != null && referenceSource != ReferenceSource.None)
            {
                foreach (ExpectedValuePair expectedValue in _currentExpectedValueSet ?? new ExpectedValuePair[0])
                {
                    if (expectedValue.Parameter != null)
                        expectedValue.Parameter.PropertyChanged += ParameterOnPropertyChanged;
                }

                if (Device != null) {
                    // Monitoring starts only when the device is online; otherwise handlers are
                    // attached and monitoring is set off.
                    MonitorParametersOnLoop(_currentExpectedValueSet, Device.OnlineState == OnlineState.Online);
                }
            }
        }

        private void ReferenceSourceSelector_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool isVisible)
            {
                if (isVisible)
                {
                    // If detection leaves the value unchanged, this handler subscribes the current
                    // set itself. If the value changed, no subscription is made here.
                    var previousMode = ReferenceSource;
                    DetermineCurrentReferenceSource();

                    if (ReferenceSource == previousMode)
                        MonitorConfiguredParameters(null, ReferenceSource);
                }
                else
                {
                    // Passing null as the new source only removes the current set's handlers and
                    // monitoring.
                    MonitorConfiguredParameters(ReferenceSource, null);
                }
            }
        }

        /// <summary>
        /// Reacts to changes in the parameters of the subscribed set.
        /// </summary>
        private void ParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(_midParameterUpdate)
                return;

            // Only Value changes raised by a parameter count; other property names are ignored.
            if (sender is IParameter parameter && e.PropertyName == nameof(IParameter.Value))
            {
                // The set is found by Key rather than by index.
                var currentValueSet = GetCurrentValueSet();
                if (currentValueSet != null)
                    foreach (var expectedValue in currentValueSet.ExpectedValues)
                    {
                        if (expectedValue.Parameter != parameter) continue;

                        // A parameter that drifts from its expected value means the device no
                        // longer matches the shown source, so the source is derived again; a
                        // matching value causes no work. The loop stops at the first pair that
                        // holds this parameter.
                        if (!expectedValue.IsExpectedValue())
                            DetermineCurrentReferenceSource();

                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the first set whose Key equals ReferenceSource, or null when none does. This
        /// happens when ReferenceSource is None, because no builder uses that key. Null slots drop
        /// out through the ?. comparison.
        /// </summary>
        private ExpectedValueSet GetCurrentValueSet()
        {
            var sets = ExpectedValues.Where(c => c?.Key == ReferenceSource);
            if (sets.Count() > 0)
                return sets.FirstOrDefault();
            return null;
        }

        private void PopulateParameterArrays(IDevice device)
        {
            // Sized as the number of enum names minus one, leaving out None, so the seven
            // assignments below need at least eight names. Their order must follow the enum's
            // numeric order, because DetermineCurrentReferenceSource turns slot i-1 into source i.
            ExpectedValues = new Parameters.ExpectedValueSet[Enum.GetNames(typeof(ReferenceSource)).Length - 1];

            ExpectedValues[0] = GetAnalogInputCurrentValues();
            ExpectedValues[1] = GetAnalogInputVoltageValues();
            ExpectedValues[2] = GetPresetReferenceValues();
            ExpectedValues[3] = GetKeypadReferenceValues();
            ExpectedValues[4] = GetKeypadRefReferenceValues();
            ExpectedValues[5] = GetPrecisionReferenceValues();
            ExpectedValues[6] = GetMotionControlOverFieldbusValues();
        }

        private void ReferenceSourceSelector_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only the first Loaded event triggers detection.
            if (Initialised)
                return;

            Initialised = true;
            DetermineCurrentReferenceSource();
        }

        /// <summary>
        /// Derives the source from the device; without a device it does nothing and the current
        /// value stays.
        /// </summary>
        private void DetermineCurrentReferenceSource()
        {
            if (Device != null)
            {
                // A listed fieldbus card overrides any parameter match: the source is forced,
                // selection is disabled and the reason is set.
                if (HasValidFieldbus(Device))
                {
                    ReferenceSource = ReferenceSource.MotionControlOverFieldbus;
                    AllowReferenceSourceSelection = false;
                    ReferenceSelectionDisabledReason = Properties.Resources.ReferenceFieldbusWarning;
                    return;
                }

                // Enabling selection also clears the reason text through the property setter.
                AllowReferenceSourceSelection = true;

                // i is the source value for the current slot, one above its index; for example,
                // index 2 maps to source 3.
                int i = 1;
                foreach (var expectedValueSet in ExpectedValues)
                {
                    // The first fully matching set wins. On families 1 and 3 the preset and
                    // fieldbus sets hold the same two pairs, so when they match, slot 2 comes
                    // first and PresetReference is chosen. Fieldbus is reached only through the
                    // card branch above.
                    if (expectedValueSet?.AllAsExpected() == true)
                    {
                        ReferenceSource = (ReferenceSource)i;
                        return;
                    }

                    i++;
                }

                // No set matches, or no set exists, so the source falls back to None.
                ReferenceSource = ReferenceSource.None;
            }
        }

        /// <summary>
        /// Scans every slot without stopping early and returns true when any slot's card has one of
        /// the four listed product values. Empty slots are skipped, and a device with no slots
        /// gives false.
        /// </summary>
        private bool HasValidFieldbus(IDevice device)
        {
            int slotNumber = 0;
            bool deviceFound = false;

            foreach (var slot in device.Slots)
            {
                slotNumber += 1;
                if (slot.Device != null)
                {
                    IDevice slotDevice = slot.Device;
                    // Each product value is resolved through DevicesProducts.GetProduct and
                    // compared with the card's classifier.
                    if (slotDevice.Classifier.Product.Value == DevicesProducts.GetProduct(SlotProductType.FE01) || //MCi200 card
                        slotDevice.Classifier.Product.Value == DevicesProducts.GetProduct(SlotProductType.FI03) || //MCi210 card
                        slotDevice.Classifier.Product.Value == DevicesProducts.GetProduct(SlotProductType.FI02) || //MCi230 card
                        slotDevice.Classifier.Product.Value == DevicesProducts.GetProduct(SlotProductType.MCiCIA402)) //MCi_402_403_Sync_And_Drive ccard
                    {
                        deviceFound = true;

                    }
                }

            }
            return deviceFound;
        }



        #region Value set definitions

        /// <summary>
        /// Builds the current-input set for the device's family, reading parameters from the Device
        /// property. Family-0 drives matched by IsOneOf differ from other family-0 drives only in
        /// the ReferenceSelector value, 1 instead of 0. Families 1 and 3 check three pairs and use
        /// the DestinationA parameter.
        /// </summary>
        private ExpectedValueSet GetAnalogInputCurrentValues()
        {
            switch (Device.Classifier.Family.Value)
            {
                case 0: //m700
                    if (DevicesProducts.IsOneOf(Device.Classifier, DevicesProducts.DigitaxHDDrives))
                    {
                        // The destination literal is parsed with InvariantCulture, so the dot is
                        // read the same way under any machine culture.
                        return new ExpectedValueSet
                        {
                            Key = ReferenceSource.AnalogInputCurrent,
                            ExpectedValues = new[]
                            {
                                new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(1)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Mode"), new PValue(4)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Destination"), new PValue(decimal.Parse("1.036", System.Globalization.CultureInfo.InvariantCulture))),
                                new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("AmcSelect"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                            }
                        };
                    }
                    else
                    {
                        return new ExpectedValueSet
                        {
                            Key = ReferenceSource.AnalogInputCurrent,
                            ExpectedValues = new[]
                            {
                                new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Mode"), new PValue(4)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Destination"), new PValue(decimal.Parse("1.036", System.Globalization.CultureInfo.InvariantCulture))),
                                new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("AmcSelect"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                            }
                        };
                    }
                    
                case 1: //m701
                case 3: //m703
                    return new ExpectedValueSet
                        {
                            Key = ReferenceSource.AnalogInputCurrent,
                            ExpectedValues = new[]
                            {
                                new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Mode"), new PValue(4)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1DestinationA"), new PValue(decimal.Parse("1.036", System.Globalization.CultureInfo.InvariantCulture))),
                            }
                        };
            }

            // Families without a case reach here. Detection skips the resulting null slot, and the
            // monitoring code treats it as no set.
            return null;
        }

        /// <summary>
        /// Same shape as GetAnalogInputCurrentValues. Each branch differs from its current-input
        /// twin only in AnalogueInput1Mode, 6 here and 4 there, which is what lets detection tell
        /// the two sources apart.
        /// </summary>
        private ExpectedValueSet GetAnalogInputVoltageValues()
        {
            switch (Device.Classifier.Family.Value)
            {
                case 0: //m700
                    if (DevicesProducts.IsOneOf(Device.Classifier, DevicesProducts.DigitaxHDDrives))
                    {
                        return new ExpectedValueSet
                        {
                            Key = ReferenceSource.AnalogInputVoltage,
                            ExpectedValues = new[]
                            {
                                new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(1)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Mode"), new PValue(6)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Destination"), new PValue(decimal.Parse("1.036", System.Globalization.CultureInfo.InvariantCulture))),
                                new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("AmcSelect"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                            }
                        };
                    }
                    else
                    {
                        return new ExpectedValueSet
                        {
                            Key = ReferenceSource.AnalogInputVoltage,
                            ExpectedValues = new[]
                            {
                                new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Mode"), new PValue(6)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Destination"), new PValue(decimal.Parse("1.036", System.Globalization.CultureInfo.InvariantCulture))),
                                new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("AmcSelect"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                            }
                        };
                    }
                case 1: //m701
                case 3: //m703
                    return new ExpectedValueSet
                        {
                            Key = ReferenceSource.AnalogInputVoltage,
                            ExpectedValues = new[]
                            {
                                new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(0)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1Mode"), new PValue(6)),
                                new ExpectedValuePair(Device.Parameter("AnalogueInput1DestinationA"), new PValue(decimal.Parse("1.036", System.Globalization.CultureInfo.InvariantCulture))),
                            }
                        };
            }

            return null;
        }

        /// <summary>
        /// Family 0 also requires the three mode pairs at 0. Families 1 and 3 check only
        /// ReferenceSelector and PresetSelector, the same pairs as their fieldbus set.
        /// </summary>
        private ExpectedValueSet GetPresetReferenceValues()
        {
            switch (Device.Classifier.Family.Value)
            {
                case 0: //m700
                    return new ExpectedValueSet
                    {
                        Key = ReferenceSource.PresetReference,
                        ExpectedValues = new[]
                        {
                            new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(3)),
                            new ExpectedValuePair(Device.Parameter("PresetSelector"), new PValue(1)),
                            new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("AmcSelect"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                        }
                    };
                case 1: //m701
                case 3: //m703
                    return new ExpectedValueSet
                    {
                        Key = ReferenceSource.PresetReference,
                        ExpectedValues = new[]
                        {
                            new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(3)),
                            new ExpectedValuePair(Device.Parameter("PresetSelector"), new PValue(1)),
                        }
                    };
            }

            return null;
        }

        /// <summary>
        /// On families 1 and 3 the keypad sources differ only in ReferenceSelector: 6 here and 4
        /// for KeypadRefReference.
        /// </summary>
        private ExpectedValueSet GetKeypadReferenceValues()
        {
            switch (Device.Classifier.Family.Value)
            {
                case 0: //m700
                    return new ExpectedValueSet
                    {
                        Key = ReferenceSource.KeypadReference,
                        ExpectedValues = new[]
                        {
                            new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(6)),
                            new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("AmcSelect"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                        }
                    };
                case 1: //m701
                case 3: //m703
                    return new ExpectedValueSet
                        {
                            Key = ReferenceSource.KeypadReference,
                            ExpectedValues = new[]
                            {
                                new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(6)),
                            }
                        };
            }

            return null;
        }

        /// <summary>
        /// On family 0 this set also expects EnableAuxiliaryKey at 1.
        /// </summary>
        private ExpectedValueSet GetKeypadRefReferenceValues()
        {
            switch (Device.Classifier.Family.Value)
            {
                case 0: //m700
                    return new ExpectedValueSet
                    {
                        Key = ReferenceSource.KeypadRefReference,
                        ExpectedValues = new[]
                        {
                            new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(4)),
                            new ExpectedValuePair(Device.Parameter("EnableAuxiliaryKey"), new PValue(1)),
                            new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("AmcSelect"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                        }
                    };
                case 1: //m701
                case 3: //m703
                    return new ExpectedValueSet
                    {
                        Key = ReferenceSource.KeypadRefReference,
                        ExpectedValues = new[]
                        {
                            new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(4)),
                        }
                    };
            }

            return null;
        }

        /// <summary>
        /// Only family 0 gets a set; other families leave the slot null, in line with SetValidEnums
        /// hiding this source on families 1 and 3.
        /// </summary>
        private ExpectedValueSet GetPrecisionReferenceValues()
        {
            switch (Device.Classifier.Family.Value)
            {
                case 0: //m700
                    return new ExpectedValueSet
                    {
                        Key = ReferenceSource.PrecisionReference,
                        ExpectedValues = new[]
                        {
                            new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(5)),
                            new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("AmcSelect"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                        }
                    };
            }

            return null;
        }

        /// <summary>
        /// On family 0 this set differs from the preset set: it expects
        /// BcEnablePosCtlDuringBrakeRelease at 0 and does not check AmcSelect. On families 1 and 3
        /// it is identical to the preset set.
        /// </summary>
        private ExpectedValueSet GetMotionControlOverFieldbusValues()
        {
            switch (Device.Classifier.Family.Value)
            {
                case 0: //m700
                    return new ExpectedValueSet
                    {
                        Key = ReferenceSource.MotionControlOverFieldbus,
                        ExpectedValues = new[]
                        {
                            new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(3)),
                            new ExpectedValuePair(Device.Parameter("PresetSelector"), new PValue(1)),
                            new ExpectedValuePair(Device.Parameter("BcEnablePosCtlDuringBrakeRelease"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("StdMotionMode"), new PValue(0)),
                            new ExpectedValuePair(Device.Parameter("TorqueModeSelector"), new PValue(0)),
                        }
                    };
                case 1: //m701
                case 3: //m703
                    return new ExpectedValueSet
                        {
                            Key = ReferenceSource.MotionControlOverFieldbus,
                            ExpectedValues = new[]
                            {
                                new ExpectedValuePair(Device.Parameter("ReferenceSelector"), new PValue(3)),
                                new ExpectedValuePair(Device.Parameter("PresetSelector"), new PValue(1)),
                            }
                        };
            }

            return null;
        }
        #endregion

    }
}
