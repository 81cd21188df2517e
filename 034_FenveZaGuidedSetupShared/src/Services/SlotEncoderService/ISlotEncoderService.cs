/*
 * Exposes the encoder models, with slot 0 port 1 given its own property. It also exposes a
 * configuration change event whose arguments match the parameter-changed event of IEncoderModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

namespace FenveZa.GuidedSetup.Shared.Services.SlotEncoderService
{
    public interface ISlotEncoderService : INotifyPropertyChanged
    {
        IEncoderModel EncoderModelSlot0Port1 { get; }

        IEnumerable<IEncoderModel> EncoderModels { get; }

        event EventHandler<EncoderModelParameterChangedEventArgs> EncoderConfigurationChanged;
    }
}
