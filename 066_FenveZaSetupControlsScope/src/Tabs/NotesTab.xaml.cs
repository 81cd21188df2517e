/*
 * Notes tab page whose constructor only loads its XAML-defined content.
 */
namespace FenveZa.Setup.Controls.Scope.Tabs
{
    public partial class NotesTab : ScopeTab
    {
        public NotesTab()
        {
            InitializeComponent();
        }
    }
}
