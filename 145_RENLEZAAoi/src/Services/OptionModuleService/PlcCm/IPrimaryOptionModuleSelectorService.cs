/*
 * Adds a module and selects it as the primary one. Exposes the current primary selector model and
 * raises an event when that primary selection changes.
 */
namespace RENLEZA.Aoi.Services.OptionModuleService.PlcCm
{
	using System;
	using RENLEZA.Aoi.Events;
	using RENLEZA.Aoi.Models.OptionModule;

	public interface IPrimaryOptionModuleSelectorService
	{
		void AddModuleAndSelectAsPrimaryOptionModule();

		IOptionModuleSelectorModel SelectedPrimaryOptionModule { get; }

		event EventHandler<SelectedPrimaryOptionModuleChangedEventArgs> SelectedPrimaryOptionModuleChanged;
	}
}
