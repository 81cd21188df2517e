using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Views
{
    /// <summary>
    /// UI representation for <see cref="MotorisedPotMainView"/>.
    /// </summary>
    public partial class MotorisedPotMainView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="MotorisedPotMainView"/> class.
        /// </summary>
        public MotorisedPotMainView()
        {
            // InitializeComponent creates the named panels and arrow images; the setup and
            // scaling panels show the view model's parts.
            InitializeComponent();
        }

        #endregion
    }
}
