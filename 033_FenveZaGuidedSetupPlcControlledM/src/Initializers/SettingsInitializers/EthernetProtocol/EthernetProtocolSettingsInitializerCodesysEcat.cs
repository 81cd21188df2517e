/*
 * Overrides the SetParameterValue hook of the Ecat initializer base with a write of a fixed value
 * into whatever parameter it is handed. Its constructor hands every dependency to the base, and
 * the subclass keeps no state of its own.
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
  public sealed class EthernetProtocolSettingsInitializerCodesysEcat : EthernetProtocolSettingsInitializerBaseEcat
  {
    public EthernetProtocolSettingsInitializerCodesysEcat(IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, IConnectDevice connectDevice, IProductsWrapper productsWrapper, IParameterHelper parameterHelper) : base(
      primaryOptionModuleSelectorService, connectDevice, productsWrapper, parameterHelper)
    {
    }

    protected override Action<IParameter> SetParameterValue
    {
      // Each read returns a new delegate bound to this instance, because the method group is
      // converted again on every access.
      get { return SetParameterValueFunc; }
    }

    private void SetParameterValueFunc(IParameter interfaceParameter)
    {
      // Writes decimal 1 through PValue's explicit conversion and ignores the parameter's current
      // value.
      interfaceParameter.SetValue((PValue)1m);
    }
  }
}
