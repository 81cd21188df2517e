namespace RENLEZA.Aoi.Functions.EncoderSlot.Default
{
    /// <summary>
    /// A Speed Feedback Module Helper Function that implements the default AOI Virgo handling for hiding the setup UI for the Speed Feedback Modules.
    /// </summary>
    public class EncoderSetupHelperFunction : IEncoderSetupHelperFunction
    {
        /// <summary>
        /// Determines if the Speed Feedback Module is of a type that requires a Virgo UI to configure.
        /// </summary>
        /// <param name="encoderTypeValue">The value of the EncoderType parameter</param>
        /// <returns>True if the SFM is of a type that requires a Virgo UI to configure and false otherwise.</returns>
        public bool IsRequiredEncoderType(long encoderTypeValue)
        {
            // Types 14 to 16 never need the setup UI. Any other value needs it only if it is 20 or
            // below, so for example 13 gives true and 21 gives false.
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
