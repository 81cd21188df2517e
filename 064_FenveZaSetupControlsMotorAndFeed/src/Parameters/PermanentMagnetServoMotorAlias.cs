/*
 * Names the parameters shown for permanent magnet servo motors. The summary holds six fixed names
 * with nothing added from the drive mode. The advanced list starts with four fixed names and can
 * be extended from the drive mode. The autotune names are inherited from the MotorAlias default.
 */
using FenveZa.Devices;
using System.Collections.Generic;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    public class PermanentMagnetServoMotorAlias : MotorAlias
    {
        public PermanentMagnetServoMotorAlias(IDevice device) : base(device)
        {
        }

        /* Summary Parameters */
        public override List<string> GetSummaryParameters()
        {
            List<string> paramList = new List<string>()
            {
                "RatedCurrent",
                "RatedVoltage",
                "RatedSpeed",
                "NumberOfMotorPoles",
                "Ke",
                "TorquePerAmpRfcs"
            };

            return paramList;
        }

        public override List<string> GetAdvancedParameters()
        {
            List<string> paramList = new List<string>()
            {
                "MaxReferenceClamp",
                "MotorThermalTimeConstant1",
                "OverCurrentTripLevelRated",
                "VoltageHeadroom"
            };

            // Only a CombinedDriveModeAlias adds names, and they come after the four fixed ones.
            // Any other drive-mode alias, or a null one, leaves the list at four.
            if (driveModeAlias is CombinedDriveModeAlias cda)
            {
                paramList.AddRange(cda.GetAdvancedParameters());
            }

            return paramList;
        }
    }
}
