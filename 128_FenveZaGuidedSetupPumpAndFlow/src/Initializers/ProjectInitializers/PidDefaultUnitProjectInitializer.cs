/*
 * Sets the PID user-unit selection parameter to a default that depends on which drive defaults
 * were loaded before. The parameter is looked up once in the constructor. The initializer applies
 * only when that lookup succeeded and the device matches product id 23. Apply reports success even
 * when there was no parameter to write.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PumpAndFlow.Settings.UserUnit;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Services.DriveDefaultService;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PumpAndFlow.Initializers.ProjectInitializers
{
    public sealed class PidDefaultUnitProjectInitializer : IProjectInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IProductsWrapper _productsWrapper;
        private readonly IDriveDefaultService _driveDefaultService;
        private readonly IParameter _unitTypeParameter;

        public PidDefaultUnitProjectInitializer(IConnectDevice connectDevice,
            IProductsWrapper productsWrapper,
            ICachedParameterRepository cachedParameterRepository,
            IDriveDefaultService driveDefaultService)
        {
            _connectDevice = connectDevice;
            _productsWrapper = productsWrapper;
            _driveDefaultService = driveDefaultService;
            _unitTypeParameter =
                cachedParameterRepository.Parameter(UserUnitField.CmdqPidUnitSelect);
        }

        public bool IsApplicable
        {
            get
            {
                var supportedProductIds = new[]
                {
                    23
                };

                // A missing unit parameter makes the initializer inapplicable, so Apply is
                // normally reached only with a resolved parameter. Apply still checks for null on
                // its own.
                return this._unitTypeParameter != null
                    && this._productsWrapper.IsOneOf(_connectDevice.Classifier, supportedProductIds);
            }
        }

        public IInitializerResponse Apply()
        {
            if (this._unitTypeParameter != null)
            {
                var productId = _driveDefaultService.PreviouslyLoadedDefaults;
                // Fan defaults choose PercentOut, and every other previously loaded default
                // chooses Percent.
                if (productId == DriveDefaults.Fan)
                {
                    this._unitTypeParameter.Value = (int)UserUnitValue.PercentOut;
                }
                else
                {
                    this._unitTypeParameter.Value = (int)UserUnitValue.Percent;
                }

            }

            return InitializerResponse.Succeeded();
        }
    }
}
