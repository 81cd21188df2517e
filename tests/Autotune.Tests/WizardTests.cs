using System.Linq;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ResultsPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;
using Xunit;

namespace Autotune.Tests
{
    /// <summary>
    /// The autotune wizard, opened from the program's composition as the shell opens a drive view, on the sample M700 online
    /// on the drive stand-in (open loop, its first mode).
    /// </summary>
    public class WizardTests
    {
        private static MainViewModel Open(StandInDrive drive)
        {
            var view = (MainViewModel)HostComposition.Start().GetExportedValue<IView>("Virgo.UI.Views.GT8.Autotune");
            view.AssociatedObject = drive.Device;
            view.Initialise();
            return view;
        }

        private static void Next(MainViewModel view) => view.WizardHeader.NextButton.NavigateCommand.Execute(null);

        internal static StandInDrive Drive() => new StandInDrive();

        [Fact]
        public void Wizard_RefusesATrippedDrive_ThenRunsTheTestThroughTheControlWord()
        {
            using (var drive = Drive())
            {
                var view = Open(drive);
                var config = Assert.IsType<ConfigPageViewModel>(view.CurrentPage);
                Assert.Equal(new[] { AutotuneTestType.Stationary, AutotuneTestType.Rotating }, config.AutotuneTest.PossibleAnswers.Select(a => a.Value).ToArray());
                // With no test chosen yet, Next must leave the config page in place.
                Next(view);
                Assert.Same(config, view.CurrentPage);

                config.AutotuneTest.SelectedAnswer = AutotuneTestType.Rotating;
                config.RotateDirection.SelectedAnswer = RotateDirectionType.Reverse;
                Next(view);
                var preconditions = Assert.IsType<PreconditionsPageViewModel>(view.CurrentPage);

                drive.Set("Trip0", 3);
                drive.Set("DriveStatus", 9);
                // Trip0 3 with DriveStatus 9 makes the trip manager appear, and Next is refused
                // while it shows.
                StandInDrive.Until(() => preconditions.TripManager.IsVisible);
                Next(view);
                Assert.Same(preconditions, view.CurrentPage);

                // Trip0 stays 3 while the trip manager hides, so its visibility follows
                // DriveStatus going to 1.
                drive.Set("DriveStatus", 1);
                StandInDrive.Until(() => !preconditions.TripManager.IsVisible);
                Next(view);
                var run = Assert.IsType<RunPageViewModel>(view.CurrentPage);
                // Entering the run page with Rotating writes AutoTune 2, where Stationary gives 1
                // in the trip test. It also writes ControlWord 200 and ControlWordEnable 1, then
                // waits for the hardware enable.
                Assert.Equal((2, 200, 1), (drive["AutoTune"], drive["ControlWord"], drive["ControlWordEnable"]));
                Assert.Equal(HardwareEnableState.EnableToStart, run.HardwareEnableState);

                drive.Set("HardwareEnable", 1);
                StandInDrive.Until(() => run.Progress.RunState == RunStateType.InProgress);
                // Seeing the hardware enable moves ControlWord from 200 to 201.
                Assert.Equal(201, drive["ControlWord"]);
                Assert.Equal(new[] { RunStateType.NotStarted, RunStateType.InProgress },
                    run.Progress.ProgressStages.Where(s => s.IsVisible).Select(s => s.RunState).ToArray());

                // The drive clears AutoTune when its test ends.
                drive.Set("AutoTune", 0);
                StandInDrive.Until(() => run.Progress.RunState == RunStateType.Finished);
                // At the end, ControlWord and ControlWordEnable are both written back to 0.
                Assert.Equal((0, 0), (drive["ControlWord"], drive["ControlWordEnable"]));
                var finished = run.Progress.ProgressStages.Single(s => s.IsCurrent);
                Assert.Equal((RunStateType.Finished, "Success"), (finished.RunState, finished.Description));
                Assert.Equal(HardwareEnableState.DisableToFinish, run.HardwareEnableState);
                Assert.True(run.Progress.IconMessageGroup.IconMessages[RunMessageType.Success].IsVisible);

                // Only after a successful finish does Next reach the results page; the trip test
                // shows it refused.
                Next(view);
                Assert.IsType<ResultsPageViewModel>(view.CurrentPage);
            }
        }

        [Fact]
        public void Wizard_FindsItsTripLogAndMotorSetupToolsThroughTheProjectViewManager()
        {
            using (var drive = Drive())
            {
                var tools = Open(drive).ToolAssigner;
                Assert.Equal(("Virgo.UI.Views.GT8.TripLogView", "Virgo.UI.Views.GT8.MotorSetup"), (tools.TripLogTool.ViewInfo.ViewId, tools.MotorSetupTool.ViewInfo.ViewId));
                Assert.Same(drive.Device, tools.TripLogTool.Context.Device);
            }
        }

        [Fact]
        public void Run_ATripDuringTheTest_StopsItAndKeepsTheWizardFromTheResults()
        {
            using (var drive = Drive())
            {
                var view = Open(drive);
                var config = (ConfigPageViewModel)view.CurrentPage;
                config.AutotuneTest.SelectedAnswer = AutotuneTestType.Stationary;
                config.RotateDirection.SelectedAnswer = RotateDirectionType.Forward;
                Next(view);
                // No trip is set, so the second Next passes the preconditions page straight to the
                // run page.
                Next(view);
                var run = Assert.IsType<RunPageViewModel>(view.CurrentPage);
                run.StartCommand.Execute(null);
                // StartCommand starts the test here instead of the hardware enable; Stationary
                // with Forward writes AutoTune 1 and ControlWord 195.
                Assert.Equal((1, 195), (drive["AutoTune"], drive["ControlWord"]));

                // The sequencer's inputs report the trip.
                drive.Set("SeqStateMachineInputs", 16);
                StandInDrive.Until(() => run.Progress.RunState == RunStateType.Finished);
                // The trip ends the run as Tripped and writes ControlWord back to 0.
                Assert.Equal((RunStateType.Finished, ResultStateType.Tripped, 0), (run.Progress.RunState, run.Progress.ResultState, drive["ControlWord"]));
                Assert.True(run.Progress.IconMessageGroup.IconMessages[RunMessageType.TripFailure].IsVisible);
                Next(view);
                // After a trip, Next is refused and the run page stays.
                Assert.Same(run, view.CurrentPage);
            }
        }
    }
}
