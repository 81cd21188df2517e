/*
 * Exposes worm drive ratio inputs for binding by passing them straight through to a worm drive
 * machine type unit setting. Teeth map to RatioInput and starts map to RatioOutput, cast to int
 * when read. The page also offers two diagram images loaded from assembly resources.
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.ViewModels.PlcCm;

    /// <summary>
    /// Worm drive view model.
    /// </summary>
    public sealed class WormDrivePageViewModel : RatioSetupViewModelBase
    {
        /// <summary>
        /// Getter for image worm diagram.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage ImageWormDiagram
        {
            // A new BitmapImage is created from a different asset than ImageDiagram on every read;
            // nothing is cached.
            get
            {
                var uri = FenveZa.Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Assets/WormDiag.png");
                return new System.Windows.Media.Imaging.BitmapImage(uri);
            }
        }

        private readonly Settings.MachineTypes.IWormDriveMachineTypeUnitSetting _machineTypeUnitSetting;

        public WormDrivePageViewModel(
            IPageViewModelAggregateService aggregateService,
            Settings.MachineTypes.IWormDriveMachineTypeUnitSetting wormDriveMachineTypeUnitSetting)
            : base(aggregateService)
        {
            _machineTypeUnitSetting = wormDriveMachineTypeUnitSetting;
            ImageDiagram = new System.Windows.Media.Imaging.BitmapImage(
                FenveZa.Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Assets/WormDriveDiag.png"));
        }

        public int TeethInput
        {
            get
            {
                // The explicit cast narrows the setting's stored ratio to int for binding. Writes
                // store the int directly, and neither accessor raises a change notification.
                return (int)_machineTypeUnitSetting.RatioInput;
            }

            set
            {
                _machineTypeUnitSetting.RatioInput = value;
            }
        }

        public int StartsInput
        {
            get
            {
                return (int)_machineTypeUnitSetting.RatioOutput;
            }

            set
            {
                // Starts are written into the output side of the ratio, mirroring teeth on the
                // input side.
                _machineTypeUnitSetting.RatioOutput = value;
            }
        }
    }
}
