/*
 * Tests the Motors store behind the motor picker. It reads one motor type from a main folder and a
 * custom folder, adds user motors, and writes the custom folder back. The first test writes a main
 * asynchronous XML file by hand, saves a custom motor and reads everything again to check order,
 * read-only flags and values. The second test shows that a fractional car speed survives the round
 * trip when no main file exists at all.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using Xunit;

namespace MotorSetupView.Tests
{
    // The motor picker lists the motors of the selected type: the read-only ones of the main motor
    // database, sorted, and the user's custom motors, which are saved to the user's database.
    public class MotorDatabaseTests
    {
        [Fact]
        public void CustomMotor_IsSavedAndReadBackAsCustom_BesideTheSortedReadOnlyMotors()
        {
            // Every test gets its own GUID folder under the temp path, with main and custom
            // subfolders.
            string root = Path.Combine(Path.GetTempPath(), "MotorSetupView.Tests", Guid.NewGuid().ToString("N"));
            string main = Path.Combine(root, "main"), custom = Path.Combine(root, "custom");
            Directory.CreateDirectory(main);
            // Series B is written before series A, and only B1 has a nominal current. The reread
            // therefore checks the sorting and the parsing of "7.500" as 7.5.
            new XElement("Motors",
                new XElement("Motor", new XAttribute("Series", "B"), new XAttribute("Model", "B1"), new XAttribute("Poles", "4"),
                    new XElement("Current", new XAttribute("Nominal", "7.500"))),
                new XElement("Motor", new XAttribute("Series", "A"), new XAttribute("Model", "A1"), new XAttribute("Poles", "2")))
                .Save(Path.Combine(main, "AsynchronousMotors.xml"));

            var motors = new Motors();
            motors.Read(main, custom, MotorType.Asynchronous, 1m);
            motors.AddMotor(new AsynchronousMotor(false) { Model = "Mine", Series = "Custom", Poles = 6, CurrentNominal = 3.2m });
            // Only the custom folder is written. The main file stays as the test created it.
            motors.Write(custom);

            var reread = new Motors();
            reread.Read(main, custom, MotorType.Asynchronous, 1m);

            var list = reread.MotorList.Cast<IAsynchronousMotor>().ToList();
            // The custom motor comes last, after the sorted read-only motors.
            Assert.Equal(new[] { "A1", "B1", "Mine" }, list.Select(m => m.Model));
            Assert.True(list[0].IsReadOnly && list[1].IsReadOnly);
            Assert.Equal(7.5m, list[1].CurrentNominal);
            Assert.False(list[2].IsReadOnly);
            // IsCustom is a string, not a flag: a user motor reads "Is Custom".
            Assert.Equal("Is Custom", list[2].IsCustom);
            Assert.Equal(3.2m, list[2].CurrentNominal);
            Assert.Equal(6, list[2].Poles);
        }

        // Elevator car speeds are in m/s (the motor map writes them as mm/s): a custom 1.6 m/s motor reads back as 1.6.
        [Fact]
        public void CustomElevatorMotor_KeepsAFractionalCarSpeed()
        {
            string root = Path.Combine(Path.GetTempPath(), "MotorSetupView.Tests", Guid.NewGuid().ToString("N"));
            string main = Path.Combine(root, "main"), custom = Path.Combine(root, "custom");
            var motors = new Motors();
            // The main folder is never created, yet Read succeeds. The custom folder doesn't exist
            // before Write either, and the reread still finds the motor.
            motors.Read(main, custom, MotorType.Elevator, 1m);
            motors.AddMotor(new ElevatorMotor(false) { Model = "Lift", CarSpeed = 1.6m });
            motors.Write(custom);

            var reread = new Motors();
            reread.Read(main, custom, MotorType.Elevator, 1m);
            Assert.Equal(1.6m, reread.MotorList.Cast<IElevatorMotor>().Single().CarSpeed);
        }
    }
}
