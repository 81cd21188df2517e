/*
 * Code-behind for the listings view, whose constructor hands the tool info to ToolUserControl and
 * builds the XAML tree.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Listings
{
    using Controls;
    using Setup.Tools;

    /// <summary>
    /// Interaction logic for ListingsTool.xaml
    /// </summary>
    public partial class ListingsTool : ToolUserControl
    {
        public ListingsTool(IToolInfo info) : base(info)
        {
            InitializeComponent();
        }
    }
}
