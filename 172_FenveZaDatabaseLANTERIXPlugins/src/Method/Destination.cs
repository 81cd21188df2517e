namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using System;

    /// <summary>
    /// Device method "Destination": returns false for a menu 8 destination parameter whose
    /// companion parameter is visible and above zero. Everything else returns true.
    /// </summary>
    [DatabaseClient.DeviceMethodMetadataAttributes("Destination")]
    public class Destination : DatabaseClient.IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool flag = true;
            try
            {
                if (arg1 is IParameter)
                {
                    IParameter parameter = arg1 as IParameter;
                    // Hidden parameters and parameters outside menu 8 always return true.
                    if (parameter.Visible && (parameter.MenuNumber == 8))
                    {
                        // Pairings: 21 with 31, 22 with 32, 23 with 33.
                        if (parameter.ParamNumber == 0x15)
                        {
                            // Only this branch checks the companion for null. In the others, a
                            // null companion raises an exception, which is caught below.
                            IParameter parameter2 = parameter.ParentMenu.Parameter(0x1f);
                            if ((parameter2 != null) && parameter2.Visible)
                            {
                                if (parameter2.Value.AsInt > 0)
                                {
                                    flag = false;
                                }
                            }
                        }
                        else if (parameter.ParamNumber == 0x16)
                        {
                            IParameter parameter3 = parameter.ParentMenu.Parameter(0x20);
                            if (parameter3.Visible)
                            {
                                if (parameter3.Value.AsInt > 0)
                                {
                                    flag = false;
                                }
                            }
                        }
                        else if (parameter.ParamNumber == 0x17)
                        {
                            IParameter parameter4 = parameter.ParentMenu.Parameter(0x21);
                            if (parameter4.Visible && (parameter4.Value.AsInt > 0))
                            {
                                flag = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                flag = true;
            }
            return flag;
        }
    }
}
