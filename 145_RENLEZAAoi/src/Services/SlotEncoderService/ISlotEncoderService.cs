/*
 * Exposes the encoder models and gives direct access to the slot 0 port 1 model. An event signals
 * changes to an encoder's configuration parameters.
 */
namespace RENLEZA.Aoi.Services.SlotEncoderService
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using RENLEZA.Aoi.Events;
	using RENLEZA.Aoi.Models.EncoderSlot;

	public interface ISlotEncoderService : INotifyPropertyChanged
	{
		IEncoderModel EncoderModelSlot0Port1 { get; }

		IEnumerable<IEncoderModel> EncoderModels { get; }

		event EventHandler<EncoderModelParameterChangedEventArgs> EncoderConfigurationChanged;
	}
}
