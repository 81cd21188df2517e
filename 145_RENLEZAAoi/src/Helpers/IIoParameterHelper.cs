/*
 * Lists digital and analogue I/O parameters for a device, each call reading a cached repository
 * and finding parameters by name. It also exposes a not-used entry and sets a target parameter
 * from old and new IoParameter data.
 */
using System;
using System.Collections.Generic;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Repositories;

using ParameterFinderFunction = System.Func<string, FenveZa.Parameters.IParameter>;

namespace RENLEZA.Aoi.Helpers
{
    public interface IIoParameterHelper
    {
        IoParameter NotUsedParameter { get; }

        /// <summary>
        /// findParameterName maps a parameter name to an IParameter, as the alias above defines.
        /// </summary>
        IEnumerable<IoParameter> ListDigitalIoParameters(ICachedParameterRepository parameterRepository, IConnectDevice connectDevice, ParameterFinderFunction findParameterName);

        IEnumerable<IoParameter> ListAnalogIoParameters(ICachedParameterRepository parameterRepository, IConnectDevice connectDevice, ParameterFinderFunction findParameterName);

        void SetIoParameter(IoParameter oldData, IoParameter newData, IParameter targetParameter);
    }
}
