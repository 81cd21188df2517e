using System;
using System.IO;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.CommandLine;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Backup;
using Xunit;

namespace Safety.Tests
{
    public class SafetyBackupTests
    {
        // SystemInfo's paths are set once per process (as the shell does at startup); only this test sets them.
        [Fact]
        public void BackupListFindsSavedBackupsRestoresTheSelectedOneAndDeletesIt()
        {
            string data = Path.Combine(Path.GetTempPath(), "Safety.Tests", Guid.NewGuid().ToString("N"));
            SystemInfo.SetPaths(data, data, data, data, data, data, data, data, new CommandLineArgs(new string[0]));
            string file = Path.Combine(data, "Safety", "Backups", "2024-01-01T00-00-00.par");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Assert.Equal(ParameterFileStatus.Ok, new ParameterFile().SaveAs(file));

            var backups = new BackupViewModel();
            backups.RefreshBackupList();
            var backup = Assert.Single(backups.AvailableBackups);
            IParameterFile restored = null;
            backups.RestoreRequested += f => restored = f;
            backups.SelectedBackup = backup;
            backups.RestoreBackupCommand.Execute(null);
            Assert.Same(backup.ParameterFile, restored);

            backups.DeleteBackupCommand.Execute(backup);
            Assert.Empty(backups.AvailableBackups);
            Assert.False(File.Exists(file));
        }
    }
}
