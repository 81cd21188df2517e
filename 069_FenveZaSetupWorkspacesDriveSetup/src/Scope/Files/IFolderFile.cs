using System.IO;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files
{
    /// <summary>
    /// A kind of file listed from a folder: the extension it claims, the file it stands for, its content, and a
    /// fresh entry of the same kind for each listed file.
    /// </summary>
    public interface IFolderFile
    {
        string Extension { get; }

        FileInfo FileInfo { get; set; }

        object GetFile();

        IFolderFile Create();
    }
}
