/*
 * Exposes the device-type parameter through a cached ParameterProxy and lists the encoder types it
 * offers. Supported types are the EncoderType values whose descriptions match the parameter's
 * mnemonic names. PermittedTypes narrows that set: assigning it also pushes the chosen types'
 * descriptions into the proxy's PermittedMnemonics, so the parameter offers only those.
 */
using FenveZa.Common.Extensions;
using FenveZa.FeedbackSetup.Models;
using FenveZa.FeedbackSetup.Parameters;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public class EncoderTypeConfigurationViewModel : EncoderConfigurationViewModelBase<EncoderTypeConfigurationModel>
    {
        /// <summary>
        /// Created on first read of DeviceTypeParameter and reused after that. The
        /// PermittedMnemonics set on it therefore persist between reads.
        /// </summary>
        private ParameterProxy _deviceTypeParameterProxy;
        private IEnumerable<EncoderType> _permittedTypes;
        private bool _checkForUnknownEncoderTypes = false;

        /// <summary>
        /// Null when the model has no device-type parameter; otherwise the same proxy instance each
        /// time.
        /// </summary>
        public IParameter DeviceTypeParameter => Model.DeviceTypeParameter is null ?
            null :
            _deviceTypeParameterProxy ?? (_deviceTypeParameterProxy = new ParameterProxy(Model.DeviceTypeParameter));
        public string SelectedEncoderTypeName => Model?.SelectedEncoderTypeName;
        public bool DeviceAxisTypeIsUserSelectable => Model?.LinearFeedbackParameter != null;

        public int? EncoderTypeIndex
        {
            get { return Model?.EncoderTypeIndex; }
            set
            {
                if (Model != null)
                    Model.EncoderTypeIndex = value;
            }
        }

        public IEnumerable<EncoderType> PermittedTypes
        {
            // Until something is assigned, and again after null is assigned, this falls back to
            // the full SupportedTypes list.
            get { return _permittedTypes ?? SupportedTypes; }
            set
            {
                _permittedTypes = value;
                // The cast holds because DeviceTypeParameter only ever returns null or the
                // ParameterProxy. Each type is converted to its description text, which is the
                // mnemonic form the parameter uses.
                if (DeviceTypeParameter != null)
                    ((ParameterProxy)DeviceTypeParameter).PermittedMnemonics = value?.Select(type => type.GetDescription());
            }

        }

        public IEnumerable<EncoderType> SupportedTypes
        {
            get
            {
                List<EncoderType> supportedTypes;
                // Without a device-type parameter the only candidate name is the current type's
                // description. The result then holds just the types sharing that description.
                IEnumerable<string> parameterMnemonics = Model.DeviceTypeParameter != null ?
                    Model.DeviceTypeParameter.MnemonicCaptionList.Select(type => type.Name) :
                    new string[] { Model.EncoderType.GetDescription() };

                // Keeps enum declaration order and matches purely by text. If the parameter lists
                // mnemonics "A" and "B" and only one enum value's description is "A", the result
                // is that one value.
                supportedTypes = System.Enum.GetValues(typeof(EncoderType)).Cast<EncoderType>().Where(type =>
                    parameterMnemonics.Contains(type.GetDescription())).ToList();

                if (_checkForUnknownEncoderTypes)
                {
                    string[] unwantedEncoderTypes = { "Drive P1", "Reserved", "Discovery" };
                    parameterMnemonics.Except(unwantedEncoderTypes).Except(supportedTypes.Select(type => type.GetDescription())).ToList();
                }

                return supportedTypes;
            }
        }

        public EncoderTypeConfigurationViewModel(EncoderTypeConfigurationModel model) : base(model)
        {
        }
    }
}
