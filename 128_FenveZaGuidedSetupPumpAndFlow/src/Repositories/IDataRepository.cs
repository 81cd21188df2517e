/*
 * Supplies the unit lists for volume and flow scaling. It provides enum-typed combo items for
 * selection and separate symbol lists keyed by long.
 */
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Services;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.PumpAndFlow.Repositories
{
    public interface IDataRepository
    {
        IEnumerable<EnumComboItemDataModel<VolumeScalingUnitType>> VolumeScalingUnits { get; }
        IEnumerable<EnumComboItemDataModel<FlowScalingUnitType>> FlowScalingUnits { get; }
        /// <summary>
        /// The symbol lists are keyed by long rather than by the enum, so a unit's value must be
        /// widened to long to match a key.
        /// </summary>
        IEnumerable<NullableKeyValuePair<long, string>> VolumeScalingUnitSymbols { get; }
        IEnumerable<NullableKeyValuePair<long, string>> FlowScalingUnitSymbols { get; }
    }
}
