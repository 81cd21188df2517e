/*
 * Sets a control-mode parameter to 2 on devices that pass two checks. IsApplicable requires the
 * classifier to be in a fixed list and the device Mode value to equal 1. Apply does not repeat
 * this check, so callers must consult IsApplicable first. Apply tries the ControlMode field and
 * falls back to OpenLoopControlMode when the first lookup returns null. Any exception is turned
 * into a failed response instead of escaping.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.ProjectInitializers.MotorControl
{
    public sealed class MotorControlProjectInitializer : IProjectInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _parameterRepository;
        private readonly IProductsWrapper _productsWrapper;

        public MotorControlProjectInitializer(
            IConnectDevice connectDevice,
            ICachedParameterRepository parameterRepository,
            IProductsWrapper productsWrapper)
        {
            _connectDevice = connectDevice;
            _parameterRepository = parameterRepository;
            _productsWrapper = productsWrapper;
        }

        public bool IsApplicable
        {
            get
            {
                // Classifiers that pass the first check; the array is rebuilt on every read of
                // IsApplicable.
                var id30XClassifiers = new int[] { 257, 258, 259, 260, 261, 262, 5, 1, 2, 3, 31, 32, 17, 19, 16, 20, 15, 21, 18, 22, 267, 266 };
                var isDriveClassifierCorrect = _productsWrapper.IsOneOf(_connectDevice.Classifier, id30XClassifiers);
                // Mode.Value is compared with the long literal 1L, and both this test and the
                // classifier test must hold.
                var isRfc = _connectDevice.Mode.Value == 1L;

                return isDriveClassifierCorrect && isRfc;
            }
        }

        public IInitializerResponse Apply()
        {
            try
            {
                // The ?? means the OpenLoopControlMode lookup runs only when ControlMode is not
                // found.
                var mode = _parameterRepository.Parameter(FrequencySetupViewAdditionalOpenLoopControlField.ControlMode) ?? _parameterRepository.Parameter(FrequencySetupViewAdditionalOpenLoopControlField.OpenLoopControlMode);

                // When neither field exists, nothing is written and the method still reports
                // success.
                if (mode != null)
                {
                    mode.SetValue(new PValue(2));
                }

                return InitializerResponse.Succeeded();
            }
            catch (Exception e)
            {
                // Exceptions from either lookup or from SetValue end up here and are returned
                // inside a failed response with this message.
                return InitializerResponse.Failed("MotorControlProjectInitializer failed", e);
            }
        }
    }
}
