using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.UI
{
    /// <summary>
    /// Lists the differences of a <see cref="ViewModels.ParameterCompareViewModel"/>; the value
    /// columns take the headings of the two sources.
    /// </summary>
    public partial class ParameterCompareView : UserControl
    {
        public ParameterCompareView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (DataContext is ViewModels.ParameterCompareViewModel viewModel)
                {
                    DiffGrid.Columns[2].Header = viewModel.Value1Heading;
                    DiffGrid.Columns[3].Header = viewModel.Value2Heading;
                }
            };
        }
    }
}
