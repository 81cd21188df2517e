/*
 * Device view info for a widget, adding the name of its group.
 */
#region Using Directives

using System.ComponentModel;
using FenveZa.Devices;

#endregion

namespace FenveZa.Services.UI.Views
{
    public interface IDeviceWidgetViewInfo: IDeviceViewInfo, INotifyPropertyChanged
    {
        string GroupName { get; }
    }
}
