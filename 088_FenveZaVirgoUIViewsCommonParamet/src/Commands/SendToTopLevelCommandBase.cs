namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Commands
{
	using System.IO;
	using ActivityShell.Commands;
	using Services.Files;
	using ViewModels;

	/// <summary>
	/// Base class for the parent command of file send command
	/// </summary>
	public abstract class SendToTopLevelCommandBase : ContainerCommand
	{
		/// <summary>
		/// Max number of files allowed in the recent menu.
		/// </summary>
		protected const int MaxNumberOfRecentFiles = 10;

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToTopLevelCommandBase" /> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="name">The name.</param>
		protected SendToTopLevelCommandBase(string text, string name)
			: base(text, name, typeof(SendToFileBaseCommand))
		{
		}

		/// <summary>
		/// Create a new command
		/// </summary>
		/// <returns>
		/// SendToFileBaseCommand
		/// </returns>
		protected abstract SendToFileBaseCommand CreateNewCommand();

		/// <summary>
		/// Populate the children commands
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>
		/// int
		/// </returns>
		protected abstract int Populate(SendToFileCommandContext context);

		/// <summary>
		/// Determines whether the command can execute. If not the parent to this and children commands will not be added into the gui.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>
		///   <c>true</c> if this command can execute; otherwise, <c>false</c>.
		/// </returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			// Whether the menu appears is decided by OnIsAvailable, not here.
			return true;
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
			// The send menus need the main listing view model, because they depend on what it
			// currently shows.
			if (commandContext is not SendToFileCommandContext { Sender: MainViewModel model })
			{
				return false;
			}

			// Do not allow if current selected item is already a file.
			if (model.SelectedFilter is IFileObject)
			{
				return false;
			}

			// The child list is rebuilt every time availability is checked, so the recent files
			// reflect the store's current contents.
			var count = BuildChildList(commandContext);
			return count > 0;
		}

		/// <summary>
		/// Build the list of child commands
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>
		/// int
		/// </returns>
		protected override int BuildChildList(CommandContext commandContext)
		{
			// Children are cleared first so that repeated checks do not pile up duplicate entries.
			Children.Clear();
			// The "New" entry always comes first, so the count is at least one and the menu stays
			// available even when the store is empty.
			Children.Add(CreateNewCommand());
			if (commandContext is SendToFileCommandContext context)
			{
				// Populate's return value is ignored, and the count is taken from Children.
				Populate(context);
			}

			return Children.Count;
		}

		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>The file name</returns>
		protected static string GetFileName(string path)
		{
			var file = new FileInfo(path);
			// The extension is removed as a whole unit, so the base name stays intact.
			return Path.GetFileNameWithoutExtension(file.Name);
		}
	}
}
