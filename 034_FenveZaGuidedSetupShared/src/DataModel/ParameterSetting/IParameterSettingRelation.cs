/*
 * Joins a pointer setting and a value setting, tagged with a ParameterRelation: static value,
 * pointer or clone.
 */
using FenveZa.GuidedSetup.Shared.Constants;

namespace FenveZa.GuidedSetup.Shared.DataModel.ParameterSetting
{
    public interface IParameterSettingRelation : IParameterSettingPointer, IParameterSettingValue
    {
        ParameterRelation Relation { get; set; }
    }
}
