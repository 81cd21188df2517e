/*
 * Tests whether an encoder type value, passed as a long, is the required type, with the same shape
 * as IEncoderSetupHelper.IsRequiredEncoderType.
 */
namespace RENLEZA.Aoi.Functions.EncoderSlot
{
    public interface IEncoderSetupHelperFunction
    {
        bool IsRequiredEncoderType(long encoderTypeValue);
    }
}
