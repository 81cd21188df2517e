/*
 * Applies parameter setting maps to a drive and its modules through name lookup functions supplied
 * by the caller. A map either writes a static value or relates two parameters, by pointing one at
 * the other or by cloning its value. A pointer's identifier is the menu number times 1000 plus the
 * parameter number, and PointerParameterValueEqual checks a pointer's value against this
 * identifier from GetSlotMenuParameterIdentifier. Missing names, null values and parameters the
 * lookup cannot find are skipped silently, so a partial map applies whatever it can.
 */
using System;
using System.Collections.Generic;

using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.DataModel.ParameterSetting;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace RENLEZA.Aoi.Helpers
{
    /// <summary>
    /// Writes parameter values and pointer relationships. A pointer parameter holds the menu and
    /// parameter number it points at as "menu.ppp", e.g. 1.021 points at Pr 01.021.
    /// </summary>
    public class ParameterHelper : IParameterHelper
    {
        public void ApplyParameterSettingMap(Func<string, IParameter> findSourceParameter, IParameterSettingRelation map, Func<string, IParameter> findPointedAtParameterByName)
        {
            // StaticValue ignores the pointed-at name; every other relation goes to
            // SetParametersRelationship, which acts only on Pointer and CloneValue.
            if (map.Relation == ParameterRelation.StaticValue)
            {
                SetParameterValue(findSourceParameter, map.ParameterName, map.Value);
                return;
            }

            SetParametersRelationship(findSourceParameter, map.ParameterName, findPointedAtParameterByName, map.PointedAtParameterName, map.Relation);
        }

        /// <summary>
        /// Applies each map, taking the source and the pointed-at parameter from the drive or the module
        /// as the map says.
        /// </summary>
        public void SetParameterSettingMap(IEnumerable<IParameterSettingControlTypeFullMap> parameterSettingMap, Func<string, IParameter> findParameterDrive, Func<string, IParameter> findParameterModule)
        {
            foreach (var map in parameterSettingMap)
            {
                // Both lookups are chosen per map, so one list can mix drive and module
                // parameters, for example a module parameter pointing at a drive parameter.
                ApplyParameterSettingMap(map.IsDriveParameter ? findParameterDrive : findParameterModule, map, map.IsPointedAtDriveParameter ? findParameterDrive : findParameterModule);
            }
        }

        /// <summary>
        /// Applies each map from the one source, pointing at the drive or the module parameter as the map
        /// says.
        /// </summary>
        public void SetParameterSettingMap(IEnumerable<IParameterSettingControlTypeFixedSourceMap> parameterSettingMap, Func<string, IParameter> findSourceParameter, Func<string, IParameter> findDestinationParameterDrive, Func<string, IParameter> findDestinationParameterModule)
        {
            foreach (var map in parameterSettingMap)
            {
                // The source lookup is the same for every map; only the destination lookup is
                // chosen per map.
                ApplyParameterSettingMap(findSourceParameter, map, map.IsPointedAtDriveParameter ? findDestinationParameterDrive : findDestinationParameterModule);
            }
        }

        public bool PointerParameterValueEqual(IParameter parameter, IParameter target)
        {
            // Either parameter being null gives false; otherwise the pointer's fixed-point value
            // must equal the target's identifier, for example 1021 for menu 1 parameter 21.
            return parameter != null && target != null && parameter.Value.FixedPointValue == GetSlotMenuParameterIdentifier(target);
        }

        public void SetParametersPointers(Func<string, IParameter> findPointingParameterByName, Func<string, IParameter> findPointedAtParameterByName, IEnumerable<IParameterSettingPointer> parameterPointerMaps)
        {
            foreach (var map in parameterPointerMaps)
            {
                // Each pointer map is applied as a Pointer relation, so missing names or
                // parameters are skipped as in SetParametersRelationship.
                SetParametersRelationship(findPointingParameterByName, map.ParameterName, findPointedAtParameterByName, map.PointedAtParameterName, ParameterRelation.Pointer);
            }
        }

        public bool SetParametersPointingRelationship(IParameter pointingParameter, IParameter pointedAtParameter)
        {
            if (pointingParameter == null || pointedAtParameter == null)
            {
                return false;
            }

            // The result reports whether the write's value status was OK, not merely that a write
            // was attempted.
            return PValue.IsValueStatusOk(pointingParameter.SetValue(ParameterNumber.CreatePValue(pointedAtParameter.MenuNumber, pointedAtParameter.Number)));
        }

        public void SetParametersRelationship(Func<string, IParameter> findPointingParameterByName, string parameterName, Func<string, IParameter> findPointedAtParameterByName, string pointedAtParameterName, ParameterRelation parameterRelation)
        {
            // An empty name skips the lookup, so the lookup function is never called with an empty
            // name.
            var parameter = string.IsNullOrEmpty(parameterName) ? null : findPointingParameterByName(parameterName);
            var pointedAtParameter = string.IsNullOrEmpty(pointedAtParameterName) ? null : findPointedAtParameterByName(pointedAtParameterName);
            if (parameter == null || pointedAtParameter == null)
            {
                return;
            }

            switch (parameterRelation)
            {
                case ParameterRelation.Pointer:
                    SetParametersPointingRelationship(parameter, pointedAtParameter);
                    break;
                case ParameterRelation.CloneValue:
                    // Copies the pointed-at parameter's current value once; later changes to that
                    // parameter are not followed.
                    parameter.SetValue(pointedAtParameter.Value);
                    break;
            }
        }

        public void SetParametersValues(Func<string, IParameter> findParameterByName, IEnumerable<IParameterSettingValue> maps)
        {
            foreach (var map in maps)
            {
                SetParameterValue(findParameterByName, map.ParameterName, map.Value);
            }
        }

        public void SetParameterValue(Func<string, IParameter> findParameterByNameFunc, string parameterName, decimal? value)
        {
            // No name or no value leaves the parameter untouched.
            if (string.IsNullOrEmpty(parameterName) || value == null)
            {
                return;
            }

            findParameterByNameFunc(parameterName)?.SetValue(value.Value);
        }

        public void ToDefault(IEnumerable<IParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                ToDefault(parameter);
            }
        }

        public void ToDefault(IParameter parameter)
        {
            // Null parameters are skipped, and the value written is the parameter's own Default.
            parameter?.SetValue(parameter.Default);
        }

        public int GetSlotMenuParameterIdentifier(IParameter parameter)
        {
            // For example, menu 3 parameter 21 gives 3021; the parameter must not be null.
            return parameter.MenuNumber * 1000 + parameter.Number;
        }

        public bool TryGetMenuParameterIdentifierFromValue(PValue value, out int menu, out int param)
        {
            // Splits the pointer value into its menu and parameter numbers; the result is false
            // only when both are zero or less.
            var number = ParameterNumber.FromPValue(value);
            menu = number.Menu;
            param = number.Parameter;
            // Zero points at nothing.
            return menu > 0 || param > 0;
        }
    }
}
