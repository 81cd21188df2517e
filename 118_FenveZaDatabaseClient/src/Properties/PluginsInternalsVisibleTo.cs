using System.Runtime.CompilerServices;

// The database plug-ins work on the device's units and raise its events (Device.UnitsDictionary,
// Device.Raise*Event, Device.UpdateMenuMappings).
[assembly: InternalsVisibleTo("FenveZa.Database.ElevatorPlugins")]
[assembly: InternalsVisibleTo("FenveZa.Database.GT8Plugins")]
[assembly: InternalsVisibleTo("FenveZa.Database.GT8PumpPlugins")]
[assembly: InternalsVisibleTo("FenveZa.Database.HeliumPlugins")]
[assembly: InternalsVisibleTo("FenveZa.Database.LANTERIXPlugins")]
[assembly: InternalsVisibleTo("DatabasePlugins.Tests")]
