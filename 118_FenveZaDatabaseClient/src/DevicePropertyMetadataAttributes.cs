using System;
using System.ComponentModel.Composition;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// Exports a database plug-in's <see cref="IDevicePropertyExtension"/> under the property name the device looks it up by.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DevicePropertyMetadataAttributes : ExportAttribute, IDeviceExtensionMetadata
    {
        public DevicePropertyMetadataAttributes(string name) : base(typeof(IDevicePropertyExtension))
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
