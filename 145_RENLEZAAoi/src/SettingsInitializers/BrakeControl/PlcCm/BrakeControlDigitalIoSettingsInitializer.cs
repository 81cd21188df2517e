/*
 * Sets a digital I/O source/destination parameter to zero during settings initialization. This
 * happens only for devices whose classifier matches one of two listed product numbers.
 * IsApplicable builds that list on each call and asks the products wrapper, and Apply checks it
 * again itself. For any other device, Apply succeeds without writing anything. A parameter missing
 * from the cache is skipped, and the result is still success.
 */
using RENLEZA.Aoi.Enums.PlcCm;
using FenveZa.Devices.Exceptions;

namespace RENLEZA.Aoi.SettingsInitializers.BrakeControl.PlcCm
{
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.StaticWrappers;

    public sealed class BrakeControlDigitalIoSettingsInitializer : ISettingsInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IProductsWrapper _products;

        public BrakeControlDigitalIoSettingsInitializer(IConnectDevice connectDevice, ICachedParameterRepository cachedParameterRepository, IProductsWrapper products)
        {
            _connectDevice = connectDevice;
            _cachedParameterRepository = cachedParameterRepository;
            _products = products;
        }

        public bool IsApplicable
        {
            get
            {
                int[] allowedProducts =
                {
                    17, 16
                };

                var isAllowedProduct = _products.IsOneOf(_connectDevice.Classifier, allowedProducts);

                return isAllowedProduct;
            }
        }

        public ISettingsInitializerResponse Apply()
        {
            // Checked again here, so Apply writes nothing on other devices even when a caller
            // skips IsApplicable.
            if (!IsApplicable)
            {
                return SettingsInitializerResponse.Succeeded();
            }

            // Looked up by the private enum member; a null result is skipped by the
            // null-conditional call.
            var brakeControlParameter = _cachedParameterRepository.Parameter(SourceDestinationField.Dio02SourceDestination);
            brakeControlParameter?.SetValue(0m);

            return SettingsInitializerResponse.Succeeded();
        }

        /// <summary>
        /// Used only as a lookup key into the cached parameter repository.
        /// </summary>
        private enum SourceDestinationField
        {
            Dio02SourceDestination = 0
        }
    }
}
