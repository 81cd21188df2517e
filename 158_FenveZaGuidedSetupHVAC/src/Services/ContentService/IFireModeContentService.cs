/*
 * Supplies the fire-mode step's content: the title, the question of whether fire mode is wanted,
 * its parameter content, and its I/O parameter content.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService
{
  public interface IFireModeContentService : IContentService
  {
    IParameterContentModel TitleContent { get; }
    IMultipleChoiceQuestionModel FireModeQuestion { get; }
    IParameterContentModel FireModeContent { get; }
    IIoParameterContentModel FireModeIoContent { get; }
  }
}
