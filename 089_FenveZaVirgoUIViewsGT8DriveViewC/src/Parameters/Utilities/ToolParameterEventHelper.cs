/*
 * Attaches or detaches a handler on a tool parameter's ParameterValueChanged or PropertyChanged
 * event, and does nothing when the parameter or the handler is null.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities
{
    using System;
    using System.ComponentModel;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;

    public static class ToolParameterEventHelper
    {
        public static void ManageEventHandler(bool isAdd, IToolParameter parameter, EventHandler<ParameterValueChangedEventArgs> handler)
        {
            if (parameter == null || handler == null)
            {
                return;
            }

            if (isAdd)
            {
                // Removing before adding means that calling add twice with the same handler still
                // leaves it subscribed once, so it does not fire twice per event.
                parameter.ParameterValueChanged -= handler;
                parameter.ParameterValueChanged += handler;
            }
            else
            {
                parameter.ParameterValueChanged -= handler;
            }
        }

        public static void ManageEventHandler(bool isAdd, IToolParameter parameter, PropertyChangedEventHandler handler)
        {
            if (parameter == null || handler == null)
            {
                return;
            }

            if (isAdd)
            {
                // Same remove-then-add step as for ParameterValueChanged, keeping a repeated add
                // from doubling the PropertyChanged subscription.
                parameter.PropertyChanged -= handler;
                parameter.PropertyChanged += handler;
            }
            else
            {
                parameter.PropertyChanged -= handler;
            }
        }
    }
}
