/*
 * Checks the parameter compare view, both when it is given a parameter file path and when it is
 * given the project tree's file object. Each test saves a parameter file to disk and builds the
 * view model with a drive and an argument naming the file. A MEF container supplies the nested
 * compare manager, and then Initialise runs the comparison. The tests assert the differences, the
 * status text and the CSV export, so their expectations depend on ParameterManager and the test
 * device types from Parameters.Tests.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Devices;
using FenveZa.Services.Files;
using FenveZa.Virgo.UI.Views.ParameterCompare.ViewModels;
using Xunit;

namespace ParameterViews.Tests
{
    public class ParameterCompareTests
    {
        // As the program's compare manager (055): ParameterManager over a device provider (here the test drive type's).
        private class CompareManager : IDeviceCompareManager
        {
            /// <summary>
            /// The device-to-device overload passes no device provider. The file overloads pass a
            /// fresh TestDeviceProvider, which keeps no state, so a new instance per call is
            /// equivalent to sharing one.
            /// </summary>
            public bool CanCompare(object source, object target, CompareRestrictions typeRestriction) => ParameterManager.CanCompare(source, target, typeRestriction);
            public CompareResults Compare(IDevice source, IDevice target, out List<CompareDifference> parameters, CompareOptions options, CompareRestrictions typeRestriction)
                => ParameterManager.Compare(source, target, out parameters, options, typeRestriction);
            public CompareResults Compare(IParameterFile source, IParameterFile target, out List<CompareDifference> parameters, CompareOptions options, CompareRestrictions typeRestriction)
                => ParameterManager.Compare(source, target, out parameters, options, new Parameters.Tests.TestDeviceProvider(), typeRestriction);
            public CompareResults Compare(IDevice source, IParameterFile target, out List<CompareDifference> parameters, CompareOptions options, CompareRestrictions typeRestriction)
                => ParameterManager.Compare(source, target, out parameters, options, new Parameters.Tests.TestDeviceProvider(), typeRestriction);
        }

        [Fact]
        public void CompareDriveWithFile_ListsTheValueThatDiffers_AndWritesItAsCsv()
        {
            var drive = new Parameters.Tests.TestDevice((1, 1, 50m, 0m), (1, 2, 3m, 3m));
            var file = new ParameterFile(new Parameters.Tests.TestDevice((1, 1, 60m, 0m), (1, 2, 3m, 3m)));
            string path = SampleDevices.TempFile("compare.parfile"), csv = SampleDevices.TempFile("compare.csv");
            // The file must be on disk before Initialise, because the view model is handed only
            // its path and reads it from there.
            Assert.Equal(ParameterFileStatus.Ok, file.SaveAs(path));

            var viewModel = new ParameterCompareViewModel
            {
                AssociatedObject = drive,
                Arguments = new Dictionary<string, object> { { "FileToDriveValuesArgument", path } }
            };
            // The container holds only the compare manager. SatisfyImportsOnce fills the view
            // model's import of it before Initialise runs the comparison.
            var container = new CompositionContainer();
            container.ComposeExportedValue<IDeviceCompareManager>(new CompareManager());
            container.SatisfyImportsOnce(viewModel);
            viewModel.Initialise();

            Assert.Equal(CompareResults.Ok, viewModel.Result);
            // The test provider builds the file's device from the file alone (no names or defaults): only values count here.
            var difference = Assert.Single(viewModel.Differences, d => d.Category == CompareCategory.Value);
            // Through the view model the file is the source and the drive the target (source 60,
            // target 50). A direct ParameterManager.Compare(device, file) call gives the reverse.
            Assert.Equal(50m, ((IParameter)difference.TargetValue).Value.Value);
            Assert.Equal(60m, ((IParameter)difference.SourceValue).Value.Value);
            Assert.Equal("Parameter value is different", viewModel.StatusText);

            // The only value difference is 1.1 (drive 50, file 60); 1.2 is 3 on both sides and
            // gives no row.
            viewModel.ExportCsv(csv, true, true, false, true);
            var lines = File.ReadAllLines(csv);
            // Two lines means a header row plus one row for the single value difference.
            Assert.Equal(2, lines.Length);
            // The export separates fields with the culture's list separator, so the expected
            // header is built by swapping its commas for that separator.
            Assert.Equal("Parameter,Units,Value 1,Value 2".Replace(",", CsvListSeparator), lines[0]);
            // The row ends with the drive's 50 under Value 1 and then the file's 60 under Value 2.
            Assert.EndsWith("50" + CsvListSeparator + "60", lines[1]);
        }

        [Fact]
        public void CompareFileWithDrive_ReadsTheFileObjectChosenInTheProjectTree()
        {
            // CompareParameterFileWithDriveCommand hands the view the tree's IFileObject, not a path.
            var drive = new Parameters.Tests.TestDevice((1, 1, 50m, 0m));
            var path = SampleDevices.TempFile("tree.parfile");
            Assert.Equal(ParameterFileStatus.Ok, new ParameterFile(new Parameters.Tests.TestDevice((1, 1, 60m, 0m))).SaveAs(path));

            var viewModel = new ParameterCompareViewModel
            {
                AssociatedObject = drive,
                Arguments = new Dictionary<string, object> { { "FileToDriveValuesArgument", new FileObject(null, path, KnownFileTypes.ParameterFile) } }
            };
            var container = new CompositionContainer();
            container.ComposeExportedValue<IDeviceCompareManager>(new CompareManager());
            container.SatisfyImportsOnce(viewModel);
            viewModel.Initialise();

            var difference = Assert.Single(viewModel.Differences, d => d.Category == CompareCategory.Value);
            Assert.Equal(60m, ((IParameter)difference.SourceValue).Value.Value);
        }

        /// <summary>
        /// Taken from the current UI culture so the CSV assertions hold whatever the machine's list
        /// separator is, for example ',' or ';'.
        /// </summary>
        private static string CsvListSeparator => System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
    }
}
