/*
 * For products 17 and 16, writes 0 to the Dio02 source/destination parameter, doing nothing when
 * the parameter cannot be found.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Repositories;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.StaticWrappers;

namespace RENLEZA.Aoi.Initializers.ProjectInitializers.PlcCM.BrakeControl
{
    public sealed class BrakeControlDigitalIoProjectInitializer : IProjectInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IProductsWrapper _products;

        public BrakeControlDigitalIoProjectInitializer(IConnectDevice connectDevice, ICachedParameterRepository cachedParameterRepository, IProductsWrapper products)
        {
            _connectDevice = connectDevice;
            _cachedParameterRepository = cachedParameterRepository;
            _products = products;
        }

        public bool IsApplicable
        {
            get
            {
                var targetProductIds = new[] { 17, 16 };
                return _products.IsOneOf(_connectDevice.Classifier, targetProductIds);
            }
        }

        public IInitializerResponse Apply()
        {
            // Apply repeats the applicability check and reports success rather than failure when
            // the product does not match, leaving parameters unchanged without signalling an
            // error.
            if (!IsApplicable)
            {
                return InitializerResponse.Succeeded();
            }

            var targetDIOParam = _cachedParameterRepository.Parameter(SourceDestinationField.Dio02SourceDestination);
            // A missing parameter is skipped; the result is success either way.
            targetDIOParam?.SetValue((PValue)0M);

            return InitializerResponse.Succeeded();
        }

        /// <summary>
        /// Private enum whose single member is passed straight to the cached repository as the
        /// parameter key.
        /// </summary>
        private enum SourceDestinationField
        {
            Dio02SourceDestination,
        }
    }
}
