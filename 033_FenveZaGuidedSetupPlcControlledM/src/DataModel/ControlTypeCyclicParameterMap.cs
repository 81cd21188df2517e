/*
 * Holds one cyclic-parameter map row, linking a control type id to a parameter name, a map number
 * and an input flag.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel
{
    public sealed class ControlTypeCyclicParameterMap
    {
        public int ControlTypeId { get; set; }

        /// <summary>
        /// The cast runs on each read, so this value always follows ControlTypeId, even for ids
        /// with no named enum member.
        /// </summary>
        public ControlType ControlType => (ControlType)ControlTypeId;

        public string ParameterName { get; set; }

        public int MapNumber { get; set; }

        public bool IsInput { get; set; }
    }
}
