namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters
{
    /// <summary>
    /// The drive parameter names of the travel profile. Only the creep speed select and the start optimiser speed
    /// are named elsewhere in the tree; the others are chosen in the same style.
    /// </summary>
    public static class ParameterNames
    {
        public const string CreepSpeedSelect = "Ex00CreepSpeedSelect";
        public const string StartOptimizerSpeed = "Ex00StartOptimizerSpeed";
        public const string StartOptimizerEnable = "Ex00StartOptimizerEnable";
        public const string ControlMode = "Ex00ControlMode";
        public const string StartOptimizerJerk = "Ex00StartOptimizerJerk";
        public const string StartOptimizerAcceleration = "Ex00StartOptimizerAcceleration";
        public const string RunJerk1 = "Ex00RunJerk1";
        public const string RunAcceleration = "Ex00RunAcceleration";
        public const string RunJerk2 = "Ex00RunJerk2";
        public const string RunJerk3 = "Ex00RunJerk3";
        public const string RunDeceleration = "Ex00RunDeceleration";
        public const string RunJerk4 = "Ex00RunJerk4";
        public const string CreepStopJerk1 = "Ex00CreepStopJerk1";
        public const string CreepStopDeceleration = "Ex00CreepStopDeceleration";
        public const string CreepStopJerk2 = "Ex00CreepStopJerk2";

        /// <summary>
        /// The speed of profile V1 to V10.
        /// </summary>
        public static string GetSpeedParameterName(int profileNumber)
        {
            return string.Format("Ex00V{0}Speed", profileNumber);
        }

        /// <summary>
        /// The deceleration distance the user sets for the profile.
        /// </summary>
        public static string GetDecelDistanceSetpointName(int profileNumber)
        {
            return string.Format("Ex00V{0}DecelDistanceSetpoint", profileNumber);
        }

        /// <summary>
        /// The deceleration distance the drive calculates for the profile.
        /// </summary>
        public static string GetCalculatedDecelDistanceParameter(int profileNumber)
        {
            return string.Format("Ex00V{0}CalculatedDecelDistance", profileNumber);
        }
    }
}
