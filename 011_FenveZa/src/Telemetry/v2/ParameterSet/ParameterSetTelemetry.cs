/*
 * Holds one parameter-set telemetry record in the v2 shape. It carries the device's serial, type,
 * family, product and firmware, the parameter file as XML, the time and source of capture, and the
 * device power state and trigger. It is a plain mutable carrier, and the v3 record converts to and
 * from it.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.Telemetry.v2.ParameterSet {
    public sealed class ParameterSetTelemetry {
        public ParameterSetTelemetry() { }

        /// <summary>
        /// Assigns every property except Id, which stays 0 until it is set separately, for example
        /// by the v3 Tov2 conversion.
        /// </summary>
        public ParameterSetTelemetry(ulong deviceSerial, string parameterFileXml, DateTime timeStamp, TelemetrySource source,
            string sourceVersion, string sourceBuild,
            DevicePowerState devicePowerState, Trigger trigger, int family, int firmwareVersion, int product,
            DeviceType deviceType) {
            DevicePowerState = devicePowerState;
            DeviceSerial = deviceSerial;
            DeviceType = deviceType;
            Family = family;
            FirmwareVersion = firmwareVersion;
            ParameterFileXml = parameterFileXml;
            Product = product;
            SourceBuild = sourceBuild;
            SourceVersion = sourceVersion;
            Source = source;
            TimeStamp = timeStamp;
            Trigger = trigger;
        }

        public DevicePowerState DevicePowerState { get; set; }
        public ulong DeviceSerial { get; set; }
        public DeviceType DeviceType { get; set; }
        public int Family { get; set; }
        public int FirmwareVersion { get; set; }
        public long Id { get; set; }
        public string ParameterFileXml { get; set; }
        public int Product { get; set; }
        public TelemetrySource Source { get; set; }
        public string SourceBuild { get; set; }
        public string SourceVersion { get; set; }
        public DateTime TimeStamp { get; set; }
        public Trigger Trigger { get; set; }
    }
}
