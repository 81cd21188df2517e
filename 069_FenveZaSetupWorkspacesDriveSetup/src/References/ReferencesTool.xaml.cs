/*
 * Code-behind for the references view; the constructor passes the tool info to the base class and
 * builds the XAML tree.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.References
{
	using Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Controls;

    /// <summary>
    /// Interaction logic for ReferencesTool.xaml
    /// </summary>
    public partial class ReferencesTool
    {
		public ReferencesTool(IToolInfo info) : base(info)
        {
            InitializeComponent();
        }
    }
}
