using System;
using System.ComponentModel.Composition;

namespace FenveZa.Services.Devices.Commands
{
    /// <summary>
    /// Exports a class as an <see cref="IDeviceCommandHandler"/> for the named command and product ids; the
    /// metadata is read through <see cref="IDeviceCommandHandlerMetadataView"/>.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportDeviceCommandHandlerAttribute : ExportAttribute, IDeviceCommandHandlerMetadataView
    {
        public ExportDeviceCommandHandlerAttribute(int[] productIds, string commandName)
            : base(typeof(IDeviceCommandHandler))
        {
            ProductIds = productIds;
            CommandName = commandName;
        }

        public string CommandName { get; private set; }

        public int[] ProductIds { get; private set; }
    }
}
