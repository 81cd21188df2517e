/*
 * Represents a project folder as an editable, draggable tree node. The constructor gives it a
 * fresh GUID as ID and closed and open folder images, makes it its own DataObject, and fetches the
 * project manager from IoC. Renaming goes through IsValidName, which checks for an empty name, a
 * duplicate sibling name and invalid file-name characters. After a successful rename the current
 * project is saved.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Media;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Virgo.Project.ProjectTree.Strings;
using FenveZa.Virgo.ProjectActivity.Projects.Management;

namespace FenveZa.Virgo.Project.ProjectTree.Visual
{
    public class ProjectFolderVisualStructure : VisualStructure, IProjectFolderVisualStructure
    {
        [Import] private IProjectManager _projectManager;

        internal ProjectFolderVisualStructure()
        {
            _projectManager = IoC.TryGetInstance<IProjectManager>();
            ID = Guid.NewGuid().ToString();

            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/CloseFolder.png");
            ExpandedImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/OpenFolder.png");

            IsDraggable = true;
            IsEditable = true;

            DataObject = this;
        }

        /// <summary>
        /// Returns the current Text and whether renaming is allowed, which follows IsEditable (set
        /// to true in the constructor).
        /// </summary>
        public bool CanRename(out string currentName)
        {
            currentName = this.Text;
            return IsEditable;
        }

        public bool IsValidName(string newName, out string errorMessage)
        {
            errorMessage = "";
            if (string.IsNullOrWhiteSpace(newName))
            {
                errorMessage = SR.ProjectFolderVisualStructure_IsValidName_Empty;
                return false;
            }

            //Can't have two Folders on the same level with the same name
            if (Parent?.Any(s => s != this && s.Text == newName) == true)
            {
                errorMessage = SR.ProjectFolderVisualStructure_IsValidName_Sibling;
                return false;
            }

            //No Invalid Characters
            var invalidChars = Path.GetInvalidFileNameChars();
            // Intersect returns distinct characters, so "a:b:c" reports ":" only once in the error
            // message.
            var invalid = newName.ToCharArray().Intersect(invalidChars).ToArray();
            if (invalid.Any())
            {
                errorMessage = string.Format(SR.ProjectFolderVisualStructure_IsValidName_InvalidChars, new string(invalid));
                return false;
            }
            return true;
        }

        public bool Rename(string newName)
        {
            string errorMessage;
            if (IsValidName(newName, out errorMessage))
            {
                if (this.Text != newName)
                {
                    this.Text = newName;
                }
                // The save runs even when the name is unchanged. If there is no project manager or
                // no current project, nothing is saved, but the method still returns true.
                _projectManager?.CurrentProject?.Save();           

                return true;
            }

            return false;
        }
    }
}
