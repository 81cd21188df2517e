/*
 * Contract for writing drive parameters from setting maps. It covers plain values, pointer
 * relationships between a pointing parameter and the parameter it points at, resets to default,
 * and reading menu and parameter identifiers. Every name lookup goes through functions the caller
 * supplies, so one helper can serve different parameter sources.
 */
using System;
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.DataModel.ParameterSetting;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public interface IParameterHelper
    {
        /// <summary>
        /// Takes separate lookups for the source and the pointed-at parameters, so the two names
        /// may resolve against different sources.
        /// </summary>
        void ApplyParameterSettingMap(Func<string, IParameter> findSourceParameter, IParameterSettingRelation map, Func<string, IParameter> findPointedAtParameterByName);

        bool PointerParameterValueEqual(IParameter parameter, IParameter target);

        void SetParametersPointers(Func<string, IParameter> findPointingParameterByName, Func<string, IParameter> findPointedAtParameterByName, IEnumerable<IParameterSettingPointer> parameterPointerMaps);

        bool SetParametersPointingRelationship(IParameter pointingParameter, IParameter pointedAtParameter);

        void SetParametersRelationship(Func<string, IParameter> findPointingParameterByName, string parameterName, Func<string, IParameter> findPointedAtParameterByName, string pointedAtParameterName, ParameterRelation parameterRelation);

        void SetParametersValues(Func<string, IParameter> findParameterByName, IEnumerable<IParameterSettingValue> maps);

        void SetParameterValue(Func<string, IParameter> findParameterByNameFunc, string parameterName, decimal? value);

        void ToDefault(IEnumerable<IParameter> parameters);

        void ToDefault(IParameter parameter);

        int GetSlotMenuParameterIdentifier(IParameter parameter);

        /// <summary>
        /// Follows the Try pattern: it returns a bool and yields the menu and parameter numbers
        /// through out arguments.
        /// </summary>
        bool TryGetMenuParameterIdentifierFromValue(PValue value, out int menu, out int param);
    }
}
