/*
 * Declares the lookup surface that supplies mapping tables, analog and digital IO parameter lists,
 * unit combo items and resource strings to the rest of the application. Callers only read from it:
 * the methods return sequences, a dictionary or strings, and every property has a getter only.
 * Drive and module variants of each IO list come from separate methods. Some lookups take an
 * argument that selects what is returned, such as a drive mode, a resource file name, a unit type
 * or a precision value.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.DataModel.ParameterSetting;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Units;
using FenveZa.Common.Devices;

namespace RENLEZA.Aoi.Repositories
{
    public interface IDataRepository
    {
        IEnumerable<ControlTypeCyclicParameterMap> GetCyclicParameterMap();
        IEnumerable<AnalogIoParameterData> GetAnalogInputParametersDrive();
        IEnumerable<AnalogIoParameterData> GetAnalogInputParametersModule();
        IEnumerable<DigitalIoParameterData> GetDigitalInputParametersDrive();
        IEnumerable<DigitalIoParameterData> GetDigitalInputParametersModule();
        IEnumerable<DigitalIoParameterData> GetDigitalOutputParametersDrive();
        IEnumerable<DigitalIoParameterData> GetDigitalOutputParametersModule();
        IEnumerable<EncoderCprCalculationTypeMap> GetEncoderCprCalculationTypeMap();
        IEnumerable<EncoderParametersMap> GetEncoderParametersMap();
        /// <summary>
        /// Generic over any enum type T, and the result maps integer keys to strings. Because
        /// isPort1 defaults to true, callers that omit it get the map for the first port.
        /// </summary>
        IDictionary<int, string> GetEncoderSetupParameterMap<T>(bool isPort1 = true) where T : System.Enum;
        IEnumerable<LegendBrakeControlDataModel> GetLegendBrakeControlTable(DriveModes driveModes);
        IEnumerable<IParameterSettingControlTypeFixedSourceMap> GetEthernetRoutingParameterMap(string resourceFile);
        IEnumerable<IParameterSettingControlTypeFullMap> PlcCommunicationDeviceParameterSettingMap();
        IEnumerable<IParameterSettingControlTypeValueMap> GetControlTypeParameterValueMap();
        IEnumerable<MachineTypeUnitTypeMap> GetMachineTypeUnitTypeMap();
        IEnumerable<DriveModeControlTypeMap> GetDriveModeControlTypeMap();
        IEnumerable<DriveModeMotorTypeMap> GetDriveModeMotorTypeMap();
        string GetResourceString(string key);
        string GetResourcesUnitTypePattern(UnitType unitType);
        IEnumerable<IRtmoeParameterValuePointerMap> GetRtmoeParameterValuePointerMap();
        /// <summary>
        /// The isAngle and isLength flags filter which measurement units are returned as combo
        /// items.
        /// </summary>
        IEnumerable<EnumComboItemDataModel<UnitType>> GetMeasurementUnits(bool isAngle, bool isLength);
        IEnumerable<EnumComboItemDataModel<RatioType>> RatioTypes { get; }
        IEnumerable<EnumComboItemDataModel<Constants.UnitPrecision>> UnitPrecisions { get; }
        string GetUnitPrecisionsText(Constants.UnitPrecision unitPrecision);
        IEnumerable<ControlTypeMachineTypeMap> GetControlTypeMachineTypeMap();
        IEnumerable<DrivePort> GetDrivePortsMap();
        /// <summary>
        /// Each of these pair collections is keyed by a long and carries string text.
        /// </summary>
        IEnumerable<NullableKeyValuePair<long, string>> UserUnits { get; }
        IEnumerable<NullableKeyValuePair<long, string>> UserUnitSymbols { get; }
        IEnumerable<EnumComboItemDataModel<Enums.F600.VolumeScalingUnitType>> VolumeScalingUnits { get; }
        IEnumerable<EnumComboItemDataModel<Enums.F600.FlowScalingUnitType>> FlowScalingUnits { get; }
        IEnumerable<NullableKeyValuePair<long, string>> VolumeScalingUnitSymbols { get; }
        IEnumerable<NullableKeyValuePair<long, string>> FlowScalingUnitSymbols { get; }
    }
}
