namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;
    using NLog;
    using System;

    /// <summary>
    /// Device method that picks the concrete unit behind a general or closed-loop unit index, then
    /// copies that unit's string properties into the general unit.
    /// </summary>
    [DatabaseClient.DeviceMethodMetadataAttributes("UnitConversion")]
    public class UnitConversion : DatabaseClient.IDeviceMethodExtension
    {
        /// <summary>
        /// Linear only when linear speed is selected, sensorless mode is off, and the selected
        /// feedback port reports linear feedback.
        /// </summary>
        private static bool IsLinear(IDevice device)
        {
            bool flag = false;
            if (device.Menu(1).Parameter("LinearSpeedSelect").Value.AsBool)
            {
                IMenu menu = device.Menu(3);
                IMenuParameterAccessor parameters = menu;
                if (!parameters.Parameter("SensorlessModeActive").Value.AsBool)
                {
                    // An even "MotorControlFbck" checks port 1's linear flag. An odd value checks
                    // port 2's.
                    if (parameters.Parameter("MotorControlFbck").Value.AsInt % 2 == 0)
                    {
                        if (parameters.Parameter("P1LinearFeedback").Value.AsBool)
                        {
                            flag = true;
                        }
                    }
                    else if (parameters.Parameter("P2LinearFeedback").Value.AsBool)
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Copies every string property of the source unit onto the same-named string property of
        /// the target. Names the target lacks are skipped. Returns false if either index is not in
        /// UnitsDictionary.
        /// </summary>
        private bool ConvertUnit(IDevice device, long targetIndex, long sourceIndex)
        {
            bool flag = false;
            Unit unit;
            Unit unit2;
            if ((device as Device).UnitsDictionary.TryGetValue(sourceIndex, out unit) && (device as Device).UnitsDictionary.TryGetValue(targetIndex, out unit2))
            {
                foreach (IProperty property in unit.Properties)
                {
                    IStringProperty property2 = property as IStringProperty;
                    if (property2 != null)
                    {
                        string name = property2.Name;
                        if ((unit2.Property(name) as IStringProperty) != null)
                        {
                            (unit2.Property(name) as IStringProperty).Value = property2.Value;
                        }
                    }
                }
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Returns the chosen source unit index, or Blank on an exception.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Stays Blank for unknown indices and for any mode other than RfcS. The conversion
            // below is then skipped.
            long blank = GT8LanterixUnits.Blank;
            try
            {
                if (arg1 is long)
                {
                    long index = (long)arg1;
                    long num2 = device.Mode.Value;
                    if (index == GT8LanterixUnits.GeneralPositionUnit)
                    {
                        if (num2 == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                blank = GT8LanterixUnits.Millimetres;
                            }
                            else
                            {
                                blank = GT8LanterixUnits.Revolutions;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.GeneralSpeedUnit)
                    {
                        if (num2 == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                blank = GT8LanterixUnits.MillimetresPerSecond;
                            }
                            else
                            {
                                blank = GT8LanterixUnits.RevolutionsPerMinute;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.ClosedLoopSpeedUnit)
                    {
                        if (num2 == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                blank = GT8LanterixUnits.MillimetresPerSecond;
                            }
                            else
                            {
                                blank = GT8LanterixUnits.RevolutionsPerMinute;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.GeneralAccelerationUnit)
                    {
                        if (num2 == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                blank = GT8LanterixUnits.SecondsPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                blank = GT8LanterixUnits.SecondsPer1000Rpm;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.ClosedLoopAccelerationUnit)
                    {
                        if (num2 == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                blank = GT8LanterixUnits.SecondsPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                blank = GT8LanterixUnits.SecondsPer1000Rpm;
                            }
                        }
                    }
                    else if (index == GT8LanterixUnits.GeneralJerkUnit)
                    {
                        if (num2 == GT8LanterixMode.RfcS)
                        {
                            if (IsLinear(device))
                            {
                                blank = GT8LanterixUnits.SecondsSquaredPer1000MillimetresPerSecond;
                            }
                            else
                            {
                                blank = GT8LanterixUnits.SecondsSquaredPer1000Rpm;
                            }
                        }
                    }
                    else if ((index == GT8LanterixUnits.ClosedLoopJerkUnit) && (num2 == GT8LanterixMode.RfcS))
                    {
                        if (IsLinear(device))
                        {
                            blank = GT8LanterixUnits.SecondsSquaredPer1000MillimetresPerSecond;
                        }
                        else
                        {
                            blank = GT8LanterixUnits.SecondsSquaredPer1000Rpm;
                        }
                    }
                    // Source and target are passed as (index, blank) to match ConvertUnit's
                    // (target, source) order. Swapping them would overwrite the concrete unit.
                    if (blank != GT8LanterixUnits.Blank && !this.ConvertUnit(device, index, blank))
                    {
                        // A failed copy is only logged. The chosen index is still returned.
                        Log.Warn("UnitConversion.ConvertUnit failed: source " + blank.ToString() + ", target " + index.ToString());
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error("UnitConversion.Method threw an exception: " + ((exception == null) ? null : exception.ToString()));
                blank = GT8LanterixUnits.Blank;
            }
            return blank;
        }
    }
}
