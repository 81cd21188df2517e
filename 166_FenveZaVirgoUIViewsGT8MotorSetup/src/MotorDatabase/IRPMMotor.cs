/*
 * Adds the fields of an RPM motor with an encoder to IMotor. TorqueNominal is declared again here,
 * separately from IMotor's member.
 */
using System;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    public interface IRPMMotor : IMotor, IEquatable<IMotor>
    {
        int Phase { get; set; }
        decimal Frequency { get; set; }        
        string IEClass { get; set; }        
        decimal PowerFactor { get; set; }        
        decimal CurrentMaximum { get; set; }        
        decimal TorqueNominal { get; set; }        
        decimal TorqueMaximum { get; set; }        
        decimal Efficiency { get; set; }
        decimal Inertia { get; set; }
    }
}
