using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Views
{
    /// <summary>
    /// UI representation for <see cref="MotorisedPotSetupView"/>.
    /// </summary>
    public partial class MotorisedPotSetupView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="MotorisedPotSetupView"/> class.
        /// </summary>
        public MotorisedPotSetupView()
        {
            // The XAML bindings expect a DataContext exposing MotorisedPotModes and the mode,
            // bipolar and rate parameters.
            InitializeComponent();
        }

        #endregion
    }
}
