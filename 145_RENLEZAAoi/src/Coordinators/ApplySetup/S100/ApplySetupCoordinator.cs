/*
 * Builds the S100 apply-setup flow of two steps: one that downloads, saves and resets the drive,
 * and one that commits all cached parameters to the project. Initialise runs once from the
 * constructor, so FlowItems is fixed for the object's lifetime.
 */
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Commands;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.ViewModels;
using FenveZa.Common.Utils;

namespace RENLEZA.Aoi.Coordinators.ApplySetup.S100
{
    public sealed class ApplySetupCoordinator : CoordinatorBase, IApplySetupCoordinator, INotifyPropertyChanged
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICommandAutoFactory _commandAutoFactory;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        public ApplySetupCoordinator(IConnectDevice connectDevice, ICommandAutoFactory commandAutoFactory, ICachedParameterRepository cachedParameterRepository)
        {
            _connectDevice = connectDevice;
            _commandAutoFactory = commandAutoFactory;
            _cachedParameterRepository = cachedParameterRepository;
            Initialise();
        }

        private void Initialise()
        {
            // The download-save-reset command's RaiseCanExecuteChanged is tied to the device's
            // online state changes.
            var resetCommand = _commandAutoFactory.CreateDownloadSaveResetCommand();
            _connectDevice.OnlineStateChanged -= resetCommand.RaiseCanExecuteChanged;
            _connectDevice.OnlineStateChanged += resetCommand.RaiseCanExecuteChanged;

            // Committing is enabled only while the cached view parameters are marked as modified
            // by the user; as a SimpleCommand, that check is re-run on WPF requery suggestions.
            var forwardCommand = new SimpleCommand(x =>
                {
                    _cachedParameterRepository.CommitAllParameters();
                },
                x => _cachedParameterRepository.ViewParameters.ModifiedByUser);

            // Order is fixed: save to project and drive first, save to project second.
            FlowItems = new FlowCollection
            {
                new CommandFlowItem(
                    Resources.SummaryViewModel_Save_ToProjectAndDrive_Title,
                    string.Empty,
                    resetCommand,
                    Resources.SummaryViewModel_Save_ToProjectAndDrive_Caption,
                    new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Save.png")),
                    true),
                new CommandFlowItem(
                    Resources.SummaryViewModel_Save_ToProject_Title,
                    string.Empty,
                    forwardCommand,
                    Resources.SummaryViewModel_Save_ToProject_Caption,
                    new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Forward.ico")),
                    true)
            };
        }

        /// <summary>
        /// Assigned only in Initialise; the private setter is not called again.
        /// </summary>
        public FlowCollection FlowItems { get; private set; }
    }
}
