/*
 * Decides whether a parameter is visible; classifier and device callers share one private
 * implementation. Parameter 21 of menu 8 is hidden when it is visible and parameter 31 of its
 * parent menu is visible with a value above zero. Every other parameter, and any argument that is
 * not a parameter, stays visible.
 */
using System;
using System.Diagnostics;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [ClassifierMethodMetadataAttributes("Destination", 3)]
    [DeviceMethodMetadataAttributes("Destination", 3)]
    public class Destination : IClassifierMethodExtension, IDeviceMethodExtension
    {
        private object Method(object arg1)
        {
            bool visibility = true;
            try
            {
                var m = arg1 as FenveZa.Parameters.IParameter;
                if (m != null)
                {
                    // For example, if menu 8 parameter 21 has a visible sibling 31 holding 2, the
                    // result is false. If 31 holds 0 or is hidden, the result is true.
                    if (m.Visible && (m.MenuNumber == 8) && (m.Number == 21))
                    {
                        FenveZa.Parameters.IParameter n = m.ParentMenu.Parameter(31);
                        if (n != null && n.Visible)
                        {
                            if (n.Value.AsInt > 0)
                            {
                                visibility = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the parameters is logged through Trace, and the
                // parameter is reported as visible.
                Trace.TraceError("Destination.Method threw an exception: " + ex);
                visibility = true;
            }
            return visibility;
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(arg1);
        }

        public object Method(IDevice device, object arg1, object arg2)
        {
            return Method(arg1);
        }
    }
}
