/*
 * Pairs one control type with a true/false flag per machine type; MachineTypeMap is null until
 * assigned.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class ControlTypeMachineTypeMap
    {
        public ControlType ControlType { get; set; }
        public Dictionary<MachineType, bool> MachineTypeMap { get; set; } = null!;
    }
}
