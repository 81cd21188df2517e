using System;
using System.ComponentModel.Composition;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// Exports a database plug-in's <see cref="IDeviceMethodExtension"/> under the method name the device looks it up by.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DeviceMethodMetadataAttributes : ExportAttribute, IDeviceExtensionMetadata
    {
        public DeviceMethodMetadataAttributes(string name) : base(typeof(IDeviceMethodExtension))
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
