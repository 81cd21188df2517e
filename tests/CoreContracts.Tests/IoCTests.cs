/*
 * Wires a MEF container the way the shell does and checks IoC lookups against a single named
 * export: by name, unnamed, all instances, and filling an [Import] on an object the container did
 * not create.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using FenveZa.Core;
using FenveZa.Core.MEF;
using Xunit;

namespace CoreContracts.Tests
{
    public class IoCTests
    {
        public interface IGreeter { }
        private sealed class Greeter : IGreeter { }
        public sealed class Client
        {
            /// <summary>
            /// Imports by the contract name "Named", so it matches only the named export.
            /// </summary>
            [Import("Named")] public IGreeter Greeter;
        }

        [Fact]
        public void ResolvesThroughTheShellsContainer()
        {
            // As the shell wires it at startup: container, then the locator over it.
            var container = new CompositionContainer();
            var named = new Greeter();
            var batch = new CompositionBatch();
            // The value is exported under "Named" only, so unnamed requests for IGreeter find
            // nothing.
            batch.AddExportedValue<IGreeter>("Named", named);
            container.Compose(batch);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);

            Assert.Same(named, IoC.GetInstance<IGreeter>("Named"));
            // TryGetInstance returns null when no unnamed export exists, while GetInstance throws
            // MEF's ImportCardinalityMismatchException.
            Assert.Null(IoC.TryGetInstance<IGreeter>());
            Assert.Throws<ImportCardinalityMismatchException>(() => IoC.GetInstance<IGreeter>());
            Assert.Empty(IoC.TryGetAllInstances<IGreeter>());

            var client = new Client();
            // SatisfyImports fills the [Import] field of an object that was made outside the
            // container.
            IoC.SatisfyImports(client);
            Assert.Same(named, client.Greeter);
        }
    }
}
