/*
 * Adds the servo fields, stall current and the electrical constants, to IMotor.
 */
using System;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    public interface IServoMotor : IMotor, IEquatable<IMotor>
    {
        decimal CurrentStall { get; set; }
        decimal Kt { get; set; }
        int Ke { get; set; }
        decimal ThermalTC { get; set; }
        decimal StatorResistance { get; set; }
        decimal Ld { get; set; }
    }
}
