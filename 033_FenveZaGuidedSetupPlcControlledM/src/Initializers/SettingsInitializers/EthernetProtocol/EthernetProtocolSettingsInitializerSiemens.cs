/*
 * Overrides the SetParameterValue hook of the general initializer base with a write of a fixed
 * value into the given parameter. It matches the sibling initializer on this base except for the
 * stored number. Dependencies pass straight to the base.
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
  public sealed class EthernetProtocolSettingsInitializerSiemens : EthernetProtocolSettingsInitializerBase
  {
    public EthernetProtocolSettingsInitializerSiemens(IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, IConnectDevice connectDevice, IProductsWrapper productsWrapper, IParameterHelper parameterHelper) : base(
      primaryOptionModuleSelectorService, connectDevice, productsWrapper, parameterHelper)
    {
    }

    protected override Action<IParameter> SetParameterValue
    {
      // Every access creates a new delegate over this instance's method.
      get { return SetParameterValueFunc; }
    }

    private void SetParameterValueFunc(IParameter interfaceParameter)
    {
      // Stores decimal 2 via PValue's explicit conversion from decimal.
      interfaceParameter.SetValue((PValue)2m);
    }
  }
}
