using System;
using System.ComponentModel.Composition;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Exports a class as an <see cref="IDeviceFeature"/> plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportDeviceFeatureAttribute : ExportAttribute
    {
        public ExportDeviceFeatureAttribute()
            : base(typeof(IDeviceFeature))
        {
        }
    }
}
