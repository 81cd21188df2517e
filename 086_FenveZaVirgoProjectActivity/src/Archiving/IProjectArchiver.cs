using System.Collections.ObjectModel;

namespace FenveZa.Virgo.ProjectActivity.Archiving
{
    /// <summary>
    /// Reads and writes one project file format. Each archiver states whether it can load or save,
    /// so a read-only format can be opened but not written back.
    /// </summary>
    public interface IProjectArchiver
    {
        #region Properties

        bool ReadOnly { get; }

        bool CanLoad { get; }

        bool CanSave { get; }

        // indicates whether this is shell alone and is a working file format and will be extracted from master when the shell is opened.
        bool DeleteWorkingDirectoryOnClose { get; }

        IProject Project { get; set; }

        string ProjectDirectory { get; set; }

        ReadOnlyCollection<string> FileExtensionFilters { get; }

        int DefaultFileExtensionFilterIndex { get; }

        string Name { get; }

        #endregion

        bool IsFileRecognised(string filename);

        void Save(IProject project);

        /// <summary>
        /// The result separates partial loads, user aborts and conversion or extraction failures,
        /// so callers can react to each one differently.
        /// </summary>
        ProjectArchiveLoadResult Load(string filename);
    }
}
