/*
 * Describes the elevator record with service brake count and torque added. It derives from IMotor
 * rather than IElevatorMotor, so code that handles IElevatorMotor does not see these records and
 * must treat them separately.
 */
using System;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    public interface IElevatorMotorNA : IMotor, IEquatable<IMotor>
    {
        int Phase { get; set; }
        string Roping { get; set; }
        int CabinLoad { get; set; }
        int MaxCabinWeight { get; set; }
        int SheaveDiameter { get; set; }
        int UsableWidth { get; set; }
        int ShaftLoad { get; set; }
        int Brakes { get; set; }
        int ServiceBrakes { get; set; }
        decimal BrakingTorque { get; set; }
        decimal CarSpeed { get; set; }
        decimal ServiceBrakingTorque { get; set; }
        decimal CurrentLimit { get; set; }
        decimal CurrentAcceleration { get; set; }
        decimal TorqueNominal { get; set; }
        decimal TorqueMaximum { get; set; }
        decimal Weight { get; set; }
        decimal Inertia { get; set; }
    }
}
