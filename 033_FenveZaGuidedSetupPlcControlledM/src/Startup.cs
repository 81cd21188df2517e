/*
 * A MEF-exported startup task that, once the application is ready, registers the context-help YAML
 * file shipped in a folder next to this assembly. The early startup hook does nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using FenveZa.ActivityShell.Application;
using FenveZa.Services.Help;
using System.IO;

namespace FenveZa.GuidedSetup.PlcControlledMotion
{
    [Export(typeof(IApplicationStartupTask))]
    public class Startup : IApplicationStartupTask
    {
        /// <summary>
        /// Lazy import; the help service is resolved only when ExecuteApplicationReadyTask reads
        /// Value.
        /// </summary>
        [Import]
        private Lazy<IHelpService> _helpService;

        public void ExecuteApplicationStartupTask()
        {
            
        }

        public void ExecuteApplicationReadyTask()
        {
            // Any exception is swallowed, so the ready task never throws.
            try
            {
                String directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                if (directory == null)
                {
                    return;
                }

                // The path is the assembly folder plus ContextHelp\PlcCm\contexthelp.yml, and it
                // is registered under the key plccm.
                String yamlFilePath = Path.Combine(directory, "ContextHelp\\PlcCm", "contexthelp.yml");

                _helpService.Value?.RegisterContextHelpSource("plccm", yamlFilePath);
            }
            catch
            {
            }
        }
    }
}
