// ReSharper disable StyleCop.SA1121
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Backup
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Security;
	using System.Windows.Input;
	using FenveZa.ActivityShell.Application.Systems;
	using FenveZa.Common.Utils.MVVM.Commands;
	using FenveZa.Common.Utils.MVVM.ViewModels;
	using FenveZa.Parameters;
	using FenveZa.Devices;
	using FenveZa.Services.Devices;
	using NLog;

	/// <summary>
	/// Keeps timestamped backups of drive parameters in a Safety/Backups folder under the data
	/// files path, lists them newest first, and forwards restore requests through RestoreRequested;
	/// filesystem failures are logged rather than thrown.
	/// </summary>
	public class BackupViewModel : ViewModelBase
	{
		private ICommand _restoreBackupCommand;
		private ICommand _deleteBackupCommand;

		public event RestoreHandler RestoreRequested;

		public delegate void RestoreHandler(IParameterFile parameterFile);

		public List<BackupFileViewModel> AvailableBackups { get; private set; } = new List<BackupFileViewModel>();
		public BackupFileViewModel SelectedBackup { get; set; }

		private string BackupFileExtension { get; } = "par";

		public ICommand RestoreBackupCommand => _restoreBackupCommand ??= new DelegateCommand(RestoreBackup, CanRestoreBackup);
		public ICommand DeleteBackupCommand => _deleteBackupCommand ??= new DelegateCommand<BackupFileViewModel>(DeleteBackup, CanDeleteBackup);

		private string BackupDirectoryPath => Path.Combine(SystemInfo.DataFilesPath, "Safety", "Backups");

		private bool BackupDirectoryExists => Directory.Exists(BackupDirectoryPath);

		/// <summary>
		/// Names use local time to the second, with hyphens in the time part because colons are not
		/// allowed in Windows file names.
		/// </summary>
		private string NewBackupFilename => $"{DateTime.Now:yyyy-MM-ddTHH-mm-ss}.{BackupFileExtension}";
		private string NewBackupFilepath => Path.Combine(BackupDirectoryPath, NewBackupFilename);

		/// <summary>
		/// Used in catch filters, so only these exception types are logged and swallowed; any other
		/// exception reaches the caller.
		/// </summary>
		private bool IsFilesystemRelatedException(Exception exception) => exception is UnauthorizedAccessException or ArgumentException or IOException or SecurityException or NotSupportedException;

		private void LogException(Exception exception)
		{
			// Frame 1 is the method that called LogException, so the log entry names CreateBackup,
			// RefreshBackupList or DeleteBackup.
			var callingMethod = new System.Diagnostics.StackFrame(1, false).GetMethod().Name;
			LogManager.GetCurrentClassLogger().Warn(exception, $"{callingMethod}() threw");
		}

		public void CreateBackup(IDrive drive, string label = null)
		{
			try
			{
				if (!BackupDirectoryExists)
				{
					Directory.CreateDirectory(BackupDirectoryPath);
				}

				// Captures the drive's parameters as a file; the optional label is stored as a
				// property, so it is saved inside the backup.
				var deviceReplica = new ParameterFile(drive);

				if (label != null)
				{
					deviceReplica.SetProperty("Backup label", label);
				}

				deviceReplica.SaveAs(NewBackupFilepath);
				RefreshBackupList();
			}
			catch (Exception exception) when (IsFilesystemRelatedException(exception))
			{
				LogException(exception);
			}
		}

		public void RefreshBackupList()
		{
			if (!BackupDirectoryExists) return;

			try
			{
				var availableBackupFilenames = Directory.GetFiles(BackupDirectoryPath, $"*.{BackupFileExtension}", SearchOption.TopDirectoryOnly);
				// Each matching file in the top folder only is loaded, and every entry gets the
				// same cached DeleteBackupCommand.
				var availableBackups = availableBackupFilenames.Select(ParameterFile.LoadFile).Select(file => new BackupFileViewModel(file, DeleteBackupCommand));
				// Ordering by creation time, descending, puts the newest backup first.
				AvailableBackups = availableBackups.OrderByDescending(backup => File.GetCreationTime(backup.ParameterFile.FullPath)).ToList();
			}
			catch (Exception exception) when (IsFilesystemRelatedException(exception))
			{
				LogException(exception);
			}

			// Raised even when the scan failed, in which case the previous list is kept; a missing
			// folder returns earlier without raising.
			RaisePropertyChanged(nameof(AvailableBackups));
		}

		private bool CanRestoreBackup()
		{
			return SelectedBackup != null;
		}

		private void RestoreBackup()
		{
			if (!CanRestoreBackup()) return;

			RestoreRequested?.Invoke(SelectedBackup.ParameterFile);
		}

		private bool CanDeleteBackup(BackupFileViewModel backup)
		{
			// File.Exists returns false for a null path, so a null backup or file disables
			// deletion instead of throwing.
			return File.Exists(backup?.ParameterFile?.FullPath);
		}

		private void DeleteBackup(BackupFileViewModel backup)
		{
			if (CanDeleteBackup(backup))
			{
				try
				{
					File.Delete(backup.ParameterFile.FullPath);
				}
				catch (Exception exception) when (IsFilesystemRelatedException(exception))
				{
					LogException(exception);
				}
			}

			// Refreshes even when nothing was deleted, so an entry whose file has already gone
			// drops out of the list.
			RefreshBackupList();
		}
	}
}
