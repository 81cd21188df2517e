/*
 * Defines a user-defined asynchronous motor that keeps the base asynchronous behaviour and only
 * refines how it orders against other motors.
 */
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;
using System;

namespace FenveZa.DeviceSupport.Mechanical.Motors.Custom
{
    /// <summary>
    /// Represents an user defined asynchronous motor.
    /// </summary>
    public class CustomAsynchronousMotor : AsynchronousMotor, IAsynchronousCustomMotor
    {
        internal CustomAsynchronousMotor(MechanicalDeviceBuilder builder)
            : base(builder)
        { }

        public override int CompareTo(IMotor other)
        {
            var result = base.CompareTo(other);
            if (result != 0)
                return result;

            // When the base comparison finds no difference, a motor that is not a custom
            // asynchronous motor makes this one compare as -1.
            if (!(other is ICustomMotor))
                return -1;

            if (!(other is IAsynchronousCustomMotor))
                return -1;

            return result;
        }
    }
}
