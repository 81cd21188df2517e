using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Devices.Implementation;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.BasicFeatures.DriveViews;
using FenveZa.Virgo.Project.Drives.Visual.Tools;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.InputOutput.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using MotorSetupViewModel = FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels.MotorSetupViewModel;
using FenveZa.Virgo.UI.Views.GT8.InputOutput.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewModels;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace Autotune.Tests
{
    /// <summary>
    /// Project views as the homepages, the drive's tree and the workspace open them, from the program's composition. The
    /// trip log lists every drive mode (All); the autotune lists Online, which is no drive mode (NoMode).
    /// </summary>
    public class ProjectViewTests
    {
        private static IViewManager ProjectViews() => HostComposition.Start().GetExportedValue<IViewManager>("Virgo.Activity.Project.ViewManager");

        [Fact]
        public void TripLogItemOfTheHomepages_OpensForADriveInRfcA()
        {
            // As a homepage finds its item among the project's views and binds the drive's view launch command (078).
            var tripLog = ProjectViews().AvailableViews.Single(v => v.ViewId == "Virgo.UI.Views.GT8.TripLogView");
            var drive = Mock.Of<IDevice>(d => d.OnlineState == OnlineState.Online && d.Mode == new Mode("RFC-A", 2));

            Assert.True(new DriveViewData(drive).LaunchCommand.CanExecute(tripLog));
        }

        // The GT8-only views, as the drive's project tree lists them: the setup tools and, under diagnostics, the trip log.
        // Offline the sample GT8 M700 gets those that work on its settings; online (on the drive stand-in) also the autotune,
        // the trip log and the I/O, which need the drive. The sample SD200 gets none of them.
        [Fact]
        public async Task GT8Views_AreInTheM700sSetupToolsAndDiagnostics_NotInTheSD200s()
        {
            ProjectViews();
            var catalogue = await SampleDevices.Catalogue();
            string[] Tools(IDevice drive) => new SetupToolsVisualStructure(drive).Children.Concat(new DiagnosticToolsVisualStructure(drive).Children)
                .Select(c => ((ViewInfoContext)c.DataObject).ViewInfo.ViewId).ToArray();
            string[] Views(params string[] names) => names.Select(v => "Virgo.UI.Views.GT8." + v).ToArray();
            var offline = Views("LogicFunction", "Ramps", "MotorisedPot", "SimulatedEncoderOutputSetup", "MotorSetup");
            var online = Views("Autotune", "TripLogView", "InputOutput");

            var m700 = Tools(SampleDevices.ProjectDrive(catalogue.GetClassifier(0, 1)));
            Assert.Equal(offline, offline.Intersect(m700));
            Assert.Empty(online.Intersect(m700));
            using (var drive = WizardTests.Drive())
            {
                Assert.Empty(offline.Concat(online).Except(Tools(drive.Device)));
            }

            Assert.Empty(Tools(SampleDevices.ProjectDrive(catalogue.GetClassifier(5, 2))).Intersect(offline.Concat(online)));
        }

        /// <summary>The view the project's view manager makes of the view info for the device, as the tree's launch does.</summary>
        internal static IView Open(string viewId, IDevice device)
        {
            var views = ProjectViews();
            IView opened = null;
            EventHandler<ViewEventArgs> created = (s, e) => opened = e.View;
            views.ViewCreated += created;
            try
            {
                views.CreateView(views.GetViewInfo(viewId), device, null);
            }
            finally
            {
                views.ViewCreated -= created;
            }

            opened.Initialise();
            return opened;
        }

        // The trip log on the M700 online: it lists the trips the drive holds (newest first) and clears them on the drive.
        [Fact]
        public void TripLog_ListsTheDrivesTrips_AndClearsThem()
        {
            using (var drive = WizardTests.Drive())
            {
                drive.Set("Trip0", 7);
                drive.Set("Trip1", 3);
                var tripLog = (TripLogViewModel)Open("Virgo.UI.Views.GT8.TripLogView", drive.Device);
                var trips = tripLog.Trips.ToArray();
                Assert.Equal(Enumerable.Range(1, 10), trips.Select(t => t.Number));
                StandInDrive.Until(() => trips[0].TripParameter.Value.AsInt == 7 && trips[1].TripParameter.Value.AsInt == 3);
                Assert.Equal(("Trip0SubTrip", "Trip9Time"), (trips[0].SubTripParameter.Name, trips[9].TimeParameter.Name));

                Assert.True(tripLog.ClearTripsCommand.CanExecute(null));
                tripLog.ClearTripsCommand.Execute(null);
                Assert.Equal(255, drive["UserTrip"]);
            }
        }

        // The I/O view on the M700 online: its terminals are the drive's DIO groups, in their order, each with its invert;
        // a terminal routed to one of its favourites shows that parameter live and sends the route to the drive on commit.
        [Fact]
        public void InputOutput_RoutesATerminalToAFavourite_OnTheDrive()
        {
            using (var drive = WizardTests.Drive())
            {
                var io = (InputOutputMainViewModel)Open(InputOutputViewInfo.InputOutputViewId, drive.Device);
                var terminals = io.Terminals.ToArray();
                Assert.Equal(Enumerable.Range(1, 6), terminals.Select(t => t.SortSequence));
                Assert.Same(terminals[0], io.SelectedTerminal);
                Assert.Equal("Dio01Invert", terminals[0].WriteablePropertyParameters.Single().Name);
                Assert.Equal(new[] { "Run", "RunForward", "RunReverse" }, terminals[0].PointerParameter.SelectionWrapper.FavoriteParameters.Select(p => p.Name).OrderBy(n => n));

                drive.Device.RequestValues(io.ViewParameters);
                StandInDrive.Until(() => io.IsDriveOnline);
                terminals[0].PointerParameter.SelectionWrapper.SelectTargetParameter("Run");
                Assert.Equal("Run", terminals[0].OnlineTargetParameter.Name);
                io.CommitData();
                Assert.Equal(6034, drive["Dio01SourceDestination"]);
            }
        }

        // The motor setup on the M700 (offline, open loop), whose one motor type is the induction motor: a motor entered in
        // the motor map and saved as a custom motor (the naming dialog, WPF's, adds it on OK) is in the motor picker of
        // another M700; picked there (the picker, WPF's, copies it on OK), its ratings reach that drive on commit.
        [Fact]
        public async Task MotorSetup_SavedCustomMotorPickedForAnotherDrive_ItsRatingsReachTheDriveOnCommit()
        {
            var catalogue = await SampleDevices.Catalogue();
            var first = catalogue.GetDevice(catalogue.GetClassifier(0, 1));
            var setup = (MotorSetupViewModel)Open("Virgo.UI.Views.GT8.MotorSetup", first);
            var type = setup.MotorTypeManager.MotorTypeWrappers.Single();
            Assert.Equal(MotorType.Asynchronous, type.MotorType);
            var map = setup.SelectedMotorMap;
            map.RatedCurrentParameter.Value = new PValue(3.4m);
            map.RatedSpeedParameter.Value = new PValue(1420m);
            map.NumberOfMotorPolesParameter.Value = new PValue(3m);
            var motor = type.CreateCustomMotor(map, setup);
            motor.Model = "Custom " + Guid.NewGuid().ToString("N");
            setup.MotorPickerDialog.MotorDatabaseHost.AddCustomMotor(motor);

            var drive = catalogue.GetDevice(catalogue.GetClassifier(0, 1));
            var other = (MotorSetupViewModel)Open("Virgo.UI.Views.GT8.MotorSetup", drive);
            other.MotorPickerDialog.SelectedMotor = other.MotorPickerDialog.MotorDatabaseHost.MotorList.Single(m => m.Model == motor.Model);
            typeof(MotorSetupViewModel).GetMethod("CopyMotorData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(other, new object[] { other.MotorPickerDialog.SelectedMotor });
            Assert.Equal(4.2m, Value(drive, "RatedCurrent"));
            other.CommitData();

            Assert.Equal((3.4m, 1420m, 3m, 400m, 50m), (Value(drive, "RatedCurrent"), Value(drive, "RatedSpeed"), Value(drive, "NumberOfMotorPoles"), Value(drive, "RatedVoltage"), Value(drive, "RatedFrequency")));
        }

        private static decimal Value(IDevice drive, string name) => drive.Parameter(name).Value.AsDecimal;

        // The motor setup on a drive with the lift's roping (1:1 up to 4:1): a view bound to the motor maps as they are made
        // (the setup announces its new maps before it fills them) reads the roping choices at the maps' refresh.
        [Fact]
        public void MotorSetup_ShowsTheRopingChoicesToAViewBoundToTheNewMotorMap()
        {
            var drive = new DriveViews.Tests.ScopeTestDevice((19, 3, "Ex00Roping", 1m)) { Model = new FenveZa.Devices.Implementation.Model() };
            var roping = (Parameter)drive.Parameter("Ex00Roping");
            (roping.Visible, roping.Maximum) = (true, new PValue(4m));
            var views = ProjectViews();
            MotorSetupViewModel setup = null;
            EventHandler<ViewEventArgs> created = (s, e) => setup = (MotorSetupViewModel)e.View;
            views.ViewCreated += created;
            try
            {
                views.CreateView(views.GetViewInfo("Virgo.UI.Views.GT8.MotorSetup"), drive, null);
            }
            finally
            {
                views.ViewCreated -= created;
            }

            IEnumerable<string> shown = null;
            setup.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(MotorSetupViewModel.MotorMaps))
                    foreach (var map in setup.MotorMaps)
                        map.PropertyChanged += (m, a) => shown = string.IsNullOrEmpty(a.PropertyName) || a.PropertyName == "Roping" ? map.Roping : shown;
            };
            setup.Initialise();

            Assert.Equal(new[] { "1:1", "2:1", "3:1", "4:1" }, shown);
        }

        [Fact]
        public void DestinationConflictsItemOfTheHomepages_OpensOnTheDrive()
        {
            var views = ProjectViews();
            var drive = Mock.Of<IDevice>();
            IView opened = null;
            EventHandler<ViewEventArgs> created = (s, e) => opened = e.View;
            views.ViewCreated += created;
            try
            {
                views.CreateView(views.AvailableViews.Single(v => v.ViewId == "Virgo.UI.Views.GT8.DestinationConflicts"), drive, null);
            }
            finally
            {
                views.ViewCreated -= created;
            }

            opened.Initialise();
            Assert.Same(drive, ((IDeviceView)opened).ViewDevice);
        }

        [Fact]
        public void Autotune_StaysOpenAcrossAModeChange_AndIsInTheDrivesSetupTools()
        {
            using (var drive = WizardTests.Drive())
            {
                var views = ProjectViews();
                var container = FenveZa.Core.SystemInstances.MEFContainer;
                // The project workspace (083's, a WPF view) holds the views the view manager makes, and gives them to its helpers.
                var open = new ObservableCollection<IView>();
                EventHandler<ViewEventArgs> created = (s, e) => open.Add(e.View);
                views.ViewCreated += created;
                var workspace = new Mock<IWorkspaceManager>();
                workspace.Setup(w => w.Views).Returns(open);
                var projects = container.GetExportedValue<IProjectManager>();
                projects.CurrentProject = Mock.Of<IProject>(p => p.Devices == new[] { drive.Device });
                try
                {
                    container.GetExportedValues<IWorkspaceHelper>("Workspace.Project.Helper").Single(h => h.GetType().Name == "DeviceModeChangeViewHandler")
                        .Initialise(workspace.Object);
                    views.CreateView(views.GetViewInfo("Virgo.UI.Views.GT8.Autotune"), drive.Device, null);
                    var wizard = (MainViewModel)open.Single();
                    wizard.Initialise();
                    var config = (ConfigPageViewModel)wizard.CurrentPage;
                    config.AutotuneTest.SelectedAnswer = AutotuneTestType.Stationary;
                    config.RotateDirection.SelectedAnswer = RotateDirectionType.Forward;
                    wizard.WizardHeader.NextButton.NavigateCommand.Execute(null);
                    Assert.IsType<PreconditionsPageViewModel>(wizard.CurrentPage);

                    // The wizard hears of the new mode and asks its questions again.
                    drive.Device.Mode = new Mode("RFC-A", 2);
                    workspace.Verify(w => w.CloseView(It.IsAny<Guid>()), Times.Never);
                    Assert.Same(config, wizard.CurrentPage);

                    Assert.Contains(new SetupToolsVisualStructure(drive.Device).Children, c => ((ViewInfoContext)c.DataObject).ViewInfo.ViewId == "Virgo.UI.Views.GT8.Autotune");
                }
                finally
                {
                    views.ViewCreated -= created;
                    projects.CurrentProject = null;
                }
            }
        }

        // The full Drive Setup tree (018's DriveVisualStructure, which Mono cannot build: it hands its debug folder to
        // Dispatcher.Invoke(Action), which Mono's WindowsBase lacks) of the sample M700 holds its hardware (the drive and
        // its slot) and the TorsaRex folder: the TorsaRex tools the project's views offer the drive, each opening on it.
        [Fact]
        public async Task M700DriveSetupTree_HoldsItsHardwareAndTheTorsaRexTools()
        {
            var program = HostComposition.Start();
            var m700 = SampleDevices.ProjectDrive((await SampleDevices.Catalogue()).GetClassifier(Products.GT8Family, Products.UnidriveM700));
            var torsaRex = (FenveZa.ActivityShell.UI.VisualStructure.VisualStructure)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
                .Single(a => a.GetName().Name == "FenveZa.Connect.Views.Drive.General.DriveSetup").GetType("FenveZa.Connect.Views.Drive.General.DriveSetup.TorsaRexToolsVisualStructure", true), m700);

            var hardware = new FenveZa.Virgo.Project.Drives.Visual.Hardware.HardwareVisualStructure(m700);

            Assert.Equal(new[] { "Sample M700", "Slot 1" }, hardware.Children.Select(c => c.Text));
            var tools = torsaRex.Children.Select(c => (ViewInfoContext)c.DataObject).ToList();
            Assert.Contains(tools, t => t.ViewInfo.ViewId == "ElreTor.TorsaRex.PowerSystemDiagTool");
            Assert.Contains(tools, t => t.ViewInfo.ViewId == "ElreTor.TorsaRex.EncoderComms");
            Assert.All(tools, t => Assert.Same(m700, t.Device));
        }
    }
}
