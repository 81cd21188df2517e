namespace FenveZa.Connect.Views.ProjectOverview.Controls
{
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;

    /// <summary>
    /// Popup control.
    /// </summary>
    public class TogglePopup : Control
    {
        /// <summary>
        /// Custom automation peer for popup.
        /// </summary>
        private class CustomTogglePopupAutomationPeer : FrameworkElementAutomationPeer
        {
            /// <summary>
            /// Create a new instance.
            /// </summary>
            /// <param name="control">Owner.</param>
            public CustomTogglePopupAutomationPeer(Control control)
                : base(control)
            {
            }

            /// <summary>
            /// Gets a value that indicates what control pattern is represented by the System.Windows.UIElement that is associated with this System.Windows.Automation.Peers.UIElementAutomationPeer.
            /// </summary>
            /// <returns>Control type.</returns>
            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.Custom;
            }

            /// <summary>
            /// Gets a name for the associated class.
            /// </summary>
            /// <returns>The name.</returns>
            protected override string GetClassNameCore()
            {
                return "TogglePopup";
            }
        }

        #region Static and const fields
        /// <summary>
        /// Identifies the <see cref="ButtonContent"/> property.
        /// </summary>
        public static readonly DependencyProperty ButtonContentProperty =
            DependencyProperty.Register(
            "ButtonContent",
            typeof(UIElement),
            typeof(TogglePopup),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="PopupChild"/> property.
        /// </summary>
        public static readonly DependencyProperty PopupChildProperty =
            DependencyProperty.Register(
            "PopupChild",
            typeof(UIElement),
            typeof(TogglePopup),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="ForceClosure"/> property.
        /// </summary>
        public static readonly DependencyProperty ForceClosureProperty =
            DependencyProperty.Register(
            "ForceClosure",
            typeof(bool),
            typeof(TogglePopup),
            new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsPopupEnabled"/> property.
        /// </summary>
        public static readonly DependencyProperty IsPopupEnabledProperty =
            DependencyProperty.Register(
            "IsPopupEnabled",
            typeof(bool),
            typeof(TogglePopup),
            new PropertyMetadata(true));
        #endregion

        /// <summary>
        /// Initializes static members of the <see cref="TogglePopup"/> class.
        /// </summary>
        static TogglePopup()
        {
            // Points the default style lookup at this type, so its themed template supplies the
            // button and popup.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TogglePopup), new FrameworkPropertyMetadata(typeof(TogglePopup)));
        }

        #region Dependency Properties
        /// <summary>
        /// Gets or sets the content of the button that will open/close the popup.
        /// <remarks>This must <b>NOT</b> be populated in the template.</remarks>
        /// </summary>
        public UIElement ButtonContent
        {
            get { return (UIElement)GetValue(TogglePopup.ButtonContentProperty); }
            set { SetValue(TogglePopup.ButtonContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Popup's child. 
        /// </summary>
        public UIElement PopupChild
        {
            get { return (UIElement)GetValue(TogglePopup.PopupChildProperty); }
            set { SetValue(TogglePopup.PopupChildProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to force the closure of the pop-up, even if it's <see cref="IsPopupEnabled"/> property isn't false.
        /// </summary>
        public bool ForceClosure
        {
            get { return (bool)GetValue(TogglePopup.ForceClosureProperty); }
            set { SetValue(TogglePopup.ForceClosureProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow the popup to open. It will always close if <see cref="ForceClosure"/> is set to true.
        /// </summary>
        public bool IsPopupEnabled
        {
            get { return (bool)GetValue(TogglePopup.IsPopupEnabledProperty); }
            set { SetValue(TogglePopup.IsPopupEnabledProperty, value); }
        }
        #endregion

        #region Overidden methods
        /// <summary>
        /// When implemented in a derived class, returns class-specific <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/> subclass to return in the <see cref="M:System.Windows.UIElement.OnCreateAutomationPeer"/> method.
        /// </summary>
        /// <returns>
        /// The class-specific subclass of <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/>.
        /// </returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomTogglePopupAutomationPeer(this);
        }
        #endregion
    }
}
