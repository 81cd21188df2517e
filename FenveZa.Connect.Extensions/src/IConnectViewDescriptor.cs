using System;
using System.Collections.Generic;
using FenveZa.Devices;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Describes an extension view to the host. Exported with <see cref="ConnectViewExportAttribute"/>;
    /// the host creates <see cref="TheView"/> (public parameterless constructor, an
    /// <see cref="IConnectViewHost"/>) when the view is opened.
    /// </summary>
    public interface IConnectViewDescriptor
    {
        string Identifier { get; }

        string Title { get; }

        string Tooltip { get; }

        string Description { get; }

        /// <summary>
        /// Null: the host's default icon.
        /// </summary>
        Uri ImageUri { get; }

        ConnectViewCategory ViewCategory { get; }

        int CategoryIndex { get; }

        /// <summary>
        /// Product ids of the devices the view is offered for; null = every device.
        /// </summary>
        int[] SupportedDevices { get; }

        /// <summary>
        /// Drive mode names ("OpenLoop", "RFC-A", "RFC-S", "Regen", "Combined", "All"); null = all.
        /// </summary>
        IEnumerable<string> CompatibleModes { get; }

        bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig);

        ViewDataMode DataMode { get; }

        ViewHeaderStyle HeaderStyle { get; }

        Type TheView { get; }
    }

    /// <summary>
    /// A view descriptor for a widget, listed in a group.
    /// </summary>
    public interface IConnectWidgetDescriptor : IConnectViewDescriptor
    {
        string GroupName { get; }
    }
}
