using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Views
{
    /// <summary>
    /// UI representation for <see cref="PotInputView"/>.
    /// </summary>
    public partial class PotInputView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="PotInputView"/> class.
        /// </summary>
        public PotInputView()
        {
            // The XAML binds Caption, DigitalInputs, SelectedDigitalInput (two-way) and
            // IsAlreadySelected from the DataContext.
            InitializeComponent();
        }

        #endregion
    }
}
