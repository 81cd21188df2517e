using System;
using System.ComponentModel.Composition;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// Exports a database plug-in's <see cref="IDeviceVariableExtension"/> under the variable name the device looks it up by.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DeviceVariableMetadataAttributes : ExportAttribute, IDeviceExtensionMetadata
    {
        public DeviceVariableMetadataAttributes(string name) : base(typeof(IDeviceVariableExtension))
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
