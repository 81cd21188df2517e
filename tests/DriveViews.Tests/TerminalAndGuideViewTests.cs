using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.InputOutput.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.InputOutput.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.ViewModels;
using Moq;
using ConnectExtensions.Tests;
using Xunit;

namespace DriveViews.Tests
{
    // The input/output (144) and parameter reference guide (090) drive views.
    public partial class ToolViewTests
    {
        [Fact]
        public void InputOutput_TerminalsBuiltFromDriveGroups_RoutedToAFavouriteOnCommit()
        {
            IGroup Group(string name, string caption = null) => Mock.Of<IGroup>(g => g.Name == name && g.Caption == caption);
            IGroup t1 = Group("Terminal1", "DI 1"), t2 = Group("Terminal2", "DI 2/DI 3");
            var ps = new[]
            {
                new Parameter(8, 22, new PValue(0m)) { Name = "Dio02Source", IsParameterPointer = true, Groups = new[] { t2 } },
                new Parameter(8, 21, new PValue(0m)) { Name = "Dio01Source", IsParameterPointer = true, Groups = new[] { t1 } },
                new Parameter(8, 11, new PValue(0m)) { Name = "Dio01Invert", Groups = new[] { t1 } },
                new Parameter(6, 34, new PValue(0m)) { Name = "Run", Groups = new[] { Group("FavouriteTerminal1") } },
            };
            foreach (var p in ps) p.Visible = p.Writeable = true;
            var drive = new Mock<IDevice>();
            drive.Setup(d => d.ParameterSearch("Group==Terminal*")).Returns(ps.Take(3));
            drive.Setup(d => d.ParameterSearch("Group==FavouriteTerminal*")).Returns(ps.Skip(3));
            drive.Setup(d => d.Parameter(It.IsAny<string>())).Returns((string n) => ps.FirstOrDefault(p => p.Name == n));
            drive.Setup(d => d.Parameter(It.IsAny<int>(), It.IsAny<int>())).Returns((int m, int n) => ps.FirstOrDefault(p => p.MenuNumber == m && p.Number == n));
            drive.Setup(d => d.OnlineState).Returns(OnlineState.Online);
            var view = Open<InputOutputMainViewModel>(InputOutputViewInfo.InputOutputViewId, drive.Object);

            var terminals = view.Terminals.ToArray();
            Assert.Equal(new[] { 1, 2 }, terminals.Select(t => t.SortSequence));
            Assert.Same(terminals[0], view.SelectedTerminal);
            Assert.Equal("Dio01Invert", terminals[0].WriteablePropertyParameters.Single().Name);
            Assert.Same(ps[3], terminals[0].PointerParameter.SelectionWrapper.FavoriteParameters.Single());
            Assert.Null(terminals[1].PointerParameter.SelectionWrapper.FavoriteParameters);

            drive.Raise(d => d.RequestValuesComplete += null);
            terminals[0].PointerParameter.SelectionWrapper.SelectTargetParameter("Run");
            Assert.Equal("Run", terminals[0].OnlineTargetParameter.Name);
            view.CommitData();
            Assert.Equal(6.034m, ps[1].Value.AsDecimal);
        }

        [Fact]
        public void ParameterReferenceGuide_ShowsTheDevicesGuide_OfferedForDevicesWithOneOutsideFamily500()
        {
            Wpf.RegisterPackScheme();
            Mock<IDevice> Device(int family)
            {
                var d = new Mock<IDevice>();
                d.Setup(x => x.ParameterReferenceGuide).Returns("sd/guide.html");
                d.Setup(x => x.SlotNumber).Returns(1);
                d.Setup(x => x.Classifier).Returns(new Classifier(DeviceType.Option, family, 2, -1, "SI-IO"));
                return d;
            }
            var device = Device(5);
            var info = new DriveHelpViewInfo();
            Assert.True(info.IsViewApplicableForDevice(device.Object));
            Assert.False(info.IsViewApplicableForDevice(Device(500).Object));

            var view = (DriveHelpViewModel)new CompositionContainer(new TypeCatalog(typeof(DriveHelpViewModel))).GetExportedValue<IView>(info.ViewId);
            view.ViewInfo = info;
            view.AssociatedObject = device.Object;
            view.Initialise();
            Assert.Equal(("sd/guide.html", info.Text + " (SI-IO)"), (view.HelpUrl, view.Title));
            device.Raise(d => d.ConfigurationStateChanged += null, ConfigurationState.Present);
            Assert.True(view.HideHelpURL);
        }
    }
}
