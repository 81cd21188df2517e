namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Commands
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using ActivityShell.Commands;
	using ActivityShell.UI.VisualStructure;
	using Core;
	using Devices;
	using Files;
	using FenveZa.Files;
	using Microsoft.Win32;
	using Parameters;
	using Parameters.Values;
	using Services.Files.Extensions;
	using Services.Files.Filestore;
	using Slots;

	/// <summary>
	/// Send parameters to a new or existing file command
	/// </summary>
	public abstract class SendToFileBaseCommand : Command
	{
		/// <summary>
		/// The new constant string
		/// </summary>
		internal const string NewFileString = "New";

		/// <summary>
		/// Gets the file extension manager.
		/// </summary>
		protected static IFileExtensionManager ExtensionManager { get; } = IoC.GetInstance<IFileExtensionManager>();

		/// <summary>
		/// Gets the type of the file name format function.
		/// </summary>
		protected abstract string FileTypeNameFormatStr { get; }

		/// <summary>
		/// Gets the type of the file extensions.
		/// </summary>
		/// <value>
		/// The type of the file extensions.
		/// </value>
		protected abstract string FileTypeExt { get; }

		/// <summary>
		/// Gets the type of the file filter
		/// </summary>
		protected abstract string FileTypeFilter { get; }

		/// <summary>
		/// Gets the file path
		/// </summary>
		public string FilePath { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToFileBaseCommand" /> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="name">The name.</param>
		/// <param name="path">The path.</param>
		protected SendToFileBaseCommand(string text, string name, string path)
			: base(text, name, typeof(SendToFileBaseCommand))
		{
			// This is either a full file path or NewFileString, and OnExecute branches on which
			// one it is.
			FilePath = path;
		}

		/// <summary>
		/// Determines whether the command can execute. If not the parent to this and children commands will not be added into the gui.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>
		///   <c>true</c> if this command can execute; otherwise, <c>false</c>.
		/// </returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			return true;
		}

		/// <summary>
		/// Create a new file of parameters
		/// </summary>
		/// <param name="fsp">the file store</param>
		/// <param name="parentDevice">The drive that the parameters are for</param>
		/// <param name="selectedParameters">The selected parameters</param>
		internal void CreateNewFile(IFilestoreServiceProvider fsp, IDevice parentDevice, IEnumerable<IParameter> selectedParameters)
		{
			// With no parameters, no dialog is shown and no empty file is created.
			if (selectedParameters == null || !selectedParameters.Any())
			{
				Logger.Debug("No parameters selected to add to existing file.");
				return;
			}

			var pf = new ParameterFile();
			// The suggested name is prefix plus local time plus extension, so a file created at
			// 14:05 gets "…2024-03-01 1405" before the extension. Two files made in the same
			// minute get the same suggestion.
			var filename = Path.Combine(fsp.Filestore.Path, FileTypeNameFormatStr + DateTime.Now.ToString("yyyy-MM-dd HHmm") + FileTypeExt);

			var dlg = new SaveFileDialog
			{
				Filter = FileTypeFilter,
				InitialDirectory = fsp.Filestore.Path,
				FileName = filename
			};

			// Prepare parameter file meta data.
			var result = dlg.ShowDialog();
			// ShowDialog returns a nullable bool, and a closed or cancelled dialog gives false or
			// null, so nothing is written.
			if (result == true)
			{
				try
				{
					pf.Create(dlg.FileName);
					pf.FileType = ParameterFileType.ModifiedParameters;
					pf.Classifier = parentDevice.Classifier;
					pf.Mode = parentDevice.Mode;

					// Custom list files keep only classifier and mode. Other types, such as macro
					// files, also record model, region and the drive's fitted options.
					if (FileTypeExt != ParameterFileExtensions.CustomListFile)
					{
						pf.Model = parentDevice.Model;
						pf.Region = parentDevice.Region;
						foreach (var slot in parentDevice.Slots)
						{
							if (slot.Device != null)
							{
								pf.AddOption(slot.Device, false, -1);
							}
						}
					}

					foreach (var par in selectedParameters)
					{
						AddParameter(pf, par);
					}

					pf.Save();
					// A file saved outside the store folder is registered with the store so that
					// it shows up in the recent list.
					if (!fsp.Filestore.IsLocationInStore(dlg.FileName))
					{
						fsp.Filestore.AddFile(string.Empty, dlg.FileName, true);
					}

					// A store that is not watching its folder would not see the new file until it
					// is refreshed.
					if (!fsp.Filestore.IsMonitoring)
					{
						fsp.Filestore.Refresh();
					}

					if (fsp is IVisualStructureProvider vsp)
					{
						vsp.VisualStructures.IsExpanded = true;
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "Error creating new file and adding parameters");
				}
			}
		}

		/// <summary>
		/// Adds the parameter.
		/// </summary>
		/// <param name="pf">The pf.</param>
		/// <param name="par">The par.</param>
		protected static void AddParameter(IParameterFile pf, IParameter par)
		{
			// Slot zero is the drive itself. Any other number is an option slot whose parameters
			// go in that slot's section.
			var slot = par.ParentMenu.ParentDevice.SlotNumber;
			if (slot == 0)
			{
				pf.AddParameter(par);
				return;
			}

			var classifier = par.ParentMenu.ParentDevice.Classifier;
			var slotData = pf.Slot(slot);
			if (slotData != null)
			{
				// The slot section is kept only when it was written for the same option type as
				// the parameter's device.
				if (slotData.Classifier.Equals(classifier))
				{
					slotData.AddParameter(par);
				}
				else
				{
					// A slot holding a different option type is replaced. This drops every
					// parameter already stored in that slot.
					pf.RemoveOption(slot);
					var data = pf.AddOption(slot, par.ParentMenu.ParentDevice.Classifier);
					data?.AddParameter(par);
				}
			}
			else
			{
				var data = pf.AddOption(slot, par.ParentMenu.ParentDevice.Classifier);
				data?.AddParameter(par);
			}
		}

		/// <summary>
		/// Adds to existing file.
		/// </summary>
		/// <param name="selectedParameters">The selected parameters.</param>
		protected void AddToExistingFile(IEnumerable<IParameter> selectedParameters)
		{
			// A file that no longer exists is skipped silently, apart from the debug log.
			if (!File.Exists(FilePath))
			{
				Logger.Debug("File path supplied does not exist so can not add parameters to no existing file");
				return;
			}

			var pars = selectedParameters as IList<IParameter> ?? selectedParameters.ToList();
			if (!pars.Any())
			{
				Logger.Debug("No parameters selected to add to existing file.");
				return;
			}

			try
			{
				var file = new ParameterFile();
				// Parameters are added only after a successful load, and the file is saved once at
				// the end.
				if (file.Load(FilePath) == ParameterFileStatus.Success)
				{
					foreach (var p in pars)
					{
						AddParameter(file, p);
					}

					file.Save();
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Error addding parameters to existing file");
			}
		}
	}
}
