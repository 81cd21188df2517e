namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Commands
{
	using System;
	using ActivityShell.Commands;
	using Core.Data;
	using Devices;
	using Files;
	using FenveZa.Files;
	using Services.Files.Filestore;
	using Strings;

	/// <summary>
	/// Send parameters to a new or existing file command
	/// </summary>
	public class SendToCustomList: SendToFileBaseCommand
	{
		/// <summary>
		/// Gets the file type name format function
		/// </summary>
		protected override string FileTypeNameFormatStr => SR.ListingToFileHelper_CustomListStringPrefix;

		/// <summary>
		/// Gets the File type extension
		/// </summary>
		protected override string FileTypeExt => ParameterFileExtensions.CustomListFile;

		/// <summary>
		/// Gets the file type filter
		/// </summary>
		protected override string FileTypeFilter => ParameterFileExtensions.CustomListFileFilterText;

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToCustomList"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="name">The name.</param>
		/// <param name="path">The path.</param>
		public SendToCustomList(string text, string name, string path) : base(text, name, path)
		{
		}

		/// <summary>
		/// Executes the specified command context.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		protected override void OnExecute(CommandContext commandContext)
		{
			if (commandContext is not SendToFileCommandContext context)
			{
				return;
			}

			// The "New" entry carries the literal path "New" instead of a real file, so this
			// comparison picks creating a file over appending to one.
			if (string.Equals(FilePath, NewFileString, StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					var item = context.Device as CTItem;
					if (item != null)
					{
						// The file store belongs to the drive, so the lookup walks up from
						// whatever device the listing shows.
						item = CTItem.RecursiveParentLookup<IDrive>(item);

						// Without a custom list store on the drive, nothing happens and nothing is
						// logged.
						if (item.GetChild<IFilestoreServiceProvider>(FileStoreIdentifiers.DriveCustomListFileStore) is { } filestoreServiceProvider)
						{
							// The drive found above supplies the file's metadata, such as
							// classifier and mode.
							CreateNewFile(filestoreServiceProvider, item as IDevice, context.Parameters);
						}
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "Error sending values to : {0}", FilePath);
				}
			}
			else
			{
				try
				{
					// FilePath here is a file taken from the custom list store when the menu was
					// built.
					AddToExistingFile(context.Parameters);
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "Error sending values to : {0}", FilePath);
				}
			}
		}
	}
}
