/*
 * Static telemetry front end that forwards to one ITelemetryTraceManager supplied through Init,
 * and also holds the shared operation-name constants. LogLevel switches the manager on and off:
 * zero means stopped, and any other value means running. The extension methods record device facts
 * on a trace action. The summary helpers return their dictionary wrapped in a Func, which is the
 * form that StartRootAction and StartChildAction take for their extra data.
 */
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Slots;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Setup.Telemetry
{
    public static class TelemetryProvider
    {
        /// <summary>
        /// Compound names are built by appending suffixes to a base name, e.g.
        /// CommsOperationFileParametersUpload becomes "comms-" + "file" + "-parameters" + "-upload"
        /// = "comms-file-parameters-upload". Static fields initialise in textual order, so each
        /// field must come after the field it extends.
        /// </summary>
        public class Operations
        {
            public const string ProjectOperation = "project";
            public const string CommandOperation = "command";
            public const string NavigationOperation = "navigation";
            public const string DeviceOperation = "device";
            public const string CommsOperation = "comms";

            public static string ProjectOperationNew = ProjectOperation + "-new";
            public static string ProjectOperationOpen = ProjectOperation + "-open";
            public static string ProjectOperationSave = ProjectOperation + "-save";
            public static string ProjectOperationClose = ProjectOperation + "-close";
            public static string ProjectOperationAddDrive = ProjectOperation + "-add-drive";

            public static string CommandOperationExecute = CommandOperation + "-execute";

            public static string DeviceOperationModeChange = DeviceOperation + "-mode-change";
            public static string DeviceOperationReset = DeviceOperation + "-reset";
            public static string DeviceOperationDefault = DeviceOperation + "-default";
            public static string DeviceOperationSave = DeviceOperation + "-save";

            public static string CommsOperationDiscovery = CommsOperation + "-discovery";
            public static string CommsOperationGoOnline = CommsOperation + "-transition-online";
            public static string CommsOperationGoOffline = CommsOperation + "-transition-offline";
            public static string CommsOperationFile = CommsOperation + "-file";

            public static string CommsOperationFileParameters = CommsOperationFile + "-parameters";
            public static string CommsOperationFileParametersUpload = CommsOperationFileParameters + "-upload";
            public static string CommsOperationFileParametersDownload = CommsOperationFileParameters + "-download";
        }

        /// <summary>
        /// Set only by Init. Every member except Shutdown dereferences this without a null check,
        /// so Init must run first.
        /// </summary>
        private static ITelemetryTraceManager _instance;

        public static int LogLevel
        {
            get => _instance.LogLevel;
            // Only a change across zero starts or stops the manager: 0→3 sets the level and then
            // calls Start, 3→5 only stores the level, 5→0 stores 0 and then calls Shutdown, and
            // 0→0 does nothing.
            set
            {
                if (value == 0)
                {
                    if(_instance.LogLevel != 0)
                    {
                        _instance.LogLevel = 0;
                        _instance.Shutdown();
                    }
                }
                else
                {
                    // The old level must be read before it is overwritten, because that old value
                    // decides whether Start is needed.
                    bool mustStart = (_instance.LogLevel == 0) ? true : false;
                    // The new level is stored before Start so the manager already has it when it
                    // starts.
                    _instance.LogLevel = value;
                    
                    if(mustStart)
                    {
                        _instance.Start();
                    }
                }
            }
        }

        public static void Init(ITelemetryTraceManager manager)
        {
            _instance = manager;
        }


        public static ITelemetryTraceAction StartChildAction(string name, string operation, Func<IDictionary<string,object>> extra = null)
        {
            return _instance.StartChildAction(name, operation, extra);
        }

        public static ITelemetryTraceAction StartRootAction(string name, string operation, Func<IDictionary<string,object>> extra = null)
        {
            return _instance.StartRootAction(name, operation, extra);
        }
        /// <summary>
        /// Runs the action inside a child trace action, which the using block disposes even if the
        /// action throws.
        /// </summary>
        public static void StartChildAction(string name, string operation, Action action)
        {
            using(StartChildAction(name,operation))
            {
                action();
            }
        }

        public static void AddInfo(string name, object value)
        {
            _instance.AddInfo(name, value);
        }

        public static void AddEvent(string name, object value)
        {
            // The key is the name, a hyphen, and DateTime.Now as formatted by its default
            // ToString, so the same name logged at different times gives different keys.
            _instance.AddInfo($"{name}-{DateTime.Now}", value);
        }
        

        #region Extensions

        /// <summary>
        /// Like the other Report methods, this does nothing when either the action or the device is
        /// null.
        /// </summary>
        public static void ReportOnlineState(this ITelemetryTraceAction action, IDevice device, string key = "OnlineState")
        {
            if (action != null && device != null)
            {
                action.AddInfo(key, device.OnlineState);
            }
        }
        
        public static void ReportMode(this ITelemetryTraceAction action, IDevice device, string key = "Mode")
        {
            if (action != null && device != null)
            {
                action.AddInfo(key, device.Mode);
            }
        }

        public static void ReportRegion(this ITelemetryTraceAction action, IDevice device, string key = "Region")
        {
            if(action != null && device != null)
            {
                action.AddInfo(key, device.Region);
            }
        }

        public static void ReportModel(this ITelemetryTraceAction action, IDevice device, string key = "Model")
        {
            if (action != null && device != null)
            {
                action.AddInfo(key, device.Model);
            }
        }

        public static void ReportClassifier(this ITelemetryTraceAction action, IDevice device, string key = "Classifier")
        {
            if (action != null && device != null)
            {
                action.AddInfo(key, device.Classifier);
            }
        }

        public static void ReportConnectionSettings(this ITelemetryTraceAction action, IDevice device, string key = "Settings")
        {
            if(action != null)
            {
                // Only devices that provide connection settings with a non-null address are
                // recorded. For RTU addresses, the COM port and baud rate are also recorded under
                // the key plus a suffix, e.g. "Settings_ComPort" and "Settings_BaudRate".
                if(device is IConnectionSettingsProvider connectionSettingsProvider)
                {
                    var address = connectionSettingsProvider.Settings?.Address;
                    
                    if(address != null)
                    {
                        action.AddInfo(key, address.Address);
                        
                        if(address.IsRTUAddress)
                        {
                            action.AddInfo(key + "_ComPort", address.ComPort);
                            action.AddInfo(key + "_BaudRate", connectionSettingsProvider.Settings.BaudRate);
                        }
                    }
                }
            }

            
        }

    

        /// <summary>
        /// The dictionary is built now, and the returned Func only hands it back. A missing device
        /// or classifier yields a single "Error" entry instead of the summary.
        /// </summary>
        public static Func<IDictionary<string,object>> GetFullDriveSummary(this IDevice device)
        {
            IDictionary<string, object> dict = new Dictionary<string, object>();

            if(device?.Classifier == null)
            {
                dict.Add("Error", "No device to summarise");
            }
            else
            {
                // Add the main device information
                foreach(var info in GetDeviceSummary(device)())
                {
                    dict.Add(info.Key, info.Value);
                }

                // Now use the slots collection to get the slots devices
                foreach(var slot in device.Slots)
                {
                    if (slot.Device != null)
                    {
                        // Each slot that holds a device adds a nested dictionary under "Slot n".
                        // Dictionary.Add throws if two slots report the same number.
                        dict.Add($"Slot {slot.Number}", GetDeviceSummary(slot.Device)());
                    }
                }
            }
            return () => dict; 
            
        }

        /// <summary>
        /// Gives the four entries Classifier, Model, Mode and Region, or one "Error" entry when the
        /// device or its classifier is null.
        /// </summary>
        public static Func<IDictionary<string,object>> GetDeviceSummary(this IDevice device)
        {
            IDictionary<string,object> dict = new Dictionary<string,object>();

            if(device?.Classifier == null)
            {
                dict.Add("Error", "No device");
            }
            else
            {
                dict.Add("Classifier", device.Classifier);
                dict.Add("Model", device.Model);
                dict.Add("Mode", device.Mode);
                dict.Add("Region", device.Region);
            }

            return () => dict;
        }

        public static string GetDeviceSummaryString(this IDevice device)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (device?.Classifier == null)
            {
                builder.Append("Error - No device");
            }
            else
            {
                // With device name "A", a null Mode, no address and a null Model, this yields "A
                // (<unknown>) DB = " plus the classifier version, then " FW = " plus the device
                // version, then " Model = <unknown>".
                builder.Append(device.Classifier.DeviceName ?? "");
                builder.Append(" (" + (device.Mode?.Name ?? "<unknown>" ) + ")");
                if(device as IConnectionSettingsProvider is IConnectionSettingsProvider settingsProvider)
                {
                    if(settingsProvider.Settings?.Address != null)
                    {
                        builder.Append(" " + settingsProvider.Settings.Address.Address);
                    }
                }
                builder.Append($" DB = {device.Classifier.Version}");
                builder.Append($" FW = {device.Version}");
                builder.Append(" Model = " + (device.Model?.Name ?? "<unknown>"));
            }
            return builder.ToString();
        }

        public static Func<IDictionary<string,object>> GetConnectSettingsSummary(this ConnectionSettings settings)
        {
            IDictionary<string,object> dict = new Dictionary<string, object>();

            if(settings == null)
            {
                dict.Add("Error", "No settings");
            }
            else
            {
                dict.Add("Protocol", settings.Protocol);
                // Only settings itself is null-checked, so a non-null settings object here must
                // also have a non-null Address.
                dict.Add("PrimaryAddress", settings.Address.PrimaryAddress);
                dict.Add("DisplayString", settings.Address.DisplayString);
            }

            return () => dict;
        }

        public static void Shutdown()
        {
            // Unlike the other members, this tolerates Init never having been called.
            if(_instance != null)
            {
                _instance.Shutdown();
            }
        }

        #endregion

    }
}
