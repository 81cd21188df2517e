using System.Runtime.CompilerServices;

// The extension catalog is internal; its folder loading is tested on Mono.
[assembly: InternalsVisibleTo("ShellApplication.Tests")]
