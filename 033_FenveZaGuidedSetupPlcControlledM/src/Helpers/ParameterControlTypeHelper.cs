/*
 * Walks lists of parameter setting maps in order and hands each entry to the parameter helper
 * together with the lookup functions that entry calls for; ToDefault only forwards to the helper.
 */
using System;
using System.Collections.Generic;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.Parameters;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Helpers
{
    /// <summary>
    /// Applies control type parameter maps, each entry taking its parameters from the drive or the
    /// PLC communication module as the entry says.
    /// </summary>
    public sealed class ParameterControlTypeHelper : IParameterControlTypeHelper
    {
        private readonly IParameterHelper _parameterHelper;

        public ParameterControlTypeHelper(IParameterHelper parameterHelper)
        {
            _parameterHelper = parameterHelper;
        }

        public void SetParameterSettingMap(IEnumerable<IParameterSettingControlTypeFullMap> parameterSettingMap, Func<string, IParameter> findParameterDrive, Func<string, IParameter> findParameterModule)
        {
            foreach (var map in parameterSettingMap)
            {
                // Full maps choose both ends: IsDriveParameter picks the lookup for the entry's
                // own parameter and IsPointedAtDriveParameter picks the lookup for the parameter
                // it points at, so drive-to-module, module-to-drive and same-side pairings are all
                // possible.
                _parameterHelper.ApplyParameterSettingMap(map.IsDriveParameter ? findParameterDrive : findParameterModule, map, map.IsPointedAtDriveParameter ? findParameterDrive : findParameterModule);
            }
        }

        public void SetParameterSettingMap(IEnumerable<IParameterSettingControlTypeFixedSourceMap> parameterSettingMap, Func<string, IParameter> findSourceParameter, Func<string, IParameter> findDestinationParameterDrive, Func<string, IParameter> findDestinationParameterModule)
        {
            foreach (var map in parameterSettingMap)
            {
                // Fixed-source maps always read through findSourceParameter, whatever the entry
                // says; only the destination lookup switches between drive and module.
                _parameterHelper.ApplyParameterSettingMap(findSourceParameter, map, map.IsPointedAtDriveParameter ? findDestinationParameterDrive : findDestinationParameterModule);
            }
        }

        public void ToDefault(IParameter parameter) => _parameterHelper.ToDefault(parameter);
    }
}
