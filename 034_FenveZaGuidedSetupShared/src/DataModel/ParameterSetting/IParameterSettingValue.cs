/*
 * Adds a settable decimal value to a named parameter setting.
 */
namespace FenveZa.GuidedSetup.Shared.DataModel.ParameterSetting
{
    public interface IParameterSettingValue : IParameterSettingName
    {
        decimal Value { get; set; }
    }
}
