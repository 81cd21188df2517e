namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Commands
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using ActivityShell.Commands;
	using Devices;
	using Parameters;
	using Services.Files;
	using Strings;
	using ViewModels;

	/// <summary>
	/// Remove parameters from an existing file command
	/// </summary>
	[ExportCommand]
	internal class RemoveFromFileCommand: Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RemoveFromFileCommand"/> class.
		/// </summary>
		public RemoveFromFileCommand() : base(SR.ListingToFileHelper_DeleteFromCustomListTitle, "RemoveFromFileCommand", typeof(RemoveFromFileCommand))
		{
		}

		/// <summary>
		/// Executes the specified command context.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		protected override void OnExecute(CommandContext commandContext)
		{
			// The selected parameters and the sender arrive wrapped in the context's Parameter,
			// not as the context itself.
			if (commandContext.Parameter is not SendToFileCommandContext context)
			{
				return;
			}

			if (context.Sender is not MainViewModel model)
			{
				return;
			}

			// Removal only makes sense when the listing is showing a file; any other filter leaves
			// nothing to remove from.
			if (model.SelectedFilter is not IFileObject fileObject)
			{
				return;
			}

			// The file is written before the reload below, so the reloaded listing reflects the
			// removal.
			RemoveFromExistingFile(fileObject.FilePath, context.Parameters);

			// force reload
			model.SelectedFilter = null;
			// Setting null first means the second assignment is a real change, so the same file is
			// loaded again from disk.
			model.SelectedFilter = fileObject;
		}

		/// <summary>
		/// Determines whether [is available] [the specified command context].
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>
		///   <c>true</c> if [is available] [the specified command context]; otherwise, <c>false</c>.
		/// </returns>
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			if (commandContext is not SendToFileCommandContext { Sender: MainViewModel model })
			{
				return false;
			}

			// The command is offered only while the listing shows a file, the reverse of the send
			// commands.
			return model.SelectedFilter is IFileObject;
		}

		/// <summary>
		/// Determines whether the command can execute. If not the parent to this and children commands will not be added into the gui.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>
		/// true if this command can execute; otherwise, false.
		/// </returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			return true;
		}

		/// <summary>
		/// Removes the paramters from the specified VSD file
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="selectedParameters">The selected parameters.</param>
		private static void RemoveFromExistingFile(string path, IEnumerable<IParameter> selectedParameters)
		{
			// A missing path is logged and skipped rather than treated as an error, so the caller
			// still reloads.
			if (!File.Exists(path))
			{
				Logger.Debug("File path supplied does not exist so can not remove parameters from existing file");
				return;
			}

			// The parameters are materialised once so that the empty check and the loop do not
			// enumerate a lazy sequence twice.
			var pars = selectedParameters as IList<IParameter> ?? selectedParameters.ToList();
			if (!pars.Any())
			{
				Logger.Debug("No parameters selected to remove from existing file.");
				return;
			}

			try
			{
				var file = new ParameterFile();
				// If loading fails, nothing is removed and the file on disk is left untouched.
				if (file.Load(path) == ParameterFileStatus.Success)
				{
					foreach (var p in pars)
					{
						// Parameters of an option device in a slot above zero are stored under
						// that slot's section, so they must be removed from there.
						if (p.Owner is IDevice device && device.SlotNumber > 0)
						{
							var slotdata = file.Slot(device.SlotNumber);
							// A slot the file has no section for holds none of these parameters,
							// so it is skipped.
							slotdata?.RemoveParameter(p);
						}
						else
						{
							// Parameters with no device owner, or owned by slot zero, live at the
							// top level of the file.
							file.RemoveParameter(p);
						}
					}

					// The file is saved once after all removals, so a load failure or an exception
					// part way through leaves it unchanged.
					file.Save();
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and not rethrown, so the caller still performs its reload.
				Logger.Error(ex, "Error removing parameters to existing file");
			}
		}
	}
}
