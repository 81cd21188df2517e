/*
 * Adds the fields of an encoderless RPM motor, which include current loop gains and inductance
 * values that IRPMMotor lacks. It does not derive from IRPMMotor, so code that expects IRPMMotor
 * does not accept these records.
 */
using System;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    public interface IRPMNoEncMotor : IMotor, IEquatable<IMotor>
    {
        int Phase { get; set; }
        decimal Frequency { get; set; }        
        string IEClass { get; set; }        
        decimal PowerFactor { get; set; }        
        decimal TorqueNominal { get; set; }        
        decimal TorqueMaximum { get; set; }        
        decimal Efficiency { get; set; }
        decimal Inertia { get; set; }
        decimal StatorResistance { get; set; }
        int SwitchingFrequency { get; set; }
        /// <summary>
        /// Ke is an int here, while most of the electrical values around it are decimal.
        /// </summary>
        decimal Ld { get; set; }
        int Ke { get; set; }
        decimal NoLoadLq { get; set; }
        decimal LqDefinedIq { get; set; }
        decimal LqDefinedId { get; set; }
        decimal CurrLoopKp { get; set; }
        decimal CurrLoopKi { get; set; }
        int PctOverCurrTrip { get; set; }
        int VoltHeadroom { get; set; }
        decimal MotorThermalTimeConstant { get; set; }
    }
}
