namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.VersionMigration
{
    /// <summary>
    ///     Interaction logic for VersionMigrationView.xaml
    /// </summary>
    public partial class VersionMigrationView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="VersionMigrationView" /> class.
        /// </summary>
        public VersionMigrationView()
        {
            // Builds the named parts declared in VersionMigrationView.xaml; none of them exist
            // until this call returns.
            InitializeComponent();
        }
    }
}
