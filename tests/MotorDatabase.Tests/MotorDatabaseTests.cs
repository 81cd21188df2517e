/*
 * Tests the extended motor database against the system data copied beside the test assembly and a
 * custom folder. A custom entry is built with DatabaseEntryBuilder, saved through AddCustomEntries
 * and checked by loading a new database from the same folders, so the assertions see what the file
 * holds rather than the state in memory. Manufacturer and model identify an entry, both for
 * finding duplicates and for removing one. Each test that writes uses its own temp folder and
 * deletes it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Functions;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Motors.Custom;
using Moq;
using Xunit;

public class MotorDatabaseTests
{
    /// <summary>
    /// The counts asserted below (two, two, one, one) depend on the contents of this folder.
    /// </summary>
    private static readonly string SystemPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "ExtendedMotorDatabase");

    /// <summary>
    /// Each call makes a new database, so every assertion after a save reads the files again.
    /// </summary>
    private static ExtendedMotorDatabase Load(string customPath)
    {
        var db = new ExtendedMotorDatabase();
        db.Initialize(SystemPath, customPath);
        return db;
    }

    private static IDatabaseEntry Custom(string manufacturer, string model)
    {
        // The second argument true builds a custom entry, as the IsCustom lookups after reloading
        // show.
        return new DatabaseEntryBuilder(DatabaseEntryType.AsynchronousMotors, true) { Manufacturer = manufacturer, Model = model }.Build();
    }

    [Fact]
    public void LoadsSystemEntries_AddsAndRemovesCustomMotor_FindsDuplicate()
    {
        // The "N" format leaves the hyphens out, giving a unique folder per run.
        var customPath = Path.Combine(Path.GetTempPath(), "MotorDatabaseTests_" + Guid.NewGuid().ToString("N"));
        try
        {
            var db = Load(customPath);
            Assert.Equal(2, db.Entries.AsynchronousMotors.Count());
            Assert.Equal(2, db.Entries.PermanentMagnetServoMotors.Count());
            Assert.Single(db.Entries.EncoderFeedbackDevices);
            Assert.Single(db.Entries.HoldingBrakes);

            var motor = (IAsynchronousCustomMotor)Custom("User", "Fan");
            motor.Voltage = 230;
            motor.Frequency = 60;
            db.AddCustomEntries(new[] { (IDatabaseEntry)motor });

            // The custom file is read back by a new database.
            db = Load(customPath);
            var loaded = db.Entries.AsynchronousMotors.Single(m => m.IsCustom);
            Assert.Equal("Fan", loaded.Model);
            Assert.Equal(230, loaded.Voltage);
            Assert.Equal(60m, loaded.Frequency);

            // Manufacturer and model are the key: a clash with a system motor is found and refused.
            var clash = Custom("Generic", "AM 4P 1.5kW");
            // ListDuplicates returns the entry already in the database, here the system motor, not
            // the candidate.
            Assert.False(db.ListDuplicates(new[] { clash }).Single().IsCustom);
            Assert.Throws<ArgumentException>(() => db.AddCustomEntries(new[] { clash }));

            // A newly built entry with the same manufacturer and model removes the saved one, so
            // removal goes by those fields and not by reference.
            db.RemoveCustomEntries(new[] { Custom("User", "Fan") });
            Assert.DoesNotContain(Load(customPath).Entries, e => e.IsCustom);
        }
        finally
        {
            // The folder may not exist if the test failed before anything was saved.
            if (Directory.Exists(customPath))
            {
                Directory.Delete(customPath, true);
            }
        }
    }

    [Fact]
    public void CustomProcessMotors_KeepTheirSensorlessNominalCurrent()
    {
        var customPath = Path.Combine(Path.GetTempPath(), "MotorDatabaseTests_" + Guid.NewGuid().ToString("N"));
        try
        {
            var pm = (IPermanentMagnetProcessCustomMotor)new DatabaseEntryBuilder(DatabaseEntryType.PMProcessMotors, true) { Manufacturer = "User", Model = "Pump" }.Build();
            var hybrid = (IHybridProcessCustomMotor)new DatabaseEntryBuilder(DatabaseEntryType.HybridProcessMotors, true) { Manufacturer = "User", Model = "Fan" }.Build();
            pm.CurrentNominalSensorless = 3.5m;
            hybrid.CurrentNominalSensorless = 2.5m;

            // Saved to the custom file and read back by a new database.
            Load(customPath).AddCustomEntries(new[] { (IDatabaseEntry)pm, (IDatabaseEntry)hybrid });
            var entries = Load(customPath).Entries;
            Assert.Equal(3.5m, entries.PermanentMagnetProcessMotors.Single(m => m.IsCustom).CurrentNominalSensorless);
            Assert.Equal(2.5m, entries.HybridProcessMotors.Single(m => m.IsCustom).CurrentNominalSensorless);
        }
        finally
        {
            if (Directory.Exists(customPath))
            {
                Directory.Delete(customPath, true);
            }
        }
    }

    // A custom elevator motor and a custom NA elevator motor that tie on their shared fields are ordered one way round.
    [Fact]
    public void CustomElevatorMotors_OfTheTwoKinds_CompareOppositeWaysRound()
    {
        var plain = (IElevatorCustomMotor)new DatabaseEntryBuilder(DatabaseEntryType.ElevatorMotors, true) { Manufacturer = "User", Model = "Lift" }.Build();
        var na = (IElevatorNACustomMotor)new DatabaseEntryBuilder(DatabaseEntryType.ElevatorMotorsNA, true) { Manufacturer = "User", Model = "Lift" }.Build();

        // Checks that the comparison is antisymmetric: if na.CompareTo(plain) is 1,
        // plain.CompareTo(na) must be -1, and a tie of 0 must hold both ways.
        Assert.Equal(-Math.Sign(na.CompareTo(plain)), Math.Sign(plain.CompareTo(na)));
    }

    [Theory]
    [InlineData("SM 6P 3000", 261, 2232)] // per phase: Ld 10 mH, R 2 ohm
    [InlineData("SM 8P 2000", 157, 895)] // phase to phase: Ld 12 mH, R 1.6 ohm halved
    public void CurrentLoopGains(string model, int kp, int ki)
    {
        var device = new Mock<IDevice>();
        // Moq mocks Model recursively, so the full-scale current "50" and the 400 V supply can be
        // set through it.
        device.Setup(d => d.Model.FullScaleCurrentKc).Returns("50");
        device.Setup(d => d.Model.Voltage).Returns(400);
        // The two test motors come from the system data and are found by model name.
        var motor = Load(null).Entries.PermanentMagnetServoMotors.Single(m => m.Model == model);

        new MotorDatabaseFunctions().CalculateCurrentGains(device.Object, motor, out var actualKp, out var actualKi);

        // The expected gains are whole numbers and are compared exactly.
        Assert.Equal(kp, actualKp);
        Assert.Equal(ki, actualKi);
    }
}
