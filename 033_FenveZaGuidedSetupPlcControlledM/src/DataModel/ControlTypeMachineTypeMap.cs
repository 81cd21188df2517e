/*
 * Pairs one control type with a table of bool flags keyed by machine type.
 */
using System.Collections.Generic;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel
{
    public sealed class ControlTypeMachineTypeMap
    {
        public ControlType ControlType { get; set; }

        public Dictionary<MachineType, bool> MachineTypeMap { get; set; }
    }
}
