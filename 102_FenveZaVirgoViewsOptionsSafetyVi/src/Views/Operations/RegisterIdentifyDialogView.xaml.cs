namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the RegisterIdentifyDialog UserControl.
    /// </summary>
    public partial class RegisterIdentifyDialogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterIdentifyDialogView"/> class.
        /// </summary>
        public RegisterIdentifyDialogView()
        {
            // Loads the XAML and connects its named elements and handlers. Any code added to this
            // constructor has to follow this call.
            this.InitializeComponent();
        }
    }
}
