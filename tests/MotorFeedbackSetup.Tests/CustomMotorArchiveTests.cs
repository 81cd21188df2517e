using System.IO;
using System.IO.Compression;
using FenveZa.Setup.Controls.MotorAndFeedback.MotorDatabase;
using Xunit;

namespace MotorFeedbackSetup.Tests
{
    // 064's custom motor import opens the .zip file the user picked through CustomMotorHelper: a file that is not a zip
    // archive is refused (null, logged) like the other bad files, not thrown out of the import.
    public class CustomMotorArchiveTests
    {
        [Fact]
        public void ImportedFileThatIsNotAZipArchive_IsRefusedWithoutAnException()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var good = Path.Combine(folder, "motors.zip");
                using (var zip = ZipFile.Open(good, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("Custom_Motors.xml").Open()))
                    writer.Write("<Motors />");
                using (var archive = CustomMotorHelper.OpenCustomMotorArchive(good))
                    Assert.True(CustomMotorHelper.IsCustomMotorArchiveValid(archive));

                var bad = Path.Combine(folder, "notes.zip");
                File.WriteAllText(bad, "not a zip archive");
                Assert.Null(CustomMotorHelper.OpenCustomMotorArchive(bad));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
