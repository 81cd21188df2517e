/*
 * Holds one parameter-set telemetry record in the v3 shape, which adds a user id to the v2 fields,
 * and converts between record generations. Fromv1 and Fromv2 lift older records up and fill UserId
 * with an empty string, because neither carries one. Tov2 steps a record down and drops UserId.
 * Enums are cast by their underlying number, so the matching members in each generation must keep
 * equal values.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.Telemetry.v3.ParameterSet {
    public sealed class ParameterSetTelemetry {
        public ParameterSetTelemetry() { }

        /// <summary>
        /// Sets every property except Id, which keeps its default of 0 until it is assigned.
        /// </summary>
        public ParameterSetTelemetry(ulong deviceSerial, string parameterFileXml, DateTime timeStamp, TelemetrySource source,
            string sourceVersion, string sourceBuild,
            DevicePowerState devicePowerState, Trigger trigger, int family, int firmwareVersion, int product,
            DeviceType deviceType,string userId) {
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
            UserId = userId;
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
        public string UserId { get; set; }

        /// <summary>
        /// Copies every field except UserId, because v2 has no place for it. DevicePowerState,
        /// Source and Trigger are cast by numeric value into v2's own enum types, so a value with
        /// no matching v2 member arrives as an undefined number. DeviceType is assigned without a
        /// cast.
        /// </summary>
        public v2.ParameterSet.ParameterSetTelemetry Tov2() {
            return new v2.ParameterSet.ParameterSetTelemetry() {
                DevicePowerState = (v2.ParameterSet.DevicePowerState)DevicePowerState,
                DeviceSerial = DeviceSerial,
                DeviceType = DeviceType,
                Family = Family,
                FirmwareVersion = FirmwareVersion,
                Id = Id,
                ParameterFileXml = ParameterFileXml,
                Product = Product,
                Source = (v2.TelemetrySource)Source,
                SourceBuild = SourceBuild,
                SourceVersion = SourceVersion,
                TimeStamp = TimeStamp,
                Trigger = (v2.ParameterSet.Trigger)Trigger,
            };
        }
        
        /// <summary>
        /// Maps a v1 record whose member names differ: DeviceState becomes DevicePowerState,
        /// DriveSerial becomes DeviceSerial and SourceType becomes Source, with each enum cast by
        /// number. The Id is carried over unchanged.
        /// </summary>
        public static ParameterSetTelemetry Fromv1(v1.ParameterSet v1) {
            return new ParameterSetTelemetry() {
                DevicePowerState = (DevicePowerState)v1.DeviceState,
                DeviceSerial = v1.DriveSerial,
                DeviceType = v1.DeviceType,
                Family = v1.Family,
                FirmwareVersion = v1.FirmwareVersion,
                Id = v1.Id,
                ParameterFileXml = v1.ParameterFileXml,
                Product = v1.Product,
                Source = (TelemetrySource)v1.SourceType,
                SourceBuild = v1.SourceBuild,
                SourceVersion = v1.SourceVersion,
                TimeStamp = v1.TimeStamp,
                Trigger = (Trigger)v1.Trigger,
                UserId = string.Empty,
            };
        }

        /// <summary>
        /// Copies a v2 record field for field and sets UserId to empty because v2 has none. A
        /// record passed through Tov2 and then Fromv2 keeps every value except UserId.
        /// </summary>
        public static ParameterSetTelemetry Fromv2(v2.ParameterSet.ParameterSetTelemetry v2) {
            return new ParameterSetTelemetry() {
                DevicePowerState = (DevicePowerState)v2.DevicePowerState,
                DeviceSerial = v2.DeviceSerial,
                DeviceType = v2.DeviceType,
                Family = v2.Family,
                FirmwareVersion = v2.FirmwareVersion,
                Id = v2.Id,
                ParameterFileXml = v2.ParameterFileXml,
                Product = v2.Product,
                Source = (TelemetrySource)v2.Source,
                SourceBuild = v2.SourceBuild,
                SourceVersion = v2.SourceVersion,
                TimeStamp = v2.TimeStamp,
                Trigger = (Trigger)v2.Trigger,
                UserId = string.Empty,
            };
        }
    }
}
