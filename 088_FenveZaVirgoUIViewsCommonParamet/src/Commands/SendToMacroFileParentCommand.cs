using FenveZa.Core.Data;
using FenveZa.Services.Files.Filestore;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Commands
{
	using System.Linq;
	using ActivityShell.Commands;
	using Devices;
	using Files;
	using Strings;

	/// <summary>
	/// Parent command to send a list of parameters to a macro file
	/// </summary>
	[ExportCommand]
	public class SendToMacroFileParentCommand: SendToTopLevelCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SendToMacroFileParentCommand"/> class.
		/// </summary>
		public SendToMacroFileParentCommand() : base(SR.ListingToFileHelper_SendToMacroFile, "SendToMacroFileParentCommand")
		{
		}

		/// <summary>
		/// Create a new command
		/// </summary>
		/// <returns>SendToFileBaseCommand</returns>
		protected override SendToFileBaseCommand CreateNewCommand()
		{
			// The path "New" tells SendToMacroFile to create a file instead of appending to one.
			return new SendToMacroFile(SR.ListingToFileHelper_NewMacroFile, "New", "New");
		}

		/// <summary>
		/// Populate the children commands
		/// </summary>
		/// <param name="context">The context object</param>
		/// <returns>
		/// int
		/// </returns>
		protected override int Populate(SendToFileCommandContext context)
		{
			var item = context?.Device as CTItem;

			if (item != null)
			{
				// We need to get the drive
				item = CTItem.RecursiveParentLookup<IDrive>(item);
				// Macro files come from the drive's macro store, which is separate from the custom
				// list store.
				var filestoreServiceProvider = item.GetChild<IFilestoreServiceProvider>(FileStoreIdentifiers.MacroFileStore);
				if (filestoreServiceProvider != null)
				{
					// Get list of files within the store
					var list = filestoreServiceProvider.Filestore.GetFiles();

					// now create the list of sub commands
					var count = list.Count();
					// The list is capped at MaxNumberOfRecentFiles and follows the store's
					// ordering.
					if (count > MaxNumberOfRecentFiles)
					{
						count = MaxNumberOfRecentFiles;
					}

					for (var i = 0; i < count; i++)
					{
						// The full path serves as both the command name and the target. The menu
						// text is the bare file name.
						Children.Add(new SendToMacroFile(GetFileName(list[i]), list[i], list[i]));
					}
				}
			}

			// BuildChildList counts Children directly, so the 0 returned here does not affect
			// availability.
			return 0;
		}
	}
}
