/*
 * Presents the thermistor settings of whichever interface the model has selected: fault detection,
 * type and the two thresholds. It also turns the raw fault-detection value into a readable
 * description. Changes flow in from the model's property events, and from the thermistor type
 * parameter of the interface selected when the object is built. Those events are re-raised as
 * change notifications for the properties that depend on them. Every property copes with a null
 * model or no selected interface, and then returns null, empty or false.
 */
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.MotorSetup.ThermistorConfiguration.Assets;
using FenveZa.MotorSetup.ThermistorConfiguration.Models;
using FenveZa.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Common.Devices;

namespace FenveZa.MotorSetup.ViewModels
{
    public class ThermistorConfigurationViewModel : BindableBase
    {
        public IParameter FaultDetection => Model?.SelectedInterface?.FaultDetection;
        public IParameter Type => Model?.SelectedInterface?.ThermistorType;
        public IParameter TripThreshold => Model?.SelectedInterface?.TripThreshold;
        public IParameter ResetThreshold => Model?.SelectedInterface?.ResetThreshold;

        /// <summary>
        /// The raw fault-detection codes differ by interface. P1 and Digital both use 0 to 2 but
        /// swap the meaning of 1 and 2, while Analog uses 6 to 8. None has no codes.
        /// </summary>
        private readonly Dictionary<ThermistorInterfaceType, Dictionary<int, string>> _faultDetectionStrings = new Dictionary<ThermistorInterfaceType, Dictionary<int, string>>()
        {
            {
                ThermistorInterfaceType.None, new Dictionary<int, string>()
            },
            {
                ThermistorInterfaceType.P1, new Dictionary<int, string>()
                {
                    {0, ThermistorStrings.ThermistorOperationModeNone},
                    {1, ThermistorStrings.ThermistorOperationModeTemperature},
                    {2, ThermistorStrings.ThermistorOperationModeTemperatureShort}
                }
            },
            {
                ThermistorInterfaceType.Analog, new Dictionary<int, string>()
                {
                    {6, ThermistorStrings.ThermistorOperationModeNone},
                    {8, ThermistorStrings.ThermistorOperationModeTemperature},
                    {7, ThermistorStrings.ThermistorOperationModeTemperatureShort}
                }
            },
            {
                ThermistorInterfaceType.Digital, new Dictionary<int, string>()
                {
                    {0, ThermistorStrings.ThermistorOperationModeNone},
                    {2, ThermistorStrings.ThermistorOperationModeTemperature},
                    {1, ThermistorStrings.ThermistorOperationModeTemperatureShort}
                }
            }
        };

        public ThermistorConfigurationViewModel(IThermistorConfigurationModel model)
        {
            Model = model;

            if(Model != null)
            {
                // Only the interface selected at this moment gets its thermistor type handler
                // attached. Later selections arrive through ModelPropertyChanged instead.
                Model.PropertyChanged += ModelPropertyChanged;

                if (Model.SelectedInterface != null)
                {
                    Model.SelectedInterface.ThermistorType.PropertyChanged += ThermistorType_PropertyChanged;
                }
            }
        }

        private void ThermistorType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of thermistor type is reported as a change of both thresholds, so bindings
            // re-read them.
            if (e.PropertyName == nameof(IParameter.Value))
            {
                RaisePropertyChanged(nameof(ResetThreshold));
                RaisePropertyChanged(nameof(TripThreshold));
            }
        }

        public IEnumerable<IThermistorInterfaceModel> Interfaces => Model?.Interfaces;

        private IThermistorConfigurationModel Model { get; }

        public IThermistorInterfaceModel SelectedInterface
        {
            get => Model?.SelectedInterface;
            // Writes are dropped when there is no model, and the getter then keeps returning null.
            set
            {
                if(Model != null)
                {
                    Model.SelectedInterface = value;
                }
            }
        }

        public string OperationModeInformation
        {
            // With no interface selected, the type falls back to the enum default before the
            // dictionary lookup. The indexer needs the type to be one of the four keys. A missing
            // fault-detection value becomes int.MinValue, which no table holds, so the text is
            // empty. For example, Analog with value 7 gives the temperature-and-short description.
            get => _faultDetectionStrings[(SelectedInterface?.Type).GetValueOrDefault()]
                .TryGetValue(SelectedInterface?.FaultDetection?.Value.AsInt ?? int.MinValue, out string value)
                    ? value
                    : string.Empty;
        }

        public bool IsValid
        {
            get
            {
                // FaultDetection is not checked, so the result is true once the type and both
                // thresholds exist, even if fault detection is null.
                bool responseIsValid = true;

                if (Type == null)
                {
                    responseIsValid = false;
                }

                if (TripThreshold == null)
                {
                    responseIsValid = false;
                }

                if (ResetThreshold == null)
                {
                    responseIsValid = false;
                }

                return responseIsValid;
            }
        }

        public bool ThresholdConfigurationIsExpanded
        {
            // Pure UI state that lives only in this view model; no model value backs it.
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The explicit comparison with true makes any null along the chain read as false.
        /// </summary>
        public bool IsConfigurable => Model?.SelectedInterface?.FaultDetection?.Visible == true;

        #region Private methods
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IThermistorConfigurationModel.SelectedInterface))
            {
                // Selecting another interface replaces every parameter object, so all dependent
                // properties are raised together.
                NotifyAllParametersChanged();
            }
            else if (e.PropertyName == nameof(IThermistorConfigurationModel.Interfaces))
            {
                RaisePropertyChanged(nameof(Interfaces));
            }
            else if (e.PropertyName == nameof(IThermistorConfigurationModel.FaultDetectionValue))
            {
                // Only the description is refreshed here; the FaultDetection parameter object
                // itself is unchanged.
                RaisePropertyChanged(nameof(OperationModeInformation));
            }
        }

        private void NotifyAllParametersChanged()
        {
            // OperationModeInformation and IsValid are not raised here. Bindings to them refresh
            // only through their own triggers or a later re-read.
            RaisePropertyChanged(nameof(SelectedInterface));
            RaisePropertyChanged(nameof(FaultDetection));
            RaisePropertyChanged(nameof(Type));
            RaisePropertyChanged(nameof(ResetThreshold));
            RaisePropertyChanged(nameof(TripThreshold));
            RaisePropertyChanged(nameof(IsConfigurable));
        }
        #endregion
    }
}
