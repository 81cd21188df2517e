/*
 * Supplies the parameter models for the multi-leader page and manages the DHCP switch of an
 * Ethernet option module. The module is found on every access by scanning the option module
 * selections for one device identifier. Both the DHCP parameter and the IP configuration models
 * come from that module's slot. When no matching module is selected, the DHCP value reads 0,
 * writes are ignored and the IP model list is empty.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Enums;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories.Repositories;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.MultiLeader;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    /// <summary>
    /// Multi-leader page: node id, sequencing and communication loss come from the drive; the IP
    /// configuration and its DHCP switch come from the SI-Ethernet module fitted for the pumps' network,
    /// and the IP addresses apply only when DHCP is off.
    /// </summary>
    public sealed class MultiLeaderSetupCoordinator : CoordinatorBase, IMultiLeaderSetupCoordinator
    {
        /// <summary>
        /// Device identifier compared with each selector's chosen device to find the Ethernet
        /// module.
        /// </summary>
        private const int SiEthernetAdvancedPlc = 65969;

        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IOptionModuleWithSelectionReasonService _optionModuleService;
        private readonly ISlotParameterRepositoryFactory _slotParameterRepositoryFactory;

        public MultiLeaderSetupCoordinator(IParameterModelFactory parameterModelFactory,
            IOptionModuleWithSelectionReasonService optionModuleService,
            ISlotParameterRepositoryFactory slotParameterRepositoryFactory)
        {
            _parameterModelFactory = parameterModelFactory;
            _optionModuleService = optionModuleService;
            _slotParameterRepositoryFactory = slotParameterRepositoryFactory;
        }

        /// <summary>
        /// Each read calls the factory again; the models are not cached, and the same holds for the
        /// two properties below.
        /// </summary>
        public IEnumerable<IParameterModel> PumpNodeIdModels => _parameterModelFactory.Build<PumpNodeIdField>();

        public IEnumerable<IParameterModel> SequencingModels => _parameterModelFactory.Build<SequencingField>();

        public IEnumerable<IParameterModel> PumpCommunicationLossModels => _parameterModelFactory.Build<CommunicationNetworkLossField>();

        /// <summary>
        /// The DHCP enable parameter of the Ethernet module; 0 when no such module is fitted.
        /// </summary>
        public long IsIpConfigurationViaDhcp
        {
            // With no module the getter returns 0, so IsIpConfigurationApplicable is then true
            // even though IpConfigurationModels is empty.
            get => DhcpEnableParameter?.Value.AsLong ?? 0;
            set
            {
                var parameter = DhcpEnableParameter;
                // Returning early skips both the device write and the notifications when there is
                // no module or the value is already set.
                if (parameter == null || parameter.Value.AsLong == value)
                {
                    return;
                }

                parameter.SetValue(value);
                RaisePropertyChanged(nameof(IsIpConfigurationViaDhcp));
                // The applicability flag is derived from this value, so it is notified along with
                // it.
                RaisePropertyChanged(nameof(IsIpConfigurationApplicable));
            }
        }

        public IEnumerable<IParameterModel> IpConfigurationModels
        {
            get
            {
                var slot = EthernetModuleSlot;
                // With no module an empty sequence is returned instead of null, so callers can
                // always enumerate the result.
                return slot == null ? Enumerable.Empty<IParameterModel>() : _parameterModelFactory.Build<IpConfigurationField>(slot);
            }
        }

        public bool IsIpConfigurationApplicable => IsIpConfigurationViaDhcp == 0;

        /// <summary>
        /// LastOrDefault picks the last matching selection when several selections choose the
        /// module, and ?. gives null when none do.
        /// </summary>
        private FenveZa.Connect.Extensions.IConnectDeviceSlot EthernetModuleSlot =>
            _optionModuleService.OptionModuleWithReasonSelectorModels.LastOrDefault(s => s.SelectedDevice.IsOneOf(SiEthernetAdvancedPlc))?.Slot;

        private IParameter DhcpEnableParameter
        {
            get
            {
                var slot = EthernetModuleSlot;
                return slot == null ? null : _slotParameterRepositoryFactory.DeviceRepository(slot).Parameter(DhcpEnable.DhcpEnable);
            }
        }
    }
}
