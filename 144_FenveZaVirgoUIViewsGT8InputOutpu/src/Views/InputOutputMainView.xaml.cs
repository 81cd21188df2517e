namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using NLog;

    /// <summary>
    /// This is the main View for the Digital Input/Output Tool.
    /// </summary>
    public partial class InputOutputMainView : UserControl
    {
        /// <summary>
        /// Logging instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InputOutputMainView"/> class.
        /// </summary>
        public InputOutputMainView()
        {
            // Builds the named elements declared in the XAML, such as the outer grid and the
            // properties items control, so nothing may touch them before this call.
            this.InitializeComponent();
        }

        #endregion
    }
}
