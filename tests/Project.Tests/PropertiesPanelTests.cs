using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Contracts.Application.Objects;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Panels.PropertiesPanel.ViewModels;
using ParameterViews.Tests;
using Xunit;

namespace Project.Tests
{
    public class PropertiesPanelTests
    {
        static PropertiesPanelTests() => StandIns.Install();

        private static T Panel<T>() => new CompositionContainer(new TypeCatalog(typeof(ParameterPropertiesPanelViewModel), typeof(OptionPropertiesPanelViewModel)))
            .GetExportedValues<IPropertiesPanel>().OfType<T>().Single();

        // The properties panel shows a selected parameter (alone or in a view's selection, which may be read-only):
        // its texts and limits, and setting it to its default only where it may be written.
        [Fact]
        public void ParameterPanelShowsTheSelectedParameter_AndSetsItToDefaultOnlyWhereWriteable()
        {
            var panel = Panel<ParameterPropertiesPanelViewModel>();
            var speed = new Parameter(1, 6, new PValue(100), "Speed", "Spd") { Default = new PValue(50), Minimum = new PValue(0), Maximum = new PValue(1500) };
            Assert.False(panel.IsApplicableForObject(new object()));

            Assert.True(panel.IsApplicableForObject(new SelectedItem(speed, null, true)));
            Assert.Equal(new[] { "Speed", "Spd", "50", "0", "1500" }, new[] { panel.Caption, panel.Keypad, panel.DefaultAsString, panel.MinimumAsString, panel.MaximumAsString });
            Assert.False(panel.SetValueToDefaultCommand.CanExecute(null));

            Assert.True(panel.IsApplicableForObject(speed));
            panel.SetValueToDefaultCommand.Execute(null);
            Assert.Equal(50, speed.Value.AsInt);
            panel.Reset();
            Assert.Equal("No parameter selected", panel.Caption);
        }

        // A read-only parameter selected after a writeable one is announced as read-only once the panel knows it.
        [Fact]
        public void ParameterPanelAnnouncesWhetherTheNewSelectionIsWriteable()
        {
            var panel = Panel<ParameterPropertiesPanelViewModel>();
            panel.IsApplicableForObject(new Parameter(1, 6, new PValue(100), "Speed"));
            var announced = new System.Collections.Generic.List<bool>();
            panel.PropertyChanged += (s, e) => { if (e.PropertyName == "" || e.PropertyName == nameof(panel.Writeable)) announced.Add(panel.Writeable); };

            panel.IsApplicableForObject(new Parameter(1, 7, new PValue(0), "Status") { Writeable = false });
            Assert.False(announced.Last());
        }

        // The option module panel takes a drive's slot that holds a module, and shows that module.
        [Fact]
        public async Task OptionPanelShowsTheModuleInASelectedSlot()
        {
            var catalogue = await SampleDevices.Catalogue();
            var drive = catalogue.GetDevice(catalogue.GetClassifier(5, 2));
            var panel = Panel<OptionPropertiesPanelViewModel>();
            Assert.False(panel.IsApplicableForObject(drive.Slot(1)));

            drive.Slot(1).Device = catalogue.GetDevice(catalogue.GetClassifier(Products.SafetyFamily, 502));
            Assert.True(panel.IsApplicableForObject(drive.Slot(1)));
            Assert.Same(drive.Slot(1).Device, panel.Device);
            Assert.Equal("Option Module Properties", panel.Title);
            panel.Reset();
            Assert.Equal("Properties", panel.Title);
        }
    }
}
