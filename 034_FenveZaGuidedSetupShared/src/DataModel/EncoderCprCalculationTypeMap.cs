/*
 * Maps an encoder type, inherited from the base, to its CprCalculationType and to whether it is
 * rotary.
 */
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    public sealed class EncoderCprCalculationTypeMap : EncoderDataModelBase
    {
        public CprCalculationType CprCalculationType { get; set; }

        public bool IsRotary { get; set; }
    }
}
