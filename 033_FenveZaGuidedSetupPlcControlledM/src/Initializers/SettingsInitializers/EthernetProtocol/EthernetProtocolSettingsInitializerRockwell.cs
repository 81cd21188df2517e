/*
 * Overrides the SetParameterValue hook of the general initializer base with a write of a fixed
 * value into the parameter it receives. The constructor forwards all four services unchanged, and
 * no state is held here.
 */
using System;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.EthernetProtocol
{
  public sealed class EthernetProtocolSettingsInitializerRockwell : EthernetProtocolSettingsInitializerBase
  {
    public EthernetProtocolSettingsInitializerRockwell(IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, IConnectDevice connectDevice, IProductsWrapper productsWrapper, IParameterHelper parameterHelper) : base(
      primaryOptionModuleSelectorService, connectDevice, productsWrapper, parameterHelper)
    {
    }

    protected override Action<IParameter> SetParameterValue
    {
      // Converting the method group here yields a fresh delegate, bound to this instance, on every
      // read.
      get { return SetParameterValueFunc; }
    }

    private void SetParameterValueFunc(IParameter interfaceParameter)
    {
      // Stores decimal 1, converted to PValue, no matter what the parameter held before.
      interfaceParameter.SetValue((PValue)1m);
    }
  }
}
