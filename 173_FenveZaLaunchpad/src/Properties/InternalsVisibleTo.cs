using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Launchpad.Tests")]
