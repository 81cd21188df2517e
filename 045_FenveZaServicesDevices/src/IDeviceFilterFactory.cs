using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Menus;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Picks the menus of a device that a view has something to show for (e.g. the menus with a
    /// block diagram); exported under "&lt;view id&gt;.FilterFactory".
    /// </summary>
    public interface IDeviceFilterFactory : IDisposable
    {
        IEnumerable<IMenu> CreateMenuFilters(IDevice device);
    }
}
