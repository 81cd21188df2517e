/*
 * Holds the motors of one MotorType. They are loaded from a main path and a custom path, but saved
 * only to the custom path.
 */
using System.Collections.Generic;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    public interface IMotors
    {
        MotorType MotorType { get; }
        void Read(string mainPath, string customPath, MotorType motorType, decimal driveKcGain);
        void Write(string customPath);
        void AddMotor(IMotor motor);
        void RemoveMotor(IMotor motor);
        IEnumerable<IMotor> MotorList { get; }
    }
}
