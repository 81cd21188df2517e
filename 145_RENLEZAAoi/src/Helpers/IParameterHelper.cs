/*
 * Applies parameter setting maps through name lookup functions, covering values, pointer links and
 * relations, defaults, and menu and parameter identifiers. Lookups come in as Func<string,
 * IParameter>, so the same map can reach drive, module or source parameters through separate
 * finders. The SetParameterSettingMap overloads split by map type: full maps take drive and module
 * finders, and fixed-source maps add a source finder. The identifier methods read a menu and
 * parameter number from a parameter or from a PValue.
 */
using System;
using System.Collections.Generic;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.DataModel.ParameterSetting;

namespace RENLEZA.Aoi.Helpers
{
    public interface IParameterHelper
    {
        void ApplyParameterSettingMap(
            Func<string, IParameter> findSourceParameter,
            IParameterSettingRelation map,
            Func<string, IParameter> findPointedAtParameterByName
        );

        /// <summary>
        /// Compares the value of a pointer parameter with target and returns the result as a bool.
        /// </summary>
        bool PointerParameterValueEqual(IParameter parameter, IParameter target);

        void SetParameterSettingMap(
            IEnumerable<IParameterSettingControlTypeFullMap> parameterSettingMap, 
            Func<string, IParameter> findParameterDrive,
            Func<string, IParameter> findParameterModule
        );

        void SetParameterSettingMap(
            IEnumerable<IParameterSettingControlTypeFixedSourceMap> parameterSettingMap,
            Func<string, IParameter> findSourceParameter,
            Func<string, IParameter> findDestinationParameterDrive,
            Func<string, IParameter> findDestinationParameterModule
        );

        void SetParametersPointers(
            Func<string, IParameter> findPointingParameterByName, 
            Func<string, IParameter> findPointedAtParameterByName, 
            IEnumerable<IParameterSettingPointer> parameterPointerMaps
        );

        /// <summary>
        /// Returns a bool, so callers learn whether the pointing link between the two parameters
        /// was made.
        /// </summary>
        bool SetParametersPointingRelationship(IParameter pointingParameter, IParameter pointedAtParameter);

        void SetParametersRelationship(
            Func<string, IParameter> findPointingParameterByName,
            string parameterName, 
            Func<string, IParameter> findPointedAtParameterByName,
            string pointedAtParameterName, 
            ParameterRelation parameterRelation
        );

        void SetParametersValues(Func<string, IParameter> findParameterByName, IEnumerable<IParameterSettingValue> maps);

        /// <summary>
        /// value is a nullable decimal, so callers can pass null.
        /// </summary>
        void SetParameterValue(Func<string, IParameter> findParameterByNameFunc, string parameterName, decimal? value);

        void ToDefault(IEnumerable<IParameter> parameters);

        void ToDefault(IParameter parameter);

        int GetSlotMenuParameterIdentifier(IParameter parameter);

        /// <summary>
        /// Follows the Try pattern: true when menu and param were read from value, and as out
        /// parameters both are assigned before any normal return, even on false.
        /// </summary>
        bool TryGetMenuParameterIdentifierFromValue(PValue value, out int menu, out int param);
    }
}
