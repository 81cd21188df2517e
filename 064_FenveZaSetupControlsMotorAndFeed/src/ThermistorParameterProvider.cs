/*
 * Manages a drive's thermistor parameters on top of the nameplate-tracked base. RefreshParameters
 * clears the tracked parameters, chooses an interface model and writes the chosen type back
 * through its ref argument. It then fetches the type, fault-detection and threshold parameters and
 * subscribes to value changes on the first two. A change to the type value re-fetches the
 * thresholds and raises ThermistorTypeChanged; a change to fault detection raises
 * FaultDetectionChanged. The two default-setting methods write preset trip and reset thresholds
 * for a device type, through a check that leaves parameters alone while a nameplate is loading or
 * when a cancelled nameplate holds them.
 */
using FenveZa.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using PValue = FenveZa.Parameters.Values.PValue;
using IParameter = FenveZa.Parameters.IParameter;
using ITrackedParameter = FenveZa.Setup.Parameters.ITrackedParameter;
using FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    public class ThermistorParameterProvider : Setup.Controls.MotorAndFeedback.EncoderNameplateTrackedParameterProviderBase
    {
        #region fields
        /// <summary>
        /// Stays null without a device; RefreshParameters returns before reading it in that case.
        /// </summary>
        private readonly ThermistorConfigurationModel _configModel;
        private ThermistorInterfaceModel _interfaceModel;
        private ITrackedParameter _faultDetectionParameter;
        private ITrackedParameter _thermistorTypeParameter;
        private ITrackedParameter _tripThresholdParameter;
        private ITrackedParameter _resetThresholdParameter;
        #endregion

        #region properties

        /// <summary>
        /// Null when the provider was built without a device.
        /// </summary>
        public IEnumerable<ThermistorInterfaceType> AvailableInterfaceTypes
        {
            get { return _configModel?.AvailableInterfaceTypes; }
        }
        public ITrackedParameter FaultDetectionParameter
        {
            get 
            { 
                return _faultDetectionParameter; 
            }
            set 
            { 
                SetField(ref _faultDetectionParameter, value);
            }
        }
        public ITrackedParameter ThermistorTypeParameter
        {
            get
            {
                return _thermistorTypeParameter;
            }
            set
            {
                SetField(ref _thermistorTypeParameter, value);
            }
        }
        public ITrackedParameter TripThresholdParameter
        {
            get
            {
                return _tripThresholdParameter;
            }
            set
            {
                SetField(ref _tripThresholdParameter, value);
            }
        }
        public ITrackedParameter ResetThresholdParameter
        {
            get
            {
                return _resetThresholdParameter;
            }
            set
            {
                SetField(ref _resetThresholdParameter, value);
            }
        }
        #endregion

        /// <summary>
        /// Raised only from value changes of the type and fault-detection parameters, with the
        /// changed parameter as sender.
        /// </summary>
        internal event EventHandler FaultDetectionChanged;
        internal event EventHandler ThermistorTypeChanged;

        public ThermistorParameterProvider(IDevice device) : base(device)
        {
            if (Device != null)
            {
                _configModel = new ThermistorConfigurationModel(Device);
            }
        }

        public void RefreshParameters(ref ThermistorInterfaceType thermistorType)
        {
            // Clearing first detaches the handlers from the previous parameters, so repeated
            // refreshes do not stack subscriptions.
            ClearParameters();

            if (Device == null) return;
            
            // A None type selects the default interface for the current drive mode; any other type
            // selects the interface for that type.
            _interfaceModel = ((thermistorType == (int)ThermistorInterfaceType.None))
                ? _configModel.SelectDefaultInterface((FenveZa.Common.Devices.DriveModes)(int)Device.Mode.Value)
                : _configModel.SelectInterfaceFromType(thermistorType);

            if (_interfaceModel != null)
            {
                // The ref argument is updated to the type actually chosen, so a caller that passed
                // None learns the default. If no interface is found, the argument is unchanged and
                // all four parameters stay null.
                thermistorType = _interfaceModel.Type;
                ThermistorTypeParameter = GetTrackedParameter(_interfaceModel.ThermistorType);
                if (ThermistorTypeParameter?.BaseParameter != null)
                {
                    ThermistorTypeParameter.BaseParameter.PropertyChanged += OnThermistorTypePropertyChanged;
                }

                FaultDetectionParameter = GetTrackedParameter(_interfaceModel.FaultDetection);
                if (FaultDetectionParameter?.BaseParameter != null)
                {
                    FaultDetectionParameter.BaseParameter.PropertyChanged += OnFaultDetectionPropertyChanged;
                }

                SetThresholdParameters();
            }
        }

        /// <summary>
        /// Runs only once _interfaceModel is set. It runs again on every change to the thermistor
        /// type value, reassigning both threshold properties.
        /// </summary>
        private void SetThresholdParameters()
        {
            TripThresholdParameter = GetTrackedParameter(_interfaceModel.TripThreshold);
            ResetThresholdParameter = GetTrackedParameter(_interfaceModel.ResetThreshold);
        }

        public override void ClearParameters()
        {
            // The handlers are removed while the properties still hold the old parameters; nulling
            // them first would leave the subscriptions attached with no way to remove them.
            base.ClearParameters();

            if (ThermistorTypeParameter?.BaseParameter != null)
            {
                ThermistorTypeParameter.BaseParameter.PropertyChanged -= OnThermistorTypePropertyChanged;
            }

            if (FaultDetectionParameter?.BaseParameter != null)
            {
                FaultDetectionParameter.BaseParameter.PropertyChanged -= OnFaultDetectionPropertyChanged;
            }

            ThermistorTypeParameter = null;
            FaultDetectionParameter = null;
            TripThresholdParameter = null;
            ResetThresholdParameter = null;
        }

        private void OnThermistorTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the parameter's value counts; other property notifications are
            // ignored.
            if (e.PropertyName == "Value")
            {
                SetThresholdParameters();
                ThermistorTypeChanged?.Invoke(sender, e);
            }
        }

        private void OnFaultDetectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                FaultDetectionChanged?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Maps a device type to a preset pair, for example KTY84 to a 1298 trip and a 1162 reset.
        /// Types not listed leave both values null, so nothing is written. Both threshold
        /// properties must be set, since their base parameters are read directly.
        /// </summary>
        internal void SetDefaultValues(ThermistorDeviceType thermType)
        {
            PValue? tripThreshold = null;
            PValue? resetThreshold = null;

            switch (thermType)
            {
                case ThermistorDeviceType.DIN44082:
                case ThermistorDeviceType.Ma0p8:
                    tripThreshold = 3330m;
                    resetThreshold = 1800m;
                    break;
                case ThermistorDeviceType.KTY84:
                case ThermistorDeviceType.Encoder:
                    tripThreshold = 1298m;
                    resetThreshold = 1162m;
                    break;
                case ThermistorDeviceType.PT1000:
                    tripThreshold = 1555m;
                    resetThreshold = 1480m;
                    break;
                case ThermistorDeviceType.EncoderTemp:
                    tripThreshold = 145m;
                    resetThreshold = 125m;
                    break;
            }

            NameplateCheckSetDefault(TripThresholdParameter.BaseParameter, tripThreshold);
            NameplateCheckSetDefault(ResetThresholdParameter.BaseParameter, resetThreshold);
        }

        /// <summary>
        /// Works like SetDefaultValues over the analog device types, for example PT100 gives a 155
        /// trip and a 148 reset. Unlisted types write nothing.
        /// </summary>
        internal void SetDefaultAnalogValues(AnalogThermistorDeviceType thermType)
        {
            PValue? tripThreshold = null;
            PValue? resetThreshold = null;

            switch (thermType)
            {
                case AnalogThermistorDeviceType.DIN44082:
                case AnalogThermistorDeviceType.Ma2p0:
                    tripThreshold = 3330m;
                    resetThreshold = 1800m;
                    break;
                case AnalogThermistorDeviceType.KTY84:
                    tripThreshold = 1298m;
                    resetThreshold = 1162m;
                    break;
                case AnalogThermistorDeviceType.PT100:
                    tripThreshold = 155m;
                    resetThreshold = 148m;
                    break;
                case AnalogThermistorDeviceType.PT1000:
                    tripThreshold = 1555m;
                    resetThreshold = 1480m;
                    break;
                case AnalogThermistorDeviceType.PT2000:
                    tripThreshold = 3109m;
                    resetThreshold = 2959m;
                    break;
            }

            NameplateCheckSetDefault(TripThresholdParameter.BaseParameter, tripThreshold);
            NameplateCheckSetDefault(ResetThresholdParameter.BaseParameter, resetThreshold);
        }

        /// <summary>
        /// Does nothing when either argument is null. It reads the manager through WorkspaceDrive,
        /// so it needs a workspace drive. For example, when a nameplate holds the parameter and the
        /// state is Cancelled, the value is kept; with any state other than Busy or Cancelled it is
        /// overwritten.
        /// </summary>
        internal void NameplateCheckSetDefault(IParameter parameter, PValue? value)
        {
            if (parameter == null || value == null)
            {
                return;
            }

            // if the nameplate is being loaded
            // don't modify parameters
            if (WorkspaceDrive.NameplateManager.State == Nameplate.NameplateState.Busy)
            {
                return;
            }

            // if the nameplate exists, holds this parameter and is ignored
            // don't modify parameters
            if (WorkspaceDrive.NameplateManager.Nameplate != null &&
                WorkspaceDrive.NameplateManager.NameplateContainsParameter(parameter) &&
                WorkspaceDrive.NameplateManager.State == Nameplate.NameplateState.Cancelled)
                return;

            // set the parameter to the value
            parameter.Value = value.Value;
        }
    }
}
