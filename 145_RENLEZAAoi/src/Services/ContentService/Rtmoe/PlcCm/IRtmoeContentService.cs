/*
 * Content service for the PlcCm RTMoE page. It exposes gateway mode and link number content, with
 * change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.Rtmoe.PlcCm
{
    public interface IRtmoeContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel GatewayModeContent { get; }

        IParameterContentModel LinkNumberContent { get; }
    }
}
