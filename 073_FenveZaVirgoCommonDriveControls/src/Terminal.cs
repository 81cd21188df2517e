using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Common.DriveControls
{
    /// <summary>
    /// The enum's first member is Input, so default(TerminalRoleType) is Input, while the
    /// TerminalRole property defaults to Common through its metadata.
    /// </summary>
    public enum TerminalRoleType
    {
        /// <summary>
        /// Input Terminal
        /// </summary>
        Input,
        /// <summary>
        /// Output Terminal
        /// </summary>
        Output,
        /// <summary>
        /// Can be Input or Output as is common Terminal on drives.
        /// </summary>
        Common
    }

    /// <summary>
    /// Terminal Control
    /// </summary>
    public class Terminal : Control
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Terminal"/> class.
        /// </summary>
        public Terminal()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes static members of the <see cref="Terminal"/> class.
        /// </summary>
        static Terminal()
        {
            // Registration happens in the static constructor, so the public readonly fields are
            // assigned here rather than at their declarations. The first argument must stay equal
            // to the CLR property name, or bindings and XAML setters will not reach the wrapper.
            TerminalNumberProperty = DependencyProperty.Register("TerminalNumber", typeof(int), typeof(Terminal), new UIPropertyMetadata(0));
            // With no value set, the role reads as Common, not the enum's first member.
            TerminalRoleProperty = DependencyProperty.Register("TerminalRole", typeof(TerminalRoleType), typeof(Terminal), new UIPropertyMetadata(TerminalRoleType.Common));
            // This takes a Visibility rather than a bool, so Collapsed and Hidden stay distinct:
            // Hidden keeps the role's space in the layout.
            TerminalRoleVisibilityProperty = DependencyProperty.Register("TerminalRoleVisibility", typeof(Visibility), typeof(Terminal), new UIPropertyMetadata(Visibility.Visible));
            // Without this override the control picks up no default template from the theme
            // dictionary and renders nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Terminal), new FrameworkPropertyMetadata(typeof(Terminal)));
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Terminal Number.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public int TerminalNumber
        {
            // Bindings and styles go through GetValue and SetValue directly and skip this wrapper,
            // so logic placed in the accessors would not run for them.
            get { return (int)GetValue(TerminalNumberProperty); }
            set { SetValue(TerminalNumberProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Terminal Role.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public TerminalRoleType TerminalRole
        {
            get { return (TerminalRoleType)GetValue(TerminalRoleProperty); }
            set { SetValue(TerminalRoleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Terminal Role Visibility.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public Visibility TerminalRoleVisibility
        {
            get { return (Visibility)GetValue(TerminalRoleVisibilityProperty); }
            set { SetValue(TerminalRoleVisibilityProperty, value); }
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// TerminalNumber Dependency Property.
        /// </summary>
        public static readonly DependencyProperty TerminalNumberProperty;

        /// <summary>
        /// TerminalRole Dependency Property.
        /// </summary>
        public static readonly DependencyProperty TerminalRoleProperty;

        /// <summary>
        /// TerminalRoleVisibility Dependency Property.
        /// </summary>
        public static readonly DependencyProperty TerminalRoleVisibilityProperty;
        #endregion
    }
}
