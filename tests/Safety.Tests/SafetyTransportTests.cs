/*
 * Checks the list of source safety configurations in ImportDialogViewModel. A sample project drive
 * gets a safety module in option slot 1. Two mocked drives each carry a module in a SafetyFixed
 * slot: one uses the module's own classifier, the other a mocked classifier for a different
 * product. The mocked project and project manager are installed in SafetyServices before the
 * dialog is built from the module's safety manager, because the dialog reads the current project
 * when it is constructed and again when SelectCurrentProjectCommand runs. Both tests belong to the
 * Safety services collection, so xUnit runs them one after another with the other tests that
 * install these services.
 */
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.ImportExport;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.ImportExport;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace Safety.Tests
{
    [Collection("Safety services")]
    public class SafetyTransportTests
    {
        /// <summary>
        /// Installs the StandIns once, before either test runs.
        /// </summary>
        static SafetyTransportTests() => StandIns.Install();

        // Importing a safety configuration lists the project's drives with a safety module in their safety slot as
        // sources: a module of the same derivative can be chosen, one of another derivative is refused.
        [Fact]
        public async Task ImportListsTheProjectsSafetyModules_RefusingOneOfAnotherDerivative()
        {
            var provider = await SampleDevices.Catalogue();
            var drive = SampleDevices.ProjectDrive(provider.GetClassifier(5, 1));
            var module = drive.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502));
            // This source uses the very classifier of the target module, and the dialog reports it
            // as the same derivative with the same firmware.
            var sameDerivative = SourceDrive(module.Classifier, "Same", drive.ConnectionSettings);
            // Product 503 in the safety family, set against the target module's 502, is reported
            // as a different derivative.
            var otherDerivative = SourceDrive(Classifier(503), "Other", drive.ConnectionSettings);
            var project = new Mock<IProject>();
            // The target drive is among the devices too, yet the count of 2 asserted below shows
            // that only the two other drives are listed as sources.
            project.Setup(p => p.Devices).Returns(new IDevice[] { drive, sameDerivative, otherDerivative });
            var projects = new Mock<IProjectManager>();
            projects.Setup(p => p.CurrentProject).Returns(project.Object);
            // Must happen before the dialog's constructor, which lists its sources from the
            // project it finds here.
            SafetyServices.Install(projects.Object);

            var import = new ImportDialogViewModel(module.SafetyManager());

            var same = import.PairedConfigs.Single(c => c.DriveName == "Same");
            var other = import.PairedConfigs.Single(c => c.DriveName == "Other");
            Assert.Equal(2, import.PairedConfigs.Length);
            Assert.Equal(SourceTargetCompatibility.SameDerivativeSameFirmware, same.Compatibility);
            Assert.True(same.CanBeTransported);
            Assert.Equal(TransportStatus.NotUpdated, same.TransportStatus);
            Assert.Equal(SourceTargetCompatibility.DifferentDerivative, other.Compatibility);
            Assert.False(other.CanBeTransported);
            Assert.Equal(TransportStatus.Disabled, other.TransportStatus);

            // Selecting a refused source leaves it Disabled, while selecting a compatible one
            // moves it from NotUpdated to Ready.
            other.IsSelected = true;
            Assert.Equal(TransportStatus.Disabled, other.TransportStatus);
            same.IsSelected = true;
            Assert.Equal(TransportStatus.Ready, same.TransportStatus);
        }

        // Choosing the current project once none is open any more lists no drives and says that no project is chosen.
        [Fact]
        public async Task ChoosingTheCurrentProjectWhenNoneIsOpen_ListsNoDrives()
        {
            var provider = await SampleDevices.Catalogue();
            var drive = SampleDevices.ProjectDrive(provider.GetClassifier(5, 1));
            var module = drive.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502));
            var project = new Mock<IProject>();
            project.Setup(p => p.Devices).Returns(new IDevice[] { drive });
            IProject current = project.Object;
            var projects = new Mock<IProjectManager>();
            // Returns the value through a closure, so setting current to null later changes what
            // the manager reports without a new setup.
            projects.Setup(p => p.CurrentProject).Returns(() => current);
            SafetyServices.Install(projects.Object);
            var import = new ImportDialogViewModel(module.SafetyManager());

            // The dialog was built while the project was open; only running the command makes it
            // ask the manager again.
            current = null;
            import.SelectCurrentProjectCommand.Execute(null);

            Assert.Null(import.PairedProject);
            Assert.Empty(import.PairedConfigs);
            Assert.Equal("No project selected", import.WarningMessage);
        }

        /// <summary>A drive whose safety slot holds a safety module of the classifier given.</summary>
        private static IDrive SourceDrive(IClassifier moduleClassifier, string name, ConnectionSettings settings)
        {
            var drive = new Mock<IDrive>();
            var module = new Mock<IOption>();
            module.Setup(o => o.Classifier).Returns(moduleClassifier);
            module.Setup(o => o.ParentDrive).Returns(drive.Object);
            module.Setup(o => o.SlotNumber).Returns(1);
            var slot = new Mock<ISlot>();
            // The slot is marked SafetyFixed, and both its Available list and its Device carry the
            // given classifier, so the drive appears to hold a fitting safety module.
            slot.Setup(s => s.SlotType).Returns(SlotType.SafetyFixed);
            slot.Setup(s => s.Available).Returns(new[] { moduleClassifier });
            slot.Setup(s => s.Device).Returns(module.Object);
            drive.Setup(d => d.Slots).Returns(new[] { slot.Object });
            drive.Setup(d => d.DisplayName).Returns(name);
            drive.Setup(d => d.ConnectionSettings).Returns(settings);
            // A bare mocked classifier, so every member of the source drive's own classifier
            // returns a Moq default.
            drive.Setup(d => d.Classifier).Returns(new Mock<IClassifier>().Object);
            return drive.Object;
        }

        /// <summary>
        /// A mocked option classifier in the safety family with the given product number; Moq's
        /// setup of Family.Value and Product.Value creates the intermediate mocks along the way.
        /// </summary>
        private static IClassifier Classifier(int product)
        {
            var classifier = new Mock<IClassifier>();
            classifier.Setup(c => c.DeviceType).Returns(DeviceType.Option);
            classifier.Setup(c => c.Family.Value).Returns(Products.SafetyFamily);
            classifier.Setup(c => c.Product.Value).Returns(product);
            return classifier.Object;
        }
    }
}
