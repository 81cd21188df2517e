using FenveZa.Core.Data;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Commands
{
	using System.Linq;
	using ActivityShell.Commands;
	using Devices;
	using Files;
	using Services.Files.Filestore;
	using Strings;

	/// <summary>
	/// Used to send parameters to a new or existing file
	/// </summary>
	[ExportCommand]
	public class SendToCustomListParentCommand: SendToTopLevelCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SendToCustomListParentCommand"/> class.
		/// </summary>
		public SendToCustomListParentCommand() : base(SR.ListingToFileHelper_SendToCustomList, "SendToMacroFileParentCommand")
		{
		}

		/// <summary>
		/// Create a new command
		/// </summary>
		/// <returns>
		/// SendToFileBaseCommand
		/// </returns>
		protected override SendToFileBaseCommand CreateNewCommand()
		{
			// The path "New" is the marker that makes the child create a file instead of opening
			// one.
			return new SendToCustomList(SR.ListingToFileHelper_NewCustomList, "New", "New");
		}

		/// <summary>
		/// Populate the children commands
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>
		/// int
		/// </returns>
		protected override int Populate(SendToFileCommandContext context)
		{
			var item = context?.Device as CTItem;
			if (item != null)
			{
				// Custom list files are stored per drive, so the store is looked up on the parent
				// drive.
				item = CTItem.RecursiveParentLookup<IDrive>(item);
				if (item.GetChild<IFilestoreServiceProvider>(FileStoreIdentifiers.DriveCustomListFileStore) is { } filestoreServiceProvider)
				{
					var list = filestoreServiceProvider.Filestore.GetFiles();
					var count = list.Count();
					// The menu shows at most MaxNumberOfRecentFiles entries, taken in the order
					// the store returns them. With 14 files, 10 are listed.
					if (count > MaxNumberOfRecentFiles)
					{
						count = MaxNumberOfRecentFiles;
					}

					for (var i = 0; i < count; i++)
					{
						// The path doubles as the command name, and the display text is the file
						// name without its extension.
						Children.Add(new SendToCustomList(GetFileName(list[i]), list[i], list[i]));
					}
				}
			}

			// The caller counts Children itself, so this return value is not used there.
			return 0;
		}
	}
}
