/*
 * Code-behind for the limits view: the constructor passes the tool info to the base class, builds
 * the XAML tree and adds no further logic.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Limits
{
	using System.Windows;
    
	using FenveZa.Setup.Controls.MotorAndFeedback;
    using FenveZa.Setup.Workspaces.DriveSetup.Controls;
    using FenveZa.Setup.Tools;

    /// <summary>
    /// Interaction logic for LimitsTool.xaml
    /// </summary>
    public partial class LimitsTool
    {
        public LimitsTool(IToolInfo info) : base(info)
        {
            InitializeComponent();
        }
    }
}
