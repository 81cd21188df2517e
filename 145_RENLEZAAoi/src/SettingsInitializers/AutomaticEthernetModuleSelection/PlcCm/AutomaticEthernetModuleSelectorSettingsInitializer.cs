/*
 * A settings step that is always applicable; applying it has the option module selector service
 * add a module and make it the primary option module, then reports success without checking any
 * outcome.
 */
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

namespace RENLEZA.Aoi.SettingsInitializers.AutomaticEthernetModuleSelection.PlcCm
{
    public sealed class AutomaticEthernetModuleSelectorSettingsInitializer : ISettingsInitializer
    {
        private readonly IPrimaryOptionModuleSelectorService _optionModuleSelectorService;

        public AutomaticEthernetModuleSelectorSettingsInitializer(IPrimaryOptionModuleSelectorService optionModuleSelectorService)
        {
            _optionModuleSelectorService = optionModuleSelectorService;
        }

        public bool IsApplicable => true;

        public ISettingsInitializerResponse Apply()
        {
            _optionModuleSelectorService.AddModuleAndSelectAsPrimaryOptionModule();
            return SettingsInitializerResponse.Succeeded();
        }
    }
}
