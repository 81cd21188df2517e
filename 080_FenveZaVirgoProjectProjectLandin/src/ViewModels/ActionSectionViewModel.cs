using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Virgo.ProjectActivity.Templates;

namespace FenveZa.Virgo.Project.ProjectLandingView.ViewModels
{
    /// <summary>
    /// Supplies the create and open project commands and one create command per online project
    /// template; nothing is filled until Initialise runs.
    /// </summary>
    public class ActionSectionViewModel : ViewModelBase
    {
        #region Fields ...

        private ICommandManager _commandManager;

        /// <summary>
        /// Filled by the IoC.SatisfyImports call in the constructor; an empty list simply yields no
        /// template commands.
        /// </summary>
        [ImportMany]
        private List<IProjectTemplate> _projectTemplates;
        #endregion Fields ...

        #region Construction ...
        /// <summary>
        /// Initialises a new instance of the
        /// <see cref="ActionSectionViewModel"/> class.
        /// </summary>
        public ActionSectionViewModel()
        {
            IoC.SatisfyImports(this);
        }

        #endregion Construction ...

        #region Properties ...

        public CommandCollection ProjectCommands
        {
            get;
            private set;
        }

        public List<NewProjectCommandWrapper> NewOnlineProjectTemplateCommands
        {
            get;
            private set;
        }

        #endregion Properties ...

        /// <summary>
        /// Must run before the view binds, since both command lists stay null until here.
        /// </summary>
        internal void Initialise(ICommandManager commandManager)
        {
            Requires.NotNull(commandManager, "commandManager");

            _commandManager = commandManager;

            ProjectCommands = GetProjectCommands();
            NewOnlineProjectTemplateCommands = GetProjectTemplateCommands();
        }

        private CommandCollection GetProjectCommands()
        {
            var projectCommands = new CommandCollection();
            // The indexer lookups assume these command names are registered with the manager; the
            // order added here is the order shown.
            projectCommands.Add(_commandManager.Commands["CreateProjectCommand"]);
            projectCommands.Add(_commandManager.Commands["OpenProjectCommand"]);

            return projectCommands;
        }

        /// <summary>
        /// Every wrapper shares the same create command and passes its template as the parameter,
        /// so the command decides what to create from that parameter.
        /// </summary>
        private List<NewProjectCommandWrapper> GetProjectTemplateCommands()
        {
            // Get the "online templates" for the project
            var templates = _projectTemplates
                .Where(t => t.TemplateType == ProjectTemplateType.Online)
                .OrderBy(t => t.Index);

            var list = new List<NewProjectCommandWrapper>();
            var cmd = _commandManager.Commands["CreateProjectCommand"];

            foreach (var template in templates)
            {
                list.Add(new NewProjectCommandWrapper(cmd, template));
            }

            return list;
        }

        /// <summary>
        /// Command wrapper to wrap any command up and bind the command to a
        /// project template if required.
        /// </summary>
        public class NewProjectCommandWrapper
        {
            /// <summary>
            /// The associated project template if required.
            /// </summary>
            private IProjectTemplate _template;

            /// <summary>
            /// The command to bind
            /// </summary>
            private Command _command;

            /// <summary>
            /// Initialises a new instance of the
            /// <see cref="NewProjectCommandWrapper"/> class.
            /// </summary>
            /// <param name="cmd">The <see cref="Command"/>.</param>
            public NewProjectCommandWrapper(Command cmd)
            {
                _command = cmd;
            }

            /// <summary>
            /// Initialises a new instance of the
            /// <see cref="NewProjectCommandWrapper"/> class.
            /// </summary>
            /// <param name="cmd">The <see cref="Command"/>.</param>
            /// <param name="template">The template.</param>
            public NewProjectCommandWrapper(Command cmd, IProjectTemplate template)
            {
                _command = cmd;
                _template = template;
            }

            public ICommand Command
            {
                get { return _command; }
            }

            public object CommandParameter
            {
                get { return _template; }
            }

            public string Text
            {
                get { return _template == null ? _command.Text : _template.DisplayName; }
            }

            public string ToolTip
            {
                get { return _template == null ? _command.ToolTip : _template.Description; }
            }

            public Uri ImageUri
            {
                get { return _template == null ? _command.ImageUri : _template.ImageUri; }
            }
        }
    }
}
