/*
 * Binds a worm-drive setup page to its machine-type unit setting. The page keeps no ratio state of
 * its own: teeth and starts are read from and written straight to that setting, and two diagram
 * images are loaded from assembly resources.
 */
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed class WormDrivePageViewModel : RatioSetupViewModelBase
    {
        private readonly IWormDriveMachineTypeUnitSetting _machineTypeUnitSetting;

        /// <summary>
        /// Initializes a new instance of the <see cref="WormDrivePageViewModel"/> class.
        /// </summary>
        public WormDrivePageViewModel(IPageViewModelAggregateService aggregateService, IWormDriveMachineTypeUnitSetting wormDriveMachineTypeUnitSetting)
            : base(aggregateService)
        {
            _machineTypeUnitSetting = wormDriveMachineTypeUnitSetting;
            // Loaded once at construction, unlike the worm image below.
            ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/WormDriveDiag.png"));
        }

        /// <summary>
        /// Get bitmap image for worm drive
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public BitmapImage ImageWormDiagram
        {
            // Each read builds a new BitmapImage, so every binding refresh gets a fresh instance.
            get => new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/WormDiag.png"));
        }

        public int TeethInput
        {
            // Teeth are stored as the setting's ratio input.
            get => (int) _machineTypeUnitSetting.RatioInput;
            set => _machineTypeUnitSetting.RatioInput = value;
        }

        public int StartsInput
        {
            // Starts are stored as the setting's ratio output, the counterpart of TeethInput.
            get => (int) _machineTypeUnitSetting.RatioOutput;
            set => _machineTypeUnitSetting.RatioOutput = value;
        }
    }
}
