namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for SystemView.xaml
    /// </summary>
    public partial class SystemView : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SystemView" /> class.
        /// </summary>
        public SystemView()
        {
            // Builds the named parts declared in SystemView.xaml, the reset, position, speed and
            // alarm editors.
            InitializeComponent();
        }
    }
}
