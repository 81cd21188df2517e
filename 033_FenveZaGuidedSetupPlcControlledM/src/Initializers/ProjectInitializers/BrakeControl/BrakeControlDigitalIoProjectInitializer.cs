/*
 * Writes 0 to one digital I/O source/destination parameter, but only when the connected device's
 * classifier is 17 or 16. IsApplicable checks the classifier through the products wrapper. Apply
 * repeats that check itself, so it can be called on any device. The write goes through the cached
 * parameter repository, and Apply reports success in every case.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.ProjectInitializers.BrakeControl
{
    public sealed class BrakeControlDigitalIoProjectInitializer : IProjectInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IProductsWrapper _products;

        public BrakeControlDigitalIoProjectInitializer(
            IConnectDevice connectDevice,
            ICachedParameterRepository cachedParameterRepository,
            IProductsWrapper products)
        {
            _connectDevice = connectDevice;
            _cachedParameterRepository = cachedParameterRepository;
            _products = products;
        }

        public bool IsApplicable
        {
            get
            {
                // The array is rebuilt on each read and passed to IsOneOf together with the
                // device's classifier.
                var drive01Classifiers = new[] { 17, 16 };

                return _products.IsOneOf(_connectDevice.Classifier, drive01Classifiers);
            }
        }

        public IInitializerResponse Apply()
        {
            // A device that does not match is not an error here: Apply returns success without
            // touching any parameter.
            if (!IsApplicable)
            {
                return InitializerResponse.Succeeded();
            }

            // The null-conditional skips the write when the repository returns no parameter for
            // this key, and success is still returned.
            _cachedParameterRepository.Parameter(SourceDestinationField.Dio02SourceDestination)?.SetValue(new PValue(0));

            return InitializerResponse.Succeeded();
        }

        /// <summary>
        /// Private key that exists only to be passed to the repository's Parameter lookup.
        /// </summary>
        private enum SourceDestinationField
        {
            Dio02SourceDestination = 0,
        }
    }
}
