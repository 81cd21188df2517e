/*
 * Marks per machine type whether rotational and linear units apply.
 */
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class MachineTypeUnitTypeMap
    {
        public MachineType MachineType { get; set; }
        public bool       IsRotational { get; set; }
        public bool       IsLinear  { get; set; }
    }
}
