/*
 * Builds an encoder model for one drive port, taking its default name and its parameter lookup
 * function from the encoder setup helper for that same port, while every model shares the one
 * encoder model functions instance.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories.Encoder.Model
{
    using FenveZa.GuidedSetup.Shared.Constants;
    using FenveZa.GuidedSetup.Shared.Factories.Encoder.Model;
    using FenveZa.GuidedSetup.Shared.Functions.EncoderSlot;
    using FenveZa.GuidedSetup.Shared.Helpers;
    using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

    /// <summary>
    /// Builds the encoder model of a drive port, named and looking up its parameters as that port does.
    /// </summary>
    public sealed class EncoderWithAmcModelFactory : IEncoderWithAmcModelFactory
    {
        private readonly IEncoderSetupHelper _encoderSetupHelper;
        private readonly IEncoderModelFunctions _encoderModelFunctions;

        public EncoderWithAmcModelFactory(IEncoderSetupHelper encoderSetupHelper, IEncoderModelFunctions encoderModelFunctions)
        {
            _encoderSetupHelper = encoderSetupHelper;
            _encoderModelFunctions = encoderModelFunctions;
        }

        /// <summary>
        /// Both helper calls get the same port value, so the name and the parameter lookup always
        /// match the port stored in the model.
        /// </summary>
        public IEncoderWithAmcModel Build(EncoderDrivePortOrder encoderDrivePortOrder)
            => new EncoderWithAmcModel(
                encoderDrivePortOrder,
                _encoderSetupHelper.DefaultEncoderName(encoderDrivePortOrder),
                _encoderSetupHelper.ParameterFinderFunction(encoderDrivePortOrder),
                _encoderModelFunctions);
    }
}
