using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Safety.Tests")]
