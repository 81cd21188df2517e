/*
 * Tests motor database search through two view models. The first subclasses the generic selection
 * so that its search runs over an in-memory list of motors made from database entries. The second
 * composes the real plug-ins in a MEF container, points the static service locator at it and
 * searches the shipped encoder data. That test sets process-wide statics (paths, system instances
 * and the locator), all of them before EncoderSelectionViewModel is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ComponentModel.Composition.Hosting;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.CommandLine;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.DeviceSelectionControls;
using FenveZa.ExtendedMotorDatabase.Repositories;
using FenveZa.FeedbackSetup.ViewModels;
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

            /// <summary>
            /// Returns ManufacturerAndModel, the same text the asserts compare.
            /// </summary>
            public override string ToString() => ManufacturerAndModel;
        }

        private class Selection : MotorDatabaseSelectionViewModel<MotorVm>
        {
            public List<MotorVm> Motors = new List<MotorVm>();

            /// <summary>
            /// The base search draws its candidates from here, so the tests fill Motors instead of
            /// a database.
            /// </summary>
            protected override IEnumerable<MotorVm> AllEntityViewModels() => Motors;
        }

        private static MotorVm Motor(string manufacturer, string model) =>
            new MotorVm(new DatabaseEntryBuilder(DatabaseEntryType.AsynchronousMotors, false) { Manufacturer = manufacturer, Model = model }.Build());

        [Fact]
        public void SearchKeepsMotorsMatchingEveryWordAndQuotedPhrase()
        {
            var selection = new Selection();
            // Four candidates: the 1.5kW motor lacks the phrase, Acme lacks the word generic, and
            // "3kW AM 4P" has both words but not in the phrase's order. That leaves one match.
            selection.Motors.AddRange(new[] { Motor("Generic", "AM 4P 1.5kW"), Motor("Generic", "AM 4P 3kW"), Motor("Acme", "PM 3kW"), Motor("Generic", "3kW AM 4P") });

            // Matching ignores case: the lower-case terms still find "Generic" and "4P 3kW".
            var found = selection.DoSearch("generic \"4p 3kw\"", 10, null).Cast<MotorVm>().ToList();

            Assert.Equal("Generic AM 4P 3kW", Assert.Single(found).ManufacturerAndModel);
        }

        // The motor database selection as the program composes it: 130's dependency bag and 031's database are plug-ins
        // in the shell's container, which the service locator reaches. The first selection that reads the database (070's
        // encoder list) gets the bag from that container, and it has loaded 031's shipped database from the data folder.
        [Fact]
        public void EncoderSelection_ListsTheShippedDatabaseThatTheProgramComposes()
        {
            string bin = Path.GetDirectoryName(typeof(MotorSelectionTests).Assembly.Location);
            string user = Path.Combine(Path.GetTempPath(), "DatabasePlugins.Tests", Guid.NewGuid().ToString("N"));
            // Program and data folders point at the test's bin folder (data under bin/data), and
            // the user folders at a fresh temporary one.
            SystemInfo.SetPaths(bin, bin, Path.Combine(bin, "data"), bin, user, user, user, user, new CommandLineArgs(new string[0]));
            // Only the assemblies of DependencyBag and ExtendedMotorDatabase are catalogued, which
            // is enough for the bag and the database to compose.
            var container = new CompositionContainer(new AggregateCatalog(new AssemblyCatalog(typeof(DependencyBag).Assembly),
                new AssemblyCatalog(typeof(ExtendedMotorDatabase).Assembly)));
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);

            // Entries without an encoder are dropped before the count.
            var found = new EncoderSelectionViewModel().DoSearch("Generic Incremental", 10, null).Cast<EncoderViewModel>().Where(e => e.Encoder != null);

            Assert.Equal("Generic Incremental 4096", Assert.Single(found).ManufacturerAndModel);
            // The bag's database is the container's own export, not a second instance.
            Assert.Same(container.GetExportedValue<IExtendedMotorDatabase>(), DependencyBag.Instance.MotorDatabase);
        }
    }
}
