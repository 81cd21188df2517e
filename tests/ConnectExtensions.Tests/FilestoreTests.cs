/*
 * Builds the file store the way the shell does, through a MEF container and IoC, then follows one
 * file from outside the store into it and back out. The test checks that the store refuses to work
 * before Initialise. It then checks that Initialise creates the root folder, that AddFile copies
 * the file and shows it in the structure tree as a parameter file, and that Refresh drops the
 * entry once the copy is deleted on disk. The finally block removes the source file and the root
 * folder even when an assertion fails.
 */
using System;
using System.IO;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Services.Files.Extensions;
using FenveZa.Services.Files.Filestore;
using Xunit;

namespace ConnectExtensions.Tests
{
    public class FilestoreTests
    {
        /// <summary>
        /// A static constructor runs once, before the first test of the class, to register the WPF
        /// pack URI scheme.
        /// </summary>
        static FilestoreTests()
        {
            Wpf.RegisterPackScheme();
        }

        [Fact]
        public void AddFileCopiesIntoStoreAndTreeShowsIt()
        {
            // A fresh GUID gives a root name that is unique for each run; the folder is not
            // created here, so Initialise has to create it, as the assertion after it shows.
            string root = Path.Combine(Path.GetTempPath(), "fs" + Guid.NewGuid().ToString("N"));
            string source = Path.GetTempFileName() + ".parfile";
            File.WriteAllText(source, "x");
            try
            {
                // Composed as the shell composes its parts: the file items look up the extension manager.
                var container = new CompositionContainer(new TypeCatalog(
                    typeof(FilestoreService), typeof(FileExtensionManager), typeof(UnknownFileExtensionInfo)));
                // SystemInstances is initialised before the locator is set over the same
                // container, and IoC.GetInstance resolves through that locator.
                SystemInstances.Initialise(container);
                SystemInstances.ServiceLocator = new MEFServiceLocator(container);
                var store = IoC.GetInstance<IFilestoreService>();
                // GetFiles throws FilestoreUninitialisedException until Initialise has been
                // called.
                Assert.Throws<FilestoreUninitialisedException>(() => store.GetFiles());

                store.Initialise(FileStoreIdentifiers.ParameterFileStore, root, null);
                Assert.True(Directory.Exists(root));
                Assert.Empty(store.StructureRoot.Children);

                // An empty folder argument puts the copy straight under the root, as the expected
                // path on the next line shows.
                store.AddFile(string.Empty, source);
                string copied = Path.Combine(root, Path.GetFileName(source));
                Assert.Equal(new[] { copied }, store.GetFiles());
                Assert.True(store.IsLocationInStore(copied));
                Assert.Single(store.StructureRoot.Children.OfType<FenveZa.Services.Files.IFileObject>(),
                    f => f.FilePath == copied && f.FileTypeHint == FenveZa.Services.Files.KnownFileTypes.ParameterFile);

                // The copy is deleted outside the store, so the tree shows the change only after
                // Refresh.
                File.Delete(copied);
                store.Refresh();
                Assert.Empty(store.StructureRoot.Children);
            }
            finally
            {
                File.Delete(source);
                // The root folder is deleted only if it exists, because the test may fail before
                // Initialise creates it.
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }
    }
}
