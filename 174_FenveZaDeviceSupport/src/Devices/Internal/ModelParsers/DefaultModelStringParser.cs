/*
 * Picks, from a list of models, the one whose number best matches a numeric code embedded in a
 * model string. It accepts every input, so it can act as a catch-all parser.
 */
using FenveZa.Devices;
using System;
using System.Collections.Generic;

namespace FenveZa.DeviceSupport.Devices.Internal.ModelParsers
{
    internal class DefaultModelStringParser : IModelStringParser
    {
        public bool IsApplicable(string input)
        {
            return true;
        }

        public IModel GetModel(string input, int numberOfPowerModules, IEnumerable<IModel> models)
        {
            if (!IsApplicable(input))
            {
                return null;
            }

            var modelString = input?.Trim() ?? "";
            // At least 13 characters are needed because the code is read from positions 5 to 12 of
            // the trimmed string; null input becomes empty and returns null here.
            if (modelString.Length < 13)
            {
                return null;
            }
            // Returns null if those 8 characters are not an integer.
            if (!int.TryParse(modelString.Substring(5, 8), out int modelNumber))
            {
                return null;
            }
            // The eight digits split into fields: for 12345678, drivetype is 12, numMod is 3 and
            // current is 45678.
            var drivetype = modelNumber / 1000000 % 100;
            var numMod = modelNumber / 100000 % 10;
            var current = modelNumber % 100000;
            var numberCurrent = numberOfPowerModules;
            var currentEach = current;
            // With several power modules the total current is shared, so 45678 over 2 modules
            // gives 22839 per module; zero or one module leaves the current whole.
            if (numberCurrent > 1)
            {
                currentEach = current / numberCurrent;
            }

            IModel theModel = null;
            int bestCurrentDiff = int.MaxValue;
            // Only models with the same drivetype and numMod are candidates. An exact current
            // match stops the search; otherwise the smallest absolute difference wins, and on a
            // tie the earlier model is kept. If no model is a candidate, the result is null.
            foreach (var model in models)
            {
                if ((model.Value / 1000000) % 100 == drivetype
                    && (model.Value / 100000) % 10 == numMod)
                {
                    var modelCur = model.Value % 100000;
                    if (modelCur == currentEach)
                    {
                        theModel = model;
                        break;
                    }
                    if (modelCur > currentEach)
                    {
                        int diff = (int)(modelCur - currentEach);
                        if (diff < bestCurrentDiff)
                        {
                            theModel = model;
                            bestCurrentDiff = diff;
                        }
                    }
                    else if (modelCur < currentEach)
                    {
                        int diff = (int)(currentEach - modelCur);
                        if (diff < bestCurrentDiff)
                        {
                            theModel = model;
                            bestCurrentDiff = diff;
                        }
                    }
                }
            }
            return theModel;
        }
    }
}
