/*
 * Names the parameters shown for asynchronous motors. The summary is six fixed names followed by
 * the names from the drive-mode alias. The advanced list holds a single clamp name. The autotune
 * list is fixed and replaces the drive-mode list rather than extending it. Each call builds a new
 * list, so callers may change it freely.
 */
using System.Collections.Generic;
using FenveZa.Devices;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    public class AsynchronousMotorAlias : MotorAlias
    {
        public AsynchronousMotorAlias(IDevice device) : base(device)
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
                "RatedFrequency",
                "RatedPowerFactor"
            };

            // This relies on driveModeAlias, which the base constructor sets only when the device
            // is an IDrive.
            paramList.AddRange(driveModeAlias.GetSummaryParameters());

            return paramList;
        }

        public override List<string> GetAdvancedParameters()
        {
            List<string> paramList = new List<string>()
            {
                "MaxReferenceClamp",
            };

            return paramList;
        }

        public override List<string> GetAutotuneParameters()
        {
            // The drive-mode autotune names are not added here, unlike in the MotorAlias default.
            // The list covers inertia, current controller gains, stator and inductance values,
            // saturation breakpoints, dead-time compensation and core loss.
            List<string> paramList = new List<string>()
            {
                "MotorLoadInertia",
                "InertiaTimes1000",
                "CurrentControllerKp",
                "CurrentControllerKi",
                "StatorResistance",
                "TransientInductance",
                "StatorInductance",
                "SaturationBreakpoint1",
                "SaturationBreakpoint2",
                "SaturationBreakpoint3",
                "SaturationBreakpoint4",
                "MaximumDeadtimeCompensation",
                "CurrentAtMaxDeadTimeCompensation",
                "NoLoadCoreLoss"
            };

            return paramList;
        }
    }
}
