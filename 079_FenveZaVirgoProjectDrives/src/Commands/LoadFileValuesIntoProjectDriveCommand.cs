using System;
using System.Collections.Generic;
using System.IO;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Parameters;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Common.Utils;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command implementation for loading a parameter file into a project drive.
	/// </summary>
	[ExportCommand("Project")]
	public sealed class LoadFileValuesIntoProjectDriveCommand : Command
	{
		#region Fields

		private Uri _imageUri;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LoadFileValuesIntoProjectDriveCommand"/>
		/// class.
		/// </summary>
		public LoadFileValuesIntoProjectDriveCommand() : base(
			SR.LoadParameterFileIntoProjectCmdTitle,
			"Project.Drives.LoadFileValuesIntoProjectDrive",
			typeof(Command),
			SR.LoadParameterFileIntoProjectCmdTooltip)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this instance has image.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has image; otherwise, <c>false</c>.
		/// </value>
		public override bool HasImage
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the URI to an image to use with this command.
		/// </summary>
		/// <value>The image's <see cref="Uri"/>.</value>
		public override Uri ImageUri
		{
			get
			{
				// The pack URI is built on first use and then cached.
				if (_imageUri == null)
				{
					_imageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/OpenFolder.png");
				}

				return _imageUri;
			}
		}

		/// <summary>
		/// Gets the sort index.
		/// </summary>
		/// <value>The sort index.</value>
		public override int SortIndex
		{
			get
			{
				return 51;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Determines whether this command can be executed
		/// </summary>
		/// <param name="commandContext">The command context to check execution against</param>
		/// <returns>
		///   <c>true</c> if this command can be executed; otherwise <c>false</c>.
		/// </returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			// Can only load a parameter file into an offline drive
			var drive = commandContext.Parameter as IDrive;
			if (drive != null)
			{
				// A drive parameter is judged by its own online state; a file item is judged by
				// the state of the drive that owns it.
				return drive.OnlineState == Common.Devices.OnlineState.Offline;
			}

			var fileObject = commandContext.Parameter as IFileObject;
			if (fileObject != null)
			{
				var parameterDrive = GetDrive(fileObject);
				if (parameterDrive == null)
				{
					return false;
				}

				return parameterDrive.OnlineState == Common.Devices.OnlineState.Offline;
			}

			return false;            
		}

		/// <summary>
		/// Determines whether this command is availble.
		/// </summary>
		/// <param name="commandContext">The command context to check availability against</param>
		/// <returns>
		///   <c>true</c> if this command is available; otherwise <c>false</c>.
		/// </returns>
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			// Never shown in the project tree context, unlike the other drive commands here.
			if (commandContext.Context == "Project.Tree")
			{
				return false;
			}

			var fileObject = commandContext.Parameter as IFileObject;
			if (fileObject != null)
			{
				// Only check the file extension as the files may have been changes since being saved in the project
				var parameterFileExtension = Path.GetExtension(fileObject.FilePath);
                
				// Files with these extensions can be downloaded using the DPL or DTL
				if (string.Equals(parameterFileExtension, ParameterFileExtensions.ParameterFile, StringComparison.OrdinalIgnoreCase) ||
				    string.Equals(parameterFileExtension, ParameterFileExtensions.MacroParameterFile, StringComparison.OrdinalIgnoreCase))
				{
					// Command is only available if part of an offline project drive parameter file
					// (Project state doesn't matter as the parameter file can be selected in edit mode also)
					return GetDrive(fileObject) != null;
				}
			}
			else if (commandContext.Parameter is IDevice)
			{
				// Any device is offered, but CanExecute accepts only offline drives, so other
				// devices show disabled.
				return true;
			}

			return false;
		}

		/// <summary>
		/// Executes this command.
		/// </summary>
		/// <param name="commandContext">The command context to execute</param>
		protected override void OnExecute(CommandContext commandContext)
		{
			IDrive drive = null;
			IParameterFile parameterFile = null;
			string fileName = null;

			var fileObject = commandContext.Parameter as IFileObject;
			if (fileObject != null)
			{
				drive = GetDrive(fileObject);
				if (drive != null)
				{
					fileName = fileObject.FilePath;
				}
				else
				{
					// IVirgoFile but not part of a drive?
					MessageDialog.Error(SR.LoadFileValuesIntoProjectDriveCommand_FileLocateError);
				}
			}
			else
			{
				var dr = commandContext.Parameter as IDrive;
				if (dr != null)
				{
					drive = dr;
					// An empty file name, unlike null, passes the guard below and is handed on to
					// the service.
					fileName = string.Empty;
				}
				else if (commandContext.Parameter is KeyValuePair<IDrive, IParameterFile> classifierFilePair)
				{
					drive = classifierFilePair.Key;
					parameterFile = classifierFilePair.Value;
				}
				else if (commandContext.Parameter is KeyValuePair<IDrive, string> types)
				{
					drive = types.Key;
					fileName = types.Value;
				}
			}

			// A drive with neither a parameter file nor a file name is ignored, so unknown
			// parameter kinds do nothing.
			if (drive == null || (parameterFile == null && fileName == null))
			{
				return;
			}

			using (new WaitCursor())
			{
				var service = IoC.GetInstance<IParameterFileService>();
				if (service == null)
				{
					return;
				}

				// Need full load and merge into empty drive so that all values are sent and stored in the editor
				var options =
					ParameterFileLoadOptions.DialogDisplayMode
					| ParameterFileLoadOptions.MergeWithEmptyDrive;

				if (parameterFile != null)
				{
					service.LoadParameterFileIntoDevice(
						parameterFile,
						drive,
						MergeOptions.MergeAll,
						options,
						out var _);
				}
				else
				{
					service.LoadParameterFileIntoDevice(
						fileName,
						drive,
						MergeOptions.MergeAll,
						options,
						out var _);
				}
			}
		}

		/// <summary>
		/// Gets the drive belonging to the parameter for file drive browser parser.
		/// </summary>
		/// <param name="parameter">The parameter drive browser parser.</param>
		/// <returns>A drive or <c>null</c> if the parameter is not part of a VirgoFileDriveBrowser.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="parameter"/> is
		/// <c>null</c>.</exception>
		private static IDrive GetDrive(object parameter)
		{
			// Callers test for null before calling, so this throw flags a misuse, not user input.
			if (parameter == null)
			{
				throw new ArgumentNullException(nameof(parameter));
			}

			if (parameter is not CTItem ctItem)
			{
				return null;
			}

			// Walks up the tree from the item to the nearest drive ancestor; null when there is
			// none.
			var lookup = CTItem.RecursiveParentLookup<IDrive>(ctItem);
			return lookup as IDrive;
		}

		#endregion
	}
}
