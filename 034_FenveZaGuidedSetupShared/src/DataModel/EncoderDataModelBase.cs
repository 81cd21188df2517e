/*
 * Shared base that gives the encoder map models their encoder type.
 */
using FenveZa.GuidedSetup.Shared.Fields.Encoder;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    public abstract class EncoderDataModelBase
    {
        public EncoderType EncoderType { get; set; }
    }
}
