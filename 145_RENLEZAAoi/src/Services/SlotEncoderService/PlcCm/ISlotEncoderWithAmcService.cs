/*
 * Parallels the slot encoder service with Amc-capable encoder models and the same event argument
 * type. It does not inherit ISlotEncoderService, so implementing one does not implement the other.
 */
namespace RENLEZA.Aoi.Services.SlotEncoderService.PlcCm
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using RENLEZA.Aoi.Events;
	using RENLEZA.Aoi.Models.EncoderSlot;

	public interface ISlotEncoderWithAmcService : INotifyPropertyChanged
	{
		IEncoderWithAmcModel EncoderModelSlot0Port1 { get; }

		IEnumerable<IEncoderWithAmcModel> EncoderModels { get; }

		event EventHandler<EncoderModelParameterChangedEventArgs> EncoderConfigurationChanged;
	}
}
