/*
 * Writes fixed integer values to eight drive parameters, for devices whose classifier is 267 or
 * 266. Each parameter is looked up by a member of a private enum key. Apply first checks
 * IsApplicable and returns a failed response when the device does not match. Otherwise it calls
 * the SetValue helper once per parameter in a fixed order. The helper skips any parameter the
 * repository does not return.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using System;
using Enum = System.Enum;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.ID30X
{
    public class Id30XDriveSettingsInitializer : ISettingsInitializer
    {
        private readonly IConnectDevice _device;
        private readonly IProductsWrapper _productsWrapper;
        private readonly ICachedParameterRepository _parameterRepository;

        public Id30XDriveSettingsInitializer(IConnectDevice device, IProductsWrapper productsWrapper, ICachedParameterRepository parameterRepository)
        {
            _device = device;
            _productsWrapper = productsWrapper;
            _parameterRepository = parameterRepository;
        }
        /// <summary>
        /// Creates a new two-element array on each read and passes it with the device classifier to
        /// IsOneOf.
        /// </summary>
        public bool IsApplicable => _productsWrapper.IsOneOf(_device.Classifier, new[] { 267, 266 });
        public IInitializerResponse Apply()
        {
            // Unlike a silent skip, a non-matching device produces a failure with a null
            // exception, so callers wanting a clean run should check IsApplicable first.
            if (!IsApplicable)
            {
                return InitializerResponse.Failed("Not Applicable", null);
            }

            // The writes run in the listed order. A missing parameter is skipped while the rest
            // still get written, but an exception from any write stops the remaining writes and
            // propagates out of Apply.
            SetValue(Id30XParameterEnums.MinReferenceClamp, 0);
            SetValue(Id30XParameterEnums.TwoPointMinimumFrequency, 0);
            SetValue(Id30XParameterEnums.DriveReferenceAtMinimumFrequency, 0);
            SetValue(Id30XParameterEnums.DynamicVtofSelect, 0);
            SetValue(Id30XParameterEnums.LowFreqVoltageBoost, 3);
            SetValue(Id30XParameterEnums.MinSwitchingFrequency, 0);
            SetValue(Id30XParameterEnums.StartStopLogicSelect, 5);
            SetValue(Id30XParameterEnums.UserDriveMode, 1);

            return InitializerResponse.Succeeded();
        }

        /// <summary>
        /// By C# rules the members after MinReferenceClamp take the consecutive values 1 to 8; they
        /// serve as lookup keys for the repository.
        /// </summary>
        private enum Id30XParameterEnums
        {
            MinReferenceClamp = 0,
            TwoPointMinimumFrequency,
            DriveReferenceAtMinimumFrequency,
            DynamicVtofSelect,
            LowFreqVoltageBoost,
            MinSwitchingFrequency,
            StartStopLogicSelect,
            AnalogueInput2Mode,
            UserDriveMode
        }

        /// <summary>
        /// Takes System.Enum so the private enum members can be passed boxed. The value is stored
        /// by assigning a new PValue to the parameter's Value property.
        /// </summary>
        private void SetValue(Enum paramEnum, int value)
        {
            var parameter = _parameterRepository.Parameter(paramEnum);
            // A parameter the repository does not return is ignored, with no error reported.
            if (parameter != null)
            {
                parameter.Value = new PValue(value);
            }
        }
    }
}
