using System.Windows.Input;
using FenveZa.Devices;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// A view info with the command that opens it: the device's view launch command, given the
    /// view context as its parameter (a homepage button binds Command and CommandParameter).
    /// </summary>
    public class ViewInfoAndCommand
    {
        public ViewInfoAndCommand(ViewInfoContext context)
        {
            this.Context = context;
            this.Command = context.Device?.GetViewLaunchCommand();
        }

        public ViewInfoAndCommand(IViewInfo viewInfo, IDevice device)
            : this(new ViewInfoContext(viewInfo, device))
        {
        }

        public ViewInfoAndCommand(IViewInfo viewInfo, object associatedObject)
            : this(new ViewInfoContext(viewInfo, associatedObject))
        {
        }

        public IViewInfo ViewInfo => this.Context.ViewInfo;

        public ViewInfoContext Context { get; private set; }

        public ICommand Command { get; private set; }
    }
}
