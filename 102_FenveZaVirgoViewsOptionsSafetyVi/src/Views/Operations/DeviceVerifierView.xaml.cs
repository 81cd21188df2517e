using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for DeviceVerifierView.xaml
    /// </summary>
    public partial class DeviceVerifierView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceVerifierView"/> class.
        /// </summary>
        public DeviceVerifierView()
        {
            // InitializeComponent loads the XAML and wires its named elements; nothing in this
            // control is usable before it runs.
            this.InitializeComponent();
        }

        #endregion
    }
}
