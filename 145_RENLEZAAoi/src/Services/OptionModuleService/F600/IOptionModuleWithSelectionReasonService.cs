/*
 * Service that exposes option module selector models, each of which carries a reason for its
 * selection.
 */
using RENLEZA.Aoi.Models.OptionModule;
using System.Collections.Generic;

namespace RENLEZA.Aoi.Services.OptionModuleService.F600
{
    public interface IOptionModuleWithSelectionReasonService
    {
        IEnumerable<IOptionModuleSelectorWithReasonModel> OptionModuleWithReasonSelectorModels { get; }
    }
}
