/*
 * Apply-setup content service that adds a title content block and property change notification to
 * IContentService.
 */
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.Models.Content;

namespace FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup
{
    public interface IApplySetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
    }
}
