namespace FenveZa.DatabaseClient.ModelParsers
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Devices;

    /// <summary>
    /// Reads the model from a drive model string: characters 5 to 12 hold the model number, whose
    /// digits give the drive type (millions), the power module digit (hundred thousands) and the
    /// rated current x10 (the last five). Accepts any input, so it is tried last.
    /// </summary>
    internal class DefaultModelStringParser : IModelStringParser
    {
        public bool IsApplicable(string input)
        {
            return true;
        }

        public IModel GetModel(string input, int numberOfPowerModules, IEnumerable<IModel> models)
        {
            var modelString = (input ?? "").Trim();
            if (modelString.Length < 13)
            {
                return null;
            }

            // Returns null if the eight characters are not a number.
            if (!int.TryParse(modelString.Substring(5, 8), out int modelNumber))
            {
                return null;
            }
            var driveType = modelNumber / 1000000 % 100;
            var moduleDigit = modelNumber / 100000 % 10;
            var current = modelNumber % 100000;
            // A drive of several power modules reports the total current; models list one module.
            if (numberOfPowerModules > 1)
            {
                current /= numberOfPowerModules;
            }

            // The model of the same drive type and module digit with the nearest current wins; an
            // exact match ends the search, and of equal distances the first is kept.
            IModel match = null;
            long bestDifference = long.MaxValue;
            foreach (var model in models)
            {
                if (model.Value / 1000000 % 100 == driveType && model.Value / 100000 % 10 == moduleDigit)
                {
                    var difference = Math.Abs(model.Value % 100000 - current);
                    if (difference < bestDifference)
                    {
                        match = model;
                        bestDifference = difference;
                        if (difference == 0)
                        {
                            break;
                        }
                    }
                }
            }
            return match;
        }
    }
}
