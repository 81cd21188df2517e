/*
 * Links a parameter name and map number to a control type, marking whether it is an input; the
 * control type is stored as an integer id.
 */
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class ControlTypeCyclicParameterMap
    {
        public int ControlTypeId { get; set; }
        
        /// <summary>
        /// Plain cast, so an id with no matching ControlType member yields an unnamed enum value
        /// rather than an error.
        /// </summary>
        public ControlType ControlType => (ControlType)ControlTypeId;

        public string ParameterName { get; set; } = null!;

        public int MapNumber { get; set; }

        public bool IsInput { get; set; }
    }
}
