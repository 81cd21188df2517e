using System.ComponentModel;
using FenveZa.Parameters;

namespace FenveZa.Devices
{
    /// <summary>
    /// An operating mode of a device, with its display texts.
    /// </summary>
    public interface IMode : IEnum, INotifyPropertyChanged
    {
        string Caption { get; }

        string ToolTip { get; }

        string Help { get; }
    }
}
