/*
 * Abstract base that gives encoder map records their shared EncoderType property.
 */
using RENLEZA.Aoi.Fields.Encoder;

namespace RENLEZA.Aoi.DataModel
{
    public abstract class EncoderDataModelBase
    {
        public EncoderType EncoderType { get; set; }
    }
}
