using System.Collections.Generic;
using System.Resources;
using System.Windows.Input;
using System.Windows.Media;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel
{
    /// <summary>
    /// Base for a selection button of one enum value; the map passed in decides whether it is
    /// enabled. The caption comes from the setup's own resources.
    /// </summary>
    public abstract class SelectionDataModel<T> : BindableBase
    {
        private bool _isChecked;
        private readonly ResourceManager _resourceManager;
        private readonly Dictionary<T, bool> _currentSelectionTypeMap;

        protected SelectionDataModel(T selectionControlType, ResourceManager resourceManager, Dictionary<T, bool> selectionTypeMap)
        {
            SelectionControlType = selectionControlType;
            _resourceManager = resourceManager;
            _currentSelectionTypeMap = selectionTypeMap;
        }

        public T SelectionControlType { get; }

        /// <summary>
        /// The enum type name; resource keys and asset names start with it.
        /// </summary>
        public string TypeIdentifier => typeof(T).Name;

        public ICommand CommandChecked { get; set; }
        public ICommand CommandUnchecked { get; set; }
        public bool IsChecked { get => _isChecked; set => SetProperty(ref _isChecked, value); }

        /// <summary>
        /// The key is the enum type name followed by the member name; a missing key gives an empty
        /// caption.
        /// </summary>
        public string Name => _resourceManager?.GetString($"{TypeIdentifier}{SelectionControlType}") ?? string.Empty;

        public virtual ImageSource ImageIcon => null;

        public bool IsEnabled => IsEnabledButton(SelectionControlType);

        /// <summary>
        /// A disabled button is also hidden.
        /// </summary>
        public bool IsVisible => IsEnabled;

        /// <summary>
        /// A null map or an absent key gives false, so the button is disabled and hidden.
        /// </summary>
        protected bool IsEnabledButton(T controlType)
            => _currentSelectionTypeMap != null && _currentSelectionTypeMap.TryGetValue(controlType, out var enabled) && enabled;
    }
}
