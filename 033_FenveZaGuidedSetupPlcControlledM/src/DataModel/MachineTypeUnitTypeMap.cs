/*
 * Records whether one machine type is flagged rotational, linear or both, as two independent
 * booleans.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel
{
    public sealed class MachineTypeUnitTypeMap
    {
        public MachineType MachineType { get; set; }

        public bool IsRotational { get; set; }

        public bool IsLinear { get; set; }
    }
}
