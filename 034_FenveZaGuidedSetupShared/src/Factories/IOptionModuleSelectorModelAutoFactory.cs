/*
 * Factory contract creating option module selector models, either plain or the variant that
 * carries a reason.
 */
using FenveZa.GuidedSetup.Shared.Models.OptionModule;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    public interface IOptionModuleSelectorModelAutoFactory
    {
        OptionModuleSelectorModel Create();

        OptionModuleWithReasonSelectorModel CreateWithReason();
    }
}
