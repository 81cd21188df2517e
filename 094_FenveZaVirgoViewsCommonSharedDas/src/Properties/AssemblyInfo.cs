using System.Runtime.CompilerServices;

// The project dashboard (093) builds on these pieces: it gives its finder the dashboard as host
// (DashboardViewFinder.DashboardHost) and titles the dashboard with SR.HomepageTitleFormat.
[assembly: InternalsVisibleTo("FenveZa.Virgo.Views.Common.ProjectDashboard")]
