/*
 * Content service for the F600 pump-clean page. It exposes questions on whether pump cleaning is
 * required and whether the pump can run backwards. It also exposes IO content for manual cleaning
 * and content for the auto-cleaning mode. It has no title member, unlike most sibling services,
 * and it raises property change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IPumpCleanSetupContentService : IContentService, INotifyPropertyChanged
    {
        IMultipleChoiceQuestionModel PumpCleaningRequiredQuestion { get; }
        IMultipleChoiceQuestionModel CanThePumpRunBackwardsQuestion { get; }
        
        IIoParameterContentModel ManualCleanIoContent { get; }
        IParameterContentModel AutoCleaningModeContent { get; }

        #region WDPF
        /// <summary>
        /// The WDPF region groups the cleaning configuration, a cleaning profile image, three
        /// separate cleaning phase contents and monitoring content.
        /// </summary>
        IParameterContentModel PumpCleaningConfigurationContent { get; }

        IImageContentModel CleaningProfileImageContent { get; }

        IParameterContentModel CleaningPhaseOneContent { get; }
        IParameterContentModel CleaningPhaseTwoContent { get; }
        IParameterContentModel CleaningPhaseThreeContent { get; }
        
        IParameterContentModel MonitoringContent { get; }
        #endregion
    }
}
