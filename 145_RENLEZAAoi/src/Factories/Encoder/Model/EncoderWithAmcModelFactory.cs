/*
 * Builds an encoder-with-AMC model for one drive port: the setup helper supplies that port's
 * default name and parameter finder, and the shared model functions are handed on to the model.
 */
namespace RENLEZA.Aoi.Factories.Encoder.Model
{
    using Constants;
    using Functions.EncoderSlot;
    using Helpers;
    using Models.EncoderSlot;

    /// <summary>
    /// Factory to build an implementation of <see cref="IEncoderWithAmcModel"/> from a given <see cref="EncoderDrivePortOrder"/>.
    /// </summary>
    public class EncoderWithAmcModelFactory : IEncoderWithAmcModelFactory
    {
        private readonly IEncoderSetupHelper _encoderSetupHelper;
        private readonly IEncoderModelFunctions _encoderModelFunctions;

        public EncoderWithAmcModelFactory(IEncoderSetupHelper encoderSetupHelper, IEncoderModelFunctions encoderModelFunctions)
        {
            _encoderSetupHelper = encoderSetupHelper;
            _encoderModelFunctions = encoderModelFunctions;
        }

        public IEncoderWithAmcModel Build(EncoderDrivePortOrder encoderDrivePortOrder)
        {
            // The name and the finder both come from the same port order, so the model's name and
            // its parameter lookups refer to one port.
            var encoderName = _encoderSetupHelper.DefaultEncoderName(encoderDrivePortOrder);
            var parameterFinder = _encoderSetupHelper.ParameterFinderFunction(encoderDrivePortOrder);
            return new EncoderWithAmcModel(encoderDrivePortOrder, encoderName, parameterFinder, _encoderModelFunctions);
        }
    }
}
