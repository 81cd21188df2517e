/*
 * Sets the PID user unit parameter to a default chosen from which drive defaults were previously
 * loaded, for product 23 only. The parameter is written directly through its Value property.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Settings.UserUnit.F600;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.StaticWrappers;
using RENLEZA.Aoi.Services.DriveDefaultService;
using RENLEZA.Aoi.Enums;

namespace RENLEZA.Aoi.Initializers.ProjectInitializers.F600.PID
{
    public sealed class PidDefaultUnitProjectInitializer : IProjectInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IProductsWrapper _productsWrapper;
        private readonly IDriveDefaultService _driveDefaultService;
        private readonly FenveZa.Parameters.IParameter _unitTypeParameter;
        public PidDefaultUnitProjectInitializer(
            IConnectDevice connectDevice,
            IProductsWrapper productsWrapper,
            ICachedParameterRepository cachedParameterRepository,
            IDriveDefaultService driveDefaultService)
        {
            _connectDevice = connectDevice;
            _productsWrapper = productsWrapper;
            _driveDefaultService = driveDefaultService;
            // The parameter is looked up once here; if the repository returns null, IsApplicable
            // is false and Apply leaves everything unchanged.
            _unitTypeParameter = cachedParameterRepository.Parameter(UserUnitField.CmdqPidUnitSelect);
        }

        public bool IsApplicable
        {
            get
            {
                var targetProductIds = new[] { 23 };
                return _unitTypeParameter != null && _productsWrapper.IsOneOf(_connectDevice.Classifier, targetProductIds);
            }
        }

        public IInitializerResponse Apply()
        {
            if (_unitTypeParameter != null)
            {
                // Writes 71 when the previously loaded defaults are Hz60 and 74 for every other
                // defaults value.
                _unitTypeParameter.Value = (PValue)(_driveDefaultService.PreviouslyLoadedDefaults == DriveDefaults.Hz60 ? 71M : 74M);
            }
            // Always reports success, even when the parameter was missing and nothing was written.
            return InitializerResponse.Succeeded();
        }
    }
}
