/*
 * Opens three GT8 setup tools by view id through ProjectViewTests.Open on the sample M700. The
 * tests check what each tool shows from the drive's parameters and what it writes back on
 * CommitData. Each test sets drive parameters first, opens the view, and then calls RequestValues
 * with the view's parameters so the view reads them. Nested view-model properties are read and set
 * by reflection, walking a dotted name path with Of.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.LogicFunction.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.DigitalInputs;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels;
using ParameterViews.Tests;
using Xunit;

namespace Autotune.Tests
{
    /// <summary>
    /// The GT8 setup tools that work on the drive's settings (101 logic functions, 131 motorised pot, 140 simulated encoder
    /// output; internal view models are reached through their properties), opened by the project's view manager from the
    /// program's composition on the sample M700, offline.
    /// </summary>
    public class GT8ToolViewTests
    {
        private static async Task<IDevice> M700()
        {
            // Classifier (0, 1) is the device every test here treats as the M700.
            var catalogue = await SampleDevices.Catalogue();
            return catalogue.GetDevice(catalogue.GetClassifier(0, 1));
        }

        /// <summary>
        /// Values are read as decimal, so the expected values are written as decimal literals such
        /// as 6.034m.
        /// </summary>
        private static decimal Value(IDevice drive, string name) => drive.Parameter(name).Value.AsDecimal;

        /// <summary>
        /// All four encoder parameters are set before the view opens. The output mode always starts
        /// at 1, so a test expecting 2 or 0 after commit shows that the view changed it.
        /// </summary>
        private static async Task<CachedMainViewModel> OpenEncoderView(decimal encoderType, decimal status = 1m, decimal mode = 0m)
        {
            var drive = await M700();
            drive.Parameter("P1DeviceType").Value = new PValue(encoderType);
            drive.Parameter("EncSimulationStatus").Value = new PValue(status);
            drive.Parameter("EncSimulationMode").Value = new PValue(mode);
            drive.Parameter("EncSimulationOutputMode").Value = new PValue(1m);
            var view = (CachedMainViewModel)ProjectViewTests.Open("Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup", drive);
            // The view only loads the values just set once RequestValues is called; the status
            // test calls it again after changing the drive.
            drive.RequestValues(view.ViewParameters);
            return view;
        }

        private static object Of(object o, string path)
        {
            // Each dotted segment is looked up by name as a public property of the current
            // object's runtime type. For "HardwareSimulation.HardwareVisibility" that is view,
            // then HardwareSimulation, then HardwareVisibility. A misspelt segment makes
            // GetProperty return null, and the next call throws NullReferenceException.
            foreach (var name in path.Split('.')) o = o.GetType().GetProperty(name).GetValue(o);
            return o;
        }

        private static void CheckOutputOn(CachedMainViewModel view) =>
            Of(view, "BasicSetup").GetType().GetProperty("EncoderSimulationOutputOnCheckedState").SetValue(Of(view, "BasicSetup"), true);

        [Fact]
        public async Task LogicFunction_GateAndDelayModeFromDrive_AndChosenOnesWrittenOnCommit()
        {
            var drive = await M700();
            // The delay's sign carries the delay mode. -5 reads as DelayOutputOff with an unsigned
            // delay of 5, 0 reads as DelayOff and 5 as DelayOn. Output invert 1 is read as a NAND
            // gate.
            drive.Parameter("L1OutputInvert").Value = new PValue(1m);
            drive.Parameter("L1Delay").Value = new PValue(-5m);
            var view = (LogicFunctionMainViewModel)ProjectViewTests.Open("Virgo.UI.Views.GT8.LogicFunction", drive);
            var function = view.Functions.First();
            drive.RequestValues(view.ViewParameters);

            Assert.Equal(("NAND", "DelayOutputOff", 5), (function.LogicGate.Id, function.DelayMode.Id, function.UnsignedOutputDelay));
            Assert.Equal(16, view.ViewParameters.Count); // both functions' eight parameters
            Assert.False(view.IsDataModified);

            function.LogicGate = function.LogicGates.Single(g => g.Id == "OR");
            function.DelayMode = function.DelayModes.Single(m => m.Id == "DelayOn");
            function.Source1ParameterWrapper.SelectTargetParameter("Run");
            // Choosing OR is expected to write 1 to both source inverts and to the output invert,
            // which is OR if the function's gate is an AND: not(not a and not b) = a or b. DelayOn
            // keeps the delay positive at 5, and selecting Run is expected to write 6.034 to
            // L1Source1.
            view.CommitData();
            Assert.Equal(new[] { 1m, 1m, 1m, 5m, 6.034m }, new[] { "L1Source1Invert", "L1Source2Invert", "L1OutputInvert", "L1Delay", "L1Source1" }.Select(n => Value(drive, n)));
        }

        // The drive's delay turns from 0 (delay off) to 5 while the view is open and the view reads it again: the view
        // shows it and writes nothing else back.
        [Fact]
        public async Task LogicFunction_DelayReadFromDriveWhileDelayOff_IsShownAndNotOverwritten()
        {
            var drive = await M700();
            drive.Parameter("L1Delay").Value = new PValue(0m);
            var view = (LogicFunctionMainViewModel)ProjectViewTests.Open("Virgo.UI.Views.GT8.LogicFunction", drive);
            var function = view.Functions.First();
            drive.RequestValues(view.ViewParameters);
            Assert.Equal(("DelayOff", 0), (function.DelayMode.Id, function.UnsignedOutputDelay));

            drive.Parameter("L1Delay").Value = new PValue(5m);
            ((ICachedToolParameter)function.DelayParameter).RefreshCachedValue();

            Assert.Equal(("DelayOn", 5), (function.DelayMode.Id, function.UnsignedOutputDelay));
            view.CommitData();
            // L1Delay still holds 5 after commit, so the view did not write back the 0 it had when
            // the delay was off.
            Assert.Equal(5m, Value(drive, "L1Delay"));
        }

        [Fact]
        public async Task MotorisedPot_TwoPotInputsOnOneTerminal_BlockCommitUntilOneMoves()
        {
            var drive = await M700();
            var view = (MotorisedPotMainViewModel)ProjectViewTests.Open("Virgo.UI.Views.GT8.MotorisedPot", drive);
            var up = view.PotInputs.OfType<PotUpInputViewModel>().Single();
            var down = view.PotInputs.OfType<PotDownInputViewModel>().Single();
            var dio = view.DigitalInputs.OfType<DigitalInput>().ToArray();
            // The motorised pot view offers five digital I/O terminals to choose from.
            Assert.Equal(5, dio.Length);

            up.SelectedDigitalInput = dio[0];
            // Both inputs on the same terminal is the clash; moving the up input to another
            // terminal clears it.
            down.SelectedDigitalInput = dio[0];
            Assert.False(view.CanCommitData);
            up.SelectedDigitalInput = dio[1];
            Assert.True(view.CanCommitData);

            view.CommitData();
            // The two chosen terminals are expected to receive 9.027 and 9.026 as their source or
            // destination values.
            Assert.Equal((9.027m, 9.026m), (Value(drive, "Dio02SourceDestination"), Value(drive, "Dio03SourceDestination")));
        }

        [Fact]
        public async Task SimulatedEncoder_OutputOnSourcesP1_ChosenModeShowsItsArea_AndReachesDriveOnCommit()
        {
            var view = await OpenEncoderView(encoderType: 0m);
            var basic = Of(view, "BasicSetup");
            Assert.Equal(Visibility.Collapsed, Of(view, "HardwareSimulation.HardwareVisibility"));

            CheckOutputOn(view);
            Assert.Equal((Visibility.Visible, Visibility.Visible), (Of(basic, "OutputAreaVisibility"), Of(view, "HardwareSimulation.HardwareVisibility")));
            ((ICachedToolParameter)Of(basic, "SimulationModeParameter")).Value = new PValue(2m);
            ((ICommand)Of(basic, "SimulationModesSelectionChangedCommand")).Execute(null);
            Assert.Equal((Visibility.Collapsed, Visibility.Visible), (Of(view, "HardwareSimulation.HardwareVisibility"), Of(view, "RatioSimulation.RatioVisibility")));

            view.CommitData();
            // The source is expected at 3.029 and the mode at 2 as chosen. The output mode opened
            // as 1 and ends as 0, because going from mode 0 to mode 2 moves between the hardware
            // and calculated option lists, which resets it.
            Assert.Equal((3.029m, 2m, 0m), (Value(view.ViewDevice, "EncSimulationSource"), Value(view.ViewDevice, "EncSimulationMode"), Value(view.ViewDevice, "EncSimulationOutputMode")));
        }

        // With the output on in a calculated mode and a data format chosen, changing the source or the encoder type keeps the
        // format; only a change between the hardware and calculated option lists resets it.
        [Fact]
        public async Task SimulatedEncoder_SourceOrEncoderTypeChange_KeepsTheChosenDataFormat()
        {
            var view = await OpenEncoderView(encoderType: 0m);
            CheckOutputOn(view);
            var basic = Of(view, "BasicSetup");
            ((ICachedToolParameter)Of(basic, "SimulationModeParameter")).Value = new PValue(2m);
            ((ICommand)Of(basic, "SimulationModesSelectionChangedCommand")).Execute(null);
            ((ICachedToolParameter)Of(basic, "SimulationOutputModeParameter")).Value = new PValue(2m);

            ((ParameterSelectionWrapper)Of(basic, "SimulationSourceParameterWrapper")).SelectTargetParameter("P2Position");
            ((ICommand)Of(basic, "EncoderTypeSelectionChangedCommand")).Execute(null);
            // The output mode is set to 2 only after the mode change, since that change resets it;
            // the source and encoder-type changes made since must leave it at 2.
            view.CommitData();
            Assert.Equal(2m, Value(view.ViewDevice, "EncSimulationOutputMode"));
        }

        // Encoder types with no hardware output (3, 4, 5, 12...) cannot simulate one: the output is switched off again
        // and its settings zeroed.
        [Fact]
        public async Task SimulatedEncoder_EncoderWithoutHardwareOutput_TurnsOutputOffAndZeroesIt()
        {
            // Mode starts at 1, not 0, so the zeroing checked below is visible.
            var view = await OpenEncoderView(encoderType: 3m, mode: 1m);
            CheckOutputOn(view);

            var basic = Of(view, "BasicSetup");
            // Right after being checked, the output is unchecked again, disabled and its area
            // hidden.
            Assert.Equal((false, false, Visibility.Collapsed), (Of(basic, "EncoderSimulationOutputOnCheckedState"), Of(basic, "EncoderSimulationOutputOnEnabledState"), Of(basic, "OutputAreaVisibility")));
            Assert.Equal((0m, 0m), (((ICachedToolParameter)Of(basic, "SimulationModeParameter")).Value.AsDecimal, ((ICachedToolParameter)Of(basic, "SimulationOutputModeParameter")).Value.AsDecimal));
        }

        // The drive's simulation status, read each time the view's values come in, gives the reason the output is unavailable.
        [Fact]
        public async Task SimulatedEncoder_StatusFromDrive_GivesAvailabilityText()
        {
            var view = await OpenEncoderView(encoderType: 0m, status: 0m);
            // Status 0 gives a message starting with this text; only the start is compared.
            Assert.StartsWith("Encoder Unavailable - No Encoder source", (string)Of(view, "OutputAvailability.AvailabilityMessage"));

            view.ViewDevice.Parameter("EncSimulationStatus").Value = new PValue(2m);
            // RequestValues is called again so the view reads the new status 2 and changes its
            // message.
            view.ViewDevice.RequestValues(view.ViewParameters);
            Assert.Equal("Encoder not available; has an ABx source but NO marker", Of(view, "OutputAvailability.AvailabilityMessage"));
        }

        // Encoder types 8, 10, 13, 14, 21 give no hardware simulation (mode 0): a red warning until a calculated mode is chosen.
        [Fact]
        public async Task SimulatedEncoder_HardwareModeWithoutHardwareOutput_WarnsInRedUntilAnotherModeIsChosen()
        {
            var view = await OpenEncoderView(encoderType: 8m);
            CheckOutputOn(view);
            // The expected text must match exactly, including the two spaces before the
            // parenthesis.
            Assert.Equal(("Encoder Unavailable - Calculated speed expected  (as Encoder Source Channels selection is HW ABZ as either an A,B or a Z)", Brushes.Red),
                ((string)Of(view, "OutputAvailability.AvailabilityMessage"), Of(view, "OutputAvailability.AvailabilityTextForeground")));

            var basic = Of(view, "BasicSetup");
            ((ICachedToolParameter)Of(basic, "SimulationModeParameter")).Value = new PValue(2m);
            ((ICommand)Of(basic, "SimulationModesSelectionChangedCommand")).Execute(null);
            // Choosing calculated mode 2 clears the warning to an empty message in black.
            Assert.Equal(("", Brushes.Black), ((string)Of(view, "OutputAvailability.AvailabilityMessage"), Of(view, "OutputAvailability.AvailabilityTextForeground")));
        }
    }
}
