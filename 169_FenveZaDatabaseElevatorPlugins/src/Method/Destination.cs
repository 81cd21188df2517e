/*
 * Decides whether a destination parameter may be edited. In menu 5, parameters 18, 19 and 20 are
 * paired with parameters 24, 25 and 26 respectively. A destination is locked while its partner is
 * visible and holds a value above zero. The result is true (editable) by default and for every
 * parameter outside those three.
 */
using System;
using FenveZa.Properties;
using FenveZa.Parameters;
using FenveZa.Connection;
using FenveZa.Parameters.Values;
using FenveZa.Menus;
using FenveZa.Devices;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.ElevatorPlugins.Method
{
    /// <summary>
    /// Plug-In Number 000.095
    /// </summary>
    [DeviceMethodMetadataAttributes("Destination")]
    public class Destination : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Starting at true keeps non-parameters, hidden parameters and any other menu or
            // parameter number editable.
            bool editable = true;

            try
            {
                if (arg1 is IParameter)
                {
                    IParameter parameter = arg1 as IParameter;

                    if (parameter.Visible)
                    {
                        if (parameter.MenuNumber == 5)
                        {
                            if (parameter.ParamNumber == 18)
                            {
                                // Example: parameter 5.18 with 5.24 visible and set to 1 returns
                                // false; with 5.24 at 0 or hidden it returns true.
                                IParameter parameterOnOff = parameter.ParentMenu.Parameter(24);
                                if (parameterOnOff != null && parameterOnOff.Visible)
                                {
                                    // Only a value above zero locks the destination; zero or
                                    // negative leaves it editable.
                                    if (parameterOnOff.Value.AsInt > 0)
                                    {
                                        editable = false;
                                    }
                                }
                            }
                            else if (parameter.ParamNumber == 19)
                            {
                                IParameter parameterOnOff = parameter.ParentMenu.Parameter(25);
                                if (parameterOnOff.Visible)
                                {
                                    if (parameterOnOff.Value.AsInt > 0)
                                    {
                                        editable = false;
                                    }
                                }
                            }
                            else if (parameter.ParamNumber == 20)
                            {
                                IParameter parameterOnOff = parameter.ParentMenu.Parameter(26);
                                if (parameterOnOff.Visible)
                                {
                                    if (parameterOnOff.Value.AsInt > 0)
                                    {
                                        editable = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the checks is traced, and the result falls back to editable
                // rather than locked.
                System.Diagnostics.Trace.TraceError("Destination.Method exception: " + ex);
                editable = true;
            }

            return editable;
        }
    }
}
