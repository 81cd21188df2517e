/*
 * Supplies the PLC communication module id for the Siemens variant to the shared PLC option-module
 * base class. Its three constructor dependencies are passed straight through to that base.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Factories;

namespace RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

public sealed class OptionModuleServiceSiemens : PlcOptionModuleServiceBase
{
    private const int SiemensPlcModuleId = 65970;

    protected override int PlcCommunicationModuleId => SiemensPlcModuleId;
    public OptionModuleServiceSiemens(IConnectDevice connectDevice,
        IOptionModuleSelectorModelAutoFactory selectorModelFactory,
        IPrimaryOptionModuleValidityService optionModuleValidityService)
        : base(connectDevice, selectorModelFactory, optionModuleValidityService)
    {
    }
}
