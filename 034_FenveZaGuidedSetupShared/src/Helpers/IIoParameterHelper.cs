/*
 * Contract for listing the digital and analog I/O parameters of a connected device, and for
 * applying a change from old to new I/O data onto a target parameter. Both list methods resolve
 * parameter names through a lookup function that the caller supplies.
 */
using System;
using System.Collections.Generic;

using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public interface IIoParameterHelper
    {
        /// <summary>
        /// A concrete IoParameter instance rather than the IIoParameter interface.
        /// </summary>
        IoParameter NotUsedParameter { get; }

        IEnumerable<IIoParameter> ListDigitalIoParameters(ICachedParameterRepository parameterRepository, IConnectDevice connectDevice, Func<string, IParameter> findParameterName);

        IEnumerable<IIoParameter> ListAnalogIoParameters(ICachedParameterRepository parameterRepository, IConnectDevice connectDevice, Func<string, IParameter> findParameterName);

        void SetIoParameter(IIoParameter oldData, IIoParameter newData, IParameter targetParameter);
    }
}
