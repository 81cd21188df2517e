/*
 * Supplies the content for the BACnet setup step: a not-applicable message, the protocol
 * parameters, the user-parameter question, and the user-parameter content.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService
{
  public interface IBacNetContentService : IContentService
  {
    IParameterContentModel SetupNotApplicableContent { get; }
    IParameterContentModel BacNetCommunicationsProtocolContent { get; }
    IMultipleChoiceQuestionModel UserBacNetParametersQuestion { get; }
    IParameterContentModel BacNetUserParametersContent { get; }
  }
}
