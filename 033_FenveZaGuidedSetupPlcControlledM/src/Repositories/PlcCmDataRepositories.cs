/*
 * Loads the setup's lookup tables from JSON text kept in the assembly resources, using
 * Newtonsoft.Json. Most tables are kept in static fields after the first read, so every instance
 * of a repository shares the same list and the JSON is parsed only once per process. The brake
 * legend tables and the Ethernet routing map are parsed again on every call. The unit repository
 * also builds combo box items for ratio types, unit precisions and measurement units, with
 * captions looked up by resource key.
 */
#pragma warning disable SA1402 // file may only contain a single type
namespace FenveZa.GuidedSetup.PlcControlledMotion.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Common.Devices;
    using FenveZa.GuidedSetup.PlcControlledMotion.DataModel;
    using FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting;
    using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
    using FenveZa.GuidedSetup.Shared.Constants;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Helpers;
    using FenveZa.GuidedSetup.Shared.Repositories;
    using FenveZa.GuidedSetup.Shared.Units;
    using Newtonsoft.Json;

    /// <summary>
    /// The control type, machine type and drive mode tables of the setup, each a JSON resource
    /// read once.
    /// </summary>
    public sealed class ControlTypeMapDataRepository : IControlTypeMapDataRepository
    {
        /// <summary>
        /// The static fields start null and are filled on the first call to their getter; later
        /// calls return the same list instance.
        /// </summary>
        private static List<ControlTypeCyclicParameterMap> _cyclicParameterMap;
        private static List<DriveModeControlTypeMap> _driveModeControlTypeMap;
        private static List<ControlTypeMachineTypeMap> _controlTypeMachineTypeMap;

        /// <summary>
        /// Through the ?? operator the assignment runs only while the field is null, so the parse
        /// happens once, when the first caller asks.
        /// </summary>
        public IEnumerable<ControlTypeCyclicParameterMap> GetCyclicParameterMap()
            => _cyclicParameterMap ?? (_cyclicParameterMap = JsonConvert.DeserializeObject<List<ControlTypeCyclicParameterMap>>(Resources.ControlTypeCyclicParameterMap));

        public IEnumerable<DriveModeControlTypeMap> GetDriveModeControlTypeMap()
            => _driveModeControlTypeMap ?? (_driveModeControlTypeMap = JsonConvert.DeserializeObject<List<DriveModeControlTypeMap>>(Resources.DriveModeControlTypeMap));

        public IEnumerable<ControlTypeMachineTypeMap> GetControlTypeMachineTypeMap()
            => _controlTypeMachineTypeMap ?? (_controlTypeMachineTypeMap = JsonConvert.DeserializeObject<List<ControlTypeMachineTypeMap>>(Resources.ControlTypeMachineTypeMap));

        /// <summary>
        /// The PLC's own routing table, passed in as its JSON text.
        /// </summary>
        public IEnumerable<IParameterSettingControlTypeFixedSourceMap> GetEthernetRoutingParameterMap(string resourceFile)
            => JsonConvert.DeserializeObject<List<ParameterSettingControlTypeFixedSourceMap>>(resourceFile);

        /// <summary>
        /// ResourceManager.GetString returns null when the key is missing.
        /// </summary>
        public string GetResourceString(string key) => Resources.ResourceManager.GetString(key);
    }

    /// <summary>
    /// Holds the parameter setting maps, cached in static fields like the control type tables.
    /// </summary>
    public sealed class ParameterMapDataRepository : IParameterMapDataRepository
    {
        private static List<IParameterSettingControlTypeFullMap> _plcCommunicationDeviceParameterSettingMap;
        private static List<IParameterSettingControlTypeValueMap> _controlTypeParameterValueMap;
        private static List<DriveModeMotorTypeMap> _driveModeMotorTypeMap;

        /// <summary>
        /// The JSON is read into the concrete type, then cast to the interface and copied into a
        /// new list, so the cached list holds interface references.
        /// </summary>
        public IEnumerable<IParameterSettingControlTypeFullMap> PlcCommunicationDeviceParameterSettingMap()
            => _plcCommunicationDeviceParameterSettingMap ?? (_plcCommunicationDeviceParameterSettingMap =
                JsonConvert.DeserializeObject<List<ParameterSettingControlTypeFullMap>>(Resources.PlcCommunicationDeviceParameterSettingMap).Cast<IParameterSettingControlTypeFullMap>().ToList());

        public IEnumerable<IParameterSettingControlTypeValueMap> GetControlTypeParameterValueMap()
            => _controlTypeParameterValueMap ?? (_controlTypeParameterValueMap =
                JsonConvert.DeserializeObject<List<ParameterSettingControlTypeValueMap>>(Resources.ControlTypeParameterValueMap).Cast<IParameterSettingControlTypeValueMap>().ToList());

        public IEnumerable<DriveModeMotorTypeMap> GetDriveModeMotorTypeMap()
            => _driveModeMotorTypeMap ?? (_driveModeMotorTypeMap = JsonConvert.DeserializeObject<List<DriveModeMotorTypeMap>>(Resources.DriveModeMotorTypeMap));
    }

    /// <summary>
    /// Brake diagram legends: one table for open loop, one for the closed loop modes; none for
    /// other drive modes.
    /// </summary>
    public sealed class BrakeControlDataRepository : IBrakeControlDataRepository
    {
        /// <summary>
        /// Each call parses the legend JSON again; nothing is cached.
        /// </summary>
        public IEnumerable<LegendDataModel> GetLegendBrakeControlTable(DriveModes driveModes)
        {
            switch (driveModes)
            {
                case DriveModes.VT:
                    return JsonConvert.DeserializeObject<List<LegendDataModel>>(Resources.BrakeControlLegendOpenLoop);
                case DriveModes.AVC1:
                case DriveModes.AVC:
                    return JsonConvert.DeserializeObject<List<LegendDataModel>>(Resources.BrakeControlLegendClosedLoop);
                // Callers must handle null for every drive mode other than the three listed.
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Unit, ratio type and precision lists of the unit pages, and the machine type to unit type
    /// table. Captions come from the resources; a unit without one shows its own name.
    /// </summary>
    public sealed class UnitDataRepository : IUnitDataRepositoryPlcCm
    {
        /// <summary>
        /// Static and shared across instances, like the caches above; the units helper is the only
        /// state held per instance.
        /// </summary>
        private static List<MachineTypeUnitTypeMap> _machineTypeUnitTypeMap;
        private readonly IUnitsHelper _unitsHelper;

        public UnitDataRepository(IUnitsHelper unitsHelper)
        {
            _unitsHelper = unitsHelper;
        }

        /// <summary>
        /// The resource key is built from the enum member name, so adding a RatioType member needs
        /// a matching GearboxRatioSetupViewRatioType resource.
        /// </summary>
        public IEnumerable<EnumComboItemDataModel<RatioType>> RatioTypes => Enum.GetValues(typeof(RatioType)).Cast<RatioType>()
            .Select(x => DataTypeHelper.CreateEnumComboItemDataModel(x, GetResourceString($"GearboxRatioSetupViewRatioType{x}")));

        public IEnumerable<EnumComboItemDataModel<UnitPrecision>> UnitPrecisions => Enum.GetValues(typeof(UnitPrecision)).Cast<UnitPrecision>()
            .Select(x => DataTypeHelper.CreateEnumComboItemDataModel(x, GetUnitPrecisionsText(x)));

        public IEnumerable<MachineTypeUnitTypeMap> GetMachineTypeUnitTypeMap()
            => _machineTypeUnitTypeMap ?? (_machineTypeUnitTypeMap = JsonConvert.DeserializeObject<List<MachineTypeUnitTypeMap>>(Resources.MachineTypeUnitTypeMap));

        public string GetResourcesUnitTypePattern(UnitType unitType) => $"Unit{unitType}";

        /// <summary>
        /// Units are sorted by enum value, and each caption is looked up under the enum name
        /// prefixed with Unit.
        /// </summary>
        public IEnumerable<EnumComboItemDataModel<UnitType>> GetMeasurementUnits(bool isAngle, bool isLength)
            => _unitsHelper.GetUnitTypes(isAngle, isLength).OrderBy(x => x)
                .Select(unit => DataTypeHelper.CreateEnumComboItemDataModel(unit, GetResourceString(GetResourcesUnitTypePattern(unit))));

        /// <summary>
        /// The smallest step of the precision, with as many optional digits as the largest
        /// precision: precision 2 gives "0.01".
        /// </summary>
        public string GetUnitPrecisionsText(UnitPrecision unitPrecision)
        {
            // The largest precision sets how many optional decimal places the format string has,
            // so every precision value fits without rounding.
            var maxPrecision = Enum.GetValues(typeof(UnitPrecision)).Cast<UnitPrecision>().Max();
            // With a largest precision of 3 the format is "0.####"; precision 0 gives 1, shown as
            // "1", and precision 2 gives 0.01, shown as "0.01" (the decimal separator follows the
            // current culture).
            return (1 / Math.Pow(10, (int)unitPrecision)).ToString("0." + new string('#', (int)maxPrecision + 1));
        }

        /// <summary>
        /// Returns null for a key that is not in the resources.
        /// </summary>
        public string GetResourceString(string key) => Resources.ResourceManager.GetString(key);
    }
}
