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
	/// Send a list of parameters to a macro file
	/// </summary>
	public class SendToMacroFile : SendToFileBaseCommand
	{
		/// <summary>
		/// Gets the file type name format funct
		/// </summary>
		protected override string FileTypeNameFormatStr => SR.ListingToFileHelper_MacroStringPrefix;

		/// <summary>
		/// Gets the type of the file extensions.
		/// </summary>
		/// <value>
		/// The type of the file extensions.
		/// </value>
		protected override string FileTypeExt => ParameterFileExtensions.MacroParameterFile;

		/// <summary>
		/// Gets the type of the file filter
		/// </summary>
		protected override string FileTypeFilter => ParameterFileExtensions.MacroParameterFileFilterText;

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToMacroFile"/> class.
		/// </summary>
		/// <param name="text">The text to be displayed in the gui</param>
		/// <param name="name">Thename to be passed to the constructor supplied by this method</param>
		/// <param name="path">the file path</param>
		public SendToMacroFile(string text, string name, string path) : base(text, name, path)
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

			// "New" is matched case-insensitively against the marker path set by the parent
			// command.
			if (string.Equals(FilePath, NewFileString, StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					var item = context.Device as CTItem;
					if (item != null)
					{
						// We need to get the drive
						item = CTItem.RecursiveParentLookup<IDrive>(item);

						// With no macro store on the drive, the command does nothing.
						if (item.GetChild<IFilestoreServiceProvider>(FileStoreIdentifiers.MacroFileStore) is { } filestoreServiceProvider)
						{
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
					// FilePath is a file listed from the macro store when the menu was built.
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
