/*
 * Finds the last option module whose selected device matches SiEthernetAdvancedPlc and loads that
 * slot's DHCP enable parameter from a stored device setting. It then writes the setting back each
 * time the parameter's value changes. When there is no such module, or the module has no such
 * parameter, the monitor does nothing.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Services.OptionModuleService.WithReason;
using System.ComponentModel;
using System.Linq;
using RENLEZA.Aoi.Factories.Repositories;
using RENLEZA.Aoi.Repositories.SlotParameterRepository;

namespace RENLEZA.Aoi.Monitors.ParameterMonitors.DhcpEnable.F600
{
    public class DhcpEnableParameterMonitor : IParameterMonitor
    {
        private const int SiEthernetAdvancedPlc = 65969;

        private readonly ISettingsProvider _settingsProvider;
        private readonly IParameter _dhcpEnableParameter;
        /// <summary>
        /// Key of the device setting that holds the DHCP enable value.
        /// </summary>
        private readonly string _dhcpEnabledSetting = "2D35B561-146C-4CC4-BB26-819B47E6957F";

        public DhcpEnableParameterMonitor(IOptionModuleWithSelectionReasonService optionModuleService, ISlotParameterRepositoryFactory slotParameterRepositoryFactory, ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;

            var selectorModel = optionModuleService.OptionModuleWithReasonSelectorModels.LastOrDefault(s => s.SelectedDevice.IsOneOf(SiEthernetAdvancedPlc));
            // With no matching module, _dhcpEnableParameter stays null and no handler is attached.
            if (selectorModel == null)
            {
                return;
            }
            ISlotParameterRepository repository = slotParameterRepositoryFactory.DeviceRepository(selectorModel.Slot);
            _dhcpEnableParameter = repository.Parameter(RENLEZA.Aoi.Fields.F600.MultiLeader.DhcpEnable.DhcpEnable);
            if (_dhcpEnableParameter != null)
            {
                // The stored value is applied before the handler is attached, so loading it does
                // not write the same value straight back.
                _dhcpEnableParameter.SetValue(_settingsProvider.ReadDeviceSetting<long>(_dhcpEnabledSetting));
                _dhcpEnableParameter.PropertyChanged += DhcpEnableParameterOnPropertyChanged;
            }
        }

        private void DhcpEnableParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // The value is saved in its string form, and the constructor reads it back as a
                // long.
                _settingsProvider.WriteDeviceSetting(_dhcpEnabledSetting, _dhcpEnableParameter.Value.ToString());
            }

        }
    }
}
