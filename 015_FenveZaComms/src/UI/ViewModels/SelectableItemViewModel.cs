using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Comms.UI.ViewModels
{
    /// <summary>
    /// An item of the network scanner's device tree (a device or one of a drive's slots) that the
    /// user can select. Derived items can tie selection to something else, e.g. a slot to its module.
    /// </summary>
    public abstract class SelectableItemViewModel : ViewModelBase
    {
        private bool _isSelectable = true;
        private bool _isSelected;

        /// <summary>
        /// False when the item cannot be selected in the user interface.
        /// </summary>
        public virtual bool IsSelectable
        {
            get { return _isSelectable; }
            set
            {
                if (value == _isSelectable) return;
                _isSelectable = value;
                RaisePropertyChanged("IsSelectable");
            }
        }

        /// <summary>
        /// Set when the user has selected the item.
        /// </summary>
        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected) return;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
