/*
 * Turns one encoder model into an encoder view model through a single Build call.
 */
using FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Encoder;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

namespace FenveZa.GuidedSetup.PumpAndFlow.Factories.Encoder.ViewModel
{
    public interface IEncoderViewModelFactory
    {
        IEncoderViewModel Build(IEncoderModel model);
    }
}
