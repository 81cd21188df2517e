using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition.Hosting;
using FenveZa.DeviceSelectionControls;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class MotorSelectionTests
    {
        private class MotorVm : EntityViewModel
        {
            public MotorVm(IDatabaseEntry entry) : base(entry) { }

            public override string ToString() => ManufacturerAndModel;
        }

        private class Selection : MotorDatabaseSelectionViewModel<MotorVm>
        {
            public List<MotorVm> Motors = new List<MotorVm>();

            protected override IEnumerable<MotorVm> AllEntityViewModels() => Motors;
        }

        private static MotorVm Motor(string manufacturer, string model) =>
            new MotorVm(new DatabaseEntryBuilder(DatabaseEntryType.AsynchronousMotors, false) { Manufacturer = manufacturer, Model = model }.Build());

        [Fact]
        public void SearchKeepsMotorsMatchingEveryWordAndQuotedPhrase()
        {
            var selection = new Selection();
            selection.Motors.AddRange(new[] { Motor("Generic", "AM 4P 1.5kW"), Motor("Generic", "AM 4P 3kW"), Motor("Acme", "PM 3kW"), Motor("Generic", "3kW AM 4P") });

            var found = selection.DoSearch("generic \"4p 3kw\"", 10, null).Cast<MotorVm>().ToList();

            Assert.Equal("Generic AM 4P 3kW", Assert.Single(found).ManufacturerAndModel);
        }

        // As the host composes the motor database selection: its dependency bag imports the database and the
        // custom-entry builders, and the builders make editable (custom) entries.
        [Fact]
        public void DependencyBagComposesWithTheDatabaseAndBuildsCustomEntries()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(DependencyBag), typeof(ExtendedMotorDatabase), typeof(CustomDatabaseEntryBuilderFactory)));
            container.GetExportedValue<DependencyBag>();

            var builder = DependencyBag.Instance.CustomDatabaseEntryBuilderFactory.CreateBuilder(DatabaseEntryType.AsynchronousMotors);
            builder.Manufacturer = "Generic";
            builder.Model = "AM 4P 3kW";

            Assert.Same(container.GetExportedValue<FenveZa.ExtendedMotorDatabase.Repositories.IExtendedMotorDatabase>(), DependencyBag.Instance.MotorDatabase);
            Assert.True(builder.Build().IsCustom);
        }
    }
}
