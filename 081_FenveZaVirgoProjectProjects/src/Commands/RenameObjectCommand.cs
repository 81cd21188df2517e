using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.Common.Utils;
using Lazy = System.Lazy<FenveZa.Services.UI.Workspace.IGlobalWorkspaceManager>;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.Project.Projects.Dialogs;
using FenveZa.Virgo.Project.Projects.Strings;

namespace FenveZa.Virgo.Project.Projects.Commands
{

	/// <summary>
	/// Handles command for renaming a project object.
	/// </summary>
	[ExportCommand]
	public class RenameObjectCommand : Command
	{
		
		#region Imports

		/// <summary>
		/// Gets or sets the global workspace manager.
		/// </summary>
		/// <value>
		/// The global workspace manager.
		/// </value>
        [Import]
	    private Lazy _globalWorkspaceManager;

	    #endregion

	    #region Constructors

	    /// <summary>
		/// Initializes a new instance of the <see cref="RenameObjectCommand"/> class.
		/// </summary>
		public RenameObjectCommand()
			:base(SR.RenameObjectCommandCaption, "RenameObject", typeof(RenameObjectCommand))
		{
			// Set by hand because this command derives from Command, not ProjectCommand.
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/RenameObjectCommand.png");
		}
        #endregion
        public override int SortIndex
        {
            get
            {
                return 400;
            }
        }

		#region Methods

		/// <summary>
		/// This property indicates whether the command should appear in a ribbon context.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>The availability.</returns>
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			// Shown only in the project tree and only for objects that can be renamed.
			return commandContext != null
                   && commandContext.Context == ProjectIds.ProjectTreeCommandContext
                   && commandContext.Parameter is IRenamable;
		}

		/// <summary>
		/// This property determines if a command can execute.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>The execute state.</returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
		    string message;
			var selectedObject = commandContext.Parameter as IRenamable;
			// Disabled when the object refuses renaming; the reason message is ignored.
			return selectedObject != null && selectedObject.CanRename(out message);
		}

		/// <summary>
		/// This executes the command.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		protected override void OnExecute(CommandContext commandContext)
		{
			var selectedObject = commandContext.Parameter as IRenamable;

		    if(selectedObject == null)
				return;

		    var renameDialog = new RenameObjectDialog(selectedObject);

			// Rename runs only after a true dialog result, and a false return from Rename shows a
			// warning.
			if (true == renameDialog.ShowDialog())
				if (false == selectedObject.Rename(renameDialog.NewName))
					MessageDialog.Warning(SR.RenameObjectCommandFailed, Text, null, MessageBoxFlags.None);
		}

		#endregion

	}
}
