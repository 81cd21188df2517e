/*
 * Bindable PLC choice for a selection view, holding a checked state that raises change
 * notification and optional check and uncheck commands. Unlike the generic selection model it uses
 * one fixed icon and is always enabled and visible.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.Enums.PlcCm;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.ViewModels;
using FenveZa.Common.Utils;

namespace RENLEZA.Aoi.DataModel.SelectionDataModel.PlcCm
{
    public sealed class PlcSelectionDataModel : BindableBase
    {
        private bool _isChecked;

        public PlcSelectionDataModel(PlcType plcType)
        {
            PlcType = plcType;
        }

        /// <summary>
        /// A new BitmapImage is created on each read.
        /// </summary>
        public BitmapImage ImageIcon => new(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Plc.png"));
        public bool IsChecked { get => _isChecked; set => SetProperty(ref _isChecked, value); }
        public bool IsEnabled => true;
        public bool IsVisible => true;
        public PlcType PlcType { get; }
        /// <summary>
        /// The resource key is "PlcType" plus the enum member name; a missing resource gives an
        /// empty string.
        /// </summary>
        public string Name => Resources.ResourceManager.GetString($"{nameof(PlcType)}{PlcType}") ?? string.Empty;
        public ICommand? CommandChecked { get; set; }
        public ICommand? CommandUnchecked { get; set; }
    }
}
