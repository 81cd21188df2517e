namespace RENLEZA.Aoi.Fields.PlcCm
{
    // ReSharper disable once InconsistentNaming
    internal enum EgbSetupViewLockingSpeedBandField
    {
        AmcEgbLockingSpeedBand
    }
}
