/*
 * Joins a parameter name, a pointed-at parameter name and a decimal value with two settable flags:
 * producer and pointer.
 */
using FenveZa.GuidedSetup.Shared.DataModel.ParameterSetting;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    public interface IRtmoeParameterValuePointerMap : 
        IParameterSettingPointer, 
        IParameterSettingName,
        IParameterSettingValue
    {
        bool IsProducer { get; set; }

        bool IsPointer { get; set; }
    }
}
