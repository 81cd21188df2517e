using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Views
{
    /// <summary>
    /// UI representation for <see cref="MotorisedPotScalingView"/>.
    /// </summary>
    public partial class MotorisedPotScalingView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="MotorisedPotScalingView"/> class.
        /// </summary>
        public MotorisedPotScalingView()
        {
            // InitializeComponent loads the XAML, whose bindings expect a DataContext exposing
            // MotorisedPotScalingParameter and MotorisedPotScalingToolTip.
            InitializeComponent();
        }

        #endregion
    }
}
