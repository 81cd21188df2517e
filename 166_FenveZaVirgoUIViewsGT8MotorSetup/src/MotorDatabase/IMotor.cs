/*
 * Defines the record that every motor interface extends: shared ratings, text identifiers, a
 * custom flag held as a string, and edit state.
 */
using System;
using System.Xml.Linq;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    public interface IMotor : IEquatable<IMotor>
    {
        int Voltage { get; set; }
        int Poles { get; set; }
        int FrameSize { get; set; }
        decimal Speed { get; set; }
        decimal Power { get; set; }
        decimal CurrentNominal { get; set; }
        decimal TorqueNominal { get; set; }
        string Model { get; set; }        
        string Series { get; set; }        
        string Length { get; set; }        
        string IsCustom { get; set; }
        bool IsReadOnly { get; }
        bool IsEdited { get; set; }

        /// <summary>
        /// The record fills itself from an XML element, given a custom flag and a drive gain, and
        /// Write produces an element back.
        /// </summary>
        void Read(XElement motor, string isCustom, decimal driveKcGain);
        XElement Write();
    }
}
