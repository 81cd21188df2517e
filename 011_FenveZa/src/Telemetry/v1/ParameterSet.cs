/*
 * Holds one version 1 parameter set telemetry record as plain settable properties with no checks.
 * It carries the drive's serial, type and firmware, the parameter file as XML text, what produced
 * the record and what triggered it.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.Telemetry.v1
{
    /// <summary>
    /// A version 1 parameter set telemetry record; version 3 converts it with Fromv1.
    /// </summary>
    public sealed class ParameterSet
    {
        public DeviceState DeviceState { get; set; }
        public ulong DriveSerial { get; set; }
        public DeviceType DeviceType { get; set; }
        public int Family { get; set; }
        public int FirmwareVersion { get; set; }
        public long Id { get; set; }
        public string ParameterFileXml { get; set; }
        public int Product { get; set; }
        public SourceType SourceType { get; set; }
        public string SourceBuild { get; set; }
        public string SourceVersion { get; set; }
        public DateTime TimeStamp { get; set; }
        public ParameterSetTrigger Trigger { get; set; }
    }
}
