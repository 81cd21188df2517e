/*
 * Names the parameters shown for hybrid process motors. The summary holds six fixed names, the
 * same as the permanent magnet aliases, and adds nothing from the drive mode. The advanced list is
 * a long fixed set covering switching frequency, current limits, inductances, high-speed mode,
 * saliency, sensorless low-speed operation and thermal protection. The autotune names fall back to
 * the MotorAlias default, which comes from the drive-mode alias.
 */
using FenveZa.Devices;
using System.Collections.Generic;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    public class HybridMotorAlias : MotorAlias
    {
        public HybridMotorAlias(IDevice device) : base(device)
        {
        }

        public override List<string> GetSummaryParameters()
        {
            // The drive-mode summary names are not appended, unlike the asynchronous alias.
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
            // The list is fixed; no names come from the drive-mode alias, whatever the drive mode.
            List<string> paramList = new List<string>()
            {
                "MaxReferenceClamp",
                "MinimumSwFrequency",
                "MaxSwitchingFrequency",
                "OverCurrentTripLevelRated",
                "SymmCurrentLimit",
                "MotorCurrentLimit",
                "RegCurrentLimit",
                "UserCurrentMaxScale",
                "VoltageHeadroom",
                "Ld",
                "NoLoadLq",
                "LqAtIqTestCurrent",
                "LqAtIdTestCurrent",
                "MaximumIqTestCurrent",
                "MinimumIdTestCurrent",
                "EnableHighSpeedMode",
                "FluxControlGain",
                "UserRatedTorqueAngle",
                "SaliencyTorqueControl",
                "InvertedSaturationCharacteristic",
                "LowSpeedSensorlessModeCurrent",
                "ThermalProtectionMode",
                "CurrentRefFilter1Tc",
                "RfcLowSpeedMode"
            };

            return paramList;
        }
    }
}
