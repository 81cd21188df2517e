/*
 * Describes a project template and creates projects from it: a Guid identity, a type, display
 * text, an ordering index, an image and flags for default, primary, auto-naming and asynchronous.
 * The creation methods are PreCreateProject, CreateProject, PopulateProject and
 * CancelProjectCreation, and progress is raised through CreationProgressChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.Virgo.ProjectActivity.Templates
{
    public interface IProjectTemplate
    {
        #region Properties

        Guid Identifier { get; }

        ProjectTemplateType TemplateType { get; }

        bool CanAutoName { get; }

        bool IsPrimary { get; }

        string DisplayName { get; }

        string Description { get; }

        int Index { get; }

        Uri ImageUri { get; }

        bool IsDefault { get; }

        bool IsAsynchronous { get; }

        #endregion

        #region Methods

        bool PreCreateProject(string projectName, string projectPath, IDictionary<string, object> args = null);

        IProject CreateProject(string projectName, string projectPath, IDictionary<string, object> args = null);

        bool PopulateProject();

        bool CancelProjectCreation();

        #endregion

        #region Events

        event ProgressChangedEventHandler CreationProgressChanged;

        #endregion
    }
}
