/*
 * Declares a factory that builds an encoder auto-configuration control view model from a given
 * encoder model.
 */
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.ViewModels.Encoder.PlcCm;

namespace RENLEZA.Aoi.Factories.Controls.AutoConfigurationControl.ViewModel
{
    public interface IAutoConfigurationControlViewModelFactory
    {
        IEncoderAutoConfigurationControlViewModel Build(IEncoderModel encoderModel);
    }
}
