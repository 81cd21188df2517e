/*
 * Supplies the hand-off-auto step's content: the title, the auto reference question, and one
 * content block per setup group.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService
{
  public interface IHandOffAutoSetupContentService : IContentService
  {
    IParameterContentModel TitleContent { get; }
    IMultipleChoiceQuestionModel AutoReferenceSelectionQuestion { get; }
    IParameterContentModel AnalogInputSetupContent { get; }
    IParameterContentModel FixedReferenceSetupContent { get; }
    /// <summary>
    /// A single block covers both ClosedLoopPID and BACnet, the two choices that have no setup flag
    /// of their own in the coordinator.
    /// </summary>
    IParameterContentModel ClosedLoopBACnetSetupContent { get; }
    IParameterContentModel AccelerationAndDecelerationSetupContent { get; }
  }
}
