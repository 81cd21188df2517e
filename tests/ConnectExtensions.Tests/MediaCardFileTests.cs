using System;
using System.IO;
using System.Linq;
using FenveZa.Services.MediaCard;
using Xunit;

public class MediaCardFileTests
{
    [Fact]
    public void FilesOfACardFolderAreNumberedAndUserProgramsAreKnown()
    {
        var mcdf = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        try
        {
            // 010: a user program (big-endian pointer at byte 6 to the GT8 identifier 0xF33030); 002: plain bytes.
            File.WriteAllBytes(Path.Combine(mcdf, "010"), new byte[] { 0, 0, 0, 0, 0, 0, 0, 8, 0, 0xF3, 0x30, 0x30 });
            File.WriteAllBytes(Path.Combine(mcdf, "002"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(mcdf, "abc"), new byte[] { 1 });

            var files = Directory.GetFiles(mcdf).Select(f => new MediaCardFileInfo(new FileInfo(f))).ToList();
            files.Sort();

            Assert.Equal(new[] { 2, 10, -1 }, files.Select(f => f.FileNumber).ToArray());
            Assert.Equal(new[] { FileType.None, FileType.UserProgramFile, FileType.None }, files.Select(f => f.Type).ToArray());
        }
        finally
        {
            Directory.Delete(mcdf, true);
        }
    }

    // The card manager shows the drive type of the selected file: a user program has no parameter header, so it is for
    // no known drive (and not for a supported one) rather than failing.
    [Fact]
    public void AUserProgramOnACardIsForNoKnownDrive()
    {
        var mcdf = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        try
        {
            File.WriteAllBytes(Path.Combine(mcdf, "010"), new byte[] { 0, 0, 0, 0, 0, 0, 0, 8, 0, 0xF3, 0x30, 0x30 });
            var program = new MediaCardFileInfo(new FileInfo(Path.Combine(mcdf, "010")));

            Assert.Equal(FileType.UserProgramFile, program.Type);
            Assert.Null(program.GetClassifier());
            Assert.False(program.IsForSupportedDevice);
        }
        finally
        {
            Directory.Delete(mcdf, true);
        }
    }
}
