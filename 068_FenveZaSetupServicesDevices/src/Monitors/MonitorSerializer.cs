/*
 * Saves and restores a device's set of parameter monitors as XML under one device-scoped settings
 * key. SaveParameters snapshots each ParameterMonitor's slot and parameter name into Data and
 * writes it. LoadParameters reads that XML back, and Data.Populate re-creates monitors for
 * parameters still found on the device or on a slot's device. Both methods return false when the
 * device has no settings provider or when an exception is logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using FenveZa.Devices;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Settings;
using FenveZa.Slots;
using NLog;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    internal static class MonitorSerializer
    {
        private static XmlSerializer _serializer;

        /// <summary>
        /// The serializer is built lazily on first use; FromTypes returns one serializer per given
        /// type, so index 0 is the one for Data.
        /// </summary>
        private static XmlSerializer Serializer => _serializer ??= XmlSerializer.FromTypes(new [] { typeof(Data) })[0];
        
        private const string ParameterMonitorsKey = "MonitorSerializer";

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        
        internal static bool SaveParameters(this IMonitorCollection collection, IDevice device)
        {
            ISettingsProvider settings = GetSettings(device);

            if (settings is null)
            {
                return false;
            }

            using StringWriter writer = new();
            try
            {
                // Serialization runs inside the try, so failures are logged and reported as false
                // instead of thrown.
                Serializer.Serialize(writer, new Data(collection));

                return settings.WriteSetting(ParameterMonitorsKey, value: writer.ToString(), SettingContext.Device);
            }
            catch (System.Exception exception)
            {
                Logger.Error(exception);
                return false;
            }
        }

        internal static bool LoadParameters(this IMonitorCollection collection, IDevice device)
        {
            ISettingsProvider settings = GetSettings(device);

            if (settings is null)
            {
                return false;
            }

            // When no setting is stored, this returns false and leaves the collection unchanged.
            if (settings.HasSetting(ParameterMonitorsKey, SettingContext.Device))
            {
                string content = settings.ReadSetting<string>(ParameterMonitorsKey, null, SettingContext.Device);

                using StringReader reader = new(content);
                try
                {
                    // If Populate throws partway, monitors it already added stay in the
                    // collection.
                    Data data = (Data) Serializer.Deserialize(reader)!;

                    data.Populate(collection, device);
                }
                catch (System.Exception exception)
                {
                    Logger.Error(exception);
                    return false;
                }

                // This returns true even when no stored parameter matched the device.
                return true;
            }

            return false;
        }
        
        private static ISettingsProvider GetSettings(IDevice device) => SettingsManager.GetDeviceSettings(device);
    }

    /// <summary>
    /// XML-serializable snapshot of monitored parameters; XmlSerializer needs the parameterless
    /// constructor.
    /// </summary>
    public class Data
    {
        public List<Parameter> Parameters { get; set; }

        public Data() { }

        public Data(IMonitorCollection collection)
        {
            Parameters = new List<Parameter>();
            // Only ParameterMonitor entries are saved; other monitors in the collection are
            // dropped.
            foreach (ParameterMonitor parameterMonitor in collection.OfType<ParameterMonitor>())
            {
                // Slot falls back to -1 when the parameter has no parent menu or device; Macro
                // holds the parameter's name.
                Parameters.Add(new Parameter
                {
                    Slot = parameterMonitor.Parameter.ParentMenu?.ParentDevice?.SlotNumber ?? -1,
                    Macro = parameterMonitor.Parameter.Name
                });               
            }
        }

        /// <summary>
        /// Populates parameters from stored data; validates them against current device
        /// </summary>
        internal bool Populate(IMonitorCollection collection, IDevice device)
        {
            foreach (Parameter parameter in Parameters)
            {
                // create parameter monitors for parameters on the current device
                if (parameter.Slot == 0)
                {
                    var parameterToMonitor = device.Parameter(parameter.Macro);

                    if (parameterToMonitor is not null)
                    {
                        collection.Add(new ParameterMonitor(parameterToMonitor) { Dock = System.Windows.Controls.Dock.Right });
                    }
                }
                // create parameter monitors for parameters on attached devices
                else
                {
                    // A missing slot, device or parameter yields null and the entry is skipped.
                    var parameterToMonitor = device.Slot(parameter.Slot)?.Device?.Parameter(parameter.Macro);

                    if (parameterToMonitor is not null)
                    {
                        collection.Add(new ParameterMonitor(parameterToMonitor) { Dock = System.Windows.Controls.Dock.Right });
                    }
                }
            }

            // This returns true regardless of how many entries matched.
            return true;
        }

        public class Parameter
        {
            public int Slot { get; set; }

            public string Macro { get; set; }
        }
    }
}
