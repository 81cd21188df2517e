using System;
using System.IO;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.CommandLine;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// SystemInfo's paths are set once per process, as the shell does at startup
    /// (ActivityShellApplication.InitialiseSystemInfo); tests using them run one at a time.
    /// </summary>
    [CollectionDefinition("UserFolder")]
    public class UserFolder
    {
        public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ShellTests-" + Guid.NewGuid());

        static UserFolder()
        {
            SystemInfo.SetPaths(Path, Path, Path, Path, Path, Path, Path, Path, new CommandLineArgs(new string[0]));
        }

        public static void Clear()
        {
            if (Directory.Exists(Path)) Directory.Delete(Path, true);
            Directory.CreateDirectory(Path);
        }
    }
}
