using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Files.Filestore;
using Xunit;

namespace ConnectExtensions.Tests
{
    public class FilestoreFeatureTests
    {
        // A project drive gets its parameter, macro and custom list stores from the device feature, each a child found
        // by its store id over a sub-folder of the drive's folder; when the drive folder moves, the stores follow it.
        [Fact]
        public void DriveStoresLieUnderTheDriveFolderAndFollowIt()
        {
            Wpf.RegisterPackScheme();
            string root = Path.Combine(Path.GetTempPath(), "fsf" + Guid.NewGuid().ToString("N"));
            try
            {
                var container = new CompositionContainer(new TypeCatalog(typeof(FilestoreService)));
                SystemInstances.Initialise(container);
                SystemInstances.ServiceLocator = new MEFServiceLocator(container);
                var drive = (CTItem)Activator.CreateInstance(typeof(MarvinDeviceDatabase).Assembly.GetType("FenveZa.Services.Database.MarvinDeviceData.Drive"));
                drive.FilePath = Path.Combine(root, "Drive1");

                // What FilestoreFeature.OnDeviceCreation does (the feature type itself names WPF command types Mono cannot load).
                System.Reflection.Assembly.Load("FenveZa.Virgo.Project.BasicFeatures").GetType("FenveZa.Virgo.Project.BasicFeatures.Filestores.DriveFilestores")
                    .GetMethod("AddTo").Invoke(null, new object[] { drive });

                var paths = new FilestorePathHelper();
                string parameters = Path.Combine(root, "Drive1", "ParameterFiles");
                Assert.Equal(parameters, paths.GetFilestorePath(FileStoreIdentifiers.ParameterFileStore, drive));
                Assert.True(Directory.Exists(parameters));
                Assert.Equal(Path.Combine(root, "Drive1", "MacroFiles"), ((IDevice)drive).TryGetChild<IFilestoreServiceProvider>(FileStoreIdentifiers.MacroFileStore).Filestore.Path);
                Assert.Equal(Path.Combine(root, "Drive1", "CustomLists"), paths.GetFilestorePath(FileStoreIdentifiers.DriveCustomListFileStore, drive));

                // As the drive moves its folder on a rename: the folder is moved, then FilePath is set.
                Directory.Move(Path.Combine(root, "Drive1"), Path.Combine(root, "Drive2"));
                drive.FilePath = Path.Combine(root, "Drive2");
                Assert.Equal(Path.Combine(root, "Drive2", "ParameterFiles"), paths.GetFilestorePath(FileStoreIdentifiers.ParameterFileStore, drive));
            }
            finally
            {
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }
    }
}
