/*
 * Resolves a target parameter from an enum member and gathers candidate I/O parameters of the
 * requested type from the cached repository. It then filters those candidates by direction and
 * wraps the result in an I/O parameter model. Every model built is registered with the I/O monitor
 * before it is returned, so building has a side effect. The collection overload builds one model
 * per enum member and drops members whose target parameter is missing.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Monitors.IoMonitors;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    /// <summary>
    /// Builds I/O selectors for target parameters (a field enum member names each target): the
    /// digital or analog I/O of the drive and its modules whose direction matches, plus "not used".
    /// Each model is registered with the I/O monitor, so one I/O feeds one target at a time.
    /// </summary>
    public class IoParameterModelFactory : IIoParameterModelFactory
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IIoParameterHelper _ioParameterHelper;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IConnectDevice _connectDevice;
        private readonly IIoMonitor _ioMonitor;
        private readonly IParameterHelper _parameterHelper;

        public IoParameterModelFactory(IParameterModelFactory parameterModelFactory, IIoParameterHelper ioParameterHelper, ICachedParameterRepository cachedParameterRepository, IConnectDevice connectDevice, IIoMonitor ioMonitor, IParameterHelper parameterHelper)
        {
            _parameterModelFactory = parameterModelFactory;
            _ioParameterHelper = ioParameterHelper;
            _cachedParameterRepository = cachedParameterRepository;
            _connectDevice = connectDevice;
            _ioMonitor = ioMonitor;
            _parameterHelper = parameterHelper;
        }

        public IIoParameterModel Build<T>(T ioParameter, IoDirection ioDirection, IoType ioType = IoType.Digital) where T : Enum
        {
            // Only the first model for the member is used; if there is none, no model is built and
            // nothing is registered.
            var targetParameter = _parameterModelFactory.Build(ioParameter).FirstOrDefault();
            if (targetParameter == null)
            {
                return null;
            }

            // Analog gets analog I/O, while Digital and All both start from digital I/O. For All,
            // the analog list is appended below, so digital candidates come first, then analog.
            var ioParameters = ioType == IoType.Analog
                ? _ioParameterHelper.ListAnalogIoParameters(_cachedParameterRepository, _connectDevice, _cachedParameterRepository.Parameter)
                : _ioParameterHelper.ListDigitalIoParameters(_cachedParameterRepository, _connectDevice, _cachedParameterRepository.Parameter);
            if (ioType == IoType.All)
            {
                ioParameters = ioParameters.Concat(_ioParameterHelper.ListAnalogIoParameters(_cachedParameterRepository, _connectDevice, _cachedParameterRepository.Parameter));
            }

            var model = new IoParameterModel(
                targetParameter,
                ioParameters.Where(x => Equals(x, _ioParameterHelper.NotUsedParameter) || (x.IoDirection & ioDirection) != IoDirection.None),
                _ioParameterHelper,
                _parameterHelper);
            // Registration happens on every call, so building the same member twice registers two
            // models.
            _ioMonitor.Register(model);
            return model;
        }

        public IEnumerable<IIoParameterModel> Build<T>(IoDirection ioDirection, IoType ioType = IoType.Digital) where T : Enum
        {
            // ToList forces every build, and so every registration, to happen now rather than on
            // later enumeration.
            return EnumHelper.GetEnumReferences<T>().Select(x => Build(x, ioDirection, ioType)).Where(x => x != null).ToList();
        }
    }
}
