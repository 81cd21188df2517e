/*
 * Composes the parameter file service, merge manager and compare manager in one MEF container and
 * uses them on TestDevice instances. A file made from one device is saved, reloaded and merged
 * into another. Two devices are compared, merged and compared again.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Parameters;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Parameters;
using FenveZa.Services.Parameters.ParameterManager.Comparing;
using FenveZa.Services.Parameters.ParameterManager.Merging;
using Parameters.Tests;
using Xunit;

namespace FileServices.Tests
{
    public class ParameterServicesTests
    {
        // The parameter services as the shell composes them: the file service finds the merge manager through IoC.
        // No device manager: its device databases hand out WPF images, which do not load on Mono; the merges and
        // compares below need no device database.
        private static CompositionContainer Compose()
        {
            // A null IDeviceManager is exported so imports of it are satisfied. SystemInstances
            // and the service locator are static, so each Compose points IoC at its own new
            // container.
            var container = new CompositionContainer(new TypeCatalog(typeof(ParameterFileService), typeof(MergeManager), typeof(CompareManager)));
            container.ComposeExportedValue<IDeviceManager>(null);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            return container;
        }

        [Fact]
        public void ParameterFile_FromDevice_SavedAndLoadedIntoAnotherDevice()
        {
            var service = Compose().GetExportedValue<IParameterFileService>();
            var path = Path.Combine(Path.GetTempPath(), "FileServicesTests.parfile");

            // In the source, parameter 1 is 50 and parameter 2 is 4. The target below starts at 0
            // and 3, so both merged values must come from the loaded file.
            var file = service.CreateParameterFileFromDevice(new TestDevice((1, 1, 50m, 0m), (1, 2, 4m, 3m)));
            Assert.Equal(ParameterFileStatus.Ok, file.SaveAs(path));

            var loaded = service.LoadParameterFile(path);
            Assert.Equal(file.Classifier.Product.Value, loaded.Classifier.Product.Value);

            var target = new TestDevice((1, 1, 0m, 0m), (1, 2, 3m, 3m));
            // CanMerge and Merge take the target first and the source second.
            Assert.Equal(MergeResults.Ok, IoC.GetInstance<IDeviceMergeManager>().CanMerge(target, loaded));
            Assert.Equal(MergeResults.Ok, IoC.GetInstance<IDeviceMergeManager>().Merge(target, loaded));
            Assert.Equal(50m, target[1, 1].Value.Value);
            Assert.Equal(4m, target[1, 2].Value.Value);
        }

        [Fact]
        public void CompareAndMerge_TwoDevices()
        {
            var container = Compose();
            var source = new TestDevice((1, 1, 60m, 0m), (1, 2, 3m, 3m));
            var target = new TestDevice((1, 1, 50m, 0m), (1, 2, 3m, 3m));

            var compare = container.GetExportedValue<IDeviceCompareManager>();
            Assert.Equal(CompareResults.Ok, compare.Compare(source, target, out var differences));
            // Only parameter 1, 60 against 50, differs, so the compare reports a single difference
            // whose source value is that parameter.
            Assert.Equal(1, ((IParameter)Assert.Single(differences).SourceValue).Number);

            var merge = container.GetExportedValue<IDeviceMergeManager>();
            Assert.Equal(MergeResults.Ok, merge.CanMerge(target, source));
            Assert.Equal(MergeResults.Ok, merge.Merge(target, source));
            Assert.Equal(60m, target[1, 1].Value.Value);
            // After the merge the same compare finds nothing.
            Assert.Equal(CompareResults.Ok, compare.Compare(source, target, out differences));
            Assert.Empty(differences);
        }
    }
}
