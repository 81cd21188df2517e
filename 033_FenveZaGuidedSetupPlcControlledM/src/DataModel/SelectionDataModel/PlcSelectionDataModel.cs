/*
 * Bindable model of one PLC type option. It holds the type and a checked flag that raises change
 * notification, and exposes an icon, a localized name and check and uncheck commands for binding.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel.SelectionDataModel
{
    /// <summary>
    /// A PLC type button of the hardware selection page; every PLC type can be chosen.
    /// </summary>
    public sealed class PlcSelectionDataModel : BindableBase
    {
        private bool _isChecked;

        public PlcSelectionDataModel(PlcType plcType)
        {
            PlcType = plcType;
        }

        /// <summary>
        /// A new BitmapImage is built on every read, so each binding fetch gets its own instance.
        /// </summary>
        public BitmapImage ImageIcon => new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Plc.png"));

        public bool IsChecked { get => _isChecked; set => SetProperty(ref _isChecked, value); }

        public bool IsEnabled => true;

        public PlcType PlcType { get; }

        /// <summary>
        /// The resource key is "PlcType" followed by the enum value name, e.g. PlcType.Siemens
        /// gives "PlcTypeSiemens"; a missing resource yields an empty string, never null.
        /// </summary>
        public string Name => Resources.ResourceManager.GetString($"{nameof(PlcType)}{PlcType}") ?? string.Empty;

        /// <summary>
        /// Neither command is set here; whoever creates the model must assign them before the view
        /// uses them.
        /// </summary>
        public ICommand CommandChecked { get; set; }

        public ICommand CommandUnchecked { get; set; }
    }
}
