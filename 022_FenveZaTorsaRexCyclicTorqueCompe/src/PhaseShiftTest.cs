/*
 * Reads a fixed set of drive parameters needed for phase-shift estimation over the DriveAccess
 * link. Read first checks the drive mode, then fetches every parameter in enum order using the
 * menu and parameter pair looked up from _driveParameters. It returns a status string. The values
 * are kept in _paramValues until GetParameterValue is called.
 */
namespace FenveZa.TorsaRex.CyclicTorqueCompensationTool
{
    using System.Threading;
    using FenveZa.TorsaRex.Common;

    internal class PhaseShiftTest
    {
        // Parameters

        public enum ReadStatus
        {
            Okay,
            CommsFailed,
            DriveModeError
        }

        /// <summary>
        /// Enum order is both the read order and the index into _paramValues; NumberOfParameters is
        /// the count, 10, and sizes the arrays.
        /// </summary>
        public enum DriveParam
        {
            SpeedControllerProportionalGainKp1,
            SpeedControllerIntegralGainKi1,
            SpeedControllerDifferentialFeedbackGainKd1,
            MotorAndLoadInertia,
            CurrentReferenceFilter1TimeConstant,
            TorquePerAmp,
            FullScaleCurrentKc,
            DriveMode,
            AMCSampleRate,
            AMCPositionControlLoopKpGain,

            NumberOfParameters

        }

        private enum DriveMode
        {
            Openloop = 1,
            RFC_A = 2,
            RFC_S = 3,
            Regen = 4
        }

        /// <summary>
        /// Indexed as [drive type row, parameter, 0 for menu or 1 for parameter number]; both rows
        /// hold the same pairs.
        /// </summary>
        private int[,,] _driveParameters = new int[2, (int)DriveParam.NumberOfParameters, 2] {
            {{ 3, 10}, { 3, 11}, { 3,12}, { 3, 18}, { 4, 12}, { 5, 32}, { 11, 61}, { 11, 84}, { 31, 13}, { 39, 7}},
            {{ 3, 10}, { 3, 11}, { 3,12}, { 3, 18}, { 4, 12}, { 5, 32}, { 11, 61}, { 11, 84}, { 31, 13}, { 39, 7}} };

        public double GetParameterValue(DriveParam parameter)
        {
            return _paramValues[(int)parameter];
        }

        private int Menu(DriveParam ParamID)
        {
            // The row is chosen by _driveType, for both the menu and the parameter number.
            return _driveParameters[_driveType, (int)ParamID, 0];
        }

        private int Param(DriveParam ParamID)
        {
            return _driveParameters[_driveType, (int)ParamID, 1];
        }

        private int _driveType;
        private double[] _paramValues = new double[(int)DriveParam.NumberOfParameters];

        public string Read(DriveAccess Comms, CancellationToken Cancel)
        {
            Comms.ConnectToDrive();

            if (!Comms.ReadParameter(Menu(DriveParam.DriveMode), Param(DriveParam.DriveMode)))
                return "Comms Failed";

            // Only 2 and 3 pass, the values the DriveMode enum names RFC_A and RFC_S; for example
            // 1 or 4 are rejected.
            if (Comms.ReadResponseInt < 2 || Comms.ReadResponseInt > 3)
                return "Invalid Drive Mode";

            // DriveMode is read again along with the rest. A cancellation ends the loop early but
            // still returns "Success", and unread slots keep their earlier values.
            for (int i = 0; (i < (int)DriveParam.NumberOfParameters) && !Cancel.IsCancellationRequested; i++)
            {
                if (!Comms.ReadParameter(Menu((DriveParam)i), Param((DriveParam)i)))
                    return "Comms Failed";
                _paramValues[i] = Comms.ReadResponseDouble;
            }

            return "Success";
        }

        public void Disconnect(DriveAccess Comms)
        {
            Comms.DisconnectFromDrive();
        }
    }
}
