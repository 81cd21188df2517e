/*
 * Serves diagnostics for devices: alarm, status and trip flag data, drive health, trip logs and
 * troubleshooter sessions, all read from two kinds of loader that are loaded lazily and then
 * reused. Each loader is cached under the pair of the device's classifier and the current language
 * name from DeviceSupportProvider, so devices sharing a classifier share a loader, and a different
 * language gets its own load. The flag and parameter getters read the health loader for the device
 * as given. Drive health and trip logs first go through GetDataProvider, which maps a fitted
 * option to its drive and insists on a complete loader. Troubleshooting starts with
 * TroubleshootDevice and continues through the AnswerDiagnosticsQuestion overloads against the
 * same cached troubleshooter loader.
 */
using FenveZa.Common;
using FenveZa.Common.DataObjects;
using FenveZa.DeviceSupport.Diagnostics.Alarms;
using FenveZa.DeviceSupport.Diagnostics.DriveStatus;
using FenveZa.DeviceSupport.Diagnostics.Trips;
using FenveZa.DeviceSupport.Diagnostics.Troubleshooter;
using FenveZa.Devices;
using FenveZa.Diagnostics;
using System;
using System.Collections.Generic;
using NLog;

namespace FenveZa.DeviceSupport.Diagnostics
{
    public class DiagnosticsProvider
    {
        /// <summary>
        /// Health loaders keyed by (classifier, language name); filled on first miss by
        /// GetCachedDeviceHealthDataLoader.
        /// </summary>
        private readonly DataLoaderCache<DeviceHealthDataLoader> _deviceHealthDataLoaderCache;
        /// <summary>
        /// Troubleshooter loaders keyed the same way; filled on first miss by
        /// GetCachedTroubleshooterDataLoader.
        /// </summary>
        private readonly DataLoaderCache<TroubleshooterDataLoader> _troubleshooterDataLoaderCache;

        internal DiagnosticsProvider()
        {
            _deviceHealthDataLoaderCache = new DataLoaderCache<DeviceHealthDataLoader>();
            _troubleshooterDataLoaderCache = new DataLoaderCache<TroubleshooterDataLoader>();
        }

        /// <summary>
        /// Looks up by classifier and current language; on a miss it loads from the device and
        /// stores the result under that same pair, so later calls for any device with this
        /// classifier reuse it.
        /// </summary>
        private TroubleshooterDataLoader GetCachedTroubleshooterDataLoader(IDevice device)
        {
            TroubleshooterDataLoader loader = _troubleshooterDataLoaderCache.Get(device.Classifier, DeviceSupportProvider.Language.Name);
            if (loader == null)
            {
                loader = TroubleshooterDataLoader.Load(device);
                _troubleshooterDataLoaderCache.Add(new Tuple<IClassifier, string>(device.Classifier, DeviceSupportProvider.Language.Name), loader);
            }
            return loader;
        }

        /// <summary>
        /// Resolves the device whose health is wanted: a Device is used as is, an Option is
        /// replaced by the drive it is fitted to, and any other type is rejected. The resolved
        /// device comes back through parentDevice.
        /// </summary>
        private DeviceHealthDataLoader GetDataProvider(IDevice device, out IDevice parentDevice)
        {
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            if (device.Type == DeviceType.Option)
            {
                // Slot zero is taken to mean the option is not fitted, so no drive lookup is
                // attempted.
                if (device.SlotNumber == 0)
                {
                    throw new InvalidOperationException("Options must be fitted to a drive before drive health can be determined.");
                }
                // The drive is expected three Parent steps above the option; if the device is not
                // a DataObject, or the third ancestor is not an IDevice, the result is null and
                // the same error is thrown.
                IDevice drive = ((device as DataObject)?.Parent.Parent.Parent as IDevice);
                if (drive != null)
                {
                    device = drive;
                }
                else
                {
                    throw new InvalidOperationException("Options must be fitted to a drive before drive health can be determined.");
                }
            }
            else if (device.Type != DeviceType.Device)
            {
                throw new InvalidOperationException("DeviceHealth objects can only be created for IDevice objects of type Drive, or of type Option if they have been fitted to a drive.");
            }
            // The loader is fetched for the resolved drive, so an option and its drive share one
            // cached loader.
            var dataLoader = GetCachedDeviceHealthDataLoader(device);
            // Only this path checks IsComplete; the flag and parameter getters below return
            // whatever the cached loader holds.
            if (!dataLoader.IsComplete)
            {
                throw new InvalidOperationException("DataLoader is not complete - not all data files were found.");
            }
            parentDevice = device;
            return dataLoader;
        }

        /// <summary>
        /// The question is passed both cast to TroubleshooterQuestion (null when it is another kind
        /// of result) and by ref; a ref update only changes this method's parameter, so callers see
        /// just the returned result.
        /// </summary>
        internal ITroubleshooterResult AnswerDiagnosticsQuestion(IDevice device, ITroubleshooterResult question, bool answer)
        {
            TroubleshooterDataLoader troubleshooterDataLoader = GetCachedTroubleshooterDataLoader(device);
            ITroubleshooterResult result = troubleshooterDataLoader.AnswerDiagnosticsQuestion(question as TroubleshooterQuestion, answer, ref question);
            return result;
        }
        /// <summary>
        /// Same path as the bool overload, for questions answered with a number.
        /// </summary>
        internal ITroubleshooterResult AnswerDiagnosticsQuestion(IDevice device, ITroubleshooterResult question, int answer)
        {
            TroubleshooterDataLoader troubleshooterDataLoader = GetCachedTroubleshooterDataLoader(device);
            ITroubleshooterResult result = troubleshooterDataLoader.AnswerDiagnosticsQuestion(question as TroubleshooterQuestion, answer, ref question);
            return result;
        }

    #region Utility Methods
        
        /// <summary>
        /// Has no classifier check of its own; callers validate first because the classifier forms
        /// the cache key.
        /// </summary>
        internal DeviceHealthDataLoader GetCachedDeviceHealthDataLoader(IDevice device)
        {
            DeviceHealthDataLoader loader = _deviceHealthDataLoaderCache.Get(device.Classifier, DeviceSupportProvider.Language.Name);
            if (loader == null)
            {
                loader = DeviceHealthDataLoader.Load(device);
                _deviceHealthDataLoaderCache.Add(new Tuple<IClassifier, string>(device.Classifier, DeviceSupportProvider.Language.Name), loader);
            }
            return loader;
        }

        /// <summary>
        /// Data about the parameter that underlies the DeviceHealth.Alarms property.
        /// </summary>
        public ParameterReference GetAlarmParameter(IDevice device)
        {
            // A null classifier is reported as a null device argument, since no cache key can be
            // built without it.
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            DeviceHealthDataLoader dataLoader = GetCachedDeviceHealthDataLoader(device);
            return dataLoader.AlarmFlagsParameter;
        }

        /// <summary>
        /// Returns the collection of all alarms, including flags this particular device doesn't have. 
        /// Used to interrogate properties such as Alarm.TroubleshootingKeyPhrase.
        /// </summary>
        public IReadOnlyList<Alarm> GetAllAlarms(IDevice device)
        {
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            DeviceHealthDataLoader dataLoader = GetCachedDeviceHealthDataLoader(device);
            return dataLoader.AlarmFlags;
        }

        /// <summary>
        /// Returns the collection of all statuses, including flags this particular device doesn't have.
        /// </summary>
        public IReadOnlyList<Status> GetAllStatuses(IDevice device)
        {
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            DeviceHealthDataLoader dataLoader = GetCachedDeviceHealthDataLoader(device);
            return dataLoader.StatusFlags;
        }

        /// <summary>
        /// Returns the collection of all trips, including flags this particular device doesn't have.
        /// </summary>
        public IReadOnlyList<Trip> GetAllTrips(IDevice device)
        {
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            DeviceHealthDataLoader dataLoader = GetCachedDeviceHealthDataLoader(device);
            return dataLoader.TripFlags;
        }

        /// <summary>
        /// Accepts a drive or a fitted option; the returned DriveHealth is bound to the resolved
        /// drive and its complete loader.
        /// </summary>
        public IDriveHealth GetDriveHealth(IDevice device)
        {
            IDevice parentDevice;
            DeviceHealthDataLoader dataLoader = GetDataProvider(device, out parentDevice);
            return new DriveHealth(dataLoader, parentDevice);
        }

        /// <summary>
        /// Uses the same resolution and completeness check as GetDriveHealth, so options report
        /// their drive's trip log.
        /// </summary>
        public IDriveTripLog GetDriveTripLog(IDevice device)
        {
            IDevice parentDevice;
            DeviceHealthDataLoader dataLoader = GetDataProvider(device, out parentDevice);
            return new DriveTripLog(dataLoader, parentDevice);
        }

        /// <summary>
        /// Data about the parameter that underlies the DeviceHealth.Status property.
        /// </summary>
        public ParameterReference GetStatusParameter(IDevice device)
        {
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            DeviceHealthDataLoader dataLoader = GetCachedDeviceHealthDataLoader(device);
            return dataLoader.StatusFlagsParameter;
        }

        /// <summary>
        /// Data about the set of trip log parameters.
        /// </summary>
        public IReadOnlyList<TripEventParameters> GetTripLogParameters(IDevice device)
        {
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            DeviceHealthDataLoader dataLoader = GetCachedDeviceHealthDataLoader(device);
            return dataLoader.TripFlagsParameters;
        }

        public ITroubleshooterResult TroubleshootDevice(IDevice device, string ruleId)
        {
            // Starts a troubleshooting run with no variables; null is passed straight through to
            // the loader.
            return TroubleshootDevice(device, ruleId, null);
        }

        public ITroubleshooterResult TroubleshootDevice(IDevice device, string ruleId, Dictionary<string, object> variables)
        {
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            TroubleshooterDataLoader troubleshooterDataLoader = GetCachedTroubleshooterDataLoader(device);
            // Unlike GetDriveHealth, the device is passed as given, with no mapping from option to
            // drive.
            var result = troubleshooterDataLoader.TroubleshootDrive(device, variables, ruleId);
            return result;
        }

        #endregion
    }
}
