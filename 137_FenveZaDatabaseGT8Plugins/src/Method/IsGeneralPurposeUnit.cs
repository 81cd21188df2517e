/*
 * Reports whether a unit index is one of the seven general or closed-loop indexes that
 * UnitConversion.Method resolves to a concrete unit from the drive mode.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.GT8Plugins.Method
{
    [DeviceMethodMetadataAttributes(MethodNames.IsGeneralPurposeUnit)]
    internal class IsGeneralPurposeUnit
        : IDeviceMethodExtension
    {
        /// <summary>
        /// Checks if the unit is general purpose.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;

            // Only a boxed long matches; a boxed int or any other type returns false.
            if (arg1 is long)
            {
                long unitIndex = (long)arg1;
                result = (unitIndex == GT8Units.GeneralAccelerationUnit || unitIndex == GT8Units.GeneralJerkUnit || unitIndex == GT8Units.GeneralPositionUnit || unitIndex == GT8Units.GeneralSpeedUnit ||
                          unitIndex == GT8Units.ClosedLoopAccelerationUnit || unitIndex == GT8Units.ClosedLoopJerkUnit || unitIndex == GT8Units.ClosedLoopSpeedUnit);
            }

            return result;
        }
    }
}
