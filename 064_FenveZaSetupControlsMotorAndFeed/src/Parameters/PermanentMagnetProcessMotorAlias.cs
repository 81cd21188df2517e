/*
 * Names the parameters shown for permanent magnet process motors. There are six fixed summary
 * names with nothing added from the drive mode, and five fixed advanced names covering clamp, trip
 * level, switching frequency, voltage headroom and a thermal time constant. The autotune names are
 * inherited from the MotorAlias default, which comes from the drive-mode alias.
 */
using FenveZa.Devices;
using System.Collections.Generic;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    public class PermanentMagnetProcessMotorAlias : MotorAlias
    {
        public PermanentMagnetProcessMotorAlias(IDevice device) : base(device)
        {
        }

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
            // Unlike the servo alias, no drive-mode names are appended, whatever the drive mode.
            List<string> paramList = new List<string>()
            {
                "MaxReferenceClamp",
                "OverCurrentTripLevelRated",
                "MaxSwitchingFrequency",
                "VoltageHeadroom",
                "MotorThermalTimeConstant1"
            };

            return paramList;
        }       
    }
}
