/*
 * Declares the nineteen get-only content models of a status content service, all typed
 * IParameterContentModel, with no question, image or I/O models. Consumers learn of property
 * changes through the PropertyChanged event inherited from INotifyPropertyChanged.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IStatusContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel StatusMainOperationValuesTitle { get; }
        IParameterContentModel StatusBigDisplayIndicationContent { get; }
        IParameterContentModel CommandIndicationTitleContent { get; }
        IParameterContentModel StatusCommandIndicationContent { get; }
        IParameterContentModel OperationalIndicationTitleContent { get; }
        IParameterContentModel StatusOperationalIndicationContent { get; }
        IParameterContentModel StoppedIndicationTitleContent { get; }
        IParameterContentModel StatusStoppedIndicationContent { get; }
        IParameterContentModel IOIndicationTitleContent { get; }
        IParameterContentModel StatusIODigitalIndicationContent { get; }
        IParameterContentModel StatusIOAnalogIndicationContent { get; }
        IParameterContentModel PumpWordIndicationContent { get; }
        IParameterContentModel PumpWordIndicationTitleContent { get; }
        /// <summary>
        /// PumpPIDIndicationContent and the two flow-and-volume models have no title model of their
        /// own. The command, operational, stopped, I/O, pump word and miscellaneous sections each
        /// do.
        /// </summary>
        IParameterContentModel PumpPIDIndicationContent { get; }
        IParameterContentModel FlowAndVolumeIndicationContent { get; }
        IParameterContentModel FlowAndVolumeIndicationDigitalContent { get; }
        IParameterContentModel MiscellaneousFeaturesIndicationTitleContent { get; }
        IParameterContentModel MiscellaneousFeaturesIndicationContent { get; }
    }
}
