/*
 * Exposes three static backup commands for a device, each a delegate command built once in the
 * static constructor from a private execute and can-execute pair. Only the programs command does
 * real work: it gets a save path through the IoC container and hands it, with the device, to the
 * transfer dialog as a from-device program transfer. The all and advanced commands only show an
 * informational message. Every can-execute handler returns true, so none of these commands is ever
 * disabled.
 */
using System;

using System.Windows.Input;

using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Transfers;
using FenveZa.Services.Transfer.Strings;

using FenveZa.ActivityShell.Contracts.UI;

namespace FenveZa.Services.Transfer
{
	public static class BackupTasks
	{

		public static ICommand BackupAllCommand { get; private set; }

		public static ICommand BackupProgramsCommand { get; private set; }

		public static ICommand BackupAdvancedCommand { get; private set; }

		static BackupTasks()
		{
			// The static constructor runs before any of these properties is first read, so UI
			// bound to them always gets a non-null command.
			BackupAllCommand = new FenveZa.Common.Utils.MVVM.Commands.DelegateCommand<object>(DoExecuteBackupAll, DoCanExecuteBackupAll);
			BackupProgramsCommand = new FenveZa.Common.Utils.MVVM.Commands.DelegateCommand<object>(DoExecuteBackupPrograms, DoCanExecuteBackupPrograms);
			BackupAdvancedCommand = new FenveZa.Common.Utils.MVVM.Commands.DelegateCommand<object>(DoExecuteBackupAdvanced, DoCanExecuteBackupAdvanced);
		}

		private static void DoExecuteBackupAll(object drive)
		{
			FenveZa.ActivityShell.Contracts.UI.MessageDialog.Info(FenveZa.Services.Transfer.Strings.SR.BulkBackUpNotAvailableMessage, FenveZa.Services.Transfer.Strings.SR.BulkBackUpNotAvailableTitle, null);
		}

		private static bool DoCanExecuteBackupAll(object drive)
		{
			return true;
		}

		private static void DoExecuteBackupPrograms(object drive)
		{
			// The command parameter must be an IDevice; null or any other type throws an
			// ArgumentException before any path is asked for or any dialog opens.
			FenveZa.Devices.IDevice device = drive as IDevice;
			if (device == null)
			{
				throw new ArgumentException("Restore command requires an IDevice");
			}
			/*Store the user's selected save path*/
			string userSelectedSavePath = FenveZa.Core.IoC.GetInstance<ITransferFileSaver>().GetUserSelectedSavePath(TransferType.ProgramTransfer, string.Empty);
			// A null or empty path skips the transfer entirely, so no transfer dialog is opened.
			if (!string.IsNullOrEmpty(userSelectedSavePath))
			{
				CloseDialogOptions closeOption = CloseDialogOptions.UserClose;
				// The dialog is left open until the user closes it.
				FenveZa.Core.IoC.GetInstance<ISimpleTransferDialog>().TransferFile(TransferType.ProgramTransfer, TransferDirection.FromDevice, userSelectedSavePath, device, closeOption);
			}
		}

		private static bool DoCanExecuteBackupPrograms(object drive)
		{
			return true;
		}

		private static void DoExecuteBackupAdvanced(object drive)
		{
			FenveZa.ActivityShell.Contracts.UI.MessageDialog.Info(FenveZa.Services.Transfer.Strings.SR.AdvancedBackUpNotAvailableMessage, FenveZa.Services.Transfer.Strings.SR.AdvancedBackUpNotAvailableTitle, null);
		}

		private static bool DoCanExecuteBackupAdvanced(object drive)
		{
			return true;
		}

	}
}
