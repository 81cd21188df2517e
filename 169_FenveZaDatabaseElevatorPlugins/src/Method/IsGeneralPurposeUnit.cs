/*
 * Reports whether a unit code is one of the seven general or closed-loop codes, the same seven
 * that UnitConversion resolves to a mode-specific unit.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Method
{
    [DeviceMethodMetadataAttributes("IsGeneralPurposeUnit")]
    class IsGeneralPurposeUnit : IDeviceMethodExtension
    {



        public object Method(IDevice device, object arg1, object arg2)
        {
            bool returnValue = false;

            // Only a boxed long passes; a boxed int or null returns false even if its number
            // matches a code.
            if (arg1 is long)
            {
                long unit = (long)arg1;

                
                    returnValue = unit == GT8ElevatorUnits.GeneralAccelerationUnit
                                || unit == GT8ElevatorUnits.GeneralJerkUnit
                                || unit == GT8ElevatorUnits.GeneralPositionUnit
                                || unit == GT8ElevatorUnits.GeneralSpeedUnit
                                || unit == GT8ElevatorUnits.ClosedLoopAccelerationUnit
                                || unit == GT8ElevatorUnits.ClosedLoopJerkUnit
                                || unit == GT8ElevatorUnits.ClosedLoopSpeedUnit;
            }

            return returnValue;
        }
    }
}
