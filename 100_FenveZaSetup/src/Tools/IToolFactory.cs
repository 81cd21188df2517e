/*
 * Declares a factory identified by its own Guid and a parent factory Guid. It checks device
 * support, builds tool info for a drive alone or for a drive and an option device, and lists
 * commands.
 */
namespace FenveZa.Setup.Tools {

    using FenveZa.Devices;
    using FenveZa.Setup.Commands;
    using System;
    using System.Collections.Generic;

    public interface IToolFactory {
        Guid Guid { get; }
        Guid ParentFactoryGuid { get; }
        bool IsToolSupported(IDevice device);
        IToolInfo CreateToolInfo(IWorkspaceDrive device);
        IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option);

        IEnumerable<IToolCommand> GetToolCommands();
    }
}
