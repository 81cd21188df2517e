/*
 * Provides three static restore commands, each a delegate command created once in the static
 * constructor from a private execute and can-execute pair. Restoring programs asks the
 * IoC-resolved file opener for a file and passes it, with the device, to the transfer dialog as a
 * to-device program transfer. Restore all and advanced restore only show an informational message.
 * Each can-execute handler returns true, so the commands are always enabled.
 */
using System;

using System.Windows.Input;

using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Transfers;
using FenveZa.Services.Transfer;
using FenveZa.Services.Transfer.Strings;

using FenveZa.ActivityShell.Contracts.UI;

namespace FenveZa.Services.Devices.Transfer
{
	public static class RestoreTasks
	{

		public static ICommand RestoreAllCommand { get; private set; }

		public static ICommand RestoreProgramsCommand { get; private set; }

		public static ICommand RestoreAdvancedCommand { get; private set; }

		static RestoreTasks()
		{
			// The static constructor runs before any property is first read, so bindings always
			// receive a non-null command.
			RestoreAllCommand = new FenveZa.Common.Utils.MVVM.Commands.DelegateCommand<object>(new Action<object>(DoExecuteRestoreAll), new Func<object, bool>(DoCanExecuteRestoreAll));
			RestoreProgramsCommand = new FenveZa.Common.Utils.MVVM.Commands.DelegateCommand<object>(new Action<object>(DoExecuteRestorePrograms), new Func<object, bool>(DoCanExecuteRestorePrograms));
			RestoreAdvancedCommand = new FenveZa.Common.Utils.MVVM.Commands.DelegateCommand<object>(new System.Action<object>(DoExecuteRestoreAdvanced), new Func<object, bool>(DoCanExecuteRestoreAdvanced));
		}

		private static void DoExecuteRestoreAll(object drive)
		{
			FenveZa.ActivityShell.Contracts.UI.MessageDialog.Info(SR.BulkRestoreNotAvailableMessage, SR.BulkRestoreNotAvailableTitle, null);
		}

		private static bool DoCanExecuteRestoreAll(object drive)
		{
			return true;
		}

		private static void DoExecuteRestorePrograms(object drive)
		{
			// The command parameter must be an IDevice; null or any other type throws an
			// ArgumentException before the file opener is asked.
			IDevice device = drive as IDevice;
			if (device == null)
			{
				throw new ArgumentException("Restore command requires an IDevice");
			}
			string userSelectedFile = FenveZa.Core.IoC.GetInstance<ITransferFileOpener>().GetUserSelectedFile(TransferType.ProgramTransfer);
			// When no file is chosen (null or empty) nothing is sent to the device and no transfer
			// dialog appears.
			if (!string.IsNullOrEmpty(userSelectedFile))
			{
				// The dialog stays open until the user closes it.
				FenveZa.Core.IoC.GetInstance<ISimpleTransferDialog>().TransferFile(TransferType.ProgramTransfer, TransferDirection.ToDevice, userSelectedFile, device, CloseDialogOptions.UserClose);
			}
		}

		private static bool DoCanExecuteRestorePrograms(object drive)
		{
			return true;
		}

		private static void DoExecuteRestoreAdvanced(object drive)
		{
			FenveZa.ActivityShell.Contracts.UI.MessageDialog.Info(SR.AdvancedRestoreNotAvailableMessage, SR.AdvancedRestoreNotAvailableTitle, null);
		}

		private static bool DoCanExecuteRestoreAdvanced(object drive)
		{
			return true;
		}

	}
}
