using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Common.DriveControls
{
    /// <summary>
    /// Terminal Spacer
    /// </summary>
    public class TerminalSpacer : Control
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TerminalSpacer"/> class.
        /// </summary>
        public TerminalSpacer()
        {
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes static members of the <see cref="TerminalSpacer"/> class.
        /// </summary>
        static TerminalSpacer()
        {
            // By default there is no separator line, so a spacer only adds space until
            // HasSeparator is set to true.
            HasSeparatorProperty = DependencyProperty.Register(
                "HasSeparator",
                typeof(bool),
                typeof(TerminalSpacer),
                new UIPropertyMetadata(false));
            // The default style keyed on this type supplies the template, and that template is
            // where the HasSeparator value is expected to take effect.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TerminalSpacer), new FrameworkPropertyMetadata(typeof(TerminalSpacer)));
        }
        #endregion

        #region Public Fields
        /// <summary>
        /// HasSeparator Dependency Property.
        /// </summary>
        public static readonly DependencyProperty HasSeparatorProperty;

        #endregion Public Fields

        #region Public Properties

        /// <summary>
        /// Gets or sets if the Spacer has a line separator.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public bool HasSeparator
        {
            // Bindings bypass this wrapper, so it should hold nothing beyond the GetValue and
            // SetValue calls.
            get { return (bool)GetValue(HasSeparatorProperty); }
            set { SetValue(HasSeparatorProperty, value); }
        }

        #endregion Public Properties
    }
}
