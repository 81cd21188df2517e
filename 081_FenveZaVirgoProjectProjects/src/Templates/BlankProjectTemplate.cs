/*
 * Supplies the built-in empty-project template, exported through MEF as IProjectTemplate and
 * marked primary, default and synchronous with index 0. The only real work is done by
 * CreateProject with a name and path, which asks the IProjectFactory resolved from IoC for an
 * empty project. The other steps either accept or do nothing.
 */
namespace FenveZa.Virgo.Project.Projects.Templates
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using FenveZa.Common.Utils;
    using FenveZa.Core;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;
    using FenveZa.Virgo.ProjectActivity.Templates;
    using FenveZa.Virgo.Project.Projects.Strings;

    [Export(typeof(IProjectTemplate))]
    public class BlankProjectTemplate : IProjectTemplate
    {
        /// <summary>
        /// Parsed from a fixed literal, so each read returns the same identifier.
        /// </summary>
        public Guid Identifier => Guid.Parse("{D86C4C20-27BF-4FAA-A096-D45354870658}");

        public ProjectTemplateType TemplateType => ProjectTemplateType.CreateProject;

        public bool CanAutoName { get; private set; }

        public Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Images/CreateProjectCommand.png");

        public bool IsPrimary => true;

        public string DisplayName => SR.BlankProjectTemplateTitle;

        public string Description => SR.BlankProjectTemplateDescription;

        public int Index => 0;

        public bool IsDefault => true;

        public bool IsAsynchronous => false;

        public bool IsProgressOverlayUsed => false;

        public bool PreCreateProject(string projectName, string projectPath, IDictionary<string, object> args = null)
        {
            return true;
        }

        public IProject CreateProject(string projectName, string projectPath, IDictionary<string, object> args = null)
        {
            // The factory receives the path first and the name second; args is ignored.
            return IoC.GetInstance<IProjectFactory>().CreateEmptyProject(projectPath, projectName, false);
        }

        public IProject CreateProject()
        {
            return null;
        }

        /// <summary>
        /// Because this returns true, CreateProjectTask.DoMain never marks creation as failed for
        /// this template.
        /// </summary>
        public bool PopulateProject()
        {
            // Nothing more to do
            return true;
        }

        public bool CancelProjectCreation()
        {
            // Returns false without doing any work; CreateProjectTask.DoCancel ignores the result
            // and sets its flag regardless.
            return false;
        }

        public event ProgressChangedEventHandler CreationProgressChanged;

        public event EventHandler<ProjectCreatedEventArgs> ProjectCreated;
    }
}
