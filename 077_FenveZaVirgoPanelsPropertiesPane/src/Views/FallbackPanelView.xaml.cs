using System.Windows.Controls;

namespace FenveZa.Virgo.Panels.PropertiesPanel.Views
{
    /// <summary>
    /// The fallback properties panel's content: says that the selection has no properties to show.
    /// </summary>
    public partial class FallbackPanelView : UserControl
    {
        public FallbackPanelView()
        {
            InitializeComponent();
        }
    }
}
