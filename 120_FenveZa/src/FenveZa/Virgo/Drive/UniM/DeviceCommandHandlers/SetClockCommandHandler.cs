using System;
using System.ComponentModel.Composition;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Devices.Commands;

namespace FenveZa.Virgo.Drive.UniM.DeviceCommandHandlers
{
    /// <summary>
    /// Handles only the listed identifiers. A device is also rejected if it lacks a
    /// DateTimeSelector, Date or Time parameter.
    /// </summary>
    [ExportDeviceCommandHandlerAttribute(new[] { 0, 256, 768 }, "SetClockCommand")]
    public class SetClockCommandHandler : IDeviceCommandHandler
    {
        public bool CanExecute(IDevice device) => true;

        public bool Execute(IDevice device)
        {
            // Verofy that the device can be controlled by this command handler.
            var setClock = device.Parameter("DateTimeSelector");
            if (setClock == null)
            {
                return false;
            }

            var onlyDeviceUsedParameterDate = device.Parameter("Date");
            var onlyDeviceUsedParameterTime = device.Parameter("Time");
            if (onlyDeviceUsedParameterDate == null || onlyDeviceUsedParameterTime == null)
            {
                return false;
            }

            // Optional parameters
            var parDayOfWeek = device.Parameter("DayOfWeek");
            // DayOfWeek and DateFormat are written only if they exist.
            var parDateFormat = device.Parameter("DateFormat");

            // Avoid from applying the command when the activation flag is active...
            var enabled = setClock.GetValue();
            // ...by temporarly set activation flag to false
            setClock.SetValue(new FenveZa.Parameters.Values.PValue(decimal.Zero));

            // Get date / time information
			var pcTime = DateTime.Now;

			// Date encoded into one value
			// ddmmyy
            //  --> Example: 23 July 1993 = 230793
			var date = pcTime.Day * 10000 + pcTime.Month * 100 + pcTime.Year % 100;
            // hhmmss (fraction removed)
			var time = pcTime.Hour * 10000 + pcTime.Minute * 100 + pcTime.Second;
            onlyDeviceUsedParameterDate.SetValue(new FenveZa.Parameters.Values.PValue(date));
            onlyDeviceUsedParameterTime.SetValue(new FenveZa.Parameters.Values.PValue(time));

            // Day of week information: Sunday = 0, Monday = 1 etc.
			if (parDayOfWeek != null)
			{
                parDayOfWeek.SetValue(new FenveZa.Parameters.Values.PValue((int)pcTime.DayOfWeek));
			}

            // Language dependend values
            bool forceMonthDay = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern.StartsWith("M", StringComparison.InvariantCulture);
            if (parDateFormat != null)
            {
                // Set format to MM:DD (month / day) for US
                // Set format to DD:MM (day / month) for all other languages
                parDateFormat.SetValue(new FenveZa.Parameters.Values.PValue(forceMonthDay ? 1 : 0));
            }
            // Restore old value of command finally
            setClock.SetValue(enabled);

            return true;
        }
    }
}
