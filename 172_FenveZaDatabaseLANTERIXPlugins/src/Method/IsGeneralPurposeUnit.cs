/*
 * Reports whether a unit index is one of seven general or closed-loop unit slots, the same indices
 * UnitConversion resolves to concrete units.
 */
namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;

    [DatabaseClient.DeviceMethodMetadataAttributes("IsGeneralPurposeUnit")]
    internal class IsGeneralPurposeUnit : DatabaseClient.IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;
            // The pattern needs a boxed long, so an index boxed as int returns false even if its
            // number matches.
            if (arg1 is long)
            {
                long unitIndex = (long)arg1;
                // True for the general acceleration, jerk, position and speed units and for the
                // closed-loop acceleration, jerk and speed units; the set has no closed-loop
                // position unit.
                result = ((((unitIndex == GT8LanterixUnits.GeneralAccelerationUnit) || (unitIndex == GT8LanterixUnits.GeneralJerkUnit)) || (unitIndex == GT8LanterixUnits.GeneralPositionUnit)) || (((unitIndex == GT8LanterixUnits.GeneralSpeedUnit) || (unitIndex == GT8LanterixUnits.ClosedLoopAccelerationUnit)) || (unitIndex == GT8LanterixUnits.ClosedLoopJerkUnit))) || (unitIndex == GT8LanterixUnits.ClosedLoopSpeedUnit);
            }
            return result;
        }
    }
}
