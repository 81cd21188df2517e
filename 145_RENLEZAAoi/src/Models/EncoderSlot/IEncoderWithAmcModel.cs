/*
 * Adds a settable set of advanced AMC setup parameter models to an encoder model.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RENLEZA.Aoi.Models.EncoderSlot
{
    public interface IEncoderWithAmcModel : IEncoderModel, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> AdvancedAmcSetupModels { get; set; }
    }
}
