/*
 * Holds the RTMoE state that page content binds to. A selected communication interface is picked
 * from a slot item collection, and a selected master position reference producer is picked from a
 * parameter collection. It also holds a gateway mode parameter with its image, settable producer
 * and consumer axis flags, and link number configuration with its parameter and
 * automatic-configuration text. Changes are notified.
 */
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Collections.ObjectModel;
using FenveZa.Parameters;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.DataModel;

namespace RENLEZA.Aoi.Services
{
    public interface IRtmoeService : INotifyPropertyChanged
    {
        ObservableCollection<SlotItemDataModel> CommunicationInterfaceItems { get; }

        SlotItemDataModel CommunicationInterfaceSelectedItem { get; set; }

        ObservableCollection<IParameterModel> MasterPositionReferenceProducerItems { get; }
        
        IParameterModel MasterPositionReferenceProducerSelectedItem { get; set; }
        
        IParameterModel GatewayModeParameter { get; }

        BitmapImage GatewayModeImage { get; }

        bool IsProducerAxis { get; set; }

        bool IsConsumerAxis { get; set; }

        /// <summary>
        /// This is nullable, so no link number configuration type may be chosen yet.
        /// </summary>
        LinkNumberConfigurationType? LinkNumberConfiguration { get; set; }

        IParameterModel LinkNumberParameter { get; }

        string LinkNumberAutomaticConfigurationText { get; }
    }
}
