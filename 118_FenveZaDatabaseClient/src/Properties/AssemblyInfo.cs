using System.Runtime.CompilerServices;

// The tests build a device provider over a service channel they host on loopback.
[assembly: InternalsVisibleTo("DatabaseClient.Tests")]
