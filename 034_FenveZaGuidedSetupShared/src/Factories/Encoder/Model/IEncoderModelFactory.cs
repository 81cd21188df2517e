using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

namespace FenveZa.GuidedSetup.Shared.Factories.Encoder.Model
{
    /// <summary>
    /// An interface for a factory to configure an instance of <see cref="EncoderModel"/>
    /// </summary>
    public interface IEncoderModelFactory
    {
        /// <summary>
        /// Builds an instance of <see cref="EncoderModel"/>
        /// </summary>
        /// <param name="encoderDrivePortOrder">The encoder drive port order.</param>
        /// <returns>An instance of <see cref="EncoderModel"/>.</returns>
        IEncoderModel Build(EncoderDrivePortOrder encoderDrivePortOrder);
    }
}
