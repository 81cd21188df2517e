/*
 * Settings initializer that, when applied, asks the primary option-module selector service to add
 * a module and select it as the primary option module, then reports success. IsApplicable is fixed
 * to true. The service call returns nothing that is checked, so Apply always reports success.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Initializers;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.AutomaticEthernetModuleSelection
{
    public sealed class AutomaticEthernetModuleSelectorSettingsInitializer
        : Shared.Initializers.SettingsInitializers.ISettingsInitializer
    {
        private readonly IPrimaryOptionModuleSelectorService _optionModuleSelectorService;

        public AutomaticEthernetModuleSelectorSettingsInitializer(IPrimaryOptionModuleSelectorService optionModuleSelectorService)
        {
            this._optionModuleSelectorService = optionModuleSelectorService;
        }

        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            _optionModuleSelectorService.AddModuleAndSelectAsPrimaryOptionModule();
            return InitializerResponse.Succeeded();
        }
    }
}
