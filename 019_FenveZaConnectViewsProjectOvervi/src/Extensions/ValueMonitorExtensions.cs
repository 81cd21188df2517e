using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Views.ProjectOverview.Extensions
{
    /// <summary>
    /// Provides extension methods to ValueMonitors.
    /// </summary>
    internal static class ValueMonitorExtensions
    {
        /// <summary>
        /// Time in milliseconds between parameter value monitor queries.
        /// </summary>
        private const int UpdateRateMilliseconds = 3000;

        /// <summary>
        /// Extension to add a new parameter number to an IValueMonitor. Contains the retrieval rate.
        /// </summary>
        /// <param name="valueMonitor"> The value monitor to add a parameter number to.</param>
        /// <param name="parameterNumber"> Parameter number to add to the value monitor. </param>
        internal static void AddMonitor(this IValueMonitor valueMonitor, ParameterNumber parameterNumber)
        {
            // Every parameter added through this extension is polled every 3000 ms. The parameter
            // number is split into menu and parameter for the monitor.
            valueMonitor.AddMonitor(parameterNumber.Menu, parameterNumber.Parameter, UpdateRateMilliseconds);
        }

        /// <summary>
        /// Remove a parameter number from the monitor list.
        /// </summary>
        /// <param name="valueMonitor"> The value monitor to remove a parameter from. </param>
        /// <param name="parameterNumber"> Parameter number to be removed. </param>
        internal static void RemoveMonitor(this IValueMonitor valueMonitor, ParameterNumber parameterNumber)
        {
            // Removal matches on menu and parameter only, so no rate is needed.
            valueMonitor.RemoveMonitor(parameterNumber.Menu, parameterNumber.Parameter);
        }
    }
}
