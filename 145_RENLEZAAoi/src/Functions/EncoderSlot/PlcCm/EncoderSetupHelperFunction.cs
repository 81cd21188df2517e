namespace RENLEZA.Aoi.Functions.EncoderSlot.PlcCm
{
    /// <summary>
    /// The PlcCm setup asks for the encoder setup for the same encoder types as the default.
    /// </summary>
    public class EncoderSetupHelperFunction : Default.EncoderSetupHelperFunction
    {
    }
}
