using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Utilities;
using NLog;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
    /// <summary>
    /// Instance is a shared singleton, but the constructor is public and each new instance repeats
    /// the reflection scan with fresh factories.
    /// </summary>
    public class ToolManager
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static ToolManager Instance { get; } = new ToolManager();

        /// <summary>
        /// Gets the available tools information.
        /// </summary>
        /// <value>
        /// The available tools information.
        /// </value>
        public IList<IToolFactory> ToolFactories { get; } = new List<IToolFactory>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolManager"/> class.
        /// </summary>
        public ToolManager()
        {
            LocateAndCreateFactories();
        }

        /// <summary>
        /// Creates the tool information.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <param name="workspaceDrive">The workspace drive.</param>
        /// <returns></returns>
        public IToolInfo CreateToolInfo(Guid guid, IWorkspaceDrive workspaceDrive)
        {
            // The first factory with this guid wins. The autotune factories share one guid, so
            // which one is used depends on discovery order. Null when none match.
            var factory = (ToolFactories.FirstOrDefault(f => f.Guid == guid));

            if (factory != null)
                return factory.CreateToolInfo(workspaceDrive);

            return null;
        }

        /// <summary>
        /// Gets the tool factories.
        /// </summary>
        /// <typeparam name="TToolFactory">The type of the tool factory.</typeparam>
        /// <param name="parent">The parent.</param>
        public IEnumerable<TToolFactory> GetToolFactories<TToolFactory> (Guid parent = new()) where TToolFactory : IToolFactory
        {
            var toolFactories = new List<TToolFactory>();

            // The default parent, Guid.Empty, selects factories whose ParentFactoryGuid is
            // Guid.Empty.
            foreach (var factory in ToolFactories.OfType<TToolFactory>()) { 
                if (factory.ParentFactoryGuid == parent)
                {
                    toolFactories.Add(factory);
                }
            }

            return toolFactories;
        }
        
        private void LocateAndCreateFactories()
        {
            try
            {
                // Only concrete types can be created, so abstract bases such as
                // AutotuneToolFactory are skipped.
                foreach (var type in ReflectionUtilities.TypesImplementingInterface(typeof(IToolFactory)).Where(t => !t.IsInterface && !t.IsAbstract))
                {
                    // A per-type catch stops one failing constructor, such as a missing
                    // parameterless one, from aborting the rest of the scan.
                    try
                    {
                        if (Activator.CreateInstance(type) is IToolFactory factory)
                        {
                            ToolFactories.Add(factory);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                // Factories added before the type scan failed stay in the list; LoaderExceptions
                // holds the per-type causes that this message lacks.
                Logger.Error(ex);
                //Log loader exceptions to find out why we couldnt build and load?
                if (ex.LoaderExceptions != null)
                {
                    foreach (var exception in ex.LoaderExceptions)
                    {
                        Logger.Error(exception);
                    }
                }
            }
            catch (Exception ex)
            {
                // Discovery never throws out of the constructor, so ToolFactories may be partial
                // or empty.
                Logger.Error(ex);
            }
        }
    }
}
