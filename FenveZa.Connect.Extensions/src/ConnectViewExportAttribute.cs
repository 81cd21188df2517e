using System;
using System.ComponentModel.Composition;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Exports a class as an <see cref="IConnectViewDescriptor"/> for the host's view provider to
    /// import.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ConnectViewExportAttribute : ExportAttribute
    {
        public ConnectViewExportAttribute()
            : base(typeof(IConnectViewDescriptor))
        {
        }
    }
}
