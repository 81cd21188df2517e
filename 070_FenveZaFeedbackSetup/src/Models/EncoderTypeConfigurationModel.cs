using System;
using System.Linq;
using System.Text;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Common.Extensions;
using System.Xml.Serialization;
using FenveZa.Parameters.Values;
using FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Refresh;
using FenveZa.FeedbackSetup.ViewModels;
using System.ComponentModel;
using FenveZa.FeedbackSetup.Strings;

namespace FenveZa.FeedbackSetup.Models
{
    /// <summary>
    /// Model to store the encoder type configuration or the active/selected configuration
    /// </summary>
    public class EncoderTypeConfigurationModel : EncoderConfigurationModelBase
    {
        /// <summary>
        /// Interfaces without a device type parameter always report this value, the enum default.
        /// </summary>
        private const EncoderType EncoderTypeForFixedInterfaces = default;
        private const bool EncoderAxisIsLinearForFixedInterfaces = false;

        /// <summary>
        /// Device type parameter
        /// </summary>
        private IParameter _deviceTypeParameter;

        /// <summary>
        /// Is the device type parameter user selectable?
        /// </summary>
        private bool DeviceTypeIsUserSelectable => DeviceTypeParameter != null;

        /// <summary>
        /// Is the linear selection user selectable
        /// </summary>
        private bool DeviceAxisTypeIsUserSelectable => LinearFeedbackParameter != null;

        /// <summary>
        /// Device type parameter (null if invalid or not visible)
        /// </summary>
        public IParameter DeviceTypeParameter
        {
            get
            {
                // A hidden parameter is treated as absent, so every null check on this property
                // also covers invisibility.
                if (!_deviceTypeParameter?.Visible ?? false)
                {
                    return null;
                }
                return _deviceTypeParameter;
            }

            private set => _deviceTypeParameter = value;
        }

        /// <summary>
        /// Feedback type parameter ~"rotary or linear" (null if invalid or not visible)
        /// </summary>
        public IParameter LinearFeedbackParameter { get; private set; }

        /// <summary>
        /// Encoder type
        /// </summary>
        public override EncoderType EncoderType
        {
            get
            {
                // Fixed interfaces expose no device type parameter, so the fixed default type is
                // reported for them.
                if (!DeviceTypeIsUserSelectable)
                {
                    //simple fixed-type interface
                    return EncoderTypeForFixedInterfaces;
                }
                else
                {
                    //configured via Device Type

                    //no driver parameter; either value is invalid or encoder type is none
                    if (DeviceTypeParameter?.Value.StatusOk != true)
                    {
                        return EncoderType.None;
                    }

                    //map mnemonic string - device types are not index-aligned with their wider SM-Applications representation
                    return GetEncoderType(DeviceTypeParameter.MnemonicCaption);
                }
            }
        }

        /// <summary>
        /// Index of the encoder type (or null if not based on a mnemonic)
        /// </summary>
        public int? EncoderTypeIndex
        {
            get => DeviceTypeParameter?.Value.AsInt;
            // A null value restores the parameter default; the cast selects the int constructor of
            // PValue.
            set => DeviceTypeParameter?.SetValue(
                value != null ? new PValue((int)value) : //call PValue int overload explicitly
                DeviceTypeParameter.Default);
        }

        /// <summary>
        /// Checks whether the passed <see cref="EncoderType"/> is one of the options of the <see cref="DeviceTypeParameter"/>.
        /// </summary>
        /// <param name="type">The encoder type to check</param>
        /// <returns>True if the type is an available option, otherwise false</returns>
        public bool IsValidEncoderType(EncoderType type)
        {
            // Undefined enum values are rejected up front, because GetDescription and ToString
            // would not match any mnemonic for them.
            if (System.Enum.IsDefined(typeof(EncoderType), type))
            {
                // A mnemonic matches on either the description or the enum name, the same rule
                // GetEncoderType uses.
                return DeviceTypeParameter?.MnemonicCaptionList.Any(mnemonic =>
                        mnemonic.Name == type.GetDescription() ||
                        mnemonic.Name == type.ToString()) ==
                    true;
            }
            return false;
        }

        /// <summary>
        /// False if the linear selection parameter is not available
        /// </summary>
        public override bool IsLinear
        {
            get
            {
                return LinearFeedbackParameter?.Value.AsBool == true;
            }

            set
            {
                // Throws when the axis selection parameter is absent; callers must check first.
                LinearFeedbackParameter.Value = value;
            }
        }

        /// <summary>
        /// Selected encoder text characters
        /// </summary>
        public string SelectedEncoderTypeName
        {
            // Only reached for the device type caption when the parameter exists and is visible.
            get => !DeviceTypeIsUserSelectable
                ? EncoderTypeForFixedInterfaces.GetDescription()
                : DeviceTypeParameter.MnemonicCaption;
        }

        public EncoderTypeConfigurationModel(int slotNumber, int slotInterfaceNumber, bool isSiEncoder)
            : base(slotNumber, slotInterfaceNumber, isSiEncoder) => PropertyChanged += PropertyChangedHandler;

        protected override void UpdateParametersFromParameterSource()
        {
            // Clears first, so repeated parameter source changes do not pile up stale parameters.
            Parameters.Clear();

            //added when - getting for the first time, making sure validity rules are applied
            DeviceTypeParameter = AddParameterFromDefinition<DeviceTypeParameterDefinition>();

            LinearFeedbackParameter = AddParameterFromDefinition<LinearFeedbackParameterDefinition>();

            //force combo box values to enforce validity rules re: linear/rotary
            UpdateParameterValidStatesForCurrentConfiguration();

            if (DeviceTypeIsUserSelectable)
            {
                DeviceTypeParameter.PropertyChanged += ParameterPropertyChangedHandler;
            }

            if (DeviceAxisTypeIsUserSelectable)
            {
                LinearFeedbackParameter.PropertyChanged += ParameterPropertyChangedHandler;
            }
        }

        /// <summary>
        /// Turns raw parameter value changes into model property notifications so bindings refresh.
        /// </summary>
        private void ParameterPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                if (sender == DeviceTypeParameter)
                {
                    RaisePropertyChanged(nameof(EncoderType));
                }

                if (sender == LinearFeedbackParameter)
                {
                    RaisePropertyChanged(nameof(IsLinear));
                }
            }
        }

        /// <summary>
        /// SelectedEncoderTypeName has no setter, so its notification is raised whenever
        /// EncoderType changes.
        /// </summary>
        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EncoderType))
            {
                RaisePropertyChanged(nameof(SelectedEncoderTypeName));
            }
        }

        public string GenerateDefaultModelName(PositionInterfaceViewModel viewModel)
        {
            if (EncoderType == EncoderType.None)
            {
                return SR.NoneSelection;
            }

            // Example: a type named Absolute gives the Custom text, then "Absolute encoder"; the
            // view model argument is not used.
            return SR.Custom + " " + SelectedEncoderTypeName + " encoder";
        }

        /// <summary>
        /// Returns NONE when no enum value matches by name or description.
        /// </summary>
        private static EncoderType GetEncoderType(string value)
        {
            foreach (EncoderType type in System.Enum.GetValues(typeof(EncoderType)))
            {
                if (type.ToString() == value || type.GetDescription() == value)
                {
                    return type;
                }
            }
            return EncoderType.None;
        }
    }
}
