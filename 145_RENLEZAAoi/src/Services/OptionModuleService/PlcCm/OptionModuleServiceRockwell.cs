/*
 * Supplies the PLC communication module id for the Rockwell variant to the shared PLC
 * option-module base class. Its three constructor dependencies are passed straight through to that
 * base.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Factories;

namespace RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

public sealed class OptionModuleServiceRockwell : PlcOptionModuleServiceBase
{
    private const int RockwellPlcModuleId = 65969;

    protected override int PlcCommunicationModuleId => RockwellPlcModuleId;
    public OptionModuleServiceRockwell(IConnectDevice connectDevice,
        IOptionModuleSelectorModelAutoFactory selectorModelFactory,
        IPrimaryOptionModuleValidityService optionModuleValidityService)
        : base(connectDevice, selectorModelFactory, optionModuleValidityService)
    {
    }
}
