namespace FenveZa.GuidedSetup.Shared.Functions.EncoderSlot
{
    /// <summary>
    /// Default rule for which speed feedback modules need the setup screens.
    /// </summary>
    public class EncoderSetupHelperFunction : IEncoderSetupHelperFunction
    {
        /// <summary>
        /// Types 14 to 16 never need the setup screens; any other type needs them when it is 20 or
        /// below.
        /// </summary>
        public bool IsRequiredEncoderType(long encoderTypeValue)
        {
            switch (encoderTypeValue)
            {
                case 14:
                case 15:
                case 16:
                    return false;
                default:
                    return encoderTypeValue <= 20;
            }
        }
    }
}
