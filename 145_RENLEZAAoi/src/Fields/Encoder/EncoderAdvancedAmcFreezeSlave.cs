/*
 * Holds the single AMC slave freeze select setting name.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    public enum EncoderAdvancedAmcFreezeSlave
    {
        AmcSlaveFreezeSelect
    }
}
