/*
 * Watches a device's feedback-initialised parameter and raises events so that listeners reload or
 * clear a nameplate file when its bits change. The constructor captures the parameter once through
 * GetParameters. StartMonitoring caches its current value and subscribes to changes, but only when
 * the nameplate-loaded parameter exists. Each change is compared bit by bit against that cache: a
 * 1→0 change raises ClearNameplateFile and a 0→1 change raises RequeryNameplateFile, and then the
 * cache is updated. StopMonitoring resets the cache and unsubscribes.
 */
using System;
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using PValueStatus = FenveZa.Parameters.Values.ValueStatus;
using FenveZa.Setup.Monitoring;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    public sealed class EncoderNameplateMonitor : DeviceMonitorBase
    {
        private IParameter _feedbackInitialisedParameter;
        /// <summary>
        /// Last accepted value of the feedback-initialised parameter, used as the baseline for edge
        /// detection; it is reset to Unknown on stop.
        /// </summary>
        private PValue _cachedFeedbackInitialisedValue;

        #region Properties

        /// <summary>
        /// Support means the device is an IDeviceParameterAccessor that exposes parameter 11,100;
        /// otherwise it is false.
        /// </summary>
        public bool IsElectronicNameplateSupported => GetNameplateLoadedParameter() is not null;

        #endregion

        #region Events

        /// <summary>
        /// Both events carry the interface position whose bit changed.
        /// </summary>
        public event EventHandler<NameplateEventArgs> RequeryNameplateFile;
        public event EventHandler<NameplateEventArgs> ClearNameplateFile;

        #endregion

        public EncoderNameplateMonitor(IDevice device) : base(device)
        {
            GetParameters();
        }

        #region Public Methods

        public bool IsNameplateLoaded()
        {
            // if no eparams are supported then always return false
            IParameter nameplateLoaded = GetNameplateLoadedParameter();

            // When the parameter is absent this returns false rather than throwing; otherwise its
            // boolean value decides.
            return nameplateLoaded is not null && nameplateLoaded.GetValue().AsBool;
        }

        public override void StartMonitoring()
        {
            if (IsElectronicNameplateSupported)
            {
                if (_feedbackInitialisedParameter is not null)
                {
                    // The value is cached before subscribing, so the first change event compares
                    // against the current state.
                    _cachedFeedbackInitialisedValue = _feedbackInitialisedParameter.GetValue();
                    _feedbackInitialisedParameter.PropertyChanged += OnFeedbackInitialisedPropertyChanged;
                    _feedbackInitialisedParameter.SetMonitoring(this, true);
                }

                // Only a supported device reaches Running; an unsupported one stays Ready with no
                // subscription.
                State = MonitorState.Running;
            }
            else
            {
                State = MonitorState.Ready;
            }
        }

        public override void StopMonitoring()
        {
            // reset cache of Feedback Initialised parameter
            _cachedFeedbackInitialisedValue = PValue.Unknown;

            if (_feedbackInitialisedParameter is not null)
            {
                // This undoes the subscription and monitoring flag set in StartMonitoring.
                _feedbackInitialisedParameter.PropertyChanged -= OnFeedbackInitialisedPropertyChanged;
                _feedbackInitialisedParameter.SetMonitoring(this, false);
            }

            State = MonitorState.Ready;
        }

        #endregion


        private void OnFeedbackInitialisedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes are ignored while the device is not online or when a property other than
            // Value changed.
            if (Device?.OnlineState is not OnlineState.Online || e.PropertyName is not "Value")
            {
                return;
            }

            if (sender is not IParameter feedbackInitialisedParameter)
            {
                return;
            }

            // Error readings leave the cache untouched, so the next good value is still compared
            // with the last good one.
            if (feedbackInitialisedParameter.Value.Status is PValueStatus.Error)
            {
                return;
            }

            feedbackInitialisedParameter.ModifiedByUser = true;

            // check is updated for each interface
            for (byte positionInterface = 0; positionInterface < 1; positionInterface++)
            {
                // If bit goes from 1 (true) to 0 (false) - delete the corresponding nameplate file
                if (IsBitClear(feedbackInitialisedParameter.Value, positionInterface)
                    && IsBitSet(_cachedFeedbackInitialisedValue, positionInterface))
                {
                    // Example: cached value 1 and new value 0 give bit 0 set before and clear now,
                    // so ClearNameplateFile(0) is raised.
                    RaiseClearFile(positionInterface);
                }
                // If bit goes from 0 (false) to 1 (true) - re-load the corresponding nameplate file
                else if (IsBitSet(feedbackInitialisedParameter.Value, positionInterface)
                         && IsBitClear(_cachedFeedbackInitialisedValue, positionInterface))
                {
                    RaiseRequeryFile(positionInterface);
                }
            }

            // The cache is updated only after the comparisons, so each edge is reported once.
            _cachedFeedbackInitialisedValue = feedbackInitialisedParameter.Value;
        }


        private static bool IsBitClear(PValue value, int bitPosition)
        {
            // Example: with bitPosition 0 the mask is 1, and an AsInt of 2 gives 2 & 1 = 0, so the
            // bit is clear.
            return (value.AsInt & (1 << bitPosition)) == 0;
        }

        private static bool IsBitSet(PValue value, int bitPosition)
        {
            return (value.AsInt & (1 << bitPosition)) != 0;
        }

        private void RaiseRequeryFile(byte positionInterface)
        {
            RequeryNameplateFile?.Invoke(this, new NameplateEventArgs(positionInterface));
        }

        private void RaiseClearFile(byte positionInterface)
        {
            ClearNameplateFile?.Invoke(this, new NameplateEventArgs(positionInterface));
        }

        private IParameter GetNameplateLoadedParameter()
        {
            // check is the nameplate is loaded
            return (Device as IDeviceParameterAccessor)?.Parameter(11, 100);
        }
        
        /// <summary>
        /// This is called from the constructor; StartMonitoring and StopMonitoring skip the
        /// parameter when it is null.
        /// </summary>
        protected override void GetParameters()
        {
            // keep a reference to Feedback Initialised parameter
            _feedbackInitialisedParameter = (Device as IDeviceParameterAccessor)!.Parameter(3, 76);
        }
    }
}
