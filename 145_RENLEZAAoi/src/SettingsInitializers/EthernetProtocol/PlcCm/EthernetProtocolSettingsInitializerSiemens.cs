/*
 * Protocol settings step that writes the decimal value 2 to the protocol mode select parameter
 * when applied. Applicability, lookup, failure handling and Remove are inherited unchanged.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
using RENLEZA.Aoi.StaticWrappers;

namespace RENLEZA.Aoi.SettingsInitializers.EthernetProtocol.PlcCm
{
    public sealed class EthernetProtocolSettingsInitializerSiemens : EthernetProtocolSettingsInitializerBase
    {
        public EthernetProtocolSettingsInitializerSiemens(IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, IConnectDevice connectDevice, IProductsWrapper productsWrapper, IParameterHelper parameterHelper) : base(primaryOptionModuleSelectorService, connectDevice, productsWrapper, parameterHelper)
        {
        }

        protected override System.Action<FenveZa.Parameters.IParameter> SetParameterValue => SetParameterValueFunc;

        private void SetParameterValueFunc(FenveZa.Parameters.IParameter interfaceParameter)
        {
            // Called only once the base class has found the parameter, so no null check is needed.
            interfaceParameter.SetValue(2M);
        }
    }
}
