using System.ComponentModel;
using FenveZa.Parameters;

namespace FenveZa.Devices
{
    /// <summary>
    /// A region setting of a device, with its display texts.
    /// </summary>
    public interface IRegion : IEnum, INotifyPropertyChanged
    {
        string Caption { get; }

        string ToolTip { get; }

        string Help { get; }
    }
}
