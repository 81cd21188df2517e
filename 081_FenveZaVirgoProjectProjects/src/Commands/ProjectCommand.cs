/*
 * Base for the project ribbon and file menu commands, supplying shared defaults: each constructor
 * forwards to Command and derives ImageUri from the command name, Index mirrors SortIndex, Group
 * is "Project" and OnCanExecute returns true. Subclasses must supply KeyTipAccessText.
 */
using System;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;

namespace FenveZa.Virgo.Project.Projects.Commands
{
    /// <summary>
    /// Abstract project command.
    /// </summary>
    public abstract class ProjectCommand : Command, IProjectCommand, IRibbonProjectTabCommand, IRibbonCommand, IRibbonFileMenuCommand
    {

        #region Properties

        public IProject Project { get; set; }

        /// <summary>
        /// The private setter is never called here, so the value stays default unless overridden.
        /// </summary>
        public virtual ProjectTabGroup ProjectTabGroup { get; private set; }
        #endregion

        #region Properties

        public virtual int Index
        {
            // Ribbon ordering reuses SortIndex, e.g. 300 for CloseProjectCommand.
            get { return SortIndex; }
        }

        public virtual string Group
        {
            get { return "Project"; }
        }
        public abstract string KeyTipAccessText { get; }
        #endregion
        #region Constructors

        protected ProjectCommand(string text, string name, Type ownerType)
            : base(text, name, ownerType)
        {
            // E.g. name "CloseProjectCommand" yields "/Images/CloseProjectCommand.png", so each
            // command needs an image file named after it.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(string.Format("/Images/{0}.png", name));
        }

        protected ProjectCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(string.Format("/Images/{0}.png", name));
        }

        protected ProjectCommand(string text, string name, Type ownerType, string tooltip, string description)
            : base(text, name, ownerType, tooltip, description)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(string.Format("/Images/{0}.png", name));
        }
        #endregion

        #region Command logic

        /// <summary>
        /// This property determines if a command can execute.
        /// </summary>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Returns the display text, so list controls show the command's caption.
            return Text;
        }

        #endregion

    }

}
