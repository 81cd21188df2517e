/*
 * Builds digital and analog I/O parameter lists and rewires which parameter an I/O pointer
 * targets. The list methods pass deferred queries for drive and module definitions to
 * ListIoParametersImp. LocateCreateIoParameters turns definitions matching the device classifier
 * into IoParameter objects carrying a direction and the caption of the parameter they currently
 * point at. SetIoParameter clears the old pointer when it aimed at the target, then points the new
 * one at it and writes its mode and control values through the parameter helper.
 */
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Repositories;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Devices;
using System;

namespace RENLEZA.Aoi.Helpers
{
    public partial class IoParameterHelper : IIoParameterHelper
    {
        private readonly IDataRepository _dataRepository;
        private readonly IParameterHelper _parameterHelper;

        public IoParameterHelper(IParameterHelper parameterHelper, IDataRepository dataRepository)
        {
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }

        /// <summary>
        /// The definition queries are passed as lambdas, so the repository is read only when they
        /// are invoked. Union merges inputs and outputs per side and drops duplicates by default
        /// equality.
        /// </summary>
        public IEnumerable<IoParameter> ListDigitalIoParameters(ICachedParameterRepository parameterRepository,
                                                                IConnectDevice connectDevice,
                                                                Func<string, IParameter> findParameterName)
        {
            return ListIoParametersImp(parameterRepository, connectDevice,
                                        findParameterName,
                                        () => _dataRepository.GetDigitalInputParametersDrive()
                                                .Union(_dataRepository.GetDigitalOutputParametersDrive()),
                                        () => _dataRepository.GetDigitalInputParametersModule()
                                                .Union(_dataRepository.GetDigitalOutputParametersModule()));
        }

        /// <summary>
        /// Only analog input definitions are listed, for both the drive and module sides.
        /// </summary>
        public IEnumerable<IoParameter> ListAnalogIoParameters(ICachedParameterRepository parameterRepository,
                                                                IConnectDevice connectDevice,
                                                                Func<string, IParameter> findParameterName)
        {
            return ListIoParametersImp(parameterRepository, connectDevice,
                                        findParameterName,
                                        () => _dataRepository.GetAnalogInputParametersDrive(),
                                        () => _dataRepository.GetAnalogInputParametersModule());
        }

        /// <summary>
        /// Does nothing if any argument is null or old and new are equal.
        /// </summary>
        public void SetIoParameter(IoParameter oldData, IoParameter newData, IParameter targetParameter)
        {
            if (oldData == null || newData == null || targetParameter == null || Equals(oldData, newData))
            {
                return;
            }

            // Remove old pointer
            if (oldData.Parameter != null)
            {
                // The old pointer's stored value is compared with the target's menu identifier. It
                // is zeroed and its caption emptied only when it points at this target, so a
                // pointer aimed elsewhere keeps its value.
                var oldTargetParameterId = oldData.Parameter.Value.FixedPointValue;
                var menuId = _parameterHelper.GetSlotMenuParameterIdentifier(targetParameter);
                if (oldTargetParameterId == menuId)
                {
                    oldData.Parameter.SetValue(0);
                    oldData.NamePointedAtParameterCaption = "";
                }
            }

            // Choosing the not-used entry only clears the old pointer and sets nothing new.
            if (!Equals(newData, NotUsedParameter))
            {
                // The pointer relationship is set first, then the mode value, then the control
                // value. Each is found through the new entry's own finder, and the names and
                // values become null when the entry has no input data.
                _parameterHelper.SetParametersPointingRelationship(newData.Parameter, targetParameter);
                _parameterHelper.SetParameterValue(newData.FindParameterByNameFunc,
                                                    newData.InputParameterData?.ModeParameterName,
                                                    newData.InputParameterData?.ModeValue);
                _parameterHelper.SetParameterValue(newData.FindParameterByNameFunc,
                                                    newData.InputParameterData?.ControlParameterName,
                                                    newData.InputParameterData?.ControlValue);
                newData.NamePointedAtParameterCaption = targetParameter.Caption;
            }
        }

        /// <summary>
        /// A placeholder with no finders, data or parameter, direction None and Slot.None. A new
        /// instance is created on every read.
        /// </summary>
        public IoParameter NotUsedParameter => 
            new IoParameter(null, null, null, null, IoDirection.None, Slot.None);

        /// <summary>
        /// Lazy iterator, so nothing runs until it is enumerated. The definitions matching the
        /// device's product id are copied to a list first. Definitions whose pointer parameter
        /// cannot be found are skipped.
        /// </summary>
        private IEnumerable<IoParameter> LocateCreateIoParameters(Func<string, IParameter> findParameterName,
                                                                    Func<int, int, IParameter> findPointedAtParameterName,
                                                                    List<IoParameterData> ioParameters,
                                                                    IClassifier deviceClassifier, Slot location)
        {
            foreach (var inputParameterData in ioParameters.Where(x =>
                                                                    deviceClassifier.IsOneOf(x.ProductId)).ToList())
            {
                var searchParameter = findParameterName(inputParameterData.PointerParameterName);
                if (searchParameter == null)
                {
                    continue;
                }

                var pointedAtParameter = GetPointedAtParameter(findPointedAtParameterName, searchParameter);

                var ioParameter = new IoParameter(findParameterName,
                                                findPointedAtParameterName,
                                                inputParameterData, searchParameter,
                                                ParseParameterDirection(inputParameterData),
                                                location);
                // Stays null when the pointer's value does not decode or the pointed-at parameter
                // is not found.
                ioParameter.NamePointedAtParameterCaption = pointedAtParameter?.Caption;

                yield return ioParameter;
            }
        }

        /// <summary>
        /// Direction comes from case-sensitive substrings of CommonName, checked in order. "I/O" is
        /// tested first and resolved by ModeValue: 0 gives IoInput, 1 gives IoOutput, and anything
        /// else gives None. For example, "Digital Input 1" gives Input.
        /// </summary>
        private IoDirection ParseParameterDirection(IoParameterData param)
        {
            if (param.CommonName.Contains("I/O"))
            {
                switch (param.ModeValue)
                {
                    case 0:
                    {
                        return IoDirection.IoInput;
                    }

                    case 1:
                    {
                        return IoDirection.IoOutput;
                    }
                }

                return IoDirection.None;
            }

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

        /// <summary>
        /// Decodes the pointer's value into a slot number and menu id, then asks the finder for
        /// that parameter. Returns null if either argument is null or the value does not decode.
        /// </summary>
        private IParameter GetPointedAtParameter(Func<int, int, IParameter> findParameterFunc,
                                                    IParameter pointerParameter)
        {
            if (findParameterFunc == null || pointerParameter == null) return null;

            if (_parameterHelper.TryGetMenuParameterIdentifierFromValue(pointerParameter.Value,
                                                                         out var slotNumber, out var menuId))
            {
                return findParameterFunc(slotNumber, menuId);
            }

            return null;
        }
    }
}
