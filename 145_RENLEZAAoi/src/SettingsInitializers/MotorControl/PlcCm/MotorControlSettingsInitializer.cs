/*
 * Sets the open-loop control mode parameter to 2 for devices whose classifier is in a listed
 * product set and whose mode value is 1. Apply tries the ControlMode field first, falls back to
 * OpenLoopControlMode, and writes whichever one the cached repository returns. Apply does not
 * check IsApplicable again. Its work sits in a try/catch, so any exception becomes a Failed
 * response that carries the exception.
 */
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.StaticWrappers;

namespace RENLEZA.Aoi.SettingsInitializers.MotorControl.PlcCm
{
    using System;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.Parameters;

    public sealed class MotorControlSettingsInitializer : ISettingsInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _parameterRepository;
        private readonly IProductsWrapper _productsWrapper;

        public MotorControlSettingsInitializer(IConnectDevice connectDevice, ICachedParameterRepository parameterRepository, IProductsWrapper productsWrapper)
        {
            _connectDevice = connectDevice;
            _parameterRepository = parameterRepository;
            _productsWrapper = productsWrapper;
        }

        public bool IsApplicable
        {
            get
            {
                int[] allowedProducts =
                {
                    257, 258, 259, 260, 261, 262, 5, 1, 2, 3, 31, 32, 17, 19, 16, 20, 15, 21, 18, 22
                };

                var isAllowedProduct = _productsWrapper.IsOneOf(_connectDevice.Classifier, allowedProducts);
                // The mode is compared with the long literal 1; any other mode value makes the
                // initializer not applicable.
                var isStopMode = _connectDevice.Mode.Value == 1L;

                return isAllowedProduct && isStopMode;
            }
        }

        public ISettingsInitializerResponse Apply()
        {
            try
            {   
                // The first non-null lookup wins. If both fields are missing, nothing is written
                // and the result is still success.
                var parameter =
                    _parameterRepository.Parameter(FrequencySetupViewAdditionalOpenLoopControlField.ControlMode) ??
                    _parameterRepository.Parameter(FrequencySetupViewAdditionalOpenLoopControlField
                        .OpenLoopControlMode);

                parameter?.SetValue(2m);

                return SettingsInitializerResponse.Succeeded();
            }
            catch(Exception ex)
            {
                // The returned response carries a fixed message and the caught exception.
                return SettingsInitializerResponse.Failed("MotorControlSettingsInitializer failed.", ex);
            }
        }
    }
}
