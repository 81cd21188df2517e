/*
 * Field keys for the encoder device type, in P1 and unprefixed forms.
 */
using System.Text;

namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderViewEncoderTypeField
    {
        P1DeviceType,
        DeviceType,
    }

}
