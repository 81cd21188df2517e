namespace FenveZa.DatabaseClient.ModelParsers
{
    using System.Collections.Generic;
    using FenveZa.Devices;

    /// <summary>
    /// Gets the model name of a device from various types of
    /// input strings. This is only applicable to certain types
    /// of model strings.
    /// </summary>
    public interface IModelStringParser
    {
        /// <summary>
        /// Checks whether the input string type is recognized by
        /// this parser or not.
        /// </summary>
        /// <param name="input">The model string</param>
        /// <returns>True if the input is understood by the parser,
        /// false otherwise</returns>
        bool IsApplicable(string input);

        /// <summary>
        /// Gets a model based on the input string
        /// </summary>
        /// <param name="input">The model string</param>
        /// <param name="numberOfPowerModules">The number of power modules associated with this device</param>
        /// <param name="models">The possible Models for the device family specified</param>
        /// <returns>An updated model object</returns>
        IModel GetModel(string input, int numberOfPowerModules, IEnumerable<IModel> models);
    }
}
