/*
 * Holds the single low-speed power-saving field, DynamicVtofSelect.
 */
namespace RENLEZA.Aoi.Fields.MotorSetupTab
{
    public enum LowSpeedPowerSavingField
    {
        DynamicVtofSelect,
    }
}
