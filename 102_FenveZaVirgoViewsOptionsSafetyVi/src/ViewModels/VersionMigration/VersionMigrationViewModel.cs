// ReSharper disable StyleCop.SA1121

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.VersionMigration
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.IO;
	using System.Linq;
	using System.Security;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using FenveZa.Common.Utils.MVVM.Commands;
	using FenveZa.Core;
	using FenveZa.Devices;
	using FenveZa.Parameters;
	using FenveZa.Parameters.Values;
	using FenveZa.PropertyCollection;
	using FenveZa.Services.Devices;
	using FenveZa.Services.UI.Views;
	using FenveZa.Services.UI.Workspace;
	using FenveZa.Slots;
	using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
	using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Backup;
	using FenveZa.Virgo.Views.Options.SafetyViews.Converters;
	using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
	using FenveZa.Virgo.Views.Options.SafetyViews.Migration;
	using Microsoft.Win32;

	/// <summary>
	/// Drive view that migrates a safety option module to a newer version of the same classifier
	/// offered by its slot. Choosing TargetClassifier starts a background migration; a successful
	/// result enables ApplyMigration, which backs up the drive, puts the migrated module into the
	/// slot and clears signature and verification properties. Backups can also be restored into the
	/// slot.
	/// </summary>
	[ExportDriveView("Virgo.Views.Options.SafetyViews.SafetyVersionTool")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class VersionMigrationViewModel : MainViewModel
	{
		private ICommand _saveMigrationDetailsCommand;
		private ICommand _applyMigrationCommand;

		[Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
		private IWorkspaceManager _workspaceManager;

		private IDeviceManager DeviceManager { get; } = FenveZa.Core.IoC.GetInstance<IDeviceManager>();

		private IClassifier _targetClassifier;

		private MigrationContext _migrationContext;
		/// <summary>
		/// Counts migration starts; only the result of the latest request is published, so a slower
		/// earlier run cannot overwrite a later choice.
		/// </summary>
		private int _migrationRequest;

		public ICommand SaveMigrationDetailsCommand => _saveMigrationDetailsCommand ??= new DelegateCommand(SaveMigrationDetails, CanSaveMigrationDetails);
		public ICommand ApplyMigrationCommand => _applyMigrationCommand ??= new DelegateCommand(ApplyMigration, CanApplyMigration);

		private IOption Module { get; set; }

		private ISlot Slot { get; set; }

		public List<IClassifier> AvailableClassifiers { get; private set; } = new List<IClassifier>();

		public IClassifier TargetClassifier
		{
			get => _targetClassifier;

			set
			{
				_targetClassifier = value;
				RaisePropertyChanged(nameof(TargetClassifier));
				PerformMigration();
			}
		}

		public MigrationContext MigrationContext
		{
			get => _migrationContext;

			set
			{
				_migrationContext = value;
				RaisePropertyChanged(nameof(MigrationContext));
				// Makes WPF re-evaluate CanExecute so the save and apply commands follow the new
				// context.
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public bool Working { get; set; }

		public BackupViewModel BackupViewModel { get; private set; }

		protected override void InitialiseMain()
		{
			Module = ViewDevice as IOption;
			// Slot is null when the view device is not an option; then no classifiers are offered
			// and no migration runs.
			Slot = Module?.ParentDrive.Slot(Module.SlotNumber);
			PopulateAvailableClassifiers();

			BackupViewModel = new BackupViewModel();
			BackupViewModel.RefreshBackupList();
			BackupViewModel.RestoreRequested += BackupViewModel_RestoreRequested;
		}

		private void BackupViewModel_RestoreRequested(IParameterFile parameterFile)
		{
			IDevice safetyModule = CreateSafetyModuleFromParameterFile(parameterFile);
			SetSafetyModule(safetyModule);
		}

		private IDevice CreateSafetyModuleFromParameterFile(IParameterFile parameterFile)
		{
			// SingleOrDefault picks the file slot whose classifier family matches the viewed
			// device; it throws if several match, and with none the parameters and classifier
			// passed on are null.
			IFileSlotData slot = parameterFile.Slots.SingleOrDefault(slot => slot.Classifier.Family.Equals(ViewDevice.Classifier.Family));
			ParameterFile replica = new ParameterFile();
			replica.AddParameters(slot?.Parameters);
			IDevice safetyModule = DeviceManager.CreateBasicDevice(slot?.Classifier);
			safetyModule.OpenValueProvider(replica);
			return safetyModule;
		}

		private void PopulateAvailableClassifiers()
		{
			// Keeps entries equal to the module's classifier apart from version with a strictly
			// higher version, lowest first; e.g. module at 3 and slot offering 2, 3, 4, 5 yields 4
			// then 5.
			AvailableClassifiers = (Slot?.Available?
				.Where(classifier => classifier.EqualsIgnoreVersion(Module.Classifier))
				.Where(classifier => classifier.Version.Value > Module.Classifier.Version.Value) ?? Enumerable.Empty<IClassifier>()
			).OrderBy(classifier => classifier.Version).ToList();
			RaisePropertyChanged(nameof(AvailableClassifiers));
		}

		private void PerformMigration()
		{
			if (Module == null) return;
			if (TargetClassifier == null) return;

			Working = true;
			// Migration runs on a worker thread. The result is assigned on the synchronization
			// context captured when this method is called, so the MigrationContext setter runs
			// there. If Migrate throws, the context is cleared, so no earlier migration can be applied.
			var request = ++_migrationRequest;
			// Copied before the task starts so a later TargetClassifier change cannot alter this
			// run.
			var target = TargetClassifier;
			Task.Factory.StartNew(() =>
			{
				try
				{
					return new ModuleVersionMigrator().Migrate(Module, target);
				}
				finally
				{
					Working = false;
					RaisePropertyChanged(nameof(Working));
				}
			})
			.ContinueWith(task =>
			{
				// A faulted run publishes null, which disables both commands.
				var exception = task.Exception;
				if (request == _migrationRequest)
					MigrationContext = exception == null ? task.Result : null;
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private bool CanApplyMigration()
		{
			// Apply needs a successful result whose target module exists and is a different object
			// from the current module.
			if (MigrationContext?.Result != MigrationResult.Success) return false;
			if (MigrationContext?.TargetModule == null) return false;
			if (MigrationContext?.TargetModule == Module) return false;

			return true;
		}

		private void ApplyMigration()
		{
			if (!(ViewDevice is IOption module)) return;

			// The whole drive is backed up, labelled with the old firmware version, before
			// anything changes, so the earlier parameters can be restored.
			BackupViewModel.CreateBackup(module.ParentDrive, module.Classifier.FirmwareVersion.ToString());

			// Views for the old module are closed and its login settings file deleted before the
			// slot is replaced.
			_workspaceManager.CloseAllViewsForObject(module);
			module.SafetyManager().DeleteLoginSettingsFile();
			SetSafetyModule(MigrationContext.TargetModule);
			// After SetSafetyModule, Module is the new device, so the migrated properties are
			// copied onto it.
			CopyProperties(MigrationContext.TargetModuleProperties, Module);

			// Signature, download and verification properties are removed so they do not carry
			// over to the migrated configuration.
			Module.RemoveProperty("Safety.LastDownload");
			Module.RemoveProperty("Safety.SignedOffSignature");
			Module.RemoveProperty("Safety.VerificationSuccessful");
			Module.RemoveProperty("Safety.VerifiedSignature");
			Module.RemoveProperty("Safety.Signature");

			// User units are reloaded from the new module so the unit manager matches it.
			FenveZa.Core.IoC.GetInstance<IUserUnitManager>().LoadUserUnitsFromDevice(Module);

			if (Module.OptionIsMinimumVersionSafetyOption())
			{
				_workspaceManager.OpenView("Virgo.Views.Options.SafetyViews.SafetySetup", Module, null);
			}
		}

		/// <summary>
		/// Writes to the module's own slot. ViewDevice, Module and Slot are all re-read from that slot
		/// after assignment.
		/// </summary>
		private void SetSafetyModule(IDevice safetyModule)
		{
			// Slot number and drive come from the current Module, so it must be non-null here.
			int slotNumber = Module.SlotNumber;
			var drive = Module.ParentDrive;
			drive.Slot(slotNumber).Device = safetyModule;
			IDevice device = drive.Slot(slotNumber).Device;
			ViewDevice = device;
			Module = device as IOption;
			Slot = drive.Slot(slotNumber);
		}

		private void CopyProperties(IEnumerable<FenveZa.PropertyCollection.PropertyItem> properties, IPropertyCollection target)
		{
			// Null or empty property lists leave the target untouched.
			if (!properties?.Any() ?? true) return;

			foreach (var propertyItem in properties)
			{
				target?.SetProperty(propertyItem.Name, propertyItem.Value, true);
			}
		}

		private bool CanSaveMigrationDetails()
		{
			return MigrationContext != null;
		}

		private void SaveMigrationDetails()
		{
			var saveFileDialog = new SaveFileDialog
			{
				FileName = "Migration",
				DefaultExt = ".csv",
				Filter = "Comma separated values (.csv)|*.csv"
			};
			
			// ShowDialog returns a nullable bool; cancelling gives false or null and nothing is
			// written.
			if (saveFileDialog.ShowDialog() != true) return;

			var converter = new MigrationContextToDetailsStringConverter();
			var migrationContextDetailsString = converter.Convert(MigrationContext, null, null, null) as string;
			WriteStringToFile(saveFileDialog.FileName, migrationContextDetailsString);
		}

		private void WriteStringToFile(string filepath, string content)
		{
			try
			{
				// Append set to false replaces any existing file at the chosen path.
				using (var streamWriter = new StreamWriter(filepath, false))
				{
					streamWriter.WriteLine(content);
				}
			}
			catch (Exception ex) when (ex is UnauthorizedAccessException or ArgumentException or IOException or SecurityException)
			{
				// Logged to the console and rethrown, so the caller still sees the failure.
				Console.WriteLine(ex);
				throw;
			}
		}
	}
}
