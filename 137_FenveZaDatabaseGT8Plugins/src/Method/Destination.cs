/*
 * Decides whether a parameter can act as a destination. It returns false when one of three
 * parameters in menu 8 is overridden by its matching selector, and true otherwise. Parameter
 * numbers 21, 22 and 23 pair with selectors 31, 32 and 33 of the same parent menu. A selector
 * counts as active only when it is visible and its integer value is above zero. A non-parameter
 * argument, a hidden parameter or any other number keeps the default of true.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using System;

namespace FenveZa.Database.GT8Plugins.Method
{
    /// <summary>
    /// Method extension for 'Destination' device method - Method.
    /// </summary>
    [DeviceMethodMetadataAttributes(MethodNames.Destination)]
    public class Destination
        : IDeviceMethodExtension
    {
        /// <summary>
        /// Returns false if the parameter is overridden by an active selector, otherwise true.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = true;

            try
            {
                if (arg1 is IParameter)
                {
                    IParameter param = arg1 as IParameter;

                    if (param.Visible && param.MenuNumber == 8)
                    {
                        if (param.ParamNumber == 21)
                        {
                            // Example: 8.21 visible and 8.31 visible with value 2 gives false. If
                            // 8.31 has value 0, is hidden or is absent, the result is true.
                            IParameter torqueSelector = param.ParentMenu.Parameter(31);
                            if (torqueSelector != null && torqueSelector.Visible)
                            {
                                if (torqueSelector.Value.AsInt > 0)
                                {
                                    result = false;
                                }
                            }
                        }
                        else if (param.ParamNumber == 22)
                        {
                            IParameter offsetSelector = param.ParentMenu.Parameter(32);
                            if (offsetSelector.Visible)
                            {
                                if (offsetSelector.Value.AsInt > 0)
                                {
                                    result = false;
                                }
                            }
                        }
                        else if (param.ParamNumber == 23)
                        {
                            IParameter feedforwardSelector = param.ParentMenu.Parameter(33);
                            if (feedforwardSelector.Visible)
                            {
                                if (feedforwardSelector.Value.AsInt > 0)
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while reading a selector also reports true, so an error never marks a
                // parameter as overridden.
                System.Diagnostics.Trace.TraceError("Destination.Method threw an exception: " + e);
                result = true;
            }

            return result;
        }
    }
}
