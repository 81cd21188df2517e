/*
 * Adds the name of the parameter that this named parameter points at.
 */
namespace FenveZa.GuidedSetup.Shared.DataModel.ParameterSetting
{
    public interface IParameterSettingPointer : IParameterSettingName
    {
        string PointedAtParameterName { get; set; }
    }
}
