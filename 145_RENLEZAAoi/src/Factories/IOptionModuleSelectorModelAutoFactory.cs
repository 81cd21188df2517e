using RENLEZA.Aoi.Models.OptionModule;

namespace RENLEZA.Aoi.Factories
{
    /// <summary>
    /// Each method builds its own concrete return type, and the method name plays no part.
    /// </summary>
    public interface IOptionModuleSelectorModelAutoFactory
    {
        OptionModuleSelectorModel Create();

        OptionModuleWithPrimarySelectionSelectorModel CreateWithPrimarySelector();

        OptionModuleWithReasonSelectorModel CreateWithReason();
    }
}
