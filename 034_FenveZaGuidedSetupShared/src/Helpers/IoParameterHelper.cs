/*
 * Lists the drive's and modules' digital and analog I/O parameters, and rewires which target
 * parameter an I/O pointer points at. The list methods pass the drive and module data sets as lazy
 * factories that join inputs with outputs. SetIoParameter first clears the old pointer if it aims
 * at the target, then sets the new pointer's link, mode and control values, and finally records
 * the target's caption. Parameter direction is read from the common name text, and the pointed-at
 * parameter is resolved by decoding the pointer's value into a menu and parameter number.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public partial class IoParameterHelper : IIoParameterHelper
    {
        private readonly IInputOutputDataRepository _dataRepository;

        private readonly IParameterHelper _parameterHelper;

        public IoParameterHelper(IParameterHelper parameterHelper, IInputOutputDataRepository dataRepository)
        {
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }

        public IEnumerable<IIoParameter> ListDigitalIoParameters(
            ICachedParameterRepository parameterRepository,
            IConnectDevice connectDevice,
            Func<string, IParameter?> findParameterName)
        {
            return ListIoParametersImp(
                parameterRepository,
                connectDevice,
                findParameterName,
                () => _dataRepository.GetDigitalInputParametersDrive().Union(
                    _dataRepository.GetDigitalOutputParametersDrive()),
                () => _dataRepository.GetDigitalInputParametersModule().Union(
                    _dataRepository.GetDigitalOutputParametersModule()));
        }

        public IEnumerable<IIoParameter> ListAnalogIoParameters(
            ICachedParameterRepository parameterRepository,
            IConnectDevice connectDevice,
            Func<string, IParameter?> findParameterName)
        {
            return ListIoParametersImp(
                parameterRepository,
                connectDevice,
                findParameterName,
                () => _dataRepository.GetAnalogInputParametersDrive().Union(
                    _dataRepository.GetAnalogOutputParametersDrive()),
                () => _dataRepository.GetAnalogInputParametersModule().Union(
                    _dataRepository.GetAnalogOutputParametersModule()));
        }

        public void SetIoParameter(IIoParameter? oldData, IIoParameter? newData, IParameter targetParameter)
        {
            // Missing arguments or an unchanged selection leave all parameters untouched.
            if (oldData is null || newData is null || targetParameter is null || Equals(oldData, newData))
            {
                return;
            }

            // The old pointer is cleared only when it still holds this target's slot-menu
            // identifier, so a pointer already moved elsewhere is left alone.
            if (oldData.Parameter?.Value.FixedPointValue is { } value &&
                value == _parameterHelper.GetSlotMenuParameterIdentifier(targetParameter))
            {
                oldData.Parameter.SetValue((PValue)0m);
                oldData.NamePointedAtParameterCaption = string.Empty;
            }

            // The clearing above runs first, so choosing "not used" still detaches the old
            // pointer. Comparison goes through Equals because NotUsedParameter builds a new
            // instance on every read.
            if (Equals(newData, NotUsedParameter))
            {
                return;
            }

            _parameterHelper.SetParametersPointingRelationship(newData.Parameter, targetParameter);
            // Mode and control values are written only after the pointer relationship has been
            // set.
            _parameterHelper.SetParameterValue(
                newData.FindParameterByNameFunc,
                newData.InputParameterData?.ModeParameterName,
                newData.InputParameterData?.ModeValue is { } modeValue ? modeValue : null);
            _parameterHelper.SetParameterValue(
                newData.FindParameterByNameFunc,
                newData.InputParameterData?.ControlParameterName,
                newData.InputParameterData?.ControlValue is { } controlValue ? controlValue : null);
            newData.NamePointedAtParameterCaption = targetParameter.Caption;
        }

        /// <summary>
        /// Every field is null, with no direction and no slot.
        /// </summary>
        public IoParameter NotUsedParameter => new(null, null, null, null, IoDirection.None, Slot.None);

        private IEnumerable<IoParameter> LocateCreateIoParameters(
            Func<string, IParameter?> findParameterName,
            Func<int, int, IParameter?> findPointedAtParameterName,
            List<IIoParameterData> ioParameters,
            IClassifier deviceClassifier,
            Slot location)
        {
            // Only entries whose product id matches the device classifier are kept.
            var result = ioParameters
                .Where(x => deviceClassifier.IsOneOf(x.ProductId))
                .ToList();

            foreach (var parameter in result)
            {
                var pointerParameter = findParameterName(parameter.PointerParameterName);
                // Entries whose pointer parameter cannot be found by name are skipped rather than
                // returned.
                if (pointerParameter is not null)
                {
                    var pointedAtParameter = GetPointedAtParameter(findPointedAtParameterName, pointerParameter);
                    var res = new IoParameter(
                        findParameterName,
                        findPointedAtParameterName,
                        parameter,
                        pointerParameter,
                        ParseParameterDirection(parameter),
                        location)
                    {
                        NamePointedAtParameterCaption = pointedAtParameter?.Caption,
                    };

                    // The method is an iterator, so lookups run only when the result is
                    // enumerated, and again on each enumeration.
                    yield return res;
                }
            }
        }

        private IoDirection ParseParameterDirection(IIoParameterData param)
        {
            // "I/O" is checked first, so the mode value decides these names even if they also
            // contain "Input" or "Output". Mode 0 means input, 1 means output, and any other value
            // means None.
            if (param.CommonName.Contains("I/O"))
            {
                switch (param.ModeValue)
                {
                    case 0:
                        return IoDirection.IoInput;
                    case 1:
                        return IoDirection.IoOutput;
                }

                return IoDirection.None;
            }

            // Contains is case-sensitive, and a name holding both words counts as Input because
            // that check comes first.
            if (param.CommonName.Contains("Input"))
            {
                return IoDirection.Input;
            }

            if (param.CommonName.Contains("Output"))
            {
                return IoDirection.Output;
            }

            return IoDirection.None;
        }

        private IParameter? GetPointedAtParameter(Func<int, int, IParameter?>? findParameterFunc, IParameter? pointerParameter)
        {
            if (findParameterFunc is null || pointerParameter is null)
            {
                return null;
            }

            // A pointer value that does not decode into a menu and parameter number gives null.
            if (!_parameterHelper.TryGetMenuParameterIdentifierFromValue(pointerParameter.Value, out var menu, out var parameter))
            {
                return null;
            }

            return findParameterFunc(menu, parameter);
        }
    }
}
