/*
 * Builds one integer firmware version for an applications module from two parameters in the same
 * setup menu: a decimal major part and an integer minor part. Each part is watched by its own
 * simple property. Whenever either part updates, the whole number is worked out again from both
 * parts' latest values.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using System;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    internal class ConnectedSlotAppsFirmware : CompoundMonitoredProperty, IMonitoredSlotFirmware
    {
        private readonly ConnectedSlotAppsMajorFirmware _majorFirmwareProperty;
        private readonly ConnectedSlotAppsMinorFirmware _minorFirmwareProperty;

        public ConnectedSlotAppsFirmware(int setupMenuNumber)
        {
            _majorFirmwareProperty = new ConnectedSlotAppsMajorFirmware(setupMenuNumber);
            _minorFirmwareProperty = new ConnectedSlotAppsMinorFirmware(setupMenuNumber);
            SimpleMonitoredProperties = new SimpleMonitoredProperty[] {_majorFirmwareProperty, _minorFirmwareProperty};
        }

        public int FirmwareVersion { get; private set; }

        public override void Update(ParameterNumber parameterNumber, PValue newValue)
        {
            // Routes the value to whichever part matches before both parts are read below.
            base.Update(parameterNumber, newValue);

            try
            {
                if (_majorFirmwareProperty != null && _minorFirmwareProperty != null)
                {
                    // The major value is scaled by 100 and truncated, then both parts are shifted
                    // into fixed positions. For example, major 1.23 and minor 4 give 123 and 4,
                    // then 1230000 + 400 = 1230400.
                    int majorVersion = (int) (_majorFirmwareProperty.MonitoredValue.AsDecimal*100);
                    int minorVersion = _minorFirmwareProperty.MonitoredValue.AsInt;

                    int bigIncrement = majorVersion*10000;
                    int smallIncrement = minorVersion*100;
                    FirmwareVersion = bigIncrement + smallIncrement;
                    Logger.Debug("Updated application module firmware to {0}", FirmwareVersion);
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading or combining the values is only logged, and
                // FirmwareVersion keeps its previous value.
                Logger.Warn("Failed to update applications module firmware version: " + ex.Message + ".");
            }
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
