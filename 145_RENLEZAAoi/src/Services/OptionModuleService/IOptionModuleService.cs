/*
 * Exposes option module selector models and an event for changes to a selected device. The PlcCm
 * and WithReason interfaces extend it with richer selector lists.
 */
namespace RENLEZA.Aoi.Services.OptionModuleService
{
	using System;
	using System.Collections.Generic;
	using RENLEZA.Aoi.Events;
	using RENLEZA.Aoi.Models.OptionModule;

	public interface IOptionModuleService
	{
		IEnumerable<IOptionModuleSelectorModel> OptionModuleSelectorModels { get; }

		event EventHandler<OptionModuleSelectedDeviceChangedEventArgs> OptionModuleSelectedDeviceChanged;
	}
}
