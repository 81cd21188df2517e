/*
 * Content service for the H300 hand-off-auto page. A question selects the auto reference, and
 * separate content covers analog input, fixed reference, closed-loop BACnet, and acceleration and
 * deceleration setup, with change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.HandOffAuto.H300
{
    public interface IHandOffAutoSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IMultipleChoiceQuestionModel AutoReferenceSelectionQuestion { get; }
        IParameterContentModel AnalogInputSetupContent { get; }
        IParameterContentModel FixedReferenceSetupContent { get; }
        IParameterContentModel ClosedLoopBACnetSetupContent { get; }
        IParameterContentModel AccelerationAndDecelerationSetupContent { get; }
    }
}
