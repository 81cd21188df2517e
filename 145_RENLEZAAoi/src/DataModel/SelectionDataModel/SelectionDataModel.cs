/*
 * Generic bindable option for a selection view, built from one enum-like value and a map of which
 * values are enabled. Display name and icon path both come from the type name joined with the
 * value, so resources and assets must follow that naming. IsEnabled and IsVisible both read the
 * map, so a value absent from it is hidden and disabled. Checked state raises change notification,
 * and commands can be attached.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.DataModel.SelectionDataModel
{
    public abstract class SelectionDataModel<T> : BindableBase
    {
        private bool _isChecked;
        private readonly Dictionary<T, bool>? _currentSelectionTypeMap;

        protected SelectionDataModel(T selectionControlType, Dictionary<T, bool>? selectionTypeMap)
        {
            SelectionControlType = selectionControlType;
            _currentSelectionTypeMap = selectionTypeMap;
        }

        public T SelectionControlType { get; }
        public ICommand? CommandChecked { get; set; }
        public ICommand? CommandUnchecked { get; set; }
        public bool IsChecked { get => _isChecked; set => SetProperty(ref _isChecked, value); }
        /// <summary>
        /// For T named ControlType and value Speed the resource key is "ControlTypeSpeed"; a
        /// missing key gives an empty string.
        /// </summary>
        public string Name => Resources.ResourceManager.GetString($"{typeof(T).Name}{SelectionControlType}") ?? string.Empty;

        /// <summary>
        /// Built fresh on each read from the asset path "/Assets/" plus type name and value plus
        /// ".png".
        /// </summary>
        public BitmapImage ImageIcon =>
            new(PackUriHelper.CreateAssemblyRelativeUri($"/Assets/{typeof(T).Name}{SelectionControlType}.png"));

        public bool IsEnabled => IsEnabledButton(SelectionControlType);
        public bool IsVisible => IsEnabled;

        /// <summary>
        /// Returns false when the map is null or lacks the value; otherwise it returns the mapped
        /// flag.
        /// </summary>
        protected bool IsEnabledButton(T controlType)
            => _currentSelectionTypeMap is not null && _currentSelectionTypeMap.ContainsKey(controlType)
                ? _currentSelectionTypeMap[controlType]
                : false;
    }
}
