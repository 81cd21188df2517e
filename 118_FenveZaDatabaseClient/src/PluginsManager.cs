using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using FenveZa.Devices;
using NLog;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// The device method and variable extensions of the database plug-in assemblies
    /// (*Plugins.dll beside this assembly), found by name.
    /// </summary>
    internal class PluginsManager
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        internal PluginsManager()
        {
            MethodExtensions = new List<Lazy<IDeviceMethodExtension, IDeviceExtensionMetadata>>();
            VariableExtensions = new List<Lazy<IDeviceVariableExtension, IDeviceExtensionMetadata>>();
            try
            {
                var directory = Path.GetDirectoryName(typeof(PluginsManager).Assembly.Location);
                var container = new CompositionContainer(new DirectoryCatalog(directory, "*Plugins.dll"));
                container.ComposeParts(this);
            }
            catch (Exception e)
            {
                // Without plug-ins the devices keep the database's own behaviour.
                Log.Warn(e, "Database plug-ins not loaded");
            }
        }

        [ImportMany]
        public IEnumerable<Lazy<IDeviceMethodExtension, IDeviceExtensionMetadata>> MethodExtensions { get; private set; }

        [ImportMany]
        public IEnumerable<Lazy<IDeviceVariableExtension, IDeviceExtensionMetadata>> VariableExtensions { get; private set; }

        internal bool MethodExists(string name)
        {
            return MethodExtensions.Any(e => e.Metadata.Name == name);
        }

        /// <summary>
        /// Runs the named method extension; null when there is none.
        /// </summary>
        internal object Method(string name, IDevice device, object arg1, object arg2 = null)
        {
            var extension = MethodExtensions.FirstOrDefault(e => e.Metadata.Name == name);
            return extension == null ? null : extension.Value.Method(device, arg1, arg2);
        }

        /// <summary>
        /// Unit ids reach the plug-ins as long, the type of the unit indexes they compare with.
        /// </summary>
        internal object Method(string name, IDevice device, long arg1, object arg2 = null)
        {
            return Method(name, device, (object)arg1, arg2);
        }

        /// <summary>
        /// The named variable extension; null when there is none.
        /// </summary>
        internal IDeviceVariableExtension Variable(string name)
        {
            var extension = VariableExtensions.FirstOrDefault(e => e.Metadata.Name == name);
            return extension == null ? null : extension.Value;
        }
    }
}
