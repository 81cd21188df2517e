/*
 * Writes 2 to a control mode parameter on listed products whose device mode value is 1, looking
 * the parameter up under either of two field names. Missing parameters are not an error; only
 * exceptions produce a failed response.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Repositories;
using System;
using RENLEZA.Aoi.StaticWrappers;
using RENLEZA.Aoi.Fields.PlcCm;
using FenveZa.Parameters.Values;

namespace RENLEZA.Aoi.Initializers.ProjectInitializers.MotorControl.PlcCm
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
                // Product ids are checked through the products wrapper against the connected
                // device's classifier; any one match is enough.
                var targetProductIds = new[]
                {
                    257, 258, 259, 260, 261, 262,
                    5, 1, 2, 3,
                    31, 32,
                    17, 19, 16, 20, 15, 21, 18, 22,
                    267, 266,
                };

                var isTargetProduct = _productsWrapper.IsOneOf(_connectDevice.Classifier, targetProductIds);
                // Both conditions must hold, so a listed product in any mode other than 1 is
                // skipped.
                var isInOpenLoop = _connectDevice.Mode.Value == 1;

                return isTargetProduct && isInOpenLoop;
            }
        }

        public IInitializerResponse Apply()
        {
            try
            {
                // ControlMode is tried first and OpenLoopControlMode only when that lookup returns
                // null, so a device exposing both gets only ControlMode written.
                var openLoopControlMode = _parameterRepository.Parameter(FrequencySetupViewAdditionalOpenLoopControlField.ControlMode)
                                          ?? _parameterRepository.Parameter(FrequencySetupViewAdditionalOpenLoopControlField.OpenLoopControlMode);
                // If neither lookup finds a parameter nothing is written, yet the method still
                // returns success.
                openLoopControlMode?.SetValue((PValue)2M);

                return InitializerResponse.Succeeded();
            }
            catch (Exception ex)
            {
                return InitializerResponse.Failed($"{nameof(MotorControlProjectInitializer)} failed", ex);
            }
        }
    }
}
