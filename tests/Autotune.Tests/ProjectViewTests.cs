using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Common.Devices;
using FenveZa.Devices;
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
