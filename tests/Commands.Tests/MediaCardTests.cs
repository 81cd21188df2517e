/*
 * Covers the media card command and view. The open command launches the manager view through a
 * launch provider among the device's children, and the view decides by device whether it applies.
 * The view model follows the card manager's change event while active, after cards change, and
 * stops once closed. CardManagerViewModel builds every view model by hand around a mocked card
 * manager that reads a shared list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.Connect.Views.MediaCard;
using FenveZa.Connect.Views.MediaCard.ViewModels;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.MediaCard;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using Moq;
using Xunit;

namespace Commands.Tests
{
    public class MediaCardTests
    {
        [Fact]
        public void Open_LaunchesManagerViewThroughDevice_ViewNotForMotorsOrExcludedFamilies()
        {
            // The command type is found by its full name and composed on its own; Shell.Command
            // then picks it out by its Command base type.
            var open = Shell.Command<FenveZa.ActivityShell.Commands.Command>(Shell.Compose(
                typeof(MediaCardManagerViewInfo).Assembly.GetType("FenveZa.Connect.Views.MediaCard.OpenMediaCardManagerCommand")));
            var launch = new Mock<ICommand>();
            var launcher = new Mock<CTItem>();
            launcher.As<IViewLaunchCommandProvider>().Setup(p => p.LaunchCommand).Returns(launch.Object);
            // CallBase lets AddChild run the real CTItem code, and the same mock, viewed as
            // IDevice, is the command's parameter. The launcher reaches the command only as its
            // child.
            var projectDrive = new Mock<CTItem> { CallBase = true };
            var device = projectDrive.As<IDevice>().Object;
            projectDrive.Object.AddChild(launcher.Object);

            Assert.True(Shell.CanExecute(open, device));
            Shell.Execute(open, device);
            launch.Verify(c => c.Execute(It.IsAny<MediaCardManagerViewInfo>()));

            var view = new MediaCardManagerViewInfo();
            var motor = new Mock<IDevice>();
            // A classifier of device type Motor is enough to make the view inapplicable.
            motor.Setup(m => m.Classifier).Returns(new FenveZa.Devices.Implementation.Classifier(DeviceType.Motor, 1, 1));
            Assert.True(view.IsViewApplicableForDevice(Shell.Device<IDrive>(Products.UnidriveM200).Object));
            Assert.False(view.IsViewApplicableForDevice(motor.Object));
            Assert.False(view.IsViewApplicableForDevice(Shell.Device<IDrive>(267).Object));
        }

        // While the view is active the card manager watches for cards, and a card inserted then is listed.
        [Fact]
        public void ActiveView_MonitorsCards_AndListsACardInsertedMeanwhile()
        {
            var cards = new List<IMediaCard>();
            var manager = new Mock<IMediaCardManager>();
            var viewModel = CardManagerViewModel(manager, cards);

            viewModel.OnViewActivated();
            manager.Verify(m => m.StartMonitor());
            // DefaultValue.Mock makes the card's unset members return mocks instead of null.
            cards.Add(new Mock<IMediaCard> { DefaultValue = DefaultValue.Mock }.Object);
            // The event arguments carry nothing; the view model lists what GetMediaCards returns
            // now, including the card added after activation.
            manager.Raise(m => m.MediaCardsChanged += null, new MediaCardsChangedEventArgs(null, null));
            Assert.Same(cards[0], Assert.Single(viewModel.AvailableCards));

            viewModel.OnViewDeactivated();
            manager.Verify(m => m.StopMonitor());
        }

        // When the cards change to one that holds no files, no file of the card that went stays selected; once the view is
        // closed, card changes no longer reach it.
        [Fact]
        public void CardsChangedToAnEmptyCard_ClearSelectedFile_AndAClosedViewNoLongerFollowsCards()
        {
            var file = Mock.Of<IMediaCardFileInfo>();
            var cards = new List<IMediaCard> { Mock.Of<IMediaCard>(c => c.Files == new ObservableCollection<IMediaCardFileInfo> { file }) };
            var manager = new Mock<IMediaCardManager>();
            var viewModel = CardManagerViewModel(manager, cards);
            // The file is already selected after OnImportsSatisfied, before any change event.
            Assert.Same(file, viewModel.SelectedFile);

            cards[0] = Mock.Of<IMediaCard>(c => c.Files == new ObservableCollection<IMediaCardFileInfo>());
            manager.Raise(m => m.MediaCardsChanged += null, new MediaCardsChangedEventArgs(null, null));
            Assert.Same(cards[0], viewModel.SelectedCard);
            Assert.Null(viewModel.SelectedFile);

            viewModel.OnViewClosed();
            // The list now holds two cards, but the closed view still shows one because it no
            // longer reacts to the event.
            cards.Add(cards[0]);
            manager.Raise(m => m.MediaCardsChanged += null, new MediaCardsChangedEventArgs(null, null));
            Assert.Single(viewModel.AvailableCards);
        }

        // The media card view of an empty project, over a card reader that finds the cards listed.
        private static MediaCardManagerViewModel CardManagerViewModel(Mock<IMediaCardManager> manager, List<IMediaCard> cards)
        {
            // The lambda runs on each call and copies the list. Later changes to cards show only
            // on the next query, not in lists already returned.
            manager.Setup(m => m.GetMediaCards(It.IsAny<MediaCardLocations>(), It.IsAny<MediaCardType>(), It.IsAny<MediaCardSearchFlags>())).Returns(() => cards.ToList());
            var project = new Mock<IProject>();
            project.Setup(p => p.Devices).Returns(new IDevice[0]);
            // Imports are set by hand as properties, and OnImportsSatisfied is called directly, as
            // MEF would call it after composition. That call makes the first query.
            var viewModel = new MediaCardManagerViewModel { MediaCardManager = manager.Object, ProjectManager = Mock.Of<IProjectManager>(m => m.CurrentProject == project.Object) };
            viewModel.OnImportsSatisfied();
            return viewModel;
        }
    }
}
