/*
 * Names the braking resistor resistance, power and thermal time constant fields.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum MechanicalBrakeControlSetupViewDynamicField
    {
        BrakingResistorResistance,
        BrakingResistorPower,
        BrakingResistorThermalTc
    }
}
