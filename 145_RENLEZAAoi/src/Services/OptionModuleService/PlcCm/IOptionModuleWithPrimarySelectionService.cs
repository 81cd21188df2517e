/*
 * Extends the option module service with selector models that also support choosing a primary
 * module.
 */
namespace RENLEZA.Aoi.Services.OptionModuleService.PlcCm
{
	using System.Collections.Generic;
	using RENLEZA.Aoi.Models.OptionModule;

	public interface IOptionModuleWithPrimarySelectionService : IOptionModuleService
	{
		IEnumerable<IOptionModuleWithPrimarySelectionSelectorModel> OptionModuleWithPrimarySelectorModels { get; }
	}
}
