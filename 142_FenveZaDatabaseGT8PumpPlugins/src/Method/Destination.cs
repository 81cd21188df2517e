using System;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Menus;
using NLog;

namespace FenveZa.Database.GT8PumpPlugins.Method
{
    /// <summary>
    /// Decides whether an output parameter in menu 8 stays visible. The output is hidden when its
    /// mode select parameter (8.31, 8.32 or 8.33) is visible and non-zero.
    /// </summary>
    [DeviceMethodMetadataAttributes("Destination")]
    public class Destination : IDeviceMethodExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        #region IDeviceMethodExtension Members

        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The parent <see cref="IDevice"/> <see cref="IDevice"/> that implements the method.</param>
        /// <param name="arg1">The default value</param>
        /// <param name="arg2">The default scope</param>
        /// <returns>The result of the execution of the method.</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Hide the output parameter
            bool visible = true;
            try
            {
                // Anything that is not a visible menu-8 parameter numbered 21 to 23 stays visible.
                if (arg1 is IParameter)
                {
                    IParameter param = arg1 as IParameter;
                    if (param.Visible && 8 == param.MenuNumber)
                    {
                        // Check for DiOutputModeSelect non-zero
                        if (21 == param.ParamNumber)
                        {
                            // Only this branch checks whether the select parameter exists. In the
                            // other two a missing one throws and is caught below, leaving the
                            // output visible.
                            IParameter select = param.ParentMenu.Parameter(31);
                            if (null != select && select.Visible)
                            {
                                if (select.Value.AsInt > 0)
                                {
                                    visible = false;
                                }
                            }
                        }
                        // Else check for RelayOutputModeSelect non-zero
                        else if (22 == param.ParamNumber)
                        {
                            IParameter select = param.ParentMenu.Parameter(32);
                            if (select.Visible)
                            {
                                if (select.Value.AsInt > 0)
                                {
                                    visible = false;
                                }
                            }
                        }
                        // Else check for AnalogIOModeSelect non-zero
                        else if (23 == param.ParamNumber)
                        {
                            IParameter select = param.ParentMenu.Parameter(33);
                            if (select.Visible)
                            {
                                if (select.Value.AsInt > 0)
                                {
                                    visible = false;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Ignore all errors; else keep visible
                Log.Error("Destination.Method threw an exception: " + ex);
                // On any error the output stays visible, so a failure never hides an output.
                visible = true;
            }
            return visible;
        }
        #endregion
    }
}
