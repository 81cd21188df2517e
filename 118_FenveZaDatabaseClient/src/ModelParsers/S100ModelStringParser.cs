namespace FenveZa.DatabaseClient.ModelParsers
{
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Devices;

    /// <summary>
    /// Reads the model of an S100 device from a model string "S100-" followed by the model number.
    /// </summary>
    internal class S100ModelStringParser : IModelStringParser
    {
        public bool IsApplicable(string input)
        {
            return (input ?? "").Trim().StartsWith("S100-");
        }

        public IModel GetModel(string input, int numberOfPowerModules, IEnumerable<IModel> models)
        {
            if (!IsApplicable(input))
            {
                return null;
            }

            var trimmed = input.Trim();
            // "S100-" needs at least six more characters to hold a model number.
            if (trimmed.Length < 11)
            {
                return null;
            }

            // The whole text after the dash must be the model's number.
            long number;
            if (!long.TryParse(trimmed.Substring(trimmed.IndexOf('-') + 1), out number))
            {
                return null;
            }
            return models.FirstOrDefault(m => m.Value == number);
        }
    }
}
