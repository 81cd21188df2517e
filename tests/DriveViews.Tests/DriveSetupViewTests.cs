/*
 * Tests drive set-up view models against fake drives. Each test builds parameters on a Moq device
 * (through MockDrive and P) or a ScopeTestDevice, opens the view model with Open, and edits values
 * the way a user would. It then checks the view's derived values and what CommitData writes back.
 * The drive keeps its old values until CommitData, so several tests read the drive both before and
 * after the commit.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.SelectableParameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Exports;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewModels;
using Moq;
using Xunit;

namespace DriveViews.Tests
{
    // GT8 drive set-up views: trip log (121, a Helium drive's; the GT8 M700's is in Autotune.Tests), speed references
    // (127), elevator tuning (122) and machine (111), feedback (107).
    public partial class ToolViewTests
    {
        /// <summary>
        /// Every parameter is made visible and writeable before any view reads it. ParameterSearch
        /// for the terminal groups returns only parameters built with groups. Parameter(name)
        /// returns the first parameter of that name, or null when none matches.
        /// </summary>
        private static Mock<IDevice> MockDrive(params Parameter[] ps)
        {
            foreach (var p in ps) p.Visible = p.Writeable = true;
            var drive = new Mock<IDevice>();
            drive.Setup(d => d.ParameterSearch("Group==Terminal*")).Returns(ps.Where(p => p.Groups != null));
            drive.Setup(d => d.Parameter(It.IsAny<string>())).Returns((string n) => ps.FirstOrDefault(p => p.Name == n));
            return drive;
        }

        /// <summary>
        /// A parameter given groups becomes a parameter pointer carrying them; without groups,
        /// Groups stays null, which keeps it out of MockDrive's terminal search.
        /// </summary>
        private static Parameter P(int menu, int number, string name, decimal value, params IGroup[] groups) =>
            new Parameter(menu, number, new PValue(value)) { Name = name, IsParameterPointer = groups.Any(), Groups = groups.Any() ? groups : null };

        [Fact]
        public void TripLog_OfAHeliumDrive_ShowsItsErrorCodes()
        {
            var drive = MockDrive(P(10, 1, "Error0", 42m), P(10, 20, "Trip0", 7m), P(10, 40, "DriveStatus", 1m));
            drive.Setup(d => d.Classifier).Returns(new FenveZa.Devices.Implementation.Classifier(2, 1, -1) { DeviceType = DeviceType.Drive });
            var view = Open<TripLogViewModel>("Virgo.UI.Views.GT8.TripLogView", drive.Object,
                c => c.ComposeExportedValue(Mock.Of<ICommandManager>()));

            // The first trip shows Error0's 42, not Trip0's 7, and has no date parameter.
            Assert.Equal((42m, null), (view.Trips.First().TripParameter.Value.AsDecimal, view.Trips.First().DateParameter));
        }

        [Fact]
        public void ElevatorProfile_EstimatesTheDecelerationFromTheEnteredSpeedAndDeceleration()
        {
            var drive = new ScopeTestDevice((18, 1, "Ex00ControlMode", 0m), (18, 2, "Ex00StartOptimizerEnable", 0m), (18, 3, "Ex00CreepSpeedSelect", 2m),
                (18, 11, "Ex00V1Speed", 0m), (18, 12, "Ex00V2Speed", 100m), (18, 40, "Ex00RunDeceleration", 0m),
                (18, 43, "Ex00RunJerk3", 1000m), (18, 44, "Ex00RunJerk4", 1000m));
            var view = Open<ElevatorProfileMainViewModel>("Virgo.UI.Views.GT8.ElevatorProfile", drive);
            // Single throws unless the profile holds exactly one movement of each type looked up
            // here.
            var operatingSpeed = view.MovementManager.Movements.Single(m => m.MovementType == MovementType.OperatingSpeed);
            var mainDecel = view.MovementManager.Movements.Single(m => m.MovementType == MovementType.MainDecel);
            var estimate = view.RampSizers.First();

            // 1 m/s down to a stop at 0.5 m/s2 with jerks of 1 m/s3: 2.5 s over 1.25 m.
            ((SpeedSelectableParameter)operatingSpeed.MovementParameter).SelectedParameter.Value = new PValue(1000m);
            ((ProfileParameter)mainDecel.MovementParameter).Value = new PValue(500m);
            // Traced: each jerk phase lasts 0.5 / 1 = 0.5 s, so the time is 1 / 0.5 + 0.5 = 2.5 s.
            // The symmetric ramp averages 0.5 m/s, giving 0.5 × 2.5 = 1.25 m; the tooltip repeats
            // the time.
            Assert.Equal((1.25, 2.5), (Math.Round(estimate.Distance, 6), Math.Round(estimate.Time, 6)));
            Assert.EndsWith(": 2.5s", estimate.Ramp.ToolTip.Header);

            // Creeping to the floor, the ramp ends at the creep speed (V2, 0.1 m/s): 0.9 m/s in 1.8 + 0.5 s.
            view.ControlModeManager.ControlModeParameter.Value = new PValue(1m);
            // Distance is the mean of 1 and 0.1 m/s, 0.55, times 2.3 s, which is 1.265 m. The new
            // control mode also shows the last ramp sizer.
            Assert.Equal((1.265, 2.3, true), (Math.Round(estimate.Distance, 6), Math.Round(estimate.Time, 6), view.RampSizers.Last().Ramp.IsVisible));
        }

        [Fact]
        public void SpeedReferences_LoweringTheClampPullsPresetsIntoRange_OnCommit()
        {
            var drive = new ScopeTestDevice((1, 6, "MaxReferenceClamp", 1500m), (1, 21, "PresetReference1", 1200m), (1, 22, "PresetReference2", -300m));
            // The reference curve diagrams come from MEF too (the part's other types need WPF).
            Type[] types;
            // GetTypes throws when some of the assembly's types cannot load. The exception's Types
            // array then holds nulls in place of those types, hence the null-tolerant filter
            // below.
            try { types = typeof(UnspecifiedDiagram).Assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
            // Only types from the diagram namespace are passed on to Open.
            var view = Open<MainViewModel>("Virgo.UI.Views.GT8.SpeedReferences", drive, null, types.Where(t => t?.Namespace == typeof(UnspecifiedDiagram).Namespace).ToArray());
            var presets = view.PresetReferences.Select(p => p.PresetReferenceParameter).ToArray();
            // Eight presets and three view parameters; each preset's upper limit follows the 1500
            // clamp.
            Assert.Equal((8, 3, 1500d), (presets.Length, view.ViewParameters.Count, presets[0].VariableMaximum));

            view.MaxReferenceClampParameter.Value = new PValue(1000m);
            // Lowering the clamp to 1000 also sets the lower limit to -1000. It pulls the 1200
            // preset down to 1000 and leaves -300, which is already in range; the drive still
            // holds 1200.
            Assert.Equal((-1000d, 1000m, -300m), (presets[0].VariableMinimum, presets[0].Value.AsDecimal, presets[1].Value.AsDecimal));
            Assert.Equal(1200m, Value(drive, "PresetReference1"));

            view.CommitData();
            Assert.Equal(new[] { 1000m, 1000m, -300m }, new[] { "MaxReferenceClamp", "PresetReference1", "PresetReference2" }.Select(n => Value(drive, n)));
        }

        [Fact]
        public void ElevatorTuning_GainsModeChoosesTheProfileParts_AndGainsReachDriveOnCommit()
        {
            var drive = new ScopeTestDevice((18, 1, "Ex00VariableGainsMode", 1m), (18, 2, "Ex00StartCurrentLoopKp", 10m));
            var view = Open<ElevatorTuningMainViewModel>("Virgo.UI.Views.GT8.ElevatorTuning", drive);
            var gains = view.CurrentLoop.CurrentLoopGains.ToArray();
            // Gains mode 1 shows the first two of the three current-loop gain sets; mode 2 below
            // shows the last two.
            Assert.Equal(new[] { true, true, false }, gains.Select(g => g.IsVisible));

            view.GainsModeManager.VariableGainsModeParameter.Value = new PValue(2m);
            Assert.Equal(new[] { false, true, true }, gains.Select(g => g.IsVisible));
            // The start gain is visible in both modes; its new Kp of 20 reaches the drive only
            // through CommitData.
            view.CurrentLoop.StartCurrentLoopGain.ProportionalGainParameter.Value = new PValue(20m);

            view.CommitData();
            Assert.Equal((2m, 20m), (Value(drive, "Ex00VariableGainsMode"), Value(drive, "Ex00StartCurrentLoopKp")));
        }

        [Fact]
        public void ElevatorMachine_TerminalChoiceAndGearingRecalculateAndReachDriveOnCommit()
        {
            // The group name carries the Terminal prefix that MockDrive's search string names, and
            // the caption is the text the terminal selection lists.
            IGroup Terminal(string caption) => Mock.Of<IGroup>(g => g.Name == "Terminal" + caption && g.Caption == caption);
            // DIO 2's source holds 19.04, which is menu 19, number 40, the contactor output
            // parameter, so DIO 2 starts as the selected terminal.
            var drive = MockDrive(P(19, 40, "Ex00MotorContactorControlOutput", 0m), P(8, 22, "Dio02SourceDestination", 19.04m, Terminal("DIO 2")),
                P(8, 21, "Dio01SourceDestination", 0m, Terminal("DIO 1")), P(19, 1, "Ex00NominalElevatorSpeed", 1600m),
                P(19, 2, "Ex00SheaveDiameter", 500m), P(19, 3, "Ex00Roping", 1m), P(19, 4, "Ex00GearboxRatioNumerator", 1m),
                P(19, 5, "Ex00GearRatioDenominator", 1m), P(19, 6, "Ex00NominalElevatorSpeedRpm", 0m));
            var view = Open<MachineMainViewModel>("Virgo.UI.Views.GT8.ElevatorMachine", drive.Object);
            var selection = view.MotorContactor.TerminalSelection;
            Assert.Equal(new[] { "DIO 1", "DIO 2" }, selection.Terminals.Select(t => t.Caption));
            Assert.Equal("DIO 2", selection.SelectedTerminal.Caption);

            // Picking DIO 1 moves the contactor output to it: on commit DIO 1's source gets 19.04
            // and DIO 2's is cleared to 0.
            selection.SelectedTerminal = selection.Terminals.First();
            view.Speed.LinearSpeedParameter.Value = new PValue(2000m);
            // With roping 1 and a 1/1 gear ratio the rotating speed is 2000 × 60 / (π × 500) =
            // 76.39.
            Assert.Equal(76.39m, view.Speed.RotatingSpeedParameter.Value.AsDecimal);
            Assert.False(view.Speed.IsGeared);
            // Switching to geared sets the gearbox numerator to 2, which doubles the speed to
            // 152.79.
            view.Speed.GearedCommand.Execute(true);
            Assert.Equal((true, 152.79m), (view.Speed.IsGeared, view.Speed.RotatingSpeedParameter.Value.AsDecimal));

            view.CommitData();
            Assert.Equal(new[] { 19.04m, 0m, 2m, 152.79m }, new[] { "Dio01SourceDestination", "Dio02SourceDestination",
                "Ex00GearboxRatioNumerator", "Ex00NominalElevatorSpeedRpm" }.Select(n => Value(drive.Object, n)));
        }

        [Fact]
        public void Feedback_DriveInterfaceParametersFollowTheChosenEncoder_AndErrorBitsReachDriveOnCommit()
        {
            // Each parameter gets a parent menu in slot 0, visibility and an empty mnemonic list
            // before Open, so the view sees them in that state.
            var menu = Mock.Of<IMenu>(m => m.SlotNumber == 0);
            var drive = new ScopeTestDevice((3, 38, "P1DeviceType", 14m), (3, 40, "P1ResolverPoles", 2m), (3, 41, "P1ErrorDetectionLevel", 0m));
            foreach (var p in drive.Parameters.Cast<Parameter>()) { p.ParentMenu = menu; p.Visible = true; p.MnemonicCaptionList = new IEnum[0]; }
            var view = Open<FeedbackViewModel>("Virgo.UI.Views.GT8.Feedback", drive);

            var p1 = view.PositionInterfaces.Single();
            var poles = p1.Parameters.Single(p => p.Name == "P1ResolverPoles");
            // Device type 14 selects the resolver encoder, and under it the resolver poles
            // parameter is valid.
            Assert.Equal((p1, EncoderType.Resolver, UiValidStatus.Valid), (view.SelectedPositionInterface, p1.Encoder.SelectedEncoder, poles.ParameterValidState));

            p1.Parameters.Single(p => p.Name == "P1DeviceType").Value = new PValue(0m);
            // Device type 0 switches the interface to the AB encoder, and the resolver poles
            // parameter is then flagged ParameterMigrationFailed.
            Assert.Equal((EncoderType.Ab, UiValidStatus.ParameterMigrationFailed), (p1.Encoder.SelectedEncoder, poles.ParameterValidState));
            p1.ErrorDetection.EnableWireBreakDetect = true;

            view.CommitData();
            // Enabling wire-break detection becomes an error detection level of 1 in the drive
            // after the commit.
            Assert.Equal((0m, 1m), (Value(drive, "P1DeviceType"), Value(drive, "P1ErrorDetectionLevel")));
        }
    }
}
