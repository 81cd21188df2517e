using System.Windows;

namespace FenveZa.ActivityShell.UI.VisualStructure
{
    /// <summary>
    /// Extends VisualStructure to have IsChecked which can be used by the UI library ToVisual instead of adding a checkbox in TreeViewContent.
    /// </summary>
    public class CheckBoxVisualStructure : VisualStructure
    {
        private bool _isChecked = false;

        /// <summary>
        /// Raises IsChecked only when the value actually changes, so setting the same state again
        /// sends no notification.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }
    }
}
