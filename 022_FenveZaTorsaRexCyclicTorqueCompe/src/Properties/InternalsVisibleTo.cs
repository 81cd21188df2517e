// Lets the tool tests run the harmonic test against the drive stand-in.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TorsaRex.Tests")]
