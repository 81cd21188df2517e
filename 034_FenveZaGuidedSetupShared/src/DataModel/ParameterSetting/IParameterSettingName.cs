/*
 * Base setting contract holding a settable parameter name, which the pointer and value settings
 * extend.
 */
namespace FenveZa.GuidedSetup.Shared.DataModel.ParameterSetting
{
    public interface IParameterSettingName
    {
        string ParameterName { get; set; }
    }
}
