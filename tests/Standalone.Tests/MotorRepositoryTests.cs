/*
 * Loads the default induction and servo motor catalogues through MotorRepository, then checks
 * their order and that a repeated call returns the cached list.
 */
using System.IO;
using System.Linq;
using RENLEZA.Motors;
using Xunit;

namespace Standalone.Tests
{
    public class MotorRepositoryTests
    {
        [Fact]
        public void CataloguesLoadSortedByVoltageSpeedCurrentAndAreCached()
        {
            // The settings hold Windows separators; point them at the same files natively.
            MotorRepositorySettings.DefaultInductionXmlPath = MotorRepositorySettings.DefaultInductionXmlPath.Replace('\\', Path.DirectorySeparatorChar);
            MotorRepositorySettings.DefaultServoXmlPath = MotorRepositorySettings.DefaultServoXmlPath.Replace('\\', Path.DirectorySeparatorChar);
            var repository = new MotorRepository();

            var induction = repository.GetInductionMotors();
            // The 230V motor sorts before the 400V ones, and within 400V the 0.75kW motor comes
            // before the 1.5kW one.
            Assert.Equal(new[] { "IM 4P 0.75kW 230V", "IM 4P 0.75kW 400V", "IM 4P 1.5kW 400V" }, induction.Select(m => m.Model));
            Assert.Equal(1400m, induction[0].Speed);
            Assert.Equal(new[] { 2000m, 3000m }, repository.GetServoMotors().Select(m => m.Speed));
            // Assert.Same requires the second call to return the very same list object.
            Assert.Same(induction, repository.GetInductionMotors());
        }
    }
}
