/*
 * Supplies lookup tables and combo-box item lists to the rest of the application. Almost all of it
 * is read from JSON text held in the assembly's resources or from localized resource strings. Most
 * tables are deserialized with Json.NET on first request and kept in static fields, so every
 * instance and every later call share one list. The brake-legend and Ethernet-routing tables are
 * instead deserialized anew on each call. The unit, ratio, scaling and precision lists pair enum
 * members with resource strings, using keys built from each member name, and are rebuilt whenever
 * the property is enumerated. Only the measurement-unit list uses the injected units helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.DataModel.ParameterSetting;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Units;
using FenveZa.Common.Devices;
using Newtonsoft.Json;

namespace RENLEZA.Aoi.Repositories
{
    public class DataRepository : IDataRepository
    {
        /// <summary>
        /// Used only by GetMeasurementUnits, to decide which unit types are offered.
        /// </summary>
        private readonly IUnitsHelper _unitsHelper;


        public DataRepository(IUnitsHelper unitsHelper)
        {
            _unitsHelper = unitsHelper;
        }

        /// <summary>
        /// Static, so the deserialized table is shared by all instances of the repository, as is
        /// each cached table below.
        /// </summary>
        private static List<ControlTypeMachineTypeMap> _controlTypeMachineTypeMap;
        public IEnumerable<ControlTypeMachineTypeMap> GetControlTypeMachineTypeMap()
        {
            // The ?? with assignment deserializes on the first call only, and later calls return
            // the cached list itself, not a copy. If the JSON yields null, the field stays null
            // and the next call deserializes again.
            return _controlTypeMachineTypeMap ?? (_controlTypeMachineTypeMap =
                JsonConvert.DeserializeObject<List<ControlTypeMachineTypeMap>>(Resources.ControlTypeMachineTypeMap));
        }

        private static List<AnalogIoParameterData> _analogInputParametersDrive;
        /// <summary>
        /// The drive and module variants of each I/O table come from separate resources and are
        /// cached in separate fields.
        /// </summary>
        public IEnumerable<AnalogIoParameterData> GetAnalogInputParametersDrive()
        {
            return _analogInputParametersDrive ?? (_analogInputParametersDrive =
                            JsonConvert.DeserializeObject<List<AnalogIoParameterData>>(Resources.AnalogInputParametersDrive));
        }

        private static List<AnalogIoParameterData> _analogInputParametersModule;
        public IEnumerable<AnalogIoParameterData> GetAnalogInputParametersModule()
        {
            return _analogInputParametersModule ?? (_analogInputParametersModule =
                            JsonConvert.DeserializeObject<List<AnalogIoParameterData>>(Resources.AnalogInputParametersModule));
        }

        private static List<DigitalIoParameterData> _digitalInputParametersDrive;
        public IEnumerable<DigitalIoParameterData> GetDigitalInputParametersDrive()
        {
            return _digitalInputParametersDrive ?? (_digitalInputParametersDrive =
                JsonConvert.DeserializeObject<List<DigitalIoParameterData>>(Resources.DigitalInputParametersDrive));
        }

        private static List<DigitalIoParameterData> _digitalInputParametersModule;
        public IEnumerable<DigitalIoParameterData> GetDigitalInputParametersModule()
        {
            return _digitalInputParametersModule ?? (_digitalInputParametersModule =
                JsonConvert.DeserializeObject<List<DigitalIoParameterData>>(Resources.DigitalInputParametersModule));
        }

        private static List<DigitalIoParameterData> _digitalOutputParametersDrive;
        public IEnumerable<DigitalIoParameterData> GetDigitalOutputParametersDrive()
        {
            return _digitalOutputParametersDrive ?? (_digitalOutputParametersDrive =
                            JsonConvert.DeserializeObject<List<DigitalIoParameterData>>(Resources.DigitalOutputParametersDrive));
        }

        private static List<DigitalIoParameterData> _digitalOutputParametersModule;
        public IEnumerable<DigitalIoParameterData> GetDigitalOutputParametersModule()
        {
            return _digitalOutputParametersModule ?? (_digitalOutputParametersModule =
                            JsonConvert.DeserializeObject<List<DigitalIoParameterData>>(Resources.DigitalOutputParametersModule));
        }

        private static List<EncoderCprCalculationTypeMap> _encoderCprCalculationTypeMap;
        public IEnumerable<EncoderCprCalculationTypeMap> GetEncoderCprCalculationTypeMap()
        {
            return _encoderCprCalculationTypeMap ?? (_encoderCprCalculationTypeMap =
                JsonConvert.DeserializeObject<List<EncoderCprCalculationTypeMap>>(Resources.EncoderCprCalculationTypeMap));
        }

        private static List<EncoderParametersMap> _encoderParametersMap;
        public IEnumerable<EncoderParametersMap> GetEncoderParametersMap()
        {
            return _encoderParametersMap ?? (_encoderParametersMap =
                JsonConvert.DeserializeObject<List<EncoderParametersMap>>(Resources.EncoderParametersMap));
        }

        /// <summary>
        /// Maps each member of enum T to a display name keyed by its integer value. For port 1 the
        /// helper supplies the pairs. For other ports, each member's name is matched to an
        /// EncoderParameter member, and the name of the EncoderParameter 100 further on by value is
        /// used instead.
        /// </summary>
        public IDictionary<int, string> GetEncoderSetupParameterMap<T>(bool isPort1 = true) where T : Enum
        {
            if (isPort1)
            {
                return EnumHelper.GetEnumValueNamePairs<T>();
            }
            return Enum.GetValues(typeof(T))
                                 .Cast<T>()
                                 .ToDictionary(t => Convert.ToInt32(t),
                                               t =>
                                               {
                                                   // The parse result is not checked, so a name with no
                                                   // EncoderParameter counterpart leaves enumGeneric at
                                                   // its default of 0 and the entry becomes the name
                                                   // for value 100.
                                                   Enum.TryParse(t.ToString(), out EncoderParameter enumGeneric);
                                                   // For example, a member whose name parses to an
                                                   // EncoderParameter of value 7 gets the name of value
                                                   // 107. If no member has that value, ToString yields
                                                   // the digits "107".
                                                   return ((EncoderParameter)((int)enumGeneric + 100)).ToString();
                                               });
        }

        private static List<ControlTypeCyclicParameterMap> _machineTypeCyclicParameterMap;
        public IEnumerable<ControlTypeCyclicParameterMap> GetCyclicParameterMap()
        {
            return _machineTypeCyclicParameterMap ?? (_machineTypeCyclicParameterMap =
                JsonConvert.DeserializeObject<List<ControlTypeCyclicParameterMap>>(Resources.ControlTypeCyclicParameterMap));
        }

        /// <summary>
        /// Deserialized afresh on each call. VT gets the open-loop legend, and AVC and AVC1 share
        /// the closed-loop one.
        /// </summary>
        public IEnumerable<LegendBrakeControlDataModel> GetLegendBrakeControlTable(DriveModes driveModes)
        {
            switch (driveModes)
            {
                case DriveModes.VT:
                    return JsonConvert.DeserializeObject<IList<LegendBrakeControlDataModel>>(Resources.BrakeControlLegendOpenLoop);
                case DriveModes.AVC1:
                case DriveModes.AVC:
                    return JsonConvert.DeserializeObject<IList<LegendBrakeControlDataModel>>(Resources.BrakeControlLegendClosedLoop);
            }
            // Any other drive mode gets null rather than an empty list, so callers must check the
            // result.
            return null;
        }

        /// <summary>
        /// The argument is JSON text that is deserialized directly, and the result is not cached.
        /// </summary>
        public IEnumerable<IParameterSettingControlTypeFixedSourceMap> GetEthernetRoutingParameterMap(string resourceFile)
        {
            // List<T> is invariant, so the list of concrete maps is copied into a new list typed
            // by the interface.
            return new List<IParameterSettingControlTypeFixedSourceMap>(JsonConvert.DeserializeObject<List<ParameterSettingControlTypeFixedSourceMap>>(resourceFile));
        }

        private static List<IParameterSettingControlTypeFullMap> _controlTypeParameterSettingFullMap;
        public IEnumerable<IParameterSettingControlTypeFullMap> PlcCommunicationDeviceParameterSettingMap()
        {
            // Makes the same interface-typed copy as above, but only once, and then caches it.
            return _controlTypeParameterSettingFullMap ?? (_controlTypeParameterSettingFullMap =
                        new List<IParameterSettingControlTypeFullMap>(JsonConvert
                        .DeserializeObject<List<ParameterSettingControlTypeFullMap>>(Resources
                        .PlcCommunicationDeviceParameterSettingMap)));
        }

        private static List<IParameterSettingControlTypeValueMap> _controlTypeParameterSettingValueMap;
        public IEnumerable<IParameterSettingControlTypeValueMap> GetControlTypeParameterValueMap()
        {
            return _controlTypeParameterSettingValueMap ?? (_controlTypeParameterSettingValueMap =
                         new List<IParameterSettingControlTypeValueMap>(JsonConvert
                         .DeserializeObject<List<ParameterSettingControlTypeValueMap>>(Resources
                         .ControlTypeParameterValueMap)));
        }

        private static List<MachineTypeUnitTypeMap> _machineTypeUnitTypeMap;
        public IEnumerable<MachineTypeUnitTypeMap> GetMachineTypeUnitTypeMap()
        {
            return _machineTypeUnitTypeMap ?? (_machineTypeUnitTypeMap =
                        JsonConvert.DeserializeObject<List<MachineTypeUnitTypeMap>>(Resources.MachineTypeUnitTypeMap));
        }

        private static List<DriveModeControlTypeMap> _modeTypeMachineTypeMap;
        public IEnumerable<DriveModeControlTypeMap> GetDriveModeControlTypeMap()
        {
            return _modeTypeMachineTypeMap ?? (_modeTypeMachineTypeMap =
                           JsonConvert.DeserializeObject<List<DriveModeControlTypeMap>>(Resources.DriveModeControlTypeMap));
        }

        private static List<DriveModeMotorTypeMap> _modeTypeMotorTypeMap;
        public IEnumerable<DriveModeMotorTypeMap> GetDriveModeMotorTypeMap()
        {
            return _modeTypeMotorTypeMap ?? (_modeTypeMotorTypeMap =
                           JsonConvert.DeserializeObject<List<DriveModeMotorTypeMap>>(Resources.DriveModeMotorTypeMap));
        }

        /// <summary>
        /// ResourceManager looks up the key for the current UI culture and returns null for an
        /// unknown key, so any display name below is null when its key is missing.
        /// </summary>
        public string GetResourceString(string key)
        {
            return Resources.ResourceManager.GetString(key);
        }

        /// <summary>
        /// Builds only the key, not the text: a UnitType member X gives "UnitX".
        /// </summary>
        public string GetResourcesUnitTypePattern(UnitType unitType)
        {
            return $"Unit{unitType}";
        }

        private static List<DrivePort> _drivePortsMap;
        public IEnumerable<DrivePort> GetDrivePortsMap()
        {
            return _drivePortsMap ?? (_drivePortsMap = new List<DrivePort>(
                        JsonConvert.DeserializeObject<List<DrivePort>>(Resources.DrivePortsMap)));
        }

        private static List<IRtmoeParameterValuePointerMap> _rtmoeParameterValuePointerMap;
        public IEnumerable<IRtmoeParameterValuePointerMap> GetRtmoeParameterValuePointerMap()
        {
            return _rtmoeParameterValuePointerMap ?? (_rtmoeParameterValuePointerMap =
                            new List<IRtmoeParameterValuePointerMap>(
                            JsonConvert.DeserializeObject<List<RtmoeParameterValuePointerMap>>(
                                Resources.RtmoeParameterValuePointerMap)));
        }

        public IEnumerable<EnumComboItemDataModel<UnitType>> GetMeasurementUnits(bool isAngle, bool isLength)
        {
            // Unit types from the helper are sorted by enum value, and each is labelled with the
            // resource string at Unit followed by its member name.
            return _unitsHelper.GetUnitTypes(isAngle, isLength).OrderBy(x => x).Select(unit => unit.CreateEnumComboItemDataModel(GetResourceString(GetResourcesUnitTypePattern(unit))));
        }

        /// <summary>
        /// Expression-bodied, so the enum is walked and the resources looked up again on every
        /// read. Labels use the key GearboxRatioSetupViewRatioType followed by the member name.
        /// </summary>
        public IEnumerable<EnumComboItemDataModel<RatioType>> RatioTypes => EnumHelper.GetEnumReferences<RatioType>()
                                                                                      .Select(
                                                                                          x => x.CreateEnumComboItemDataModel(
                                                                                              GetResourceString(
                                                                                                  $"GearboxRatioSetupViewRatioType{x}")));

        /// <summary>
        /// The key is the member's integer value widened to long. UserUnits and UserUnitSymbols
        /// share keys and differ only in their resource prefix.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> UserUnits => EnumHelper.GetEnumReferences<UserUnitType>()
                                                                                      .Select(
                                                                                          x => new NullableKeyValuePair<long, string>(
                                                                                              (int)x,
                                                                                              GetResourceString($"UserUnit{x}")));

        public IEnumerable<NullableKeyValuePair<long, string>> UserUnitSymbols => EnumHelper.GetEnumReferences<UserUnitType>()
                                                              .Select(
                                                                      x => new NullableKeyValuePair<long, string>(
                                                                          (int)x,
                                                                          GetResourceString(
                                                                                      $"UserUnitSymbol{x}")));

        public IEnumerable<EnumComboItemDataModel<VolumeScalingUnitType>> VolumeScalingUnits => EnumHelper.GetEnumReferences<VolumeScalingUnitType>()
                                                                                                          .Select(
                                                                                                              x => x.CreateEnumComboItemDataModel(
                                                                                                                  GetResourceString(
                                                                                                                      $"VolumeScalingUnit{x}")));

        public IEnumerable<EnumComboItemDataModel<FlowScalingUnitType>> FlowScalingUnits => EnumHelper.GetEnumReferences<FlowScalingUnitType>()
                                                                                                      .Select(
                                                                                                          x => x.CreateEnumComboItemDataModel(
                                                                                                              GetResourceString(
                                                                                                                  $"FlowScalingUnit{x}")));

        /// <summary>
        /// Built from VolumeScalingUnits, so it lists the same members in the same order, keyed by
        /// integer value and using the symbol string as text. FlowScalingUnitSymbols mirrors this
        /// for flow units.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> VolumeScalingUnitSymbols => VolumeScalingUnits.Select(x => new NullableKeyValuePair<long, string>(
            (int)x.Item,
            GetResourceString($"VolumeScalingUnitSymbol{x.Item}")));

        public IEnumerable<NullableKeyValuePair<long, string>> FlowScalingUnitSymbols => FlowScalingUnits.Select(x => new NullableKeyValuePair<long, string>(
            (int)x.Item,
            GetResourceString($"FlowScalingUnitSymbol{x.Item}")));

        /// <summary>
        /// Each precision member is labelled with a sample number from GetUnitPrecisionsText
        /// instead of a resource string.
        /// </summary>
        public IEnumerable<EnumComboItemDataModel<UnitPrecision>> UnitPrecisions => EnumHelper.GetEnumReferences<UnitPrecision>()
                                                                                              .Select(
                                                                                                  x => x.CreateEnumComboItemDataModel(
                                                                                                      GetUnitPrecisionsText(
                                                                                                          x)));

        /// <summary>
        /// Returns the smallest step a precision allows, as text whose decimal count equals the
        /// member's integer value.
        /// </summary>
        public string GetUnitPrecisionsText(UnitPrecision unitPrecision)
        {
            var units = EnumHelper.GetEnumReferences<UnitPrecision>();

            // Builds a run of '#' one longer than the largest UnitPrecision value, so the format
            // has room for the decimals of every precision. If the largest value is 3, the format
            // is "0.####".
            var characters = new string(Enumerable.Range(0, (int)units.Max() + 1).Select(x => '#').ToArray());

            // For value 3, 1/10^3 = 0.001 is formatted as "0.001". For value 0 the number is 1,
            // and since '#' digits are optional the text is "1" with no separator. The separator
            // follows the current culture.
            return (1 / Math.Pow(10, (int)unitPrecision)).ToString("0." + characters);
        }
    }
}
