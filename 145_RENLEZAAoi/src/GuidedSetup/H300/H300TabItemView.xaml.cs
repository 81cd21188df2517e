namespace RENLEZA.Aoi.GuidedSetup.H300
{
    /// <summary>
    /// Interaction logic for H300TabItemView.xaml
    /// </summary>
    public partial class H300TabItemView
    {
        /// <summary>
        /// Empty tab content view; it has no behaviour beyond loading its XAML.
        /// </summary>
        public H300TabItemView()
        {
            InitializeComponent();
        }
    }
}
