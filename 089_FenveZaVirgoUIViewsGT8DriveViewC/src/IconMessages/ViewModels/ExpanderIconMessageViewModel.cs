namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels
{
    using FenveZa.Common.Utils.MVVM.ViewModels;

    using Options;

    /// <summary>
    /// Represents a view model, which encapsulates an icon message and an optional expander for display within 
    /// a <see cref="Views.ExpanderIconMessageView"/>
    /// </summary>
    /// <remarks>
    /// The ExpanderIconMessageViewModel is a <see cref="ViewModelBase"/>  class designed to 
    /// hold an <see cref="IconMessageViewModel"/> together with the expander header, tooltip and state.
	/// It exposes the <see cref="IconMessage"/>, <see cref="ExpanderHeader"/>, <see cref="ExpanderToolTip"/>,
	/// <see cref="IsExpanded"/>, <see cref="IsExpanderVisible"/> and <see cref="IsContentVisible"/> properties,
	/// which are bound to the view. It also notifies the view when any changes to the values occur so the view updates itself.
    /// </remarks>
    public class ExpanderIconMessageViewModel : ViewModelBase
    {
		/// <summary>
		/// With an empty message the inner icon message starts hidden, because its visibility
		/// follows whether the text is empty.
		/// </summary>
		public ExpanderIconMessageViewModel(IconType icon) : this(icon, string.Empty)
		{
		}

		public ExpanderIconMessageViewModel(IconType icon, string message)
		{
			IconMessage = new IconMessageViewModel(icon, message);
			// The expander starts hidden and collapsed. IsContentVisible is therefore true, and
			// the message shows plainly until EnableExpander is called.
			IsExpanderVisible = false;
			IsExpanded = false;
		}

		public IconMessageViewModel IconMessage
		{
			get;
			private set;
		}

        private bool _isExpanderVisible;

        private bool _isExpanded;

        private string _expanderToolTip;

        private string _expanderHeader;

        public string ExpanderToolTip
        {
            get
            {
                return _expanderToolTip;
            }

            set
            {
                // The equality checks in these setters keep change notifications from firing when
                // a value is set to what it already is.
                if (_expanderToolTip != value)
                {
                    _expanderToolTip = value;
                    RaisePropertyChanged(() => ExpanderToolTip);
                }
            }
        }

        public string ExpanderHeader
        {
            get
            {
                return _expanderHeader;
            }

            set
            {
                if (_expanderHeader != value)
                {
                    _expanderHeader = value;
                    RaisePropertyChanged(() => ExpanderHeader);
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [is expanded].
        /// </summary>
        /// <value><c>true</c> if [is expanded]; otherwise, <c>false</c>.</value>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged(() => IsExpanded);
                    // IsContentVisible is computed from this value and has no setter of its own.
                    // Its change must be raised here, or bound views would keep the old
                    // visibility.
                    RaisePropertyChanged(() => IsContentVisible);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is expander visible].
        /// </summary>
        /// <value><c>true</c> if [is expander visible]; otherwise, <c>false</c>.</value>
        public bool IsExpanderVisible
        {
            get
            {
                return _isExpanderVisible;
            }
            set
            {
                if (_isExpanderVisible != value)
                {
                    _isExpanderVisible = value;
                    RaisePropertyChanged(() => IsExpanderVisible);
                    // IsContentVisible also depends on this value, so its change is raised here as
                    // well.
                    RaisePropertyChanged(() => IsContentVisible);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is content visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is content visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsContentVisible
        {
            get
            {
                // With no expander, the content is always shown. With an expander, the content is
                // shown only while it is expanded. This reduces to !IsExpanderVisible ||
                // IsExpanded.
                return !IsExpanderVisible || (IsExpanderVisible && IsExpanded);
            }
        }

		/// <summary>
		/// This only turns the expander on and leaves IsExpanded as it was. A message that has not
		/// been expanded stays hidden until the user expands it.
		/// </summary>
		public void EnableExpander(string header, string tooltip)
		{
			IsExpanderVisible = true;
			ExpanderHeader = header;
			ExpanderToolTip = tooltip;
		}

    }
}
