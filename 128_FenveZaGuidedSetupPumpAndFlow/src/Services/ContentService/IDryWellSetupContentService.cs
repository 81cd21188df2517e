/*
 * Exposes the dry well page content with property change notification. The content is a parameter
 * title, a question on whether dry well is required, and the dry well parameters.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    public interface IDryWellSetupContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IMultipleChoiceQuestionModel DryWellRequiredQuestion { get; }
        IParameterContentModel DryWellContent { get; }
    }
}
