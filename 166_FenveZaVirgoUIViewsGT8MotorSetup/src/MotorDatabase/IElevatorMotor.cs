/*
 * Adds the per-record fields of an elevator motor to IMotor. Because TorqueNominal is declared
 * again here, IMotor.TorqueNominal and IElevatorMotor.TorqueNominal are separate members unless
 * the implementing class maps both to one value.
 */
using System;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    public interface IElevatorMotor : IMotor, IEquatable<IMotor>
    {
        int Phase { get; set; }
        string Roping { get; set; }
        int CabinLoad { get; set; }
        int MaxCabinWeight { get; set; }
        int SheaveDiameter { get; set; }
        int UsableWidth { get; set; }
        int ShaftLoad { get; set; }
        int Brakes { get; set; }
        decimal BrakingTorque { get; set; }
        decimal CarSpeed { get; set; }
        decimal CurrentAcceleration { get; set; }
        decimal CurrentLimit { get; set; }
        decimal TorqueNominal { get; set; }
        decimal TorqueMaximum { get; set; }
        decimal Weight { get; set; }
        decimal Inertia { get; set; }
    }
}
