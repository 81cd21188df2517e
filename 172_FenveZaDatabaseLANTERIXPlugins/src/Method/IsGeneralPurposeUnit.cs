namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;

    /// <summary>
    /// Device method that returns true only when arg1 is a boxed long equal to one of the general
    /// or closed-loop unit indices. Any other type returns false.
    /// </summary>
    [DatabaseClient.DeviceMethodMetadataAttributes("IsGeneralPurposeUnit")]
    internal class IsGeneralPurposeUnit : DatabaseClient.IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool flag = false;
            if (arg1 is long)
            {
                long num = (long)arg1;
                flag = ((((num == GT8LanterixUnits.GeneralAccelerationUnit) || (num == GT8LanterixUnits.GeneralJerkUnit)) || (num == GT8LanterixUnits.GeneralPositionUnit)) || (((num == GT8LanterixUnits.GeneralSpeedUnit) || (num == GT8LanterixUnits.ClosedLoopAccelerationUnit)) || (num == GT8LanterixUnits.ClosedLoopJerkUnit))) || (num == GT8LanterixUnits.ClosedLoopSpeedUnit);
            }
            return flag;
        }
    }
}
