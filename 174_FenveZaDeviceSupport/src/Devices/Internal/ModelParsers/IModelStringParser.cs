/*
 * Declares a parser contract: test whether an input string applies, and resolve it to one of the
 * given models.
 */
using System.Collections.Generic;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Devices.Internal.ModelParsers
{
    /// <summary>
    /// Model string parser.
    /// </summary>
    internal interface IModelStringParser
    {
        bool IsApplicable(string input);

        IModel GetModel(string input, int numberOfPowerModules, IEnumerable<IModel> models);
    }
}
