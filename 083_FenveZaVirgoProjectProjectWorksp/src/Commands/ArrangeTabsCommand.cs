using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Virgo.ProjectActivity.Workspace.Commands;
using FenveZa.Virgo.Project.ProjectWorkspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
using System;
using System.Windows;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// Abstract base class for the arrange ribbon commands
    /// </summary>
    public abstract class ArrangeTabsCommand : TabsCommand
    {
        #region Constants
        /// <summary>
        /// Time in ms to defer the layout action
        /// </summary>
        protected const int DefferedLayoutActionTime = 150;
        #endregion Constants

        #region Methods

        /// <summary>
        /// When overriden in the derived classed, it applies new layout after <see cref="DefferedLayoutActionTime"/> has been passed.
        /// </summary>
        protected abstract void ApplyNewLayout();
        #endregion Methods

        #region Constructors
        /// <summary>
        /// Initialize a new instance of the ArrangeTabsCommand class
        /// </summary>
        /// <param name="text">Command display text</param>
        /// <param name="name">Command name</param>
        /// <param name="tooltip">Command tooltip</param>
        protected ArrangeTabsCommand(string text, string name, string tooltip)
            : base(text, name, typeof(ArrangeTabsCommand), tooltip)
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Executes the command action.
        /// </summary>
        /// <param name="commandContext">The context used to execute a command.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            // ChangeLayoutMode runs under the wait cursor. The deferred layout runs after the
            // using block ends.
            using (new WaitCursor())
            {
                // Swap layout mode
                this.ProjectWorkspace.ChangeLayoutMode(false);

                // Apply new layout after a while so the underlying command logic is
                // completed and the UI has time to display the command button has been changed
                DeferredAction
                    .Create(ApplyNewLayout)
                    .Defer(new TimeSpan(0, 0, 0, 0, DefferedLayoutActionTime));
            }
        }

        /// <summary>
        /// The project window tab group that this command should exist within.
        /// </summary>
        public override ProjectWindowTabGroup ProjectWindowTabGroup
        {
            get
            {
                // Cascade and both tile commands sit in the Arrange group.
                return ProjectWindowTabGroup.Arrange;
            }
        }
        #endregion Methods
    }
}
