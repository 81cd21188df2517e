/*
 * Offers two end-of-setup actions as a collection of flow items, built once when the coordinator
 * is constructed. The first wraps a factory-made download, save and reset command and re-checks
 * whether it can run each time the device's online state changes. The second commits every cached
 * parameter to the project and can run only while the viewed parameters are marked as modified by
 * the user. Both items carry a title, a caption and an icon loaded from this assembly, and
 * FlowItems never changes after construction.
 */
using FenveZa.GuidedSetup.FastStart.Properties;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.Common.Utils;
using System.Windows.Media.Imaging;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.Connect.Extensions;

namespace FenveZa.GuidedSetup.FastStart.Coordinators
{
    public sealed class ApplySetupCoordinator : CoordinatorBase, IApplySetupCoordinator
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICommandAutoFactory _commandAutoFactory;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        #region Constructor

        public ApplySetupCoordinator(
            IConnectDevice connectDevice,
            ICommandAutoFactory commandAutoFactory,
            ICachedParameterRepository cachedParameterRepository)
        {
            _connectDevice = connectDevice;
            _commandAutoFactory = commandAutoFactory;
            _cachedParameterRepository = cachedParameterRepository;

            // Initialise reads all three injected fields, so it has to run after they are
            // assigned.
            Initialise();
        }

        #endregion

        #region Construction

        private void Initialise()
        {
            DownloadSaveResetCommand downloadAndSaveResetCommand = _commandAutoFactory.CreateDownloadSaveResetCommand();
            // Removing the handler before adding it means this command instance is subscribed at
            // most once, even if the factory returns an instance that is already subscribed.
            _connectDevice.OnlineStateChanged -= downloadAndSaveResetCommand.RaiseCanExecuteChanged;
            _connectDevice.OnlineStateChanged += downloadAndSaveResetCommand.RaiseCanExecuteChanged;

            // The second lambda is the can-execute check, so saving to the project stays disabled
            // until the user changes a parameter.
            SimpleCommand saveToProjectCommand = new SimpleCommand(
                a =>
                {
                    _cachedParameterRepository.CommitAllParameters();
                },
                o =>
                {
                    return _cachedParameterRepository.ViewParameters.ModifiedByUser;
                });

            FlowCollection flowItems = new FlowCollection();
            // The download-and-save item is added first and the project-only item second, which is
            // the order the collection holds them in.
            flowItems.Add(new CommandFlowItem(Resources.SummaryViewModel_Save_ToProjectAndDrive_Title,
                string.Empty,
                downloadAndSaveResetCommand,
                Resources.SummaryViewModel_Save_ToProjectAndDrive_Caption,
                new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Save.png")),
                true));
            flowItems.Add(new CommandFlowItem(Resources.SummaryViewModel_Save_ToProject_Title,
                string.Empty,
                saveToProjectCommand,
                Resources.SummaryViewModel_Save_ToProject_Caption,
                new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Forward.ico")),
                true));

            FlowItems = flowItems;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter is private and is only called from Initialise, so the collection is fixed
        /// once construction finishes.
        /// </summary>
        public FlowCollection FlowItems { get; private set; }

        #endregion
    }
}
