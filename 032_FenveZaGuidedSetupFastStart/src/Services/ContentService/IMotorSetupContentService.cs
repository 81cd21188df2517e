/*
 * Declares the motor setup page's content service, which supplies only a title content model along
 * with change notification.
 */
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;

namespace FenveZa.GuidedSetup.FastStart.Services.ContentService
{
    public interface IMotorSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
    }
}
