/*
 * Declares a ribbon tab with a label, content and change notification.
 */
namespace FenveZa.Setup.Tools {

    using System.ComponentModel;

    public interface IToolRibbonTab : INotifyPropertyChanged {
        string Label { get; }
        object Content { get; }
    }
}
