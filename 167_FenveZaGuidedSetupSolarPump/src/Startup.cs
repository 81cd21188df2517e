using System;
using System.ComponentModel.Composition;
using System.Reflection;
using FenveZa.ActivityShell.Application;
using FenveZa.Services.Help;
using System.IO;

namespace FenveZa.GuidedSetup.SolarPump
{
    /// <summary>
    /// A contextHelpProvider to trigger registering application agnostic context help.
    /// </summary>
    [Export(typeof(IApplicationStartupTask))]
    public class Startup : IApplicationStartupTask
    {
        /// <summary>
        /// The service that manages application context help and documentation.
        /// </summary>
        [Import]
        private Lazy<IHelpService> _helpService;

        /// <summary>
        /// Execute the specified task
        /// </summary>
        public void ExecuteApplicationStartupTask()
        {
        }

        /// <summary>
        /// Executes the application ready task.
        /// </summary>
        public void ExecuteApplicationReadyTask()
        {
            // Any failure is swallowed, so a missing or unreadable help file never stops the
            // application from starting.
            try
            {
                string currentAssemblyDirectoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // GetDirectoryName returns null for a root path; registration is then skipped.
                if (currentAssemblyDirectoryName == null)
                {
                    return;
                }

                string contextHelpFile = Path.Combine(currentAssemblyDirectoryName, "ContextHelp\\SolarPumpSolution", "contexthelp.yml");
                // The help service is imported lazily and is resolved only here, once the
                // application is ready.
                _helpService.Value?.RegisterContextHelpSource("SolarPumpSolution", contextHelpFile);
            }
            catch
            {
            }
        }
    }
}
