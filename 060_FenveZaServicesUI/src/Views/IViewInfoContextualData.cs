using System.Collections.Generic;
using FenveZa.Devices;

namespace FenveZa.Services.UI.Views
{
    //This interface allows view info objects to provide contextual data based on the the arguments and/or device and context (associated object).
    public interface IViewInfoContextualData
    {
        /// <summary>
        /// Text and tooltip may depend on the device, context object and arguments, so a caller
        /// asks for them each time it needs them.
        /// </summary>
        string GetText(IDevice device, object context, IDictionary<string, object> arguments);
        string GetToolTip(IDevice device, object context, IDictionary<string, object> arguments);
    }
}
