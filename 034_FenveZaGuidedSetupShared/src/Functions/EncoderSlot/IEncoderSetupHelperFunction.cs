namespace FenveZa.GuidedSetup.Shared.Functions.EncoderSlot
{
    public interface IEncoderSetupHelperFunction
    {
        /// <summary>
        /// Determines whether an encoder type value is valid for a GS encoder setup screen.
        /// </summary>
        /// <param name="encoderTypeValue">The encoder type identifier.</param>
        /// <returns>true, if it is a required encoder type, false otherwise.</returns>
        bool IsRequiredEncoderType(long encoderTypeValue);
    }
}
