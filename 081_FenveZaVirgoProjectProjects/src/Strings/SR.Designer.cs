namespace FenveZa.Virgo.Project.Projects.Strings
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class SR
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SR()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Virgo.Project.Projects.Strings.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AllProjectTypes
        {
            get { return ResourceManager.GetString("AllProjectTypes", resourceCulture); }
        }

        internal static string BlankProjectTemplateDescription
        {
            get { return ResourceManager.GetString("BlankProjectTemplateDescription", resourceCulture); }
        }

        internal static string BlankProjectTemplateTitle
        {
            get { return ResourceManager.GetString("BlankProjectTemplateTitle", resourceCulture); }
        }

        internal static string CloseProjectCommandDescription
        {
            get { return ResourceManager.GetString("CloseProjectCommandDescription", resourceCulture); }
        }

        internal static string CloseProjectCommandText
        {
            get { return ResourceManager.GetString("CloseProjectCommandText", resourceCulture); }
        }

        internal static string CreateProjectCommandDescription
        {
            get { return ResourceManager.GetString("CreateProjectCommandDescription", resourceCulture); }
        }

        internal static string CreateProjectCommandText
        {
            get { return ResourceManager.GetString("CreateProjectCommandText", resourceCulture); }
        }

        internal static string NameObjectCommand_RenameDialog_Title
        {
            get { return ResourceManager.GetString("NameObjectCommand_RenameDialog_Title", resourceCulture); }
        }

        internal static string NameObjectCommand_Text
        {
            get { return ResourceManager.GetString("NameObjectCommand_Text", resourceCulture); }
        }

        internal static string NewDriveProjectTitle
        {
            get { return ResourceManager.GetString("NewDriveProjectTitle", resourceCulture); }
        }

        internal static string NewProjectName
        {
            get { return ResourceManager.GetString("NewProjectName", resourceCulture); }
        }

        internal static string OpenProjectCommandDescription
        {
            get { return ResourceManager.GetString("OpenProjectCommandDescription", resourceCulture); }
        }

        internal static string OpenProjectCommandText
        {
            get { return ResourceManager.GetString("OpenProjectCommandText", resourceCulture); }
        }

        internal static string OpenProjectTitle
        {
            get { return ResourceManager.GetString("OpenProjectTitle", resourceCulture); }
        }

        internal static string ParfileArchiverFileFilterName
        {
            get { return ResourceManager.GetString("ParfileArchiverFileFilterName", resourceCulture); }
        }

        internal static string ParfileArchiverName
        {
            get { return ResourceManager.GetString("ParfileArchiverName", resourceCulture); }
        }

        internal static string ProgressCreateProjectTitle
        {
            get { return ResourceManager.GetString("ProgressCreateProjectTitle", resourceCulture); }
        }

        internal static string ProgressCreateProjectTitleFormat
        {
            get { return ResourceManager.GetString("ProgressCreateProjectTitleFormat", resourceCulture); }
        }

        internal static string ProgressOpenProjectSubtitleFormat
        {
            get { return ResourceManager.GetString("ProgressOpenProjectSubtitleFormat", resourceCulture); }
        }

        internal static string ProgressOpenProjectTitleFormat
        {
            get { return ResourceManager.GetString("ProgressOpenProjectTitleFormat", resourceCulture); }
        }

        internal static string ProjectCreationFailed
        {
            get { return ResourceManager.GetString("ProjectCreationFailed", resourceCulture); }
        }

        internal static string ProjectCreationFailedTitle
        {
            get { return ResourceManager.GetString("ProjectCreationFailedTitle", resourceCulture); }
        }

        internal static string RecentFileDescription
        {
            get { return ResourceManager.GetString("RecentFileDescription", resourceCulture); }
        }

        internal static string RecentFileDescriptionProjectSummary
        {
            get { return ResourceManager.GetString("RecentFileDescriptionProjectSummary", resourceCulture); }
        }

        internal static string RecentFileDescriptionProjectSummaryWithNumero
        {
            get { return ResourceManager.GetString("RecentFileDescriptionProjectSummaryWithNumero", resourceCulture); }
        }

        internal static string RenameDialogError_Blank
        {
            get { return ResourceManager.GetString("RenameDialogError_Blank", resourceCulture); }
        }

        internal static string RenameDialogErrorDefault
        {
            get { return ResourceManager.GetString("RenameDialogErrorDefault", resourceCulture); }
        }

        internal static string RenameDialogErrorTitle
        {
            get { return ResourceManager.GetString("RenameDialogErrorTitle", resourceCulture); }
        }

        internal static string RenameObjectCommandCaption
        {
            get { return ResourceManager.GetString("RenameObjectCommandCaption", resourceCulture); }
        }

        internal static string RenameObjectCommandFailed
        {
            get { return ResourceManager.GetString("RenameObjectCommandFailed", resourceCulture); }
        }

        internal static string SaveAsDirectoryAlreadyHasProject
        {
            get { return ResourceManager.GetString("SaveAsDirectoryAlreadyHasProject", resourceCulture); }
        }

        internal static string SaveProjectAsCommandDescription
        {
            get { return ResourceManager.GetString("SaveProjectAsCommandDescription", resourceCulture); }
        }

        internal static string SaveProjectAsCommandDescription_Online
        {
            get { return ResourceManager.GetString("SaveProjectAsCommandDescription_Online", resourceCulture); }
        }

        internal static string SaveProjectAsCommandText
        {
            get { return ResourceManager.GetString("SaveProjectAsCommandText", resourceCulture); }
        }

        internal static string SaveProjectAsNestingNotAllowed
        {
            get { return ResourceManager.GetString("SaveProjectAsNestingNotAllowed", resourceCulture); }
        }

        internal static string SaveProjectAsPathTooLong
        {
            get { return ResourceManager.GetString("SaveProjectAsPathTooLong", resourceCulture); }
        }

        internal static string SaveProjectAsTitle
        {
            get { return ResourceManager.GetString("SaveProjectAsTitle", resourceCulture); }
        }

        internal static string SaveProjectCommandDescription
        {
            get { return ResourceManager.GetString("SaveProjectCommandDescription", resourceCulture); }
        }

        internal static string SaveProjectCommandText
        {
            get { return ResourceManager.GetString("SaveProjectCommandText", resourceCulture); }
        }

        internal static string TakeProjectOfflineCommand_Text
        {
            get { return ResourceManager.GetString("TakeProjectOfflineCommand_Text", resourceCulture); }
        }
    }
}
