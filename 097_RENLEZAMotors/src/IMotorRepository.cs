/*
 * Contract for getting the sorted induction and servo motor lists that MotorRepository reads from
 * XML files.
 */
using System.Collections.Generic;
using RENLEZA.Motors.DataModels;

namespace RENLEZA.Motors
{
    public interface IMotorRepository
    {
        List<MotorInduction> GetInductionMotors();
        List<MotorServo> GetServoMotors();
    }
}
