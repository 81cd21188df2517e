/*
 * Turns a model string into an IModel by handing it to the first parser that accepts it, passing
 * along the power-module count and candidate models.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;
using FenveZa.DatabaseClient.ModelParsers;

namespace FenveZa.DatabaseClient
{
    public static class Functions
    {
        public static IModel ParseModelString(string input, int numberOfPowerModules, IEnumerable<IModel> models)
        {
            // Null, empty or whitespace-only input returns null before any parser runs.
            if (string.IsNullOrWhiteSpace(input))
            {
                return null;
            }

            // Order matters: the S100 parser is tried before the default one.
            var parsers = new List<IModelStringParser> { new S100ModelStringParser(), new DefaultModelStringParser() };
            // First throws if neither parser accepts the input.
            return parsers.First(p => p.IsApplicable(input)).GetModel(input, numberOfPowerModules, models);
        }
    }
}
