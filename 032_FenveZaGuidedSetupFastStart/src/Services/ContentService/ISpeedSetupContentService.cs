/*
 * Declares the speed setup page's content: text models for acceleration, speed references, jog and
 * speed limits, with change notification so bound views update.
 */
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;

namespace FenveZa.GuidedSetup.FastStart.Services.ContentService
{
    public interface ISpeedSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel AccelerationContent { get; }
        
        IParameterContentModel SpeedReferencesContent { get; }
        
        IParameterContentModel JogContent { get; }
        
        IParameterContentModel SpeedLimitContent { get; }
    }
}
