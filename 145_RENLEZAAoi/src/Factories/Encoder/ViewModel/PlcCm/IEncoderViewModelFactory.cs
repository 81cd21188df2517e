/*
 * Declares the PlcCm encoder view model factory; unlike the F600 one, it takes an encoder-with-AMC
 * model.
 */
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.PlcCm;

namespace RENLEZA.Aoi.Factories.Encoder.ViewModel.PlcCm
{
    public interface IEncoderViewModelFactory
    {
        IEncoderViewModel Build(IEncoderWithAmcModel model);
    }
}
