/*
 * Extends the option module service with selector models that carry a selection reason for each
 * module.
 */
namespace RENLEZA.Aoi.Services.OptionModuleService.WithReason
{
	using System.Collections.Generic;
	using RENLEZA.Aoi.Models.OptionModule;

	public interface IOptionModuleWithSelectionReasonService : IOptionModuleService
	{
		IEnumerable<IOptionModuleSelectorWithReasonModel> OptionModuleWithReasonSelectorModels { get; }
	}
}
