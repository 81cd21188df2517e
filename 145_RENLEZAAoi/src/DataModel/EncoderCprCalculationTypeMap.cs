/*
 * Adds to the encoder base model the CPR calculation type used for that encoder and whether it is
 * rotary.
 */
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Fields.Encoder;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class EncoderCprCalculationTypeMap : EncoderDataModelBase
    {
        public CprCalculationType CprCalculationType { get; set; }

        public bool IsRotary { get; set; }
    }
}
