/*
 * Creates projects: empty in a folder, from a template given as an object or by Guid, or from
 * existing files, optionally with an explicit archiver. setActive chooses whether the new project
 * becomes active, and GenerateUniqueProjectName produces a name not yet used under a parent path.
 */
using System;
using System.Collections.Generic;
using FenveZa.Virgo.ProjectActivity.Archiving;
using FenveZa.Virgo.ProjectActivity.Templates;

namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public interface IProjectFactory
    {
        #region Properties

        //! Sets or returns the default directory that new projects are saved in
        string DefaultNewProjectDirectory { get; set; }

        #endregion

        #region Methods

        IProject CreateEmptyProject(string projectsFolderPath, string projectName, bool setActive);

        /// <summary>
        /// Arguments default to null; IProjectTemplate's creation methods take the same kind of
        /// optional dictionary.
        /// </summary>
        IProject CreateProjectFromTemplate(IProjectTemplate template, string path, string name, bool setActive, IDictionary<string, object> arguments = null);

        IProject CreateProjectFromTemplate(Guid templateGuid, string path, string name, bool setActive, IDictionary<string, object> arguments = null);

        IProject CreateProjectFromFiles(string projectFilePath, IProjectArchiver projectArchiver);

        IProject CreateProjectFromFiles(string projectFilePath);

        string GenerateUniqueProjectName(string parentPath);
        #endregion
    }
}
