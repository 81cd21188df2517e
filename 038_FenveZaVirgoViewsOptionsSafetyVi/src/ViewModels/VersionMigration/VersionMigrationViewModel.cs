/*
 * Lets the user migrate a safety option module to a newer version of its classifier. On
 * initialisation it reads the module and its slot from the view device and lists the slot's
 * classifiers that match the module ignoring version but are newer. Choosing a TargetClassifier
 * runs ModuleVersionMigrator in the background, and only the latest request's result becomes
 * MigrationContext, which enables the two commands. Applying swaps the migrated module into the
 * slot, copies the stored properties onto it, clears sign-off data and may open the safety setup
 * view. Saving writes a chosen migration step as CSV.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.Converters;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration;
using Microsoft.Win32;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.VersionMigration
{
	[ExportDriveView("Virgo.Views.Options.SafetyViews.SafetyVersionTool")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class VersionMigrationViewModel : MainViewModel
	{
		/// <summary>
		/// Used to close views of the old module before the swap and to open the setup view
		/// afterwards.
		/// </summary>
		[Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
		private IWorkspaceManager _workspaceManager;
		private ICommand _saveMigrationDetailsCommand;
		private ICommand _applyMigrationCommand;

		public ICommand SaveMigrationDetailsCommand
		{
			get
			{ 
				// Created once on first read; its parameter is the classifier whose migration
				// snapshot is exported.
				return _saveMigrationDetailsCommand ?? (_saveMigrationDetailsCommand = new DelegateCommand<IClassifier>(SaveMigrationDetails, CanSaveMigrationDetails));
			}
		}

		public ICommand ApplyMigrationCommand
		{
			get
			{
				return _applyMigrationCommand ?? (_applyMigrationCommand = new DelegateCommand(ApplyMigration, CanApplyMigration));
			}
		}
        
		/// <summary>
		/// Set in InitialiseMain and replaced by SetSafetyModule when a migration is applied.
		/// </summary>
		private IOption Module { get; set; }
        private ISlot Slot { get; set; }

		public List<IClassifier> AvailableClassifiers { get; private set; } = new List<IClassifier>();

		private bool _working;

		/// <summary>
		/// Set true when a migration starts and cleared inside the background task before the
		/// result is handed back; only real changes raise PropertyChanged.
		/// </summary>
		public bool Working
		{
			get { return _working; }
			private set
			{
				if (_working != value)
				{
					_working = value;
					RaisePropertyChanged(nameof(Working));
				}
			}
		}

		private IClassifier _targetClassifier;

		public IClassifier TargetClassifier
		{
			get { return _targetClassifier; }
			// Every assignment, even of the same classifier or of null, is followed by
			// PerformMigration, which returns early for null.
			set
			{
				_targetClassifier = value;
				RaisePropertyChanged(nameof(TargetClassifier));

				PerformMigration();
			}
		}

		private MigrationContext _migrationContext;
		/// <summary>
		/// Counts migration requests so a finished task can tell whether a newer one has started
		/// since.
		/// </summary>
		private int _migrationRequest;
		public MigrationContext MigrationContext
		{
			get { return _migrationContext; }
			set
			{
				_migrationContext = value;
				RaisePropertyChanged(nameof(MigrationContext));
				// Makes WPF re-query both commands, whose availability depends on
				// MigrationContext.
				CommandManager.InvalidateRequerySuggested();
			}
		}

        protected override void InitialiseMain()
        {
            Module = ViewDevice as IOption;
            Slot = Module?.ParentDrive.Slot(Module.SlotNumber);

            PopulateAvailableClassifiers();
        }

        private void PopulateAvailableClassifiers()
        {
            // A null Slot or Available gives an empty list. Example: a module at version 3 whose
            // slot offers versions 2, 4 and 5 of the same classifier gets [5, 4].
            AvailableClassifiers = (
                    Slot?.Available?
                    .Where(classifier => classifier.EqualsIgnoreVersion(Module.Classifier))
                    .Where(classifier => classifier.Version.Value > Module.Classifier.Version.Value)
                    ?? new IClassifier[] { })
                .OrderByDescending(classifier => classifier.Version.Value)
                .ToList();

            RaisePropertyChanged(nameof(AvailableClassifiers));
        }

        private void PerformMigration()
        {
            if (Module == null)
                return;

            if (TargetClassifier == null)
                return;

            Working = true;
            // Clearing the context disables both commands while the new migration runs.
            MigrationContext = null;

            // If the user picks version 4 and then 5, the requests are 1 and 2. The version 4
            // result arrives with 1 != 2 and is dropped, even if it finishes last.
            var request = ++_migrationRequest;
            // Captured so the task migrates the classifier chosen now, not whatever
            // TargetClassifier holds when it runs.
            var target = TargetClassifier;

            // The continuation runs on the synchronization context current when PerformMigration
            // is called, so MigrationContext is set there.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var mcontext = new ModuleVersionMigrator().Migrate(Module, target);

                Working = false;

                return mcontext;
            }).ContinueWith(task =>
            {
                if (request != _migrationRequest)
                    return;

                // Reading Result rethrows any failure of Migrate wrapped in an AggregateException.
                MigrationContext = task.Result;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Apply needs a successful result with a target module that is not the very object already
        /// held as Module.
        /// </summary>
        private bool CanApplyMigration()
		{
			if (MigrationContext?.Result != MigrationResult.Success)
				return false;

			if (MigrationContext?.TargetModule == null)
				return false;

			if (MigrationContext?.TargetModule == Module)
				return false;

			return true;
		}

		/// <summary>
		/// The order matters. Module still refers to the old module until SetSafetyModule, after
		/// which the copying and property removal act on the new one. The sign-off properties are
		/// removed only after copying, so copied values for them do not survive.
		/// </summary>
		private void ApplyMigration()
		{
			var device = this.ViewDevice as IOption;

			// Nothing happens when the view device is not an option.
			if (device == null)
				return;

			// Close any views that might be using the module by accident
			_workspaceManager.CloseAllViewsForObject(device);

            // Delete any login file (if it exists) as this will invalidate the signature
            device.SafetyManager().DeleteLoginSettingsFile();

            // Set the slot address to the new module and store the old as we'll need some info from it later
            SetSafetyModule(MigrationContext.TargetModule);

			// Copy all properties from the old module to the new module
			CopyProperties(MigrationContext.TargetModuleProperties, Module);

            // Remove the stored properties that are related to signing off and verification
            // Some modules may not have these present, but it won't cause any complications removing them anyway
            Module.RemoveProperty("Safety.LastDownload");
			Module.RemoveProperty("Safety.SignedOffSignature");
			Module.RemoveProperty("Safety.VerificationSuccessful");
			Module.RemoveProperty("Safety.VerifiedSignature");
			Module.RemoveProperty("Safety.Signature");

            // Load user units from device, this means any stored user units will be loaded if defined on safety device rather than drive option
            IoC.GetInstance<IUserUnitManager>().LoadUserUnitsFromDevice(Module);

            // Open safety setup screen if module version is now greater than minimum safety version
            if (Module.OptionIsMinimumVersionSafetyOption())
			{
                // The view opens on the new module, since Module now refers to it.
                _workspaceManager.OpenView("Virgo.Views.Options.SafetyViews.SafetySetup", Module);
			}
		}

		/// <summary>
		/// Slot number and drive are read from the old module before it is replaced. The view
		/// device is then re-read from the slot, and Module becomes null if the new device is not
		/// an IOption.
		/// </summary>
		private void SetSafetyModule(IDevice safetyModule)
		{
			var moduleSlotNumber = Module.SlotNumber;
			var drive = Module.ParentDrive;
			drive.Slot(moduleSlotNumber).Device = null;
			drive.Slot(moduleSlotNumber).Device = safetyModule;
            ViewDevice = drive.Slot(moduleSlotNumber).Device;
			Module = ViewDevice as IOption;
            Slot = drive.Slot(moduleSlotNumber);
        }

		private void CopyProperties(IEnumerable<PropertyCollection.PropertyItem> properties, PropertyCollection.IPropertyCollection target)
		{
			// Null or empty input copies nothing; a null target skips every SetProperty call.
			if (properties == null || !properties.Any())
				return;

			foreach (var sourceProperty in properties)
			{
				target?.SetProperty(sourceProperty.Name, sourceProperty.Value);
			}
		}

		private bool CanSaveMigrationDetails(IClassifier classifier)
		{
			// False when there is no migration context or no history step starts at the given
			// classifier's version.
			var canExport = MigrationContext?.MigrationHistory.FirstOrDefault(h => h.StartClassifier != null && h.StartClassifier.Version.Value == classifier?.Version.Value);

			return canExport != null;
		}

		private void SaveMigrationDetails(IClassifier sourceClassifier)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.FileName = "Migration"; // Default filename
			dialog.DefaultExt = ".csv"; // Default file extension
			dialog.Filter = "Comma separated values (.csv)|*.csv"; // Filter files by extension

			var dialogueSuccess = dialog.ShowDialog();

			// Cancelling the dialog returns without writing anything.
			if (dialogueSuccess != true)
				return;

			var converter = new MigrationSnapshotToDetailsStringConverter();

			// Picks the first history step whose start version matches the command parameter; if
			// none matches, the converter receives null.
			var selectedSnapshot = MigrationContext?.MigrationHistory.FirstOrDefault(h => h.StartClassifier != null && h.StartClassifier.Version.Value == sourceClassifier?.Version.Value);

			// content is null when the converter's result is not a string.
			var content = converter.Convert(selectedSnapshot, null, null, null) as string;

			WriteStringToFile(dialog.FileName, content);
		}

		private void WriteStringToFile(string filepath, string content)
		{
			try
			{
				// The false argument overwrites an existing file rather than appending to it.
				using (var stream = new StreamWriter(filepath, false))
				{
					stream.WriteLine(content);
				}
			}
			catch (Exception ex) when (ex is UnauthorizedAccessException || ex is ArgumentException || ex is IOException || ex is SecurityException)
			{
				// Only these file errors are logged to the console and then rethrown unchanged;
				// other exceptions pass through without logging.
				Console.WriteLine(ex);

				throw;
			}
		}
    }
}
