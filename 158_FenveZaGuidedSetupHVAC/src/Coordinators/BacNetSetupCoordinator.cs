/*
 * Coordinates the BACnet step of the HVAC guided setup. It exposes whether that step applies,
 * builds and caches the parameter models the step shows, and keeps a choice of whether user BACnet
 * parameters are set up. Applicability follows the hand-off-auto coordinator's selected auto
 * reference, and changes to that reference are forwarded as changes of BacNetSetupApplicable. The
 * user-setup choice is read from a device setting at construction and written back on each change.
 * Turning the choice off resets the user BACnet parameter models to their defaults.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Fields.Bacnet;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.HVAC.Coordinators
{
	public class BacNetSetupCoordinator : CoordinatorBase, IBacNetSetupCoordinator
	{
		private readonly IHandOffAutoSetupCoordinator _handOffAutoSetupCoordinator;
		private readonly IParameterModelFactory _parameterModelFactory;
		private readonly ISettingsProvider _settingsProvider;
		private IEnumerable<IParameterModel> _bacnetCommunicationsProtocolModels;
		/// <summary>
		/// Holds the user-setup choice: 1 makes the user parameter section applicable, 0 resets
		/// those parameters, and any other value, such as 2, does neither.
		/// </summary>
		private long _bacNetUserParameterSetupRequired;
		private IEnumerable<IParameterModel> _bacNetUserParameterModels;
		private readonly string _bacNetUserParameterSetupSelectionSetting = "E150F807-1FD9-481D-B01A-23A533FB3469";

		public BacNetSetupCoordinator(
			IHandOffAutoSetupCoordinator handOffAutoSetupCoordinator,
			IParameterModelFactory parameterModelFactory,
			ISettingsProvider settingsProvider)
		{
			_handOffAutoSetupCoordinator = handOffAutoSetupCoordinator;
			_parameterModelFactory = parameterModelFactory;
			_settingsProvider = settingsProvider;

			_handOffAutoSetupCoordinator.PropertyChanged += HandOffAutoSetupCoordinatorOnPropertyChanged;

			// The stored value defaults to 0 when the device has none, so the user section starts
			// hidden. No reset runs here, because the field is assigned directly and the change
			// callback is not invoked.
			_bacNetUserParameterSetupRequired = _settingsProvider.ReadDeviceSetting(_bacNetUserParameterSetupSelectionSetting, 0L);
		}

		private void HandOffAutoSetupCoordinatorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only a change of the selected auto reference affects BacNetSetupApplicable, so other
			// property names are ignored.
			if (Equals(e.PropertyName, nameof(IHandOffAutoSetupCoordinator.SelectedAutoReference)))
			{
				RaisePropertyChanged(nameof(BacNetSetupApplicable));
			}
		}

		public bool BacNetSetupApplicable => _handOffAutoSetupCoordinator.SelectedAutoReference == AutoModeReferenceType.BACnet;

		public IEnumerable<IParameterModel> BacNetCommunicationsProtocolModels
		{
			get
			{
				var bacnetCommunicationsProtocolModels = _bacnetCommunicationsProtocolModels;
				if (bacnetCommunicationsProtocolModels != null)
				{
					return bacnetCommunicationsProtocolModels;
				}

				// The list is built once and cached. The overrides below change these models, so
				// they are applied a single time and later reads return the same changed list.
				var parameterModels = _parameterModelFactory.Build<CommunicationsProtocolField>().ToList();
				var commsLostAction = parameterModels.GetParameter(CommunicationsProtocolField.CommsLostAction);
				// The parameter is shown as an enum whose values 0, 1 and 2 map to the three
				// resource captions below. The null-conditional calls skip this when the factory
				// returned no such parameter.
				commsLostAction?.OverrideType(ParameterType.Enum);
				commsLostAction?.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
				{
					new NullableKeyValuePair<long, string>(
						0L,
						Resources.BacNetSetup_CommsLostAction_0_Mnemonic),
					new NullableKeyValuePair<long, string>(
						1L,
						Resources.BacNetSetupCoordinator_CommsLostAction_1_Mnemonic),
					new NullableKeyValuePair<long, string>(
						2L,
						Resources.BacNetSetupCoordinator_CommsLostAction_2_Mnemonic)
				});
				var commsLostActionSpeed = parameterModels.GetParameter(CommunicationsProtocolField.PresetReference8);
				if (commsLostActionSpeed != null)
				{
					commsLostActionSpeed.Caption = Resources.BacNetSetup_CommunicationsProtocolModels_CommunicationsLostSpeedParam_Caption;
				}
				return _bacnetCommunicationsProtocolModels = parameterModels;
			}
		}

		public long BacNetUserParameterSetupRequired
		{
			get =>_bacNetUserParameterSetupRequired;
			set => SetProperty(ref _bacNetUserParameterSetupRequired, value, nameof(BacNetUserParameterSetupRequired), BacNetUserParameterSetupRequiredOnChanged);
		}

		private void BacNetUserParameterSetupRequiredOnChanged()
		{
			// The new choice is stored as text before any reset. For example, setting 0 stores "0"
			// and then returns every user BACnet model to its default.
			_settingsProvider.WriteDeviceSetting(_bacNetUserParameterSetupSelectionSetting, BacNetUserParameterSetupRequired.ToString());
			if (BacNetUserParameterSetupRequired == 0)
			{
				// reset parameters to default to user selection, these are no longer applicable
				foreach (var parameter in BacNetUserParameterModels)
				{
					parameter.ToDefault();
				}
			}
			RaisePropertyChanged(nameof(BacNetUserParameterSetupApplicable));
		}

		public bool BacNetUserParameterSetupApplicable => BacNetUserParameterSetupRequired == 1L;
		public IEnumerable<IParameterModel> BacNetUserParameterModels
		{
			get
			{
				return _bacNetUserParameterModels ?? (_bacNetUserParameterModels = _parameterModelFactory.Build<UserBacNetParameterField>().ToList());
			}
		}
	}
}
