/*
 * Exposes option-module selector models that also carry a selection reason.
 */
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.Models.OptionModule;

namespace FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason
{
    public interface IOptionModuleWithSelectionReasonService
    {
        IEnumerable<IOptionModuleSelectorWithReasonModel> OptionModuleWithReasonSelectorModels { get; }
    }
}
