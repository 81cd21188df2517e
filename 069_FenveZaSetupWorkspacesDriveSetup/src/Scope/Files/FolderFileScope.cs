/*
 * Represents one scope settings file with the ".scp" extension. GetFile returns its whole text, or
 * null if the read fails for any reason. Create gives a blank instance whose FileInfo the caller
 * must set.
 */
using System;
using System.IO;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files
{
    public class FolderFileScope: IFolderFile
    {
        public string Extension { get { return ".scp"; } }
        public FileInfo FileInfo { get; set; }
        public object GetFile()
        {
            try
            {
                string file = File.ReadAllText(FileInfo.FullName);
                return file;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public IFolderFile Create()
        {
            return new FolderFileScope();
        }

    }
}
