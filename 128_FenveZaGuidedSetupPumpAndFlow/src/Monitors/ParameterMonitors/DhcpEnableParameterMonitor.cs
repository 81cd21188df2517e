/*
 * Keeps the DHCP enable parameter of a Multi-Protocol Ethernet option module in step with a stored
 * device setting. At construction it finds the last option-module selector whose selected device
 * matches the MultiProtocolEthernet id. It then reads that slot's DhcpEnable parameter and loads
 * it from the setting, falling back to 0 when nothing is stored. After that, every change to the
 * parameter's Value is written back to the same setting as text. If no module matches or the
 * parameter is absent, nothing is loaded and no handler is attached.
 */
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Monitors.ParameterMonitors;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories.Repositories;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.MultiLeader;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.PumpAndFlow.Monitors.ParameterMonitors
{
    public class DhcpEnableParameterMonitor : IParameterMonitor
    {
        private const int MultiProtocolEthernet = 65969;

        private readonly ISettingsProvider _settingsProvider;

        private readonly IParameter _dhcpEnableParameter;

        /// <summary>
        /// Key under which the DHCP enable state is read and written through the settings provider.
        /// </summary>
        private readonly string _dhcpEnabledSetting = "2D35B561-146C-4CC4-BB26-819B47E6957F";

        public DhcpEnableParameterMonitor(
            IOptionModuleWithSelectionReasonService optionModuleService,
            ISlotParameterRepositoryFactory slotParameterRepositoryFactory,
            ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;

            // LastOrDefault means that when several slots hold a matching device, only the last
            // one in the selector list is tracked; null when none match.
            var dhcpEnableOptionModule =
                optionModuleService.OptionModuleWithReasonSelectorModels.LastOrDefault(s =>
                    s.SelectedDevice.IsOneOf(MultiProtocolEthernet));

            if (dhcpEnableOptionModule != null)
            {
                var repository = slotParameterRepositoryFactory.DeviceRepository(dhcpEnableOptionModule.Slot);

                _dhcpEnableParameter = repository.Parameter<DhcpEnable>(
                    DhcpEnable.DhcpEnable);

                if (_dhcpEnableParameter != null)
                {
                    // The stored value is loaded before the handler is attached, so this initial
                    // write does not trigger a write-back to the setting.
                    _dhcpEnableParameter.SetValue(
                        (PValue)_settingsProvider.ReadDeviceSetting<long>(_dhcpEnabledSetting, 0L));

                    _dhcpEnableParameter.PropertyChanged += DhcpEnableParameterOnPropertyChanged;
                }
            }
        }

        private void DhcpEnableParameterOnPropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // The value is stored as its string form, while the constructor reads the same key
                // back as a long.
                _settingsProvider.WriteDeviceSetting(
                    _dhcpEnabledSetting,
                    _dhcpEnableParameter.Value.ToString());
            }
        }
    }
}
