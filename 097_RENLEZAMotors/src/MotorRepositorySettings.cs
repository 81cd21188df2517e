/*
 * Relative catalog paths that MotorRepository joins to the application base directory; a change
 * only affects lists not yet loaded.
 */
namespace RENLEZA.Motors
{
    public static class MotorRepositorySettings
    {
        public static string DefaultInductionXmlPath = @"Data\MotorDatabase\AsynchronousMotors.xml";
        public static string DefaultServoXmlPath = @"Data\MotorDatabase\ServoMotors.xml";
    }
}
