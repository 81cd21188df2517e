/*
 * Supplies the motor setup step's content for control configuration and for nameplate parameters.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService.MotorSetup
{
  public interface IMotorSetupContentService : IContentService
  {
    
    IParameterContentModel ControlConfigurationContent { get; }
    IParameterContentModel NameplateParametersContent { get; }
  }
}
