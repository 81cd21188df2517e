/*
 * Protocol settings step that writes the decimal value 1 to the protocol mode select parameter
 * when applied. Applicability, lookup, failure handling and Remove all come from the base class.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
using RENLEZA.Aoi.StaticWrappers;

namespace RENLEZA.Aoi.SettingsInitializers.EthernetProtocol.PlcCm
{
    public sealed class EthernetProtocolSettingsInitializerRockwell : EthernetProtocolSettingsInitializerBase
    {
        public EthernetProtocolSettingsInitializerRockwell(IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, IConnectDevice connectDevice, IProductsWrapper productsWrapper, IParameterHelper parameterHelper) : base(primaryOptionModuleSelectorService, connectDevice, productsWrapper, parameterHelper)
        {
        }

        protected override System.Action<FenveZa.Parameters.IParameter> SetParameterValue => SetParameterValueFunc;

        private void SetParameterValueFunc(FenveZa.Parameters.IParameter interfaceParameter)
        {
            // Runs only after the base class has found the parameter, so interfaceParameter is not
            // null here.
            interfaceParameter.SetValue(1M);
        }
    }
}
