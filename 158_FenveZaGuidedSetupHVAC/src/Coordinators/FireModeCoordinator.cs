/*
 * Coordinates the fire mode step: a yes/no choice stored as a device setting, lazily built fire
 * mode parameter models, and analogue input IO models. The choice is read in the constructor and
 * its change handler runs at once. With a stored 0, the fire mode reference is reset to default
 * and every IO selection is cleared during construction. The IO model cache is dropped whenever
 * the option module service reports a new selected device, so the next read rebuilds it.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.HVAC.Fields.FireMode;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.HVAC.Coordinators
{
	public class FireModeCoordinator : CoordinatorBase, IFireModeCoordinator
	{
		private readonly ISettingsProvider _settingsProvider;
		private readonly IParameterModelFactory _parameterModelFactory;
		private readonly IIoParameterModelFactory _ioParameterModelFactory;
		private long _fireModeRequired;
		private IEnumerable<IParameterModel> _fireModeModels;
		private IEnumerable<IIoParameterModel> _fireModeIoModels;
		private readonly string _fireModeRequiredSelectionSetting = "5A8F65F8-BED9-4B6E-8877-302D540DD80D";

		public FireModeCoordinator(
			ISettingsProvider settingsProvider,
			IParameterModelFactory parameterModelFactory,
			IIoParameterModelFactory ioParameterModelFactory,
			IOptionModuleService optionModuleService)
		{
			_settingsProvider = settingsProvider;
			_parameterModelFactory = parameterModelFactory;
			_ioParameterModelFactory = ioParameterModelFactory;

			// Only the IO models are invalidated; the plain fire mode parameter models stay cached
			// across device changes.
			optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) => _fireModeIoModels = null;

			_fireModeRequired = _settingsProvider.ReadDeviceSetting(_fireModeRequiredSelectionSetting, 0L);
			// The handler is called directly because assigning the field bypasses SetProperty. It
			// also writes the value just read back to the setting.
			FireModeRequiredOnChanged();
		}

		public long FireModeRequired
		{
			get => _fireModeRequired;
			set => SetProperty(ref _fireModeRequired, value, nameof(FireModeRequired), FireModeRequiredOnChanged);
		}

		public IEnumerable<IParameterModel> FireModeModels => _fireModeModels ?? (_fireModeModels = _parameterModelFactory.Build<FireModeField>().ToList());
		public IEnumerable<IIoParameterModel> FireModeIoModels => _fireModeIoModels ?? (_fireModeIoModels = _ioParameterModelFactory.Build<FireModeIoField>(IoDirection.Input, IoType.Analogue).ToList());

		/// <summary>
		/// True only for 1; a value such as 2 neither shows the setup nor triggers the reset.
		/// </summary>
		public bool FireModeSetupApplicable => FireModeRequired == 1L;
		private void FireModeRequiredOnChanged()
		{
			_settingsProvider.WriteDeviceSetting(_fireModeRequiredSelectionSetting, FireModeRequired.ToString());
			if (FireModeRequired == 0)
			{
				// reset parameters to default to user selection, these are no longer applicable
				var fireModeReferenceParameter = FireModeModels.GetParameter(FireModeField.FireModeReference);
				fireModeReferenceParameter?.ToDefault();

				// reset io selections
				foreach (var iO in FireModeIoModels)
				{
					iO.ResetSelectedItem();
				}
				// Raised after clearing, because the IO models are changed in place and the list
				// reference stays the same.
				RaisePropertyChanged(nameof(FireModeIoModels));
			}
			RaisePropertyChanged(nameof(FireModeSetupApplicable));
		}
	}
}
