/*
 * Declares a content service whose only model is the get-only TitleContent, together with the
 * PropertyChanged event inherited from INotifyPropertyChanged.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IMotorSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
    }
}
