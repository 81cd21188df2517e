using System.Reflection;

// The shell reads the entry assembly's file and informational versions at start-up (SystemInfo, the start log line).
[assembly: AssemblyTitle("FenveZa.Core.Host")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: AssemblyInformationalVersion("1.0.0")]
