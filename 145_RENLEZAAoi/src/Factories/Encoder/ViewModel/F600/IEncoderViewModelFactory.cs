/*
 * Declares the F600 factory that turns a plain encoder model into an encoder view model.
 */
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.F600;

namespace RENLEZA.Aoi.Factories.Encoder.ViewModel.F600
{
    public interface IEncoderViewModelFactory
    {
        IEncoderViewModel Build(IEncoderModel model);
    }
}
