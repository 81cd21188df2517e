using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.ExtensionMethods;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.ActivityShell.UI.Ribbon.Controls;
using FenveZa.Core;
using FenveZa.Core.MEF;
using Moq;
using Xunit;

namespace Shell.Tests
{
    // The activity shell's UI part (010): what of it runs without WPF.
    public class ShellUITests
    {
        // Views and the project ribbon ask the shell's ribbon item factory for a button for a command: the control
        // (from the container) shows the command's text, tooltip and image, when it has one.
        [Fact]
        public void RibbonItemFactory_ButtonForCommand_ShowsItsTextToolTipAndImage()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(RibbonItemFactory)));
            container.ComposeExportedValue(Mock.Of<IRibbonButtonControl>());
            var previous = SystemInstances.ServiceLocator;
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            try
            {
                var factory = container.GetExportedValue<IRibbonItemFactory>();
                // A command type made at run time: a test type deriving from the RoutedCommand stand-in would be loaded
                // by test discovery, before the stand-in is installed.
                var save = new Mock<Command>("Save", "Save", typeof(ShellUITests), "Saves the project") { CallBase = true };
                var command = save.Object;
                command.ImageUri = new Uri("/Images/Save.png", UriKind.Relative);
                var button = factory.Create<IRibbonButtonControl>(command);
                // (The control's Command is not read back: the RoutedCommand stand-in is no ICommand.)
                Assert.Equal(("Save", "Saves the project", command.ImageUri), (button.Label, button.ToolTip, button.ImageUri));

                save.Setup(c => c.HasImage).Returns(false);
                Assert.Null(factory.Create<IRibbonButtonControl>(command).ImageUri);
            }
            finally
            {
                SystemInstances.ServiceLocator = previous;
            }
        }
    }
}
