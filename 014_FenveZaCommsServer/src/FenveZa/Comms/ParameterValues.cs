/*
 * Holds the results of parameter accesses: an identifier of slot, menu and parameter, an access
 * status, and a value whose type is int, Int64 or UInt64 depending on the subclass. Every
 * ParameterValue builds its identifier with the three-argument constructor, so the slot passed in
 * decides SlotSpecific.
 */
using System;

namespace FenveZa.Comms
{
    public class ParameterIdentifier
    {
        /// <summary>
        /// False only for identifiers without a slot, such as those built with the two-argument
        /// constructor, which stores the slot as -1.
        /// </summary>
        public bool SlotSpecific => Slot != -1;

        /// <summary>
        /// SlotSpecific is worked out from this on each read, so setting it to -1 later makes the
        /// identifier report no slot.
        /// </summary>
        public int Slot { get; set; }

        public int Menu { get; set; }

        public int Parameter { get; set; }

        public ParameterIdentifier(int slot, int menu, int parameter)
        {
            Slot = slot;
            Menu = menu;
            Parameter = parameter;
        }

        /// <summary>
        /// Leaves the slot unset by storing -1, so SlotSpecific reports false for these identifiers.
        /// </summary>
        public ParameterIdentifier(int menu, int parameter)
        {
            Slot = -1;
            Menu = menu;
            Parameter = parameter;
        }
    }

    public abstract class ParameterValue
    {
        public ParameterAccessStatus Status { get; set; }

        public ParameterIdentifier Identifier { get; set; }

        public ParameterValue(ParameterAccessStatus status, int slot, int menu, int parameter)
        {
            Status = status;
            // A slot of 0 still counts as slot specific; only -1 passed here makes SlotSpecific
            // false.
            Identifier = new ParameterIdentifier(slot, menu, parameter);
        }
    }

    public class IntegerParameterValue : ParameterValue
    {
        /// <summary>
        /// The subclasses differ only in the width and sign of Value; the status is stored as given
        /// and not checked against it.
        /// </summary>
        public int Value { get; set; }

        public IntegerParameterValue(ParameterAccessStatus status, int slot, int menu, int parameter, int value) :
            base(status, slot, menu, parameter)
        {
            Value = value;
        }
    }

    public class Integer64ParameterValue : ParameterValue
    {
        public Int64 Value { get; set; }

        public Integer64ParameterValue(ParameterAccessStatus status, int slot, int menu, int parameter, Int64 value) :
            base(status, slot, menu, parameter)
        {
            Value = value;
        }
    }

    public class UnsignedInteger64ParameterValue : ParameterValue
    {
        public UInt64 Value { get; set; }

        public UnsignedInteger64ParameterValue(ParameterAccessStatus status, int slot, int menu, int parameter, UInt64 value) :
            base(status, slot, menu, parameter)
        {
            Value = value;
        }
    }
}
