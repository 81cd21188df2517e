/*
 * Saves an empty parameter file into Safety/Backups under the shared data folder. It then checks
 * that BackupViewModel lists the file, passes it to RestoreRequested when the selected backup is
 * restored, and deletes both the list entry and the file.
 */
using System.IO;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Backup;
using Xunit;

namespace Safety.Tests
{
    [Collection("Safety services")]
    public class SafetyBackupTests
    {
        // The backups are those of the shell's data folder (where other tests' migrations back up too).
        [Fact]
        public void BackupListFindsSavedBackupsRestoresTheSelectedOneAndDeletesIt()
        {
            // The data folder is shared with the other tests in the Safety services collection, so
            // the backup is matched by its full path rather than by counting the list.
            string data = SafetyServices.Data.Value;
            string file = Path.Combine(data, "Safety", "Backups", "2024-01-01T00-00-00.par");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Assert.Equal(ParameterFileStatus.Ok, new ParameterFile().SaveAs(file));

            var backups = new BackupViewModel();
            backups.RefreshBackupList();
            // Assert.Single with a predicate fails if the file is listed twice or not listed at
            // all.
            var backup = Assert.Single(backups.AvailableBackups, b => b.ParameterFile.FullPath == file);
            IParameterFile restored = null;
            backups.RestoreRequested += f => restored = f;
            backups.SelectedBackup = backup;
            backups.RestoreBackupCommand.Execute(null);
            Assert.Same(backup.ParameterFile, restored);

            backups.DeleteBackupCommand.Execute(backup);
            Assert.DoesNotContain(backups.AvailableBackups, b => b.ParameterFile.FullPath == file);
            Assert.False(File.Exists(file));
        }
    }
}
