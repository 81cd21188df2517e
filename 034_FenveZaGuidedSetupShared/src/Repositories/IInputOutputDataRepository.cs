/*
 * Data source for I/O parameter definitions, split along three axes: analog or digital, input or
 * output, and drive or module. Each of the eight combinations has its own method, so a new I/O
 * kind needs a new method here and in every implementation.
 */
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.DataModel;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public interface IInputOutputDataRepository
    {
        IEnumerable<IAnalogIoParameterData> GetAnalogInputParametersDrive();

        IEnumerable<IAnalogIoParameterData> GetAnalogInputParametersModule();

        IEnumerable<IDigitalIoParameterData> GetDigitalInputParametersDrive();

        IEnumerable<IDigitalIoParameterData> GetDigitalInputParametersModule();

        IEnumerable<IDigitalIoParameterData> GetDigitalOutputParametersDrive();

        IEnumerable<IDigitalIoParameterData> GetDigitalOutputParametersModule();

        IEnumerable<IAnalogIoParameterData> GetAnalogOutputParametersDrive();

        IEnumerable<IAnalogIoParameterData> GetAnalogOutputParametersModule();
    }
}
