using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core.Data;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.TransferManager.UI.Advanced;
using FenveZa.Services.TransferManager.UI.Advanced.Commands;
using FenveZa.Transfers;

namespace FenveZa.Services.TransferManager.UI.ViewModels
{
    /// <summary>
    /// The advanced transfer dialog, which 079's advanced download and upload commands open on the project: the project's
    /// drives to choose (drives on one comms address exclude each other), the transfer's settings, and the start, cancel
    /// and cancelling button that runs the chosen drives one after another through their transfer jobs.
    /// </summary>
    [Export(typeof(IAdvancedTransferDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AdvancedTransferDialogViewModel : ViewModelBase, IAdvancedTransferDialog
    {
        [Import(AllowDefault = true)]
        private ITransferFileOpener _fileOpener;

        [Import(AllowDefault = true)]
        private IParameterFileService _parameterFileService;

        private readonly TransferItemFactory _factory = new TransferItemFactory();
        private AdvancedTransferProcessor _processor;
        private DuplicateCommsManager _duplicateComms;
        private AdvancedTransferCommand _mainCommand;

        public TransferDirection Direction { get; private set; }

        /// <summary>
        /// The project's transfer items, the project first.
        /// </summary>
        public TransferItem RootItem { get; private set; }

        public IList<DriveTransferItem> DriveItems { get; private set; } = new DriveTransferItem[0];

        public AdvancedTransferConfigViewModel TransferConfig { get; private set; }

        public TransferState OverallTransferState => _processor?.OverallTransferState ?? TransferState.ReadyForTransfer;

        public TransferItem ActiveTransferItem => _processor?.ActiveTransferItem;

        /// <summary>
        /// Start, Cancel or Cancelling, in the dialog's direction; the dialog's button template follows it.
        /// </summary>
        public AdvancedTransferCommand MainCommand
        {
            get => _mainCommand;
            private set
            {
                _mainCommand = value;
                RaisePropertyChanged(nameof(MainCommand));
            }
        }

        /// <summary>
        /// Builds the project's items and the settings for the direction; every drive is chosen, one per comms address.
        /// </summary>
        public void Initialise(CTItem project, TransferDirection direction)
        {
            Direction = direction;
            RootItem = _factory.CreateTransferItemRecursively(project, direction);
            var drives = new[] { RootItem }.Concat(_factory.FindChildrenRecursively(RootItem)).OfType<DriveTransferItem>().ToArray();
            DriveItems = drives;
            TransferConfig = direction == TransferDirection.Upload
                ? new AdvancedUploadConfigViewModel()
                : new AdvancedDownloadConfigViewModel(_fileOpener, _parameterFileService);

            if (DriveItems.Any())
            {
                _duplicateComms = new DuplicateCommsManager(drives);
            }

            foreach (DriveTransferItem drive in DriveItems)
            {
                if (drive.HasDuplicateCommsAddress)
                {
                    _duplicateComms.SelectDriveUnlessCommsAlreadySelected(drive);
                }
                else
                {
                    drive.UpdateSelected(true, false);
                }
            }

            _duplicateComms?.UpdateSkippedStatus();
            _processor = new AdvancedTransferProcessor(drives);
            _processor.OverallTransferStateChanged += (sender, args) => RaisePropertyChanged(nameof(OverallTransferState));
            _processor.ActiveTransferItemChanged += (sender, args) => RaisePropertyChanged(nameof(ActiveTransferItem));
            _processor.TransferCompleted += (sender, args) => MainCommand = new StartAdvancedTransferCommand(Direction);
            MainCommand = new StartAdvancedTransferCommand(direction);
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// A run can start when none is going on, the settings are valid and a drive is chosen.
        /// </summary>
        public bool CanStartTransfer()
        {
            return _processor != null && OverallTransferState != TransferState.InProgress &&
                   OverallTransferState != TransferState.CancellationInProgress && TransferConfig.IsValid && DriveItems.Any(d => d.Selected);
        }

        public void StartTransfer()
        {
            MainCommand = new CancelAdvancedTransferCommand(Direction);
            _processor.StartTransfer(TransferConfig);
        }

        public bool CanCancel()
        {
            return OverallTransferState == TransferState.InProgress;
        }

        public void CancelTransfer()
        {
            MainCommand = new CancellingAdvancedTransferCommand(Direction);
            _processor.CancelTransfer();
        }

        /// <summary>
        /// Shows the dialog over the main window for the project item (a <see cref="CTItem"/>); false for anything else.
        /// </summary>
        public bool? ShowDialog(object rootObject, TransferDirection direction)
        {
            if (!(rootObject is CTItem project))
            {
                return false;
            }

            Initialise(project, direction);
            var dialog = new Views.AdvancedTransferDialog { DataContext = this, Owner = Application.Current?.MainWindow };
            try
            {
                return dialog.ShowDialog();
            }
            finally
            {
                Dispose();
            }
        }

        public override void Dispose()
        {
            _duplicateComms?.Dispose();
            RootItem?.Dispose();
            base.Dispose();
        }
    }
}
