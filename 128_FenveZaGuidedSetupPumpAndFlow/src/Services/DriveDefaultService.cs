using FenveZa.Devices.Implementation;
using FenveZa.GuidedSetup.Shared.Services.DriveDefaultService;
namespace FenveZa.GuidedSetup.PumpAndFlow.Services
{
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.Shared.Enums;

    /// <summary>
    /// Drive default service.
    /// </summary>
    public class DriveDefaultService : IDriveDefaultService
    {
        private readonly IConnectDevice _connectDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveDefaultService" /> class.
        /// </summary>
        /// <param name="connectDevice">The connect device.</param>
        public DriveDefaultService(IConnectDevice connectDevice)
        {
            _connectDevice = connectDevice;
        }

        /// <summary>
        /// Gets the previously loaded drive default, if any.
        /// </summary>
        /// <value>
        /// The previously loaded default if any, otherwise <c>Hz50</c>.
        /// </value>
        /// <remarks>This version is for PLC-CM products which determines the default based on the region selected.</remarks>
        public DriveDefaults PreviouslyLoadedDefaults
        {
            get
            {
                // Region 1233 maps to 50 Hz and region 1244 to 60 Hz.
                switch (_connectDevice.Region.Value)
                {
                    case 1233:
                        return DriveDefaults.Hz50;
                    case 1244:
                        return DriveDefaults.Hz60;
                }

                // Any other region falls back to 50 Hz, matching the documented default.
                return DriveDefaults.Hz50;
            }
        }
    }
}
