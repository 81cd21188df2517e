/*
 * View info that says for each device whether it applies, which drive modes it fits, and whether
 * it uses live data, offline data or both.
 */
#region Using Directives

using FenveZa.Devices;
using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace FenveZa.Services.UI.Views
{
    public interface IDeviceViewInfo: IViewInfo, INotifyPropertyChanged
    {
        bool IsViewApplicableForDevice(IDevice device);

        IEnumerable<DeviceModes> CompatibleModes { get; }

        [DefaultValue(ViewDataMode.Both)]
        ViewDataMode DataMode { get; }
    }
}
