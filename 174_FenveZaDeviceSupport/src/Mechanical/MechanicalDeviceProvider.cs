using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.DeviceSupport.Mechanical.Feedback;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Brakes;
using FenveZa.Mechanical.Feedback;
using FenveZa.Mechanical.Motors;
using NLog;
using IO = System.IO;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Mechanical device database provider.
    /// </summary>
    public class MechanicalDeviceProvider
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Supported schema version.
        /// </summary>
        public const int SupportedSchemaVersion = 4;

        /// <summary>
        /// /enc/1SI.
        /// </summary>
        public const string EncoderInterface1FullNameplatePath = "/enc/1SI";

        /// <summary>
        /// /enc/2SI.
        /// </summary>
        public const string EncoderInterface1MotorOnlyNameplatePath = "/enc/2SI";

        /// <summary>
        /// Mechanical device types supported by device support.
        /// </summary>
        private static readonly List<MechanicalDeviceType> WriterTypes = new List<MechanicalDeviceType>()
        {
            MechanicalDeviceType.HoldingBrake,
            MechanicalDeviceType.PositionFeedback,
            MechanicalDeviceType.HoldingBrake,
            MechanicalDeviceType.TempFeedback,
            MechanicalDeviceType.PMProcessMotors,
            MechanicalDeviceType.AsynchronousMotors,
            MechanicalDeviceType.HybridProcessMotors,
            MechanicalDeviceType.PMServoMotors,
        };

        /// <summary>
        /// Handler for OnAddCompleted event.
        /// </summary>
        public event EventHandler<DatabaseAddCompletedEventArgs> OnAddCompleted;

        /// <summary>
        /// Handler for OnRemoveCompleted event.
        /// </summary>
        public event EventHandler<DatabaseRemoveCompletedEventArgs> OnRemoveCompleted;

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalDeviceProvider"/> class.
        /// </summary>
        internal MechanicalDeviceProvider()
        {
        }

        /// <summary>
        /// Gets all brakes in database.
        /// </summary>
        public IEnumerable<IMotorBrake> AllBrakes
        {
            get
            {
                // A snapshot copy is returned, so later adds or removes in the index do not change
                // a list the caller already holds.
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IMotorBrake>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets all device entries in database.
        /// </summary>
        public IEnumerable<IMechanicalDevice> AllEntries
        {
            get
            {
                // Unlike the other getters this returns the live index itself, so callers see
                // later changes and could enumerate it while it is being modified.
                return DeviceSupportProvider.MechanicalDeviceIndex;
            }
        }

        /// <summary>
        /// Gets all feedback entries in database.
        /// </summary>
        public IEnumerable<IMotorFeedback> AllFeedback
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IMotorFeedback>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets all motors in database.
        /// </summary>
        public IEnumerable<IMotor> AllMotors
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IMotor>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets asynchronous motors in database.
        /// </summary>
        public IEnumerable<IAsynchronousMotor> AsynchronousMotors
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IAsynchronousMotor>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets elevator motors in database.
        /// </summary>
        public IEnumerable<IElevatorMotor> ElevatorMotors
        {
            get
            {
                // Elevator NA motors are also elevator motors, so they are excluded here to keep
                // the two lists disjoint; ElevatorNAMotors returns them on their own.
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IElevatorMotor>().Except(DeviceSupportProvider.MechanicalDeviceIndex.OfType<IElevatorNAMotor>()).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets elevator NA motors in database.
        /// </summary>
        public IEnumerable<IElevatorNAMotor> ElevatorNAMotors
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IElevatorNAMotor>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets encoder feedback devices in database.
        /// </summary>
        public IEnumerable<IEncoderMotorFeedback> EncoderFeedbackDevices
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IEncoderMotorFeedback>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets all holding brakes in database.
        /// </summary>
        public IEnumerable<IHoldingMotorBrake> HoldingBrakes
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IHoldingMotorBrake>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets hybrid process motors in database.
        /// </summary>
        public IEnumerable<IHybridProcessMotor> HybridProcessMotors
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IHybridProcessMotor>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets permanent magnet process motors in database.
        /// </summary>
        public IEnumerable<IPermanentMagnetProcessMotor> PermanentMagnetProcessMotors
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IPermanentMagnetProcessMotor>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets permanent magnet servo motors in database.
        /// </summary>
        public IEnumerable<IPermanentMagnetServoMotor> PermanentMagnetServoMotors
        {
            get
            {
                return DeviceSupportProvider.MechanicalDeviceIndex.OfType<IPermanentMagnetServoMotor>().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Custom data check.
        /// </summary>
        /// <param name="entries">Device entries.</param>
        /// <returns>List of non null entries.</returns>
        private List<IMechanicalDevice> CustomDataCheck(IEnumerable<IMechanicalDevice> entries)
        {
            if (entries == null)
            {
                throw new NullReferenceException("entries cannot be null");
            }

            // Checked before the write probe, because an empty save path would make the probe
            // create its file relative to the working directory.
            if (string.IsNullOrWhiteSpace(DeviceSupportProvider.SavePath))
            {
                throw new NullReferenceException("DeviceSupportProvider.SavePath must be set using at build time using BuildOptions.SavePath.");
            }

            try
            {
                // Creating and deleting a throwaway file proves the save folder is writable before
                // the index is changed, so a failure cannot leave memory and files out of step.
                var testpath = IO.Path.Combine(DeviceSupportProvider.SavePath, "test.file");
                using (var stream = System.IO.File.OpenWrite(testpath))
                {
                }

                System.IO.File.Delete(testpath);
            }
            catch (System.UnauthorizedAccessException)
            {
                Log.Error("Save location is not writable.");
                // The exception is rethrown after logging, so callers still see the original
                // failure.
                throw;
            }
            catch (Exception)
            {
                Log.Error("An unknown error occurred accessing the save location.");
                throw;
            }

            var devices = entries.ToList();
            // Only user-created entries may be added or removed through this provider; system
            // entries are written only by GenerateSystemFiles.
            if (!devices.All(m => m.IsCustom))
            {
                throw new ArgumentException("All database entries should be user created, IsCustom = true");
            }

            return devices.ToList();
        }

        /// <summary>
        /// Writes custom data to file.
        /// </summary>
        ///   <param name="targetFolder">Optional target folder; if omitted then the default location will be used.</param>
        private void WriteCustomData(string targetFolder = null)
        {
            // Every custom entry is written again, not just the changed ones, so the files always
            // mirror the whole custom part of the index.
            var customEntries = DeviceSupportProvider.MechanicalDeviceIndex.Where(m => m.IsCustom).ToList();

            var writerOptions = new MechanicalDeviceFileWriterOptions
            {
                WriteSystem = false,
                SystemPath = string.Empty,
                WriteCustom = true,
                CustomPath = targetFolder ?? DeviceSupportProvider.SavePath,
                CustomFileNameIdentifier = string.Empty,
                Scheme = SupportedSchemaVersion,
            };

            // One write per supported type; a type not listed in WriterTypes is never saved to
            // file.
            foreach (var type in WriterTypes)
            {
                MechanicalDeviceFileWriter.Write(customEntries, writerOptions, type);
            }
        }

        /// <summary>
        /// Adds custom devices.
        /// Make sure custom devices saving path has been set in at the time of the build.
        /// Custom devices should have a unique model and manufacturer combination, otherwise database writing will fail.
        /// </summary>
        /// <param name="customDevices">Custom Device entries to add.</param>
        public void AddCustomDevices(IEnumerable<IMechanicalDevice> customDevices)
        {
            var entries = this.CustomDataCheck(customDevices);
            // Duplicates are checked against the existing index and among the new entries
            // themselves.
            var duplicates = this.ListDuplicateDevices(entries).Concat(entries.GroupBy(m => m, new MechanicalDevicePrimaryKeyComparer()).Where(g => g.Count() > 1).Select(g => g.Key)).ToList();
            if (duplicates.Any())
            {
                var duplicatesString = string.Join(",", duplicates);
                throw new ArgumentException("Entries with model and manufacturer: '" + duplicatesString + "' are not unique across Model and Manufacturer");
            }

            // The index is changed before the files are written, so a write failure leaves the new
            // entries in memory without them being on disk.
            foreach (var entry in entries)
            {
                DeviceSupportProvider.MechanicalDeviceIndex.Add(entry);
            }

            foreach (var device in entries.OfType<MechanicalDevice>())
            {
                // Only concrete MechanicalDevice instances carry the IsNew flag; other
                // IMechanicalDevice implementations are added with it unchanged.
                device.IsNew = false;
            }

            this.WriteCustomData();
            OnAddCompleted?.Invoke(this, new DatabaseAddCompletedEventArgs(entries));
        }

        /// <summary>
        /// Calculate the current gains for the motor.
        /// </summary>
        /// <param name="device">Device in which the motor is installed.</param>
        /// <param name="motor">Motor for which the gains are required.</param>
        /// <param name="kp">Kp value.</param>
        /// <param name="ki">Ki value.</param>
        public void CalculateCurrentGains(IDevice device, IMotor motor, out decimal? kp, out decimal? ki)
        {
            kp = null;
            ki = null;
            // Motors that do not supply Ld and stator resistance leave both gains null.
            if (motor is ICurrentGainsMotor m)
            {
                kp = CurrentGainsCalculator.CalculateCurrentLoopKpGain(device, m.Ld);
                // Ki is derived from the Kp just calculated, so Kp must be calculated first.
                ki = CurrentGainsCalculator.CalculateCurrentLoopKiGain(kp, m.Ld, m.StatorResistance);
            }
        }

        /// <summary>
        /// Generates the custom database (ignores pre-existing motors).
        /// </summary>
        /// <param name="targetFolder">Target folder.</param>
        public void GenerateCustomFiles(string targetFolder)
        {
            this.WriteCustomData(targetFolder);
        }

        /// <summary>
        /// Lists all the duplicates among the mechanical device entries provided and the existing database of mechanical device entries.
        /// </summary>
        /// <param name="devices">Collection of to check.</param>
        /// <returns>Collection of duplicates.</returns>
        public IEnumerable<IMechanicalDevice> ListDuplicateDevices(IEnumerable<IMechanicalDevice> devices)
        {
            if (devices == null)
            {
                throw new NullReferenceException("devices cannot be null");
            }

            if (DeviceSupportProvider.MechanicalDeviceIndex == null)
            {
                IEnumerable<IMechanicalDevice> returnval = new List<IMechanicalDevice>();
                return returnval;
            }

            // Matching uses the primary-key comparer (model and manufacturer), so different
            // instances with the same key still count as duplicates.
            return DeviceSupportProvider.MechanicalDeviceIndex.Intersect(devices, new MechanicalDevicePrimaryKeyComparer());
        }

        /// <summary>
        /// Removes the provided custom devices from the database.
        /// </summary>
        /// <param name="customDevices">Entries to remove.</param>
        public void RemoveCustomDevices(IEnumerable<IMechanicalDevice> customDevices)
        {
            var entries = this.CustomDataCheck(customDevices);
            var customEntries = DeviceSupportProvider.MechanicalDeviceIndex.Where(m => m.IsCustom).ToList();

            var comparer = new MechanicalDevicePrimaryKeyComparer();

            foreach (var entryToRemove in entries)
            {
                // Entries are matched by primary key against custom entries only, so a system
                // entry with the same key is never removed; unmatched entries are skipped
                // silently.
                var entryToRemoveActual = customEntries.FirstOrDefault(m => comparer.Equals(m, entryToRemove));
                if (entryToRemoveActual != null)
                {
                    DeviceSupportProvider.MechanicalDeviceIndex.Remove(entryToRemoveActual);
                }
            }

            this.WriteCustomData();
            // The event reports all requested entries, including those that were not found.
            OnRemoveCompleted?.Invoke(this, new DatabaseRemoveCompletedEventArgs(entries));
        }

        /// <summary>
        /// Generates database system files.
        /// </summary>
        /// <param name="entries">entries.</param>
        /// <param name="scheme">Scheme.</param>
        /// <param name="dataVersion">Data version.</param>
        /// <param name="targetFolder">Target folder.</param>
        public static void GenerateSystemFiles(List<IMechanicalDevice> entries, int scheme, Version dataVersion, string targetFolder)
        {
            if (entries == null)
            {
                throw new NullReferenceException("entries cannot be null.");
            }

            // Duplicates within the supplied list are rejected before any file is written, so no
            // partial set of system files is produced.
            var duplicateEntries = entries.GroupBy(m => m, new MechanicalDevicePrimaryKeyComparer()).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (duplicateEntries.Any())
            {
                // There is an error in the data. Stop writing files.
                var duplicatesString = string.Join(Environment.NewLine, duplicateEntries.Select(m => "Model: '" + m.Model + "' - Manufacturer: '" + m.Manufacturer + "'"));
                throw new ArgumentException("Motors with model and manufacturer: '" + duplicatesString + "' are not unique across Model and Manufacturer");
            }

            var writerOptions = new MechanicalDeviceFileWriterOptions()
            {
                WriteSystem = true,
                SystemPath = targetFolder,
                WriteCustom = false,
                CustomPath = string.Empty,
                Scheme = scheme,
                DataVersion = dataVersion,
            };

            foreach (var type in WriterTypes)
            {
                MechanicalDeviceFileWriter.Write(entries, writerOptions, type);
            }
        }

        /// <summary>
        /// Gets the encoder nameplate from byte data.
        /// </summary>
        /// <param name="data">Hex dump of encoder nameplate.</param>
        /// <returns> Encoder nameplate data.</returns>
        public static IEncoderNameplate GetEncoderNameplate(byte[] data)
        {
            try
            {
                return new EncoderNameplate(data);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            // On any parse failure an empty nameplate is returned instead of throwing, so callers
            // must handle a nameplate with no data.
            return new EncoderNameplate(null);
        }
    }
}
