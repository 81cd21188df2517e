/*
 * Declares a factory that builds an encoder-with-AMC model for a given drive port order.
 */
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Models.EncoderSlot;

namespace RENLEZA.Aoi.Factories.Encoder.Model
{
    public interface IEncoderWithAmcModelFactory
    {
        IEncoderWithAmcModel Build(EncoderDrivePortOrder encoderDrivePortOrder);
    }
}
