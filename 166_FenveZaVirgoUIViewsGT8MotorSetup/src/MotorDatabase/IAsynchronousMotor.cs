/*
 * Adds the per-record fields of an asynchronous motor on top of IMotor, so implementations also
 * supply IMotor's XML Read, Write and equality.
 */
using System;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    public interface IAsynchronousMotor : IMotor, IEquatable<IMotor>
    {
        int Phase { get; set; }
        decimal Frequency { get; set; }      
        decimal CurrentStart { get; set; }      
        decimal CurrentNoLoad { get; set; }      
        decimal TorqueStart { get; set; }      
        decimal PowerFactor { get; set; }      
        decimal Efficiency { get; set; }
    }
}
