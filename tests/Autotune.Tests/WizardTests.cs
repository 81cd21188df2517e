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
    /// <summary>The autotune wizard, opened from the program's composition as the shell opens a drive view, on a GT8 drive in the drive stand-in.</summary>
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

        internal static StandInDrive Drive() => new StandInDrive((5, 12, "AutoTune", 0), (6, 42, "ControlWord", 0), (6, 43, "ControlWordEnable", 0),
            (6, 29, "HardwareEnable", 0), (10, 40, "DriveStatus", 1), (10, 20, "Trip0", 0), (6, 30, "SeqStateMachineInputs", 0));

        [Fact]
        public void Wizard_RefusesATrippedDrive_ThenRunsTheTestThroughTheControlWord()
        {
            using (var drive = Drive())
            {
                var view = Open(drive);
                var config = Assert.IsType<ConfigPageViewModel>(view.CurrentPage);
                Assert.Equal(new[] { AutotuneTestType.Stationary, AutotuneTestType.Rotating }, config.AutotuneTest.PossibleAnswers.Select(a => a.Value).ToArray());
                Next(view);
                Assert.Same(config, view.CurrentPage);

                config.AutotuneTest.SelectedAnswer = AutotuneTestType.Rotating;
                config.RotateDirection.SelectedAnswer = RotateDirectionType.Reverse;
                Next(view);
                var preconditions = Assert.IsType<PreconditionsPageViewModel>(view.CurrentPage);

                drive.Drive.Set(10, 40, 9);
                drive.Drive.Set(10, 20, 3);
                drive.Poll();
                Assert.True(preconditions.TripManager.IsVisible);
                Next(view);
                Assert.Same(preconditions, view.CurrentPage);

                drive.Drive.Set(10, 40, 1);
                drive.Poll();
                Next(view);
                var run = Assert.IsType<RunPageViewModel>(view.CurrentPage);
                Assert.Equal((2, 200, 1), (drive["AutoTune"], drive["ControlWord"], drive["ControlWordEnable"]));
                Assert.Equal(HardwareEnableState.EnableToStart, run.HardwareEnableState);

                drive.Drive.Set(6, 29, 1);
                drive.Poll();
                Assert.Equal((201, RunStateType.InProgress), (drive["ControlWord"], run.Progress.RunState));
                Assert.Equal(new[] { RunStateType.NotStarted, RunStateType.InProgress },
                    run.Progress.ProgressStages.Where(s => s.IsVisible).Select(s => s.RunState).ToArray());

                // The drive clears AutoTune when its test ends.
                drive.Drive.Set(5, 12, 0);
                drive.Poll();
                Assert.Equal((0, 0), (drive["ControlWord"], drive["ControlWordEnable"]));
                var finished = run.Progress.ProgressStages.Single(s => s.IsCurrent);
                Assert.Equal((RunStateType.Finished, "Success"), (finished.RunState, finished.Description));
                Assert.Equal(HardwareEnableState.DisableToFinish, run.HardwareEnableState);
                Assert.True(run.Progress.IconMessageGroup.IconMessages[RunMessageType.Success].IsVisible);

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
                Next(view);
                var run = Assert.IsType<RunPageViewModel>(view.CurrentPage);
                run.StartCommand.Execute(null);
                Assert.Equal((1, 195), (drive["AutoTune"], drive["ControlWord"]));

                // The sequencer's inputs report the trip.
                drive.Drive.Set(6, 30, 16);
                drive.Poll();
                Assert.Equal((RunStateType.Finished, ResultStateType.Tripped, 0), (run.Progress.RunState, run.Progress.ResultState, drive["ControlWord"]));
                Assert.True(run.Progress.IconMessageGroup.IconMessages[RunMessageType.TripFailure].IsVisible);
                Next(view);
                Assert.Same(run, view.CurrentPage);
            }
        }
    }
}
