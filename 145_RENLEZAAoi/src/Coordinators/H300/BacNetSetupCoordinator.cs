/*
 * Coordinates BACnet setup, which applies only while the hand-off-auto coordinator's selected auto
 * reference is BACnet; changes to that reference are relayed through its PropertyChanged event.
 * Communications protocol models are built once. In them the comms-lost action becomes a
 * three-entry enum and the preset reference 8 field gets a new caption. A separate Yes/No choice
 * for user BACnet parameters is read from and written to a device setting. Setting that choice to
 * 0 resets every user parameter model to its default before the applicability notification is
 * raised.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Coordinators.HandOffAuto.H300;
using RENLEZA.Aoi.Enums.H300;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.H300.Bacnet;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Coordinators.H300
{
    public class BacNetSetupCoordinator : CoordinatorBase, IBacNetSetupCoordinator
    {
        private readonly IHandOffAutoSetupCoordinator _handOffAutoSetupCoordinator = null;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider = null;
        /// <summary>
        /// Cached protocol models, built on the first read of BacNetCommunicationsProtocolModels.
        /// </summary>
        private IEnumerable<IParameterModel> _bacnetCommunicationsProtocolModels;

        private long _bacNetUserParameterSetupRequired;
        private IEnumerable<IParameterModel> _bacNetUserParameterModels;

        public BacNetSetupCoordinator(IHandOffAutoSetupCoordinator handOffAutoSetupCoordinator,
            IParameterModelFactory parameterModelFactory,
            ISettingsProvider settingsProvider)
        {
            _handOffAutoSetupCoordinator = handOffAutoSetupCoordinator;
            _parameterModelFactory = parameterModelFactory;
            _settingsProvider = settingsProvider;

            _handOffAutoSetupCoordinator.PropertyChanged += HandOffAutoSetupCoordinatorOnPropertyChanged;
            // Field initializers run before the constructor body, so the setting key declared
            // below is already set here. A missing setting yields 0.
            _bacNetUserParameterSetupRequired = _settingsProvider.ReadDeviceSetting(_bacNetUserParameterSetupSelectionSetting, 0L);
        }

        private readonly string _bacNetUserParameterSetupSelectionSetting = "E150F807-1FD9-481D-B01A-23A533FB3469";

        private void HandOffAutoSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedAutoReference affects BacNetSetupApplicable, so other property names
            // are ignored.
            if (Equals(e.PropertyName, "SelectedAutoReference"))
            {
                RaisePropertyChanged(nameof(BacNetSetupApplicable));
            }
        }

        public bool BacNetSetupApplicable => _handOffAutoSetupCoordinator.SelectedAutoReference == AutoModeReferenceType.BACnet;

        public IEnumerable<IParameterModel> BacNetCommunicationsProtocolModels
        {
            get
            {
                var comms = _bacnetCommunicationsProtocolModels;
                if (comms != null)
                {
                    return comms;
                }

                // Built once and cached. Each override below is skipped when the factory did not
                // produce that field.
                var bacnetModels = _parameterModelFactory.Build<CommunicationsProtocolField>().ToList();

                var commsLostActionParameter = bacnetModels.GetParameter(CommunicationsProtocolField.CommsLostAction);
                if (commsLostActionParameter != null)
                {
                    commsLostActionParameter.OverrideType(ParameterType.Enum);
                    // The caption list holds exactly the values 0, 1 and 2, each captioned from
                    // resources.
                    commsLostActionParameter.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
                    {
                        new NullableKeyValuePair<long, string>(0, Resources.BacNetSetup_CommsLostAction_0_Mnemonic),
                        new NullableKeyValuePair<long, string>(1, Resources.BacNetSetupCoordinator_CommsLostAction_1_Mnemonic),
                        new NullableKeyValuePair<long, string>(2, Resources.BacNetSetupCoordinator_CommsLostAction_2_Mnemonic)
                    });
                }

                var communicationsLostSpeedParameter = bacnetModels.GetParameter(CommunicationsProtocolField.PresetReference8);
                if (communicationsLostSpeedParameter != null)
                {
                    communicationsLostSpeedParameter.Caption = Resources.BacNetSetup_CommunicationsProtocolModels_CommunicationsLostSpeedParam_Caption;
                }

                return _bacnetCommunicationsProtocolModels = bacnetModels;
            }
        }

        public long BacNetUserParameterSetupRequired
        {
            get => _bacNetUserParameterSetupRequired;
            set => SetProperty(ref _bacNetUserParameterSetupRequired, value, BacNetUserParameterSetupRequiredOnChanged);
        }

        private void BacNetUserParameterSetupRequiredOnChanged()
        {
            // The value is persisted as its decimal string on every change, before any reset
            // happens.
            _settingsProvider.WriteDeviceSetting(_bacNetUserParameterSetupSelectionSetting, BacNetUserParameterSetupRequired.ToString());

            // Only 0 triggers the reset; 1 or any other value leaves the user parameters
            // unchanged. Reading BacNetUserParameterModels here builds the models if they do not
            // exist yet.
            if (BacNetUserParameterSetupRequired == 0)
            {
                foreach (var parameterModel in BacNetUserParameterModels)
                {
                    // This implementation makes the assumption of using make default to reset values to the starting point
                    parameterModel.ToDefault();
                }
            }

            RaisePropertyChanged(nameof(BacNetUserParameterSetupApplicable));
        }

        public bool BacNetUserParameterSetupApplicable => (BacNetUserParameterSetupRequired == 1);

        /// <summary>
        /// Built on first read and cached as a list, so resets made in
        /// BacNetUserParameterSetupRequiredOnChanged act on the same instances that later reads
        /// return.
        /// </summary>
        public IEnumerable<IParameterModel> BacNetUserParameterModels => _bacNetUserParameterModels ??
                                                                         (_bacNetUserParameterModels = _parameterModelFactory.Build<UserBacNetParameterField>().ToList());
    }
}
