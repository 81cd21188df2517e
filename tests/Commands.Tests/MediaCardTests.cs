using System.Linq;
using System.Windows.Input;
using FenveZa.Connect.Views.MediaCard;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using Moq;
using Xunit;

namespace Commands.Tests
{
    public class MediaCardTests
    {
        [Fact]
        public void Open_LaunchesManagerViewThroughDevice_ViewNotForMotorsOrExcludedFamilies()
        {
            var open = Shell.Command<FenveZa.ActivityShell.Commands.Command>(Shell.Compose(
                typeof(MediaCardManagerViewInfo).Assembly.GetType("FenveZa.Connect.Views.MediaCard.OpenMediaCardManagerCommand")));
            var launch = new Mock<ICommand>();
            var launcher = new Mock<CTItem>();
            launcher.As<IViewLaunchCommandProvider>().Setup(p => p.LaunchCommand).Returns(launch.Object);
            var projectDrive = new Mock<CTItem> { CallBase = true };
            var device = projectDrive.As<IDevice>().Object;
            projectDrive.Object.AddChild(launcher.Object);

            Assert.True(Shell.CanExecute(open, device));
            Shell.Execute(open, device);
            launch.Verify(c => c.Execute(It.IsAny<MediaCardManagerViewInfo>()));

            var view = new MediaCardManagerViewInfo();
            var motor = new Mock<IDevice>();
            motor.Setup(m => m.Classifier).Returns(new FenveZa.Devices.Implementation.Classifier(DeviceType.Motor, 1, 1));
            Assert.True(view.IsViewApplicableForDevice(Shell.Device<IDrive>(Products.UnidriveM200).Object));
            Assert.False(view.IsViewApplicableForDevice(motor.Object));
            Assert.False(view.IsViewApplicableForDevice(Shell.Device<IDrive>(267).Object));
        }
    }
}
