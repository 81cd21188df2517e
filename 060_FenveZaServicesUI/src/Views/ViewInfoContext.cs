using FenveZa.Devices;
using System.Collections.Generic;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// A view info with the object it is opened for and its arguments; the launch command's
    /// parameter when a device or other object (e.g. a slot) goes with the view.
    /// </summary>
    public class ViewInfoContext
    {
        public IViewInfo ViewInfo { get; private set; }

        /// <summary>
        /// The object the view is for; Device is that object when it is a device, else null.
        /// </summary>
        public object Data { get; private set; }

        public IDevice Device
        {
            get { return this.Data as IDevice; }
        }

        public IDictionary<string, object> Arguments { get; private set; }

        /// <summary>
        /// Why the view cannot be opened for the object; set by the availability check (078's DeviceViewData).
        /// </summary>
        public ViewUnavailableReason UnavailableReason { get; set; }

        public ViewInfoContext(IViewInfo viewInfo, object data, IDictionary<string, object> arguments = null)
        {
            this.ViewInfo = viewInfo;
            this.Data = data;
            this.Arguments = arguments;
        }
    }
}
