using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.GT8PumpPlugins.Method
{
    /// <summary>
    /// Tells whether a unit index is one of the generic units that UnitConversion maps to a
    /// concrete unit.
    /// </summary>
    [DeviceMethodMetadataAttributes("IsGeneralPurposeUnit")]
    internal class IsGeneralPurposeUnit : IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members
        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The parent <see cref="IDevice"/> <see cref="IDevice"/> that implements the method.</param>
        /// <param name="arg1">The UnitSymbol from unit.xml</param>
        /// <param name="arg2">The unused default scope</param>
        /// <returns>If the unit is general purpose (defined in GT8Pump.xml) then true else false</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Determine if the unit is one of the general purpose units
            bool general = false;
            // The symbol must be boxed as a long. Any other type gives false.
            if (arg1 is long)
            {
                long symbol = (long)arg1;
                general = (symbol == GT8PumpUnits.GeneralAccelerationUnit
                        || symbol == GT8PumpUnits.GeneralJerkUnit
                        || symbol == GT8PumpUnits.GeneralPositionUnit
                        || symbol == GT8PumpUnits.GeneralSpeedUnit
                        || symbol == GT8PumpUnits.ClosedLoopAccelerationUnit
                        || symbol == GT8PumpUnits.ClosedLoopJerkUnit
                        || symbol == GT8PumpUnits.ClosedLoopSpeedUnit
                        || symbol == GT8PumpUnits.GeneralPidUnit);
            }
            return general;
        }
        #endregion
    }
}
