/*
 * Decides whether a parameter in menu 8 may be offered. It returns false when a linked companion
 * parameter in the same menu is visible and set above zero, and true otherwise.
 */
namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using System;

    [DatabaseClient.DeviceMethodMetadataAttributes("Destination")]
    public class Destination : DatabaseClient.IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Starts permissive: any argument that is not a visible menu 8 parameter numbered
            // 0x15, 0x16 or 0x17 returns true.
            bool result = true;
            try
            {
                if (arg1 is IParameter)
                {
                    IParameter parameter = arg1 as IParameter;
                    if (parameter.Visible && (parameter.MenuNumber == 8))
                    {
                        // Each parameter has a fixed companion: 0x15 with 0x1f, 0x16 with 0x20,
                        // and 0x17 with 0x21. For example, parameter 0x15 with companion 0x1f
                        // visible and holding 2 gives false; holding 0 gives true.
                        if (parameter.ParamNumber == 0x15)
                        {
                            IParameter companion = parameter.ParentMenu.Parameter(0x1f);
                            if ((companion != null) && companion.Visible)
                            {
                                if (companion.Value.AsInt > 0)
                                {
                                    result = false;
                                }
                            }
                        }
                        else if (parameter.ParamNumber == 0x16)
                        {
                            // A missing companion here or in the 0x17 branch throws, and the catch
                            // below turns that into true.
                            IParameter companion = parameter.ParentMenu.Parameter(0x20);
                            if (companion.Visible)
                            {
                                if (companion.Value.AsInt > 0)
                                {
                                    result = false;
                                }
                            }
                        }
                        else if (parameter.ParamNumber == 0x17)
                        {
                            IParameter companion = parameter.ParentMenu.Parameter(0x21);
                            if (companion.Visible && (companion.Value.AsInt > 0))
                            {
                                result = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including one from reading a companion's value, falls back to the
                // permissive answer.
                result = true;
            }
            return result;
        }
    }
}
