using System.Runtime.CompilerServices;

// The client's proxy types are the service's own data contracts, read through their internal fields.
[assembly: InternalsVisibleTo("FenveZa.DatabaseClient")]
[assembly: InternalsVisibleTo("DatabaseClient.Tests")]
