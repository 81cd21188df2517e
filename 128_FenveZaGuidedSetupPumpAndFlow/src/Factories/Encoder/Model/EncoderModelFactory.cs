/*
 * Builds encoder models for a given drive port position. The setup helper supplies the default
 * name and the parameter-finder function for that position, and the injected model functions are
 * handed to every model built.
 */
using FenveZa.Devices.Implementation;
using FenveZa.GuidedSetup.Shared.Factories.Encoder.Model;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Functions.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

namespace FenveZa.GuidedSetup.PumpAndFlow.Factories.Encoder.Model
{
    /// <summary>
    /// The factory for creating an <see cref="IEncoderModel"/>
    /// </summary>
    public class EncoderModelFactory : IEncoderModelFactory
    {
        private readonly IEncoderSetupHelper _encoderSetupHelper;
        private readonly IEncoderModelFunctions _encoderModelFunctions;

        /// <inheritdoc />
        public EncoderModelFactory(IEncoderSetupHelper encoderSetupHelper, IEncoderModelFunctions encoderModelFunctions)
        {
            _encoderSetupHelper = encoderSetupHelper;
            _encoderModelFunctions = encoderModelFunctions;
        }


        /// <inheritdoc />
        public IEncoderModel Build(EncoderDrivePortOrder encoderDrivePortOrder)
        {
            // The name and the parameter finder both come from the same port order, so a model's
            // name and the parameters it looks up stay tied to one port.
            var name = _encoderSetupHelper.DefaultEncoderName(encoderDrivePortOrder);
            var parameterFinder = _encoderSetupHelper.ParameterFinderFunction(encoderDrivePortOrder);

            return new EncoderModel(encoderDrivePortOrder, name, parameterFinder, _encoderModelFunctions);
        }
    }
}
