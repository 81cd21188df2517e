namespace FenveZa.ActivityShell.UI.VisualStructure
{
    /// <summary>
    /// A VisualStructure that has a CheckBox associated with it
    /// </summary>
    public class CheckBoxVisualStructure : VisualStructure
    {
        #region Public Properties

        /// <summary>
        ///  Gets or sets the is checked
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Unlike the base class setters, this raises IsChecked only when the value
                // actually changes, so setting the same value again stays silent.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }
   
        #endregion 

        #region Private Members

        private bool _isChecked;   
        #endregion
    }

}
